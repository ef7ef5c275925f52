/*
 * Introduces the unlocked car's character, team and team track after an unlock. SetPopupInfo
 * passes the car data to Show, which fills the widgets level by level: character from the car,
 * team from the character, track from the team id. When a level's data is missing, the deeper
 * widgets keep their previous content. When the popup is destroyed the first time (tracked in
 * PlayerPrefs), it opens a review popup, and after that closes, a package offer if shop entry 13
 * is valid.
 */
using UnityEngine;

public class UnlockCarInfoPopupData : PopupData
{
    public CarData cardata = null;

    public UnlockCarInfoPopupData(CarData cardata) { this.cardata = cardata; }
}

public class UnlockCarInfoPopup : PopupUI
{
	#region MemberVariable
	public UISprite m_characterSprite = null;
    public UISprite m_teamSprite = null;
    public UITexture m_trackTexture = null;

    public UILabel m_characterLabel = null;
    public UILabel m_teamLabel = null;
    public UILabel m_trackLabel = null;
    public UILabel m_trackDescLabel = null;
    public UILabel m_trackBuffLabel = null;

    [Header("Track Resistance")]
    public UISprite m_trackResistanceIconSprite = null;
    public GameObject m_trackResistanceContentObject = null;
    public UILabel m_trackResistanceContentLabel = null;
    #endregion

    #region OverrideMethod
    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        UnlockCarInfoPopupData data = popupData as UnlockCarInfoPopupData;
        // Show runs before the base setup, and only when the data is an UnlockCarInfoPopupData.
        if (data)
        {
            Show(data.cardata);
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }
    #endregion

    #region Method
    public void Show(CarData data)
    {
        // The unlock sound plays even when data is null.
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "lock_open");

        if (data)
        {
            var characterData = CharacterTable.GetData(data.CharacterID);
            if (characterData)
            {
                Util.SetUISpriteFileName(this.m_characterSprite, characterData.UpgradeIconFileName, true);                
                if (this.m_characterLabel)
                {
                    this.m_characterLabel.text = string.Format(LangPack.Get("UnlockCharacterDesc"), characterData.name);
                }

                var teamData = TeamTable.GetData(characterData.TeamID);
                if (teamData)
                {
                    Util.SetUISpriteFileName(this.m_teamSprite, teamData.IconFileName, true);
                    if (this.m_teamLabel)
                    {
                        this.m_teamLabel.text = string.Format(LangPack.Get("UnlockTeamDesc"), teamData.name);
                    }

                    // The track is looked up by the character's team id, not by the car.
                    var trackData = TrackTable.GetDataWithTeamID(characterData.TeamID);
                    if (trackData)
                    {
                        Util.SetUITexture(this.m_trackTexture, "Track", trackData.ImageFileName);
                        if (this.m_trackBuffLabel)
                        {
                            this.m_trackBuffLabel.text = LangPack.Get($"TrackBuff_{trackData.id}");
                        }
                        if (this.m_trackDescLabel)
                        {
                            this.m_trackDescLabel.text = LangPack.Get($"TrackDesc_{trackData.id}");
                        }
                        if (this.m_trackLabel)
                        {
                            this.m_trackLabel.text = string.Format(LangPack.Get("UnlockTrackDesc"), teamData.name, trackData.name);
                        }

                        Util.SetUISpriteFileName(this.m_trackResistanceIconSprite, trackData.TrackResistanceIconName, true);
                        if (this.m_trackResistanceContentObject)
                        {
                            this.m_trackResistanceContentObject.SetActive(false);
                        }
                        if (this.m_trackResistanceContentLabel)
                        {
                            // ElementalResistance is scaled to a percentage, so 0.1 is shown as
                            // 10.
                            this.m_trackResistanceContentLabel.text = string.Format(LangPack.Get("TrackResistanceDesc"), trackData.ElementalResistance * 100.0f);
                        }
                    }
                }
            }
        }
    }
       
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The flag is set to 1 before the review popup is shown, so this chain runs only while the
        // stored value is still 0.
        if (PlayerPrefs.GetInt(Config.INDUCE_REVIEW_POPUP_KEY, 0) == 0)
        {
            PlayerPrefs.SetInt(Config.INDUCE_REVIEW_POPUP_KEY, 1);

            var popup = ShowPopup(PopupType.ReviewPopup, null, null, null, true);
            // The package offer waits until the review popup is destroyed, so the two popups open
            // one after the other.
            popup.onDestoryCallback = () =>
            {
                var shop_data = ShopTable.GetData(13);
                // The package popup opens only when shop entry 13 exists and ShopStorageManager
                // accepts it.
                if (shop_data && DH_Singleton<ShopStorageManager>.Instance.Valid(shop_data))
                {
                    PackagePopupData package_popup_data = new PackagePopupData(shop_data);
                    ShowPopup(PopupType.PackagePopup, package_popup_data, null, null, true);
                }
            };
        }
    }

    #endregion

    #region CallBackMethod
    public void onClickTrackResistance()
    {
        // Unlike TrackPopup, this toggle does not check the track's element.
        if (this.m_trackResistanceContentObject)
        {
            this.m_trackResistanceContentObject.SetActive(!this.m_trackResistanceContentObject.activeSelf);
        }
    }
    #endregion
}
