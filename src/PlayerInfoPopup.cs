/*
 * Fills the player info popup with level, experience and gold per second, plus lifetime counts of
 * fusions, rare cars and watched ads. These values come from MRUser, GameLayer and RecordManager.
 * The Spine decorations are set one above the popup's lowest depth, and the content object is
 * turned on only when the open tween finishes.
 */
using UnityEngine;
using Spine.Unity;

public class PlayerInfoPopup : PopupUI {
	public GameObject m_contentObject;
	public SkeletonAnimation[] m_decos;
	public UILabel m_levelLabel;
	public UILabel m_expLabel;
	public UILabel m_goldLabel;
	public UILabel m_carFusionLabel;
	public UILabel m_rareCarLabel;
	public UILabel m_adLabel;

	public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
	{
		for (int i = 0; i < m_decos.Length; i++) {
			// LowDepth + 1 places each decoration just above the popup's base layer, so it draws
			// over the background.
			Util.SetSpineDepth (m_decos [i], LowDepth + 1);
		}

		if (m_levelLabel) {
			// The bracketed code wraps only the level value in label color markup, and [-] ends
			// it.
			m_levelLabel.text = string.Format("LEVEL  [0ffffc]{0}[-]", DH_Singleton<MRUser>.Instance.Level);
		}

		if (m_expLabel && DH_Singleton<MRUser>.Instance.PlayerLevelData) {
			// Shown as current over required experience, for example 30/100. It is skipped when no
			// level data is found.
			m_expLabel.text = string.Format("[0ffffc]{0}[-]/{1}", DH_Singleton<MRUser>.Instance.Exp, DH_Singleton<MRUser>.Instance.PlayerLevelData.Exp);
		}

		if (m_goldLabel) {
			m_goldLabel.text = string.Format("{0:0.#} GOLD", UI_Singleton<GameLayer>.Instance.GoldPerSec);
		}

		if (m_carFusionLabel) {
			m_carFusionLabel.text = string.Format("{0}", DH_Singleton<RecordManager>.Instance.Get(RecordType.FusionCar));
		}

		if (m_rareCarLabel) {
			m_rareCarLabel.text = string.Format("{0}", DH_Singleton<RecordManager>.Instance.Get(RecordType.GainRareCar));
		}

		if (m_adLabel) {
			m_adLabel.text = string.Format("{0}", DH_Singleton<RecordManager>.Instance.Get(RecordType.WatchAD));
		}

		base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
	}

	public void FinishedOpenTween() {
        if (m_contentObject)
        {
            m_contentObject.SetActive(true);
        }
	}
}
