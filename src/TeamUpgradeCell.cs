/*
 * Builds the upgrade card for a team buff. Show stores the TeamData and fills in the names, large
 * icon, member thumbnails and buff description, then calls Refresh. Refresh looks up the buff by
 * team id and writes the current and next percentages and the level. It also sets the button's
 * badge cost and enables the button only when a member passes isCharacter and the cost is
 * positive. onClick spends team badges and enchants the buff, then refreshes and plays the effect;
 * if spending fails, it opens a shop-induce popup.
 */
using UnityEngine;

public class TeamUpgradeCell : RHMonoBehaviour {
	[Header("Name")]
	public dhHorizontalLabelAlign	m_nameAlign;
	public UILabel					m_engNameLabel;
	public UILabel					m_nameLabel;

	[Header("Team Buff")]
	public UILabel  				m_teamBuffLabel;

	public UILabel  				m_teamBuffSubLabel;

	public dhVerticalLabelAlign 	m_teamBuffAlign;

	public UILabel					m_currentValueLabel;

	public UILabel					m_nextValueLabel;

	[Header("Other")]
	public UISprite					m_iconSprite;
	public UILabel					m_levelLabel;
	public ThumbnailCharacterCell[]	m_teamRacerCells;
	public dhUIButton				m_button;

	public Spine.Unity.SkeletonAnimation 	m_effectSpine;

	private	TeamData						m_data;

	public void 	Show(TeamData data, int depth) {
		m_data        = data;
		Util.SetSpineDepth( m_effectSpine, depth );

		if (data) {

			if (m_engNameLabel) {
				// The word "Team" is tinted with an NGUI colour tag, and [-] ends the colour.
				m_engNameLabel.text	= string.Format("[0ffffc]Team[-] {0}", data.name_eng);	
			}
			if (m_nameLabel) {
				m_nameLabel.cachedGameObject.SetActive( !(LangPack.langCode == LangPack.LangCode.en) );
				m_nameLabel.text	= string.Format("{0} {1}", LangPack.Get("Team"), data.name);	
			}
			if (m_nameAlign) {
				m_nameAlign.Set();
			}

			Util.SetUISpriteFileName(m_iconSprite, data.IconFileNameLarge, true);

			// Each thumbnail gets the member id at its own index. Thumbnails beyond the member
			// list get id 0 and are hidden, so with 3 ids and 4 cells the fourth cell is hidden.
			for (int i = 0; i < m_teamRacerCells.Length; i++) {
				m_teamRacerCells[i].Show( i < data.TeamCharacterIDs.Length ? data.TeamCharacterIDs[i] : 0, 	i < data.TeamCharacterIDs.Length );
			}

			// If no buff is found for this team id, the buff description labels keep their
			// previous text.
			TeamBuff teamBuff		= TeamBuffManager.Instance.GetTeamBuff(m_data.id);
			if (teamBuff) {
				if (m_teamBuffLabel) {
					m_teamBuffLabel.text	= teamBuff.GetDesc();
				}
				if (m_teamBuffSubLabel) {
					m_teamBuffSubLabel.text	= teamBuff.GetSubDesc();
				}
				if (m_teamBuffAlign) {
					m_teamBuffAlign.Set();
				}
			}
		}

		Refresh();
	}

	public void Refresh() {
		bool	isEnchant		= false;

		bool	hasRacerChar	= false;
		if (m_data) {

			// The loop stops at the first team member for which isCharacter is true. One member is
			// enough to allow upgrading.
			for (int i = 0; i < m_data.TeamCharacterIDs.Length; i++) {
				if (CharacterManager.Instance.isCharacter(m_data.TeamCharacterIDs[i])) {
					hasRacerChar	= true;
					break;
				}
			}

			TeamBuff teamBuff		= TeamBuffManager.Instance.GetTeamBuff(m_data.id);
			if (teamBuff) {
				if (m_currentValueLabel) {
					// The buff value is a fraction shown as a percent with at most one decimal, so
					// 0.125 shows as "12.5%".
					m_currentValueLabel.text	=  string.Format("{0:0.#}%", teamBuff.Value * 100f );
				}

				if (m_nextValueLabel) {
					m_nextValueLabel.text		=  teamBuff.IsMax ? "MAX" : string.Format("{0:0.#}%", teamBuff.GetEnchantNextValue() * 100f );
				}

				if (m_levelLabel) {
					m_levelLabel.text			= string.Format("Lv. [0ffffc]{0}[-]", teamBuff.EnchantLevel);
				}

				// 구성원 있다?
				if (hasRacerChar) {
					
					// 강화 비용.
					int price				= teamBuff.GetEnchantPrice();
					// The cost appears on the button only when a member is present and the price
					// is positive. This is also the only place isEnchant becomes true.
					if (0 < price && m_button) {

						m_button.SetIconSpriteName(m_data.BadgeIconFileName);
						m_button.SetValue(string.Format("{0:#,##0}", price));

						isEnchant			= true;
					}
				}

				// 맥스?
				if (m_button) {
					// At max the button is hidden, whatever the checks above decided.
					m_button.cacheGameObject.SetActive(!teamBuff.IsMax);
				}
			}
		}

		if (m_button) {
			// When m_data or the buff is missing, both flags stay false and the button is
			// disabled.
			m_button.Enabled					= ( hasRacerChar && isEnchant );
		}
	}

	public void onClick() {
		// 품고 있냐?
		Debug.Log("onClick");
		if (m_data) {
			// The result of UseTeamBadge alone chooses between enchanting and opening the shop
			// popup. No balance check happens first.
			TeamBuff teamBuff		= TeamBuffManager.Instance.GetTeamBuff(m_data.id);
			if (teamBuff) {
				// 자원 검사.
				if ( Wealth.Instance.UseTeamBadge(m_data.id, teamBuff.GetEnchantPrice()) )
				{
					// sound
					SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "upgrade", false);

					// The buff is enchanted before Refresh, so the labels show the new level and
					// the next cost.
					TeamBuffManager.Instance.OnEnchantTeamBuff(m_data.id);

					Refresh();

					// effect
					if (m_effectSpine) {
						m_effectSpine.gameObject.SetActive(true);
						m_effectSpine.Initialize(true);
						m_effectSpine.state.SetAnimation( 0, "animation", false );
					}

					// 강화 했당.
					GameLayer.Instance.UpdateTrackGoldPerSec();
				}
				else {	// 뱃지 부족.
					SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main", false);

					// 팝업 유도.
					ShopInducePopupData popupData	= new ShopInducePopupData( LangPack.Get("ShopInducePopupDescTeamBadge") );
					// Confirming the popup opens the shop's Other tab, and the shop's callback
					// refreshes this card.
					PopupUI.ShowPopup(PopupType.ShopInducePopup, popupData, 
						( () => {

							ShopPopupData shopPopupData		= new ShopPopupData(ShopTabMenu.Other);
							MRUtil.ShowShopPopup(shopPopupData, (	() => {
								Refresh();
							} ));

						}), null, true);
				}
			}
		}
	}

}
