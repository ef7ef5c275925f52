using UnityEngine;

public class UIManager : UI_Singleton<UIManager>
{
    public Transform uiParent;
    public UIRoot uiRoot;

    // entering a scene and every touch count as the player's action: standby mode shows after an hour without one
    void Start()
    {
        DH_Singleton<StandbyModeManager>.Instance.Action();
    }

    void Update()
    {
        // Button 0 also catches touches through Unity's mouse emulation.
        if( Input.GetMouseButtonDown( 0 ) )
            DH_Singleton<StandbyModeManager>.Instance.Action();
    }

    // after sec seconds with no newer call, the standby mode popup shows
    public void InvokeStandbyMode( int sec )
    {
        // Cancelled first so only the latest countdown stands; each action pushes the popup back.
        CancelInvoke( "showStandbyMode" );
        // A negative time is clamped to 0, so it shows right away.
        Invoke( "showStandbyMode", Mathf.Max( 0, sec ) );
    }

    // the time the game was left, for the offline reward of the next start, and the reminders to come back
    void OnApplicationQuit()
    {
        DH_Singleton<MRUser>.Instance.SaveQuitTime();
        DH_Singleton<NotificationManager>.Instance.ScheduleLocalNotification();
    }

    /// <summary>
    /// Called by name through Invoke, so renaming breaks it without an error.
    /// </summary>
    void showStandbyMode()
    {
        DH_Singleton<StandbyModeManager>.Instance.ShowStandbyModePopup();
    }
}
