/*
 * Drives the track selection popup: a menu of tracks, name, slot purchase, two enchant upgrades
 * and lock state for the selected track. Start maps the manager's selected track id to a
 * zero-based menu index, wires the menu so each change loads track index + 1 and calls Refresh.
 * Refresh redraws everything from m_selectTrack by calling updateName, updateTrackSlot and
 * updateUpgrade, then decides whether the track is locked by its team's characters. The purchase
 * and upgrade handlers spend currency, mutate the selected Track, then redraw only the part that
 * changed and play a one-shot spine effect. Failed payments open a shop induce popup whose close
 * callback refreshes the whole popup.
 */
using System;
using UnityEngine;

public class TrackPopup : PopupUI
{
    #region MemberVariable
    [Header("Menu")]
    public TrackMenuCell[] m_menuCells = null;
    public dhToggleButtonsB m_menu = null;

    [Header("Name")]
    public dhHorizontalLabelAlign m_nameAlign = null;
    public UILabel m_engNameLabel = null;
    public UILabel m_nameLabel = null;

    [Header("Track Slot")]
    public UILabel m_trackSlotLabel = null;
    public dhUIButton m_trackSlotButton = null;

    [Header("Upgrade")]
    public StatCell m_goldStatCell = null;
    public StatCell m_teamBadgeStatCell = null;
    public dhUIButton m_goldButton = null;
    public dhUIButton m_teamBadgeButton = null;
    public GameObject m_upgradeContentObject = null;

    [Header("Content")]
    public dhUIButton m_enterButton = null;
    public UITexture m_trackTexture = null;

    [Header("Team")]
    public UILabel m_teamNameLabel = null;

    [Header("Lock")]
    public GameObject m_lockObject = null;
    public UILabel m_lockLabel = null;
    public GameObject m_lockDescObject = null;

    [Header("Other")]
    public UILabel m_trackBuffLabel = null;
    public UILabel m_trackDescLabel = null;
    public GameObject m_trackInfoObject = null;

    [Header("Effect")]
    public Spine.Unity.SkeletonAnimation m_goldEffectSpine = null;
    public Spine.Unity.SkeletonAnimation m_teamBadgeEffectSpine = null;
    public Spine.Unity.SkeletonAnimation m_trackSlotEffectSpine = null;

    [Header("Track Resistance")]
    public UISprite m_trackResistanceIconSprite = null;
    public GameObject m_trackResistanceContentObject = null;
    public UILabel m_trackResistanceContentLabel = null;

    /// <summary>
    /// Track currently shown in the popup. It can differ from the manager's active track until
    /// onClickEnter selects it.
    /// </summary>
    private Track m_selectTrack = null;
    #endregion

    #region OverrideMethod
    public override void SetPopupInfo(PopupType popupType, PopupData popupData, Action okAction = null, Action cancelAction = null, object param = null)
    {
        // The three effect spines are placed one depth step above the popup's LowDepth before the
        // base setup runs.
        Util.SetSpineDepth(m_goldEffectSpine, this.LowDepth + 1);
        Util.SetSpineDepth(m_teamBadgeEffectSpine, this.LowDepth + 1);
        Util.SetSpineDepth(m_trackSlotEffectSpine, this.LowDepth + 1);

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }    
    #endregion

