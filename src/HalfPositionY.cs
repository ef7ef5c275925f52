/*
 * Sets the object's local y to half of its container widget's height, 0.05 seconds after Start,
 * keeping x and z.
 */
using UnityEngine;

public class HalfPositionY : RHMonoBehaviour
{
    #region MEMBER VARIABLES
    public UIWidget m_container;
    #endregion

    #region FUNCTION - Public
    #endregion

    #region FUNCTION - Private
    #endregion

    #region UNITY
    void Start()
    {
        // Invoke calls Set by name, and Set stays public so it can be reapplied directly.
        Invoke("Set", 0.05f);
    }

    public void Set()
    {
        if(m_container)
        {
            Vector3 t = cacheTransform.localPosition;
            t.y = m_container.height * 0.5f;

            cacheTransform.localPosition = t;
        }
    }
    #endregion

    #region EVENT
    #endregion
}
