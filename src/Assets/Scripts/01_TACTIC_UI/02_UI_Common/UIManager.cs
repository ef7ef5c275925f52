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

    void showStandbyMode()
    {
        DH_Singleton<StandbyModeManager>.Instance.ShowStandbyModePopup();
    }
}
