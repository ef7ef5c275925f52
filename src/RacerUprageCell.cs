/*
 * Builds an upgrade card for one racer. Show takes the racer's id from CharacterData and looks up
 * its runtime Character. It fills in the names, stats, team and icon, then calls Refresh(true).
 * Refresh draws the buttons, prices, level and stat animation from that Character, and it runs
 * again after each enchant or shop visit. onClickUpgrade checks the gold and team-badge balances
 * and spends both. It then enchants, saves, refreshes and plays the Spine effect; if either
 * balance is short, it opens a shop-induce popup instead. Refresh and the click handlers read the
 * m_data and m_character that Show stores, so Show must run first.
 */
using UnityEngine;

public class RacerUprageCell : MonoBehaviour {
	[Header("Name")]
	public dhHorizontalLabelAlign	m_nameAlign;
	public UILabel					m_engNameLabel;
	public UILabel					m_nameLabel;

	[Header("Stat")]
	public StatCell 				m_speedStatCell;
	public StatCell 				m_corneringStatCell;
	public StatCell 				m_goldStatCell;
	public StatCell 				m_gearStatCell;

	[Header("Team")]
	public UISprite 				m_teamIconSprite;
	public UILabel 					m_teamNameLabel;

	[Header("Other")]
	public GameObject				m_maxButtonObject;
	public dhUIButton				m_upgradeButton;
	public GameObject				m_infoButtonObject;
	public UISprite					m_characterIconSprite;
	public UILabel					m_levelLabel;

	[Header("Price")]
	public GameObject				m_priceObject;
	public UIGrid					m_priceGrid;
	public UILabel					m_goldPriceLabel;
	public AlignTools				m_goldPriceAlignTools;

	[Header("Team Badge")]
	public UILabel					m_teamBadgeValueLabel;
	public UISprite					m_teamBadgeIconSprite;
	public AlignTools				m_teamBadgeAlignTools;

	[Header("Effect")]
	public Spine.Unity.SkeletonAnimation 	m_effectSpine;

	private	CharacterData						m_data;
	private	Character							m_character;

	public void Show(CharacterData data, int depth) {
		m_data		 			= data;
		// When this lookup tests false, the card is drawn in the unknown state of the else branch.
		// In that state the upgrade button is disabled, the price is hidden and the info button is
		// off.
		m_character 			= CharacterManager.Instance.GetCharacter(data.id);
		// Puts the upgrade effect at the depth the caller passes, so it draws among the
		// surrounding UI widgets.
		Util.SetSpineDepth( m_effectSpine, depth );

		// char
		if (m_character) {

			// name
			if (m_engNameLabel) {
				m_engNameLabel.text	= data.name_eng;	
			}
			if (m_nameLabel) {
				// The native-name label is hidden when the language is English, because
				// m_engNameLabel already shows the English name.
				m_nameLabel.cachedGameObject.SetActive( !(LangPack.langCode == LangPack.LangCode.en) );
				m_nameLabel.text	= data.name;	
			}
			if (m_nameAlign) {
				// Realigns the name labels after their text changes, since the label widths change
				// with it.
				m_nameAlign.Set();
			}

			// stat
			if (m_speedStatCell) {
				// Each stat cell gets the current and next value. StatCell.Show defaults to reset
				// true, so the bars animate up from zero. Refresh(true) at the end of Show repeats
				// this.
				m_speedStatCell.Show( m_character.Speed, m_character.NextSpeed );	
			}
			if (m_corneringStatCell) {
				m_corneringStatCell.Show( m_character.Cornering, m_character.NextCornering );	
			}
			if (m_goldStatCell) {
				m_goldStatCell.Show( m_character.Gold, m_character.NextGold );	
			}

			if (m_gearStatCell) {
				m_gearStatCell.Show( m_character.Gear, m_character.NextGear );	
			}

			// team
			TeamData teamData		= TeamTable.GetData( data.TeamID );
			if (teamData) {
				if (m_teamIconSprite) {
					m_teamIconSprite.cachedGameObject.SetActive(true);
					Util.SetUISpriteFileName( m_teamIconSprite, teamData.IconFileName, true );
				}
				if (m_teamNameLabel) {
					// Wraps the team name in an NGUI colour tag built from teamData.Color, and [-]
					// ends the colour.
					m_teamNameLabel.text	= string.Format("TEAM [{0}]{1}[-]", teamData.Color, teamData.name_eng);	
				}
			}
		}
		else     // unknown.
		{
			if (m_engNameLabel) {
				m_engNameLabel.text	= "????";	
			}
			if (m_nameLabel) {
				m_nameLabel.text	= string.Empty;	
			}
			if (m_nameAlign) {
				m_nameAlign.Set();
			}

			// stat
			if (m_speedStatCell) {
				// Zeros make StatCell hide its mid object, next label and next bar, because each
				// of those is shown only when next is nonzero.
				m_speedStatCell.Show( 0f, 0f );	
			}
			if (m_corneringStatCell) {
				m_corneringStatCell.Show( 0f, 0f );	
			}
			if (m_goldStatCell) {
				m_goldStatCell.Show( 0f, 0f );	
			}
			if (m_gearStatCell) {
				m_gearStatCell.Show( 0f, 0f );	
			}

			// team
			if (m_teamIconSprite) {
				m_teamIconSprite.cachedGameObject.SetActive(false);
			}
			if (m_teamNameLabel) {
				m_teamNameLabel.text	= string.Format("TEAM ????");	
			}

			if (m_levelLabel) {
				// The level label is set here only for unknown racers. For known racers, Refresh
				// writes it.
				m_levelLabel.text		= string.Format("Lv. ??");	
			}

		}

		// Character Icon
		Util.SetUISpriteFileName(m_characterIconSprite, ( !m_character ? string.Format("{0}_off", data.UpgradeIconFileName) : data.UpgradeIconFileName ), true);

		// Info
		if (m_infoButtonObject) {
			m_infoButtonObject.SetActive( m_character );	
		}

		// Calling Refresh with reset true makes the stats restart from zero rather than from
		// earlier values.
		Refresh(true);
	}

