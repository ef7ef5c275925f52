using UnityEngine;

public class UIManager : UI_Singleton<UIManager>
{
    public Transform uiParent;
    public UIRoot uiRoot;
}
