/*
 * Plays the drone decoration at a fixed repeating interval, skipping a tick while the previous
 * flight is still running.
 */
using UnityEngine;

public class DecorationManager : UI_Singleton<DecorationManager>
{
    [Header("Drone")]
    public DecorationObject m_droneObject;
    private void Start()
    {
        // The first call comes after one interval, then once per interval.
        InvokeRepeating("PlayDrone", Config.CONST_DRONE_INTERVAL_SEC, Config.CONST_DRONE_INTERVAL_SEC);
    }

    public void PlayDrone()
    {
        if (m_droneObject && m_droneObject.status == CommonStatus.Cache)
        {
            m_droneObject.Play();
        }
    }
}