	/// <summary>
	/// With reset false, as after an enchant, each stat animates from its previous value to the new
	/// one.
	/// </summary>
	public void	Refresh(bool reset = false) {
		// button
		if (m_upgradeButton) {
			m_upgradeButton.Enabled				= m_character;
			// The button stays visible but disabled for unknown racers. For a known racer it is
			// hidden at max, where the max button below takes its place.
			m_upgradeButton.cacheGameObject.SetActive( !m_character || m_character && !m_character.IsMax );
		}

		if (m_maxButtonObject) {
			m_maxButtonObject.SetActive( m_character && m_character.IsMax );			
		}

		// price
		if (m_priceObject) {
			m_priceObject.SetActive( m_character && !m_character.IsMax );
		}

		// The badge price stays 0 for unknown racers, which keeps the badge price hidden at the
		// check below.
		long teamBadgePrice			= 0;
		if (m_character)
		{
			// stat
			if (m_speedStatCell) {
				m_speedStatCell.Show( m_character.Speed, m_character.NextSpeed, reset );	
			}
			if (m_corneringStatCell) {
				m_corneringStatCell.Show( m_character.Cornering, m_character.NextCornering, reset );	
			}
			if (m_goldStatCell) {
				m_goldStatCell.Show( m_character.Gold, m_character.NextGold, reset);	
			}
			if (m_gearStatCell) {
				m_gearStatCell.Show( m_character.Gear, m_character.NextGear, reset );	
			}

			// team badge price
			teamBadgePrice			= m_character.EnchantTeamBadgePrice;
			// The badge icon and amount are filled in only when the enchant costs badges.
			// Otherwise the line further down hides the badge group.
			if (0 < teamBadgePrice) {
				Util.SetUISpriteFileName( m_teamBadgeIconSprite, MRUtil.GetWealthIcon(WealthType.TeamBadge, m_character.Data.TeamID), true );
				if (m_teamBadgeValueLabel) {
					// The "#,##0" format groups thousands, so 12345 shows as "12,345".
					m_teamBadgeValueLabel.text	= string.Format("{0:#,##0}", teamBadgePrice );	
				}

				if (m_teamBadgeAlignTools) {
					m_teamBadgeAlignTools.SetAllign();	
				}

			}

			// gold price
			if (m_goldPriceLabel) {
				m_goldPriceLabel.text		= string.Format("{0:#,##0}", m_character.EnchantGoldPrice );	
			}

			if (m_goldPriceAlignTools) {
				m_goldPriceAlignTools.SetAllign();	
			}

			// enchant level
			if (m_levelLabel) {
				m_levelLabel.text			= string.Format("Lv. [0ffffc]{0}[-]", m_character.EnchantLevel );	
			}

		}

		// team badge
		if (m_teamBadgeAlignTools) {
			m_teamBadgeAlignTools.cacheGameObject.SetActive( m_character && 0 < teamBadgePrice );	
		}

		if (m_priceGrid) {
			// Re-lays out the price grid, because the badge entry may have just been shown or
			// hidden.
			m_priceGrid.Reposition();	
		}
	}

