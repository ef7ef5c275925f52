/*
 * Tabbed upgrade popup. SetPopupInfo stacks depths above LowDepth: deco spines at +1, scroll
 * panels at +2 and layer contents from +3. It starts the menu at tab 0 and wires tab changes to
 * show the matching layer. The team badge UI stays visible only for the first two tabs.
 */
using UnityEngine;

public class UpgradePopup : PopupUI
{
    #region MemberVariable
    public UpgradeLayer[] m_layers = null;
    public dhToggleButtonsB m_menu;
    public TeamBadgeUI m_teamBadgeUI;

    [Header("Depth")]
    public Spine.Unity.SkeletonAnimation[] m_decoSpines;
    public UIPanel[] m_scrollviews;
    #endregion

    #region OverrideMethod
    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        for (int i = 0; i < this.m_decoSpines.Length; i++)
            Util.SetSpineDepth(this.m_decoSpines[i], this.LowDepth + 1);

        for (int i = 0; i < this.m_scrollviews.Length; i++)
            Util.SetPanelDepth(this.m_scrollviews[i], this.LowDepth + 2);

        if (this.m_menu)
        {
            // The first tab is selected before the change handler is assigned.
            this.m_menu.SetSelectIndex(0);
            this.m_menu.OnChange = (index) =>
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
                // Example: index 2 shows only m_layers[2] and hides the team badge UI, because the
                // badge is shown only for index 0 or 1.
                for (int i = 0; i < this.m_layers.Length; i++)
                    this.m_layers[i].SetVisible(index == i);

                if (this.m_teamBadgeUI)
                    this.m_teamBadgeUI.cacheGameObject.SetActive(index == 0 || index == 1);
            };
        }

        // Each layer gets a base depth above both the spines and the scroll panels.
        for (int i = 0; i < this.m_layers.Length; i++)
            this.m_layers[i].Init(this.LowDepth + 3);

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }
    #endregion
}