    #region UnityMethod
    void Start()
    {
        if (m_menu)
        {
            if (DH_Singleton<TrackManager>.Instance.selectTrack)
            {
                // Track ids are 1-based and menu indexes are 0-based. For example, track id 3
                // selects menu index 2.
                m_menu.SetSelectIndex(DH_Singleton<TrackManager>.Instance.selectTrack.Data.id - 1);
            }
            
            // Each menu change converts the index back to a track id (index 2 loads track 3) and
            // redraws the whole popup.
            m_menu.OnChange = (index) =>
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "select_track");
                // Guards against menus with more entries than configured cells; the track is still
                // loaded even when no cell matches.
                if (index < this.m_menuCells.Length)
                {
                    this.m_menuCells[index].Select();
                }

                this.m_selectTrack = DH_Singleton<TrackManager>.Instance.GetTrack(index + 1);
                this.Refresh();
            };
        }

        this.m_selectTrack = DH_Singleton<TrackManager>.Instance.selectTrack;
        if (this.m_selectTrack)
        {
            // Only the cell of the manager's active track gets the "in use" marker. The marker
            // does not move when the menu selection changes.
            for (int i = 0; this.m_menuCells.Length > i; i++)
            {
                this.m_menuCells[i].SetVisibleUse(i == this.m_selectTrack.Data.id - 1);
            }
        }

        this.Refresh();        
    }
    #endregion

    #region Method
    public override void Refresh()
    {
        base.Refresh();

        this.updateName();
        this.updateTrackSlot();
        this.updateUpgrade(true);

        // A track starts as locked. It becomes unlocked when its team data is missing or when the
        // player owns at least one of the team's characters.
        bool invalidTrack = true;

        if (this.m_selectTrack)
        {                        
            Util.SetUITexture(this.m_trackTexture, "Track", this.m_selectTrack.Data.ImageFileName);

            var teamData = TeamTable.GetData(this.m_selectTrack.Data.TeamID);
            if (teamData)
            {                
                if (this.m_teamNameLabel)
                {
                    // NGUI colour markup wraps the English team name in the team's colour, ending
                    // with [-].
                    this.m_teamNameLabel.text = string.Format("TEAM [{0}]{1}[-]", teamData.Color, teamData.name_eng);
                }                

                // Example: team characters [5, 6, 7] with character 6 owned stops at i = 1 and
                // unlocks the track.
                for (int i = 0; teamData.TeamCharacterIDs.Length > i; i++)
                {
                    if (DH_Singleton<CharacterManager>.Instance.isCharacter(teamData.TeamCharacterIDs[i]))
                    {
                        invalidTrack = false;
                        break;
                    }
                }

                if (invalidTrack && this.m_lockLabel)
                {
                    this.m_lockLabel.text = string.Format(LangPack.Get("TrackPopupLockDesc"), teamData.name_eng);
                }
            }
            else
            {
                invalidTrack = false;
            }

            Util.SetUISpriteFileName(this.m_trackResistanceIconSprite, this.m_selectTrack.Data.TrackResistanceIconName, true);
            if (this.m_trackResistanceIconSprite)
            {                
                // The resistance icon is shown only for unlocked tracks.
                this.m_trackResistanceIconSprite.cachedGameObject.SetActive(!invalidTrack);
            }

            if (this.m_trackResistanceContentObject)
            {
                // The resistance detail panel collapses on every refresh. onClickTrackResistance
                // reopens it.
                this.m_trackResistanceContentObject.SetActive(false);
            }
            
            if (this.m_trackResistanceContentLabel)
            {
                // ElementalResistance is a fraction, scaled to a percentage for display. For
                // example, 0.25 becomes 25.
                this.m_trackResistanceContentLabel.text = string.Format(LangPack.Get("TrackResistanceDesc"), this.m_selectTrack.Data.ElementalResistance * 100.0f);
            }
        }

        if (this.m_teamNameLabel)
        {
            // The team name appears only for tracks tied to a team, meaning TeamID greater than 0.
            this.m_teamNameLabel.cachedGameObject.SetActive(this.m_selectTrack && this.m_selectTrack.Data.TeamID > 0);
        }

        if (this.m_trackTexture)
        {
            this.m_trackTexture.cachedGameObject.SetActive(!invalidTrack);
        }
        if (this.m_lockObject)
        {            
            this.m_lockObject.SetActive(invalidTrack);
        }
        if (this.m_enterButton)
        {            
            // Enter is hidden for locked tracks and for the track that is already active, so it
            // only appears when switching to another usable track.
            this.m_enterButton.cacheGameObject.SetActive(!(invalidTrack || this.m_selectTrack.Data.id == DH_Singleton<TrackManager>.Instance.selectTrack.Data.id));
        }

        if (this.m_upgradeContentObject)
        {            
            this.m_upgradeContentObject.SetActive(!invalidTrack);
        }
        if (this.m_lockDescObject)
        {
            this.m_lockDescObject.SetActive(invalidTrack);
        }

        if (this.m_trackBuffLabel)
        {
            // Buff and description texts are looked up by id, so track 3 uses the keys TrackBuff_3
            // and TrackDesc_3.
            this.m_trackBuffLabel.text = LangPack.Get($"TrackBuff_{this.m_selectTrack.Data.id}");
        }
        if (this.m_trackDescLabel)
        {
            this.m_trackDescLabel.text = LangPack.Get($"TrackDesc_{this.m_selectTrack.Data.id}");
        }
    }

    /// <summary>
    /// Fills both enchant stat cells with current value, next-level value and cap, and prices each
    /// upgrade button. Refresh passes reset true; the upgrade handlers pass false after a purchase.
    /// </summary>
    void updateUpgrade(bool reset)
    {
        if (this.m_selectTrack)
        {
            if (this.m_goldStatCell)
            {
                this.m_goldStatCell.MaxValue = this.m_selectTrack.Data.MaxGainGold;
                this.m_goldStatCell.Show(this.m_selectTrack.GoldValue, this.m_selectTrack.GetNextEnchantGoldValue(), reset);
            }
            if (this.m_goldButton)
            {                
                // Buttons disable at the enchant cap, independent of whether the player can afford
                // the price.
                this.m_goldButton.Enabled = !this.m_selectTrack.IsMaxEnchantGold;
                this.m_goldButton.SetIconSpriteName(MRUtil.GetWealthIcon(this.m_selectTrack.Data.UpgradeWealthType, this.m_selectTrack.Data.TeamID));
                // Prices use thousands separators. For example, 12345 shows as "12,345".
                this.m_goldButton.SetValue(string.Format("{0:#,##0}", this.m_selectTrack.GetEnchantGoldPrice()));
            }            
            if (this.m_teamBadgeStatCell)
            {
                this.m_teamBadgeStatCell.MaxValue = this.m_selectTrack.Data.MaxGainTeamBadge;
                this.m_teamBadgeStatCell.Show(this.m_selectTrack.TeamBadgeValue, this.m_selectTrack.GetNextEnchantTeamBadgeValue(), reset);
            }
            if (this.m_teamBadgeButton)
            {                
                this.m_teamBadgeButton.Enabled = !this.m_selectTrack.IsMaxEnchantTeamBadge;
                // Both upgrade buttons show the same currency icon, chosen from the track's
                // UpgradeWealthType and TeamID.
                this.m_teamBadgeButton.SetIconSpriteName(MRUtil.GetWealthIcon(this.m_selectTrack.Data.UpgradeWealthType, this.m_selectTrack.Data.TeamID));
                this.m_teamBadgeButton.SetValue(string.Format("{0:#,##0}", this.m_selectTrack.GetEnchantTeamBadgePrice()));
            }
        }        
    }

    /// <summary>
    /// Shows purchased slots against the maximum and disables the buy button at the maximum. With
    /// no selected track the button stays enabled and only its price is set.
    /// </summary>
    void updateTrackSlot()
    {
        bool isMaxTrackSlot = false;
        if (this.m_selectTrack)
        {
            if (this.m_trackSlotLabel)
            {
                // Example: 2 purchased slots with a maximum of 5 renders "(2/5)", with the 2
                // coloured.
                this.m_trackSlotLabel.text = string.Format("([0ffffc]{0}[-]/{1})", this.m_selectTrack.PayTrackSlotCount, Config.MAX_TRACK_PAY_SLOT);
            }
            isMaxTrackSlot = this.m_selectTrack.PayTrackSlotCount >= Config.MAX_TRACK_PAY_SLOT;
        }
        if (this.m_trackSlotButton)
        {
            this.m_trackSlotButton.SetValue(string.Format("{0}", ConfigTable.TrackSlotPrice));
            this.m_trackSlotButton.Enabled = !isMaxTrackSlot;
        }
    }

    void updateName()
    {
        if (this.m_selectTrack)
        {
            if (this.m_engNameLabel)
            {
                this.m_engNameLabel.text = this.m_selectTrack.Data.name_eng;
            }
            if (this.m_nameLabel)
            {
                // The localized name label is hidden when the language is English, since the
                // English name label already covers it.
                this.m_nameLabel.cachedGameObject.SetActive(LangPack.langCode != LangPack.LangCode.en);
                this.m_nameLabel.text = this.m_selectTrack.Data.name;
            }
            if (this.m_nameAlign)
            {
                // Alignment runs after both labels have their text and visibility set.
                this.m_nameAlign.Set();
            }        
        }        
    }
    #endregion

    #region CallBackMethod
    public void onClickEnter()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");
        if (this.m_selectTrack)
        {            
            // The popup hides before the manager switches tracks.
            this.HideUI();
            DH_Singleton<TrackManager>.Instance.SelectTrack(this.m_selectTrack.Data.id);
        }
    }

    public void onClickBuyTrackSlot()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "upgrade");
        // ValidBuyTrackSlot gates the purchase before any diamonds are spent.
        if (this.m_selectTrack && this.m_selectTrack.ValidBuyTrackSlot(false))
        {            
            if (Wealth.Instance.UseDiamond(ConfigTable.TrackSlotPrice))
            {
                DH_Singleton<TrackManager>.Instance.AddTrackSlot(this.m_selectTrack.Data.id, false);
                // Only the slot section is redrawn after a purchase, not the whole popup.
                this.updateTrackSlot();
                if (this.m_trackSlotEffectSpine)
                {
                    this.m_trackSlotEffectSpine.gameObject.SetActive(true);
                    // The effect is activated, reinitialized and played once on track 0 without
                    // looping, so each purchase replays it from the start.
                    this.m_trackSlotEffectSpine.Initialize(true);
                    this.m_trackSlotEffectSpine.state.SetAnimation(0, "animation", false);
                }
            }
            else
            {
                ShopInducePopupData shopInducePopupData = new ShopInducePopupData(LangPack.Get("ShopInducePopupDescCash"));
                ShowPopup(PopupType.ShopInducePopup, shopInducePopupData,
                          okAction: () =>
                          {
                              ShopPopupData shopPopupData = new ShopPopupData(ShopTabMenu.Cash);
                              MRUtil.ShowShopPopup(shopPopupData, () =>
                              {
                                  this.Refresh();
                              });
                          });
            }
        }
    }

    public void onClickUpgradeGold()
    {        
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "upgrade");
        if (this.m_selectTrack)
        {
            int price = this.m_selectTrack.GetEnchantGoldPrice();
            // A price of zero or less skips the purchase entirely; the click sound has already
            // played.
            if (price > 0)
            {
                if (Wealth.Instance.Use(this.m_selectTrack.Data.UpgradeWealthType, this.m_selectTrack.Data.TeamID, price))
                {
                    // Currency is spent first; the enchant is applied only after Use succeeds.
                    this.m_selectTrack.EnchantGold();
                    this.updateUpgrade(false);
                    if (this.m_goldEffectSpine)
                    {
                        this.m_goldEffectSpine.gameObject.SetActive(true);
                        this.m_goldEffectSpine.Initialize(true);
                        this.m_goldEffectSpine.state.SetAnimation(0, "animation", false);
                    }
                    // The gold enchant changes the track's gold yield, so the game layer
                    // recomputes its gold-per-second rate.
                    GameLayer.Instance.UpdateTrackGoldPerSec();
                }
                else
                {
                    // The shortage message names the track's upgrade currency and opens the Other
                    // shop tab rather than the cash tab.
                    ShopInducePopupData shopInducePopupData = new ShopInducePopupData(MRUtil.GetLackWealthText(this.m_selectTrack.Data.UpgradeWealthType));
                    ShowPopup(PopupType.ShopInducePopup, shopInducePopupData,
                              okAction: () =>
                              {                                  
                                  ShopPopupData shopPopupData = new ShopPopupData(ShopTabMenu.Other);
                                  MRUtil.ShowShopPopup(shopPopupData, () =>
                                  {
                                      this.Refresh();
                                  });
                              });
                }
            }
        }        
    }

    public void onClickUpgradeTeamBadge()
    {        
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "upgrade");
        if (this.m_selectTrack)
        {
            int price = this.m_selectTrack.GetEnchantTeamBadgePrice();
            if (price > 0)
            {
                if (Wealth.Instance.Use(this.m_selectTrack.Data.UpgradeWealthType, this.m_selectTrack.Data.TeamID, price))
                {
                    // Mirrors the gold upgrade, but does not recompute the game layer's gold rate.
                    this.m_selectTrack.EnchantTeamBadge();
                    this.updateUpgrade(false);
                    if (this.m_teamBadgeEffectSpine)
                    {
                        this.m_teamBadgeEffectSpine.gameObject.SetActive(true);
                        this.m_teamBadgeEffectSpine.Initialize(true);
                        this.m_teamBadgeEffectSpine.state.SetAnimation(0, "animation", false);
                    }
                }
                else
                {
                    ShopInducePopupData shopInducePopupData = new ShopInducePopupData(MRUtil.GetLackWealthText(this.m_selectTrack.Data.UpgradeWealthType));
                    ShowPopup(PopupType.ShopInducePopup, shopInducePopupData,
                              okAction: () =>
                              {                                  
                                  ShopPopupData shopPopupData = new ShopPopupData(ShopTabMenu.Other);
                                  MRUtil.ShowShopPopup(shopPopupData, () =>
                                  {
                                      this.Refresh();
                                  });
                              });
                }
            }
        }
    }

    public void onClickTrackInfo()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");
        if (this.m_trackInfoObject)
        {
            this.m_trackInfoObject.SetActive(true);
        }
    }

    public void onClickTrackInfoClose()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");
        if (this.m_trackInfoObject)
        {
            this.m_trackInfoObject.SetActive(false);
        }
    }

    public void onClickTrackResistance()
    {
        // The resistance panel only toggles for tracks with an element other than None.
        if (this.m_selectTrack && this.m_selectTrack.Data.Elemental != Elemental.None && this.m_trackResistanceContentObject)
        {
            this.m_trackResistanceContentObject.SetActive(!this.m_trackResistanceContentObject.activeSelf);
        }
    }
    #endregion
}
