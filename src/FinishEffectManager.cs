/*
 * Shows reward effects after a delay, reusing idle pooled effect objects and creating a new one
 * only when none is idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FinishEffectManager : UI_Singleton<FinishEffectManager>
{
    public Transform m_parent;
    public GameObject m_effectItemObject;

    List<FinishEffectObject> m_objects = new List<FinishEffectObject>();

    public void Show(WealthType type, int id, int v, int additional, Vector3 pt, float delay)
    {
        StartCoroutine(_show(type, id, v, additional, pt, delay));
    }

    IEnumerator _show(WealthType type, int id, int v, int additional, Vector3 pt, float delay)
    {
        // Waits for the delay first, so an object is taken from the pool only when the effect
        // starts.
        yield return new WaitForSeconds(delay);
        var obj = getFinishEffectObject();
        if (obj)
        {
            obj.Show(type, id, v, additional, pt);
        }
    }

    FinishEffectObject getFinishEffectObject()
    {
        for (int i = 0; i < m_objects.Count; ++i)
        {
            if (m_objects[i].status == CommonStatus.Cache)
            {
                return m_objects[i];
            }
        }
        // When no object is idle, Util.CreateObject builds one from the prefab under m_parent and
        // is given the pool list.
        return Util.CreateObject(m_parent, m_effectItemObject, m_objects);
    }
}
