using UnityEngine;

public class UIManager : UI_Singleton<UIManager>
{
    public Transform uiParent;
    public UIRoot uiRoot;

    // after sec seconds with no newer call, the standby mode popup shows
    public void InvokeStandbyMode( int sec )
    {
        CancelInvoke( "showStandbyMode" );
        Invoke( "showStandbyMode", Mathf.Max( 0, sec ) );
    }

    // the time the game was left, for the offline reward of the next start
    void OnApplicationQuit()
    {
        DH_Singleton<MRUser>.Instance.SaveQuitTime();
    }

    void showStandbyMode()
    {
        DH_Singleton<StandbyModeManager>.Instance.ShowStandbyModePopup();
    }
}