	#region ui event handler. OnClick 으로 지정.
	public void onClickInfo() {
		if (m_data) {

			CharacterInfoPopupData popupData	= new CharacterInfoPopupData(m_data);
			PopupUI.ShowPopup(PopupType.CharacterInfoPopup, popupData, null, null, true);
		}
	}

	public void onClickUpgrade() {
		if (m_character)
		{
			long goldPrice				= m_character.EnchantGoldPrice;
			// Both balances must be at least their prices before anything is spent. The enchant
			// then runs only if UseGold and UseTeamBadge both return true.
			long teamBadgePrice			= m_character.EnchantTeamBadgePrice;

			// 자원 검사.
			if ( !(Wealth.Instance.Gold < goldPrice) 
				&& !(Wealth.Instance.GetTeamBadge(m_character.Data.TeamID) < teamBadgePrice) )
			{
				// 차감.
				if ( Wealth.Instance.UseGold(goldPrice) 
					&& Wealth.Instance.UseTeamBadge(m_character.Data.TeamID, teamBadgePrice)  )
				{
					// sound
					SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "upgrade", false);

					// The enchant is applied and saved before Refresh, so the card animates from
					// the old stat values to the new ones.
					m_character.OnEnchant();
					CharacterManager.Instance.SaveCharacterData();

					Refresh();

					// effect
					if (m_effectSpine) {
						// Activating and re-initialising the Spine skeleton replays the one-shot
						// animation from its start on every upgrade.
						m_effectSpine.gameObject.SetActive(true);
						m_effectSpine.Initialize(true);
						m_effectSpine.state.SetAnimation( 0, "animation", false );
					}

					// 강화 했당.
					GameLayer.Instance.UpdateTrackGoldPerSec();
				}
			}
			else 	// 부족.
			{
				// Gold being enough means the badges were short. When gold is short, the gold
				// popup is shown even if badges are short too.
				if ( !(Wealth.Instance.Gold < goldPrice) )  // 뱃지 부족.
				{

					// 팝업 유도.
					ShopInducePopupData popupData	= new ShopInducePopupData( LangPack.Get("ShopInducePopupDescTeamBadge") );
					// Confirming the popup opens the shop on its Other tab, and the shop's
					// callback refreshes this card.
					PopupUI.ShowPopup(PopupType.ShopInducePopup, popupData, 
						( () => {

							ShopPopupData shopPopupData		= new ShopPopupData(ShopTabMenu.Other);
							MRUtil.ShowShopPopup(shopPopupData, (	() => {
								Refresh();
							} ));
						} ), null, true );
				}
				else 		// 금 부족.
				{

					// 팝업 유도.
					ShopInducePopupData popupData	= new ShopInducePopupData( LangPack.Get("ShopInducePopupDescGold") );
					// This is the same shop flow as the badge case, with the gold description
					// text.
					PopupUI.ShowPopup(PopupType.ShopInducePopup, popupData, 
						( () => {

							ShopPopupData shopPopupData		= new ShopPopupData(ShopTabMenu.Other);
							MRUtil.ShowShopPopup(shopPopupData, (	() => {
								Refresh();
							} ));
						} ), null, true );

				}
			}
		}
	} 
	#endregion

}
