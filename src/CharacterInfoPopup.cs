/*
 * Character profile with team and car icons, a looping Spine animation and typed-out text.
 * SetPopupInfo loads the icons and skeleton and stores m_data. FinishedOpenAnimation reveals the
 * layer and schedules two sounds, and FinishedLineAnimation starts two typewriter chains; it does
 * nothing if no character data was stored. The car icon button opens that car's info popup.
 */
using UnityEngine;

using Spine.Unity;

public class CharacterInfoPopupData : PopupData
{
	public CharacterData characterData;

	public CharacterInfoPopupData (CharacterData data)
	{
		characterData = data;
	}
}

public class CharacterInfoPopup : PopupUI
{
	public GameObject m_layerObject;
	public SkeletonAnimation m_characterSpine;

	[Header ("Name")]
	public Typewriter m_nameEngTypewriter;
	public Typewriter m_nameKorTypewriter;
	public dhHorizontalLabelAlign m_nameAlign;

	[Header ("Info")]
	public Typewriter m_infoTypewriter;
	public Typewriter m_descTypewriter_1;
	public Typewriter m_descTypewriter_2;

	[Header ("Team")]
	public UISprite m_teamIconSprite;

	[Header ("Car")]
	public UISprite m_carIconSprite;

	CharacterData m_data;

	public override void SetPopupInfo (PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
	{
		SoundManager.instance.PlaySound (SoundManager.SoundType.effect, "menu", false);

		CharacterInfoPopupData data = popupData as CharacterInfoPopupData;
		if (data) {
			m_data = data.characterData;
			if (m_data) {
				TeamData teamData = TeamTable.GetData (m_data.TeamID);
				if (teamData)
					Util.SetUISpriteFileName (m_teamIconSprite, teamData.IconFileName, true);
				
				CarData carData = CarTable.GetData (m_data.CarID);
				if (carData) {
					MRUtil.SetCarSpriteAtlas (m_carIconSprite, carData.AtlasNum);
					Util.SetUISpriteFileName (m_carIconSprite, carData.IconFileName, true);
				}

				if (m_characterSpine) {
					// Builds the skeleton path from Model: a model named A loads
					// Character/A/skeleton_SkeletonData.
					m_characterSpine.skeletonDataAsset = ResourcesManager.LoadAsset<SkeletonDataAsset> (AssetManager.AssetBundleType.None, string.Format ("Character/{0}/skeleton_SkeletonData", m_data.Model));
					m_characterSpine.initialSkinName = m_data.Skin;
					// Initialize(true) rebuilds the skeleton with the new asset and skin; only
					// after that is the looping "animation" set on track 0.
					m_characterSpine.Initialize (true);
					m_characterSpine.state.SetAnimation (0, "animation", true);
				}
			}
		}

		base.SetPopupInfo (popupType, popupData, okAction, cancelAction, param);
	}

	void playEffectSound ()
	{
		SoundManager.instance.PlaySound (SoundManager.SoundType.effect, "menu", false);
	}

	public void FinishedOpenAnimation ()
	{
		if (m_layerObject)
			m_layerObject.SetActive (true);

		// Both sounds are scheduled by method name, at 0.45 and 1.5 seconds after the open
		// animation ends.
		Invoke ("playEffectSound", 0.45f);
		Invoke ("playEffectSound", 1.5f);
	}

	public void FinishedLineAnimation ()
	{
		if (m_data) {
			if (m_nameEngTypewriter) {
				// After the English name finishes typing, its callback types the local name, left
				// blank when the language is English, and realigns the name row as soon as that
				// typing starts.
				m_nameEngTypewriter.Show (m_data.name_eng, delegate {
					if (m_nameKorTypewriter)
						m_nameKorTypewriter.Show (LangPack.langCode != LangPack.LangCode.en ? m_data.name : string.Empty, null, 0.05f);
					
					if (m_nameAlign)	m_nameAlign.Set ();
				}, 0.05f);
			}

			// This chain runs alongside the name chain: "INFO", then the description, then the
			// translated SubDesc, each starting when the one before it finishes.
			if (m_infoTypewriter)
				m_infoTypewriter.Show ("INFO", delegate {
					if (m_descTypewriter_1)
						m_descTypewriter_1.Show (m_data.descript, delegate {
							if (m_descTypewriter_2)
								m_descTypewriter_2.Show (LangPack.Get (m_data.SubDesc), null, 0.01f);
						}, 0.01f);
				}, 0.05f);
		}
	}

	public void onClickCar ()
	{
		SoundManager.instance.PlaySound (SoundManager.SoundType.effect, "btn_main", false);

		if (m_data) {
			CarData carData = CarTable.GetData (m_data.CarID);
			if (carData) {
				// Passing false means closing the car popup skips the unlock popup and goes
				// straight to the time attack and PvP open popups.
				CarInfoPopupData popupData = new CarInfoPopupData (carData, false);
				PopupUI.ShowPopup (PopupType.CarInfoPopup, popupData, null, null, true);
			}
		}
	}
}
