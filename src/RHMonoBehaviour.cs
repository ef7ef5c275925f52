/*
 * Base behaviour that caches its Transform and GameObject on first access; the Unity bool test
 * re-fetches a cache whose stored object was destroyed, and subclasses may overwrite either cache.
 */
using UnityEngine;

public class RHMonoBehaviour : MonoBehaviour
{
    protected Transform m_cacheTransform;
    public Transform cacheTransform
    {
        get
        {
            if ( !m_cacheTransform )
            {
                m_cacheTransform = transform;
            }

            return m_cacheTransform;
        }
        protected set
        {
            m_cacheTransform = value;
        }
    }

    protected GameObject m_cacheGameObject;
    public GameObject cacheGameObject
    {
        get
        {
            if ( !m_cacheGameObject )
            {
                m_cacheGameObject = gameObject;
            }

            return m_cacheGameObject;
        }
        protected set
        {
            m_cacheGameObject = value;
        }
    }
}
