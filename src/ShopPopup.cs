/*
 * Runs a tabbed shop popup. Each ShopTabMenu value is used as an index into both the menu buttons
 * and m_layers, so their orders have to match. SetPopupInfo stacks depths above the popup's
 * LowDepth (layers +3, decoration spines +4, scroll panels +5). It then wires the menu so that
 * choosing a tab shows only that layer, and initializes every layer with the starting tab visible.
 * SetTabMenu switches tabs from code after setup.
 */
using System;
using UnityEngine;

public class ShopPopupData : PopupData
{
    /// <summary>
    /// Defaults to Cash, but the constructor always overwrites it with the tab passed in.
    /// </summary>
    public ShopTabMenu TabMenu = ShopTabMenu.Cash;
    public ShopPopupData(ShopTabMenu tab)
    {
        TabMenu = tab;
    }
}

public class ShopPopup : PopupUI
{
    public ShopLayer[] m_layers;
    public dhToggleButtonsB m_menu;

    [Header("Depth")]
    public Spine.Unity.SkeletonAnimation[] m_decoSpines;
    public UIPanel[] m_scrollviews;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, Action okAction = null, Action cancelAction = null, object param = null)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "caster_happy");
        int tabIndex = 0;
        ShopPopupData menu = popupData as ShopPopupData;

        // Null or non-shop data opens the popup on tab 0.
        if (menu)
        {
            tabIndex = (int)menu.TabMenu;
        }

        for (int i = 0; i < m_decoSpines.Length; i++)
        {
            Util.SetSpineDepth(m_decoSpines[i], LowDepth + 4);
        }

        for (int i = 0; i < m_scrollviews.Length; i++)
        {
            Util.SetPanelDepth(m_scrollviews[i], LowDepth + 5);
        }
        
        if (m_menu)
        {
            m_menu.SetSelectIndex(tabIndex);
            // Picking index 2, for example, shows m_layers[2] and hides every other layer.
            m_menu.OnChange = (index) => 
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

                for (int i = 0; i < m_layers.Length; i++)
                {
                    m_layers[i].SetVisible(index == i);
                }
            };
        }

        for (int i = 0; i < m_layers.Length; i++)
        {
            m_layers[i].Init(LowDepth + 3);
            m_layers[i].SetVisible(i == tabIndex);
        }
        
        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    /// <summary>
    /// Unlike SetPopupInfo, this has no null check, so m_menu has to be assigned.
    /// </summary>
    public void SetTabMenu(ShopTabMenu menu)
    {
        m_menu.SetSelectIndex((int)menu);

        for (int i = 0; i < m_layers.Length; i++)
        {
            m_layers[i].SetVisible((int)menu == i);
        }
    }
}
