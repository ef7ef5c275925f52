/*
 * Instance looks up the scene's T on first use and again after the cached one is destroyed; it is
 * null when none exists.
 */
using UnityEngine;

public class UI_Singleton<T> : RHMonoBehaviour where T : UI_Singleton<T>
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if ( !m_instance )
            {
                m_instance = FindObjectOfType<T>();
            }

            return m_instance;
        }
    }

    public virtual void Refresh()
    {
    }
}
