/*
 * Drives the main game screen's HUD. Init gives the speed-up, quick-merge and sponsor timers
 * finish callbacks that re-run the matching update method, then runs each update and Refresh once.
 * Each update method stops and resets its timer, then either counts down to an end time held by
 * the user object or shows a fixed label. The onClick handlers play a sound and then open a popup
 * or toggle a panel. Several of them log a Firebase event only on the first click, tracked by a
 * PlayerPrefs flag. Buying a car spends gold, adds a tier 1 or 2 car, places it in its garage slot
 * and records the purchase.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using System;
using Facebook.Unity;
using Firebase.Analytics;

public class GameUI : UI_Singleton<GameUI>
{
	/// <summary>
	/// Starts true, so the first garage tap hides the garage.
	/// </summary>
	bool		isShowGarage = true;

	[Header("Garage")]
	public	SkeletonAnimation	m_garageSpine;
	public	GameObject		m_garageLayerObject;

	[Header("TrackGold")]
	public	UILabel				m_trackGoldPerSecLabel;

	[Header("Player")]
	public	PlayerThumbnailUI		m_playerThumbnailUI;

	[Header("Speed")]
	public	TimerUI				m_speedTimeUI;
	public	GameObject			m_speedUpParticle;
	public	GameObject			m_tempSakuraParticle;
	public	SkeletonAnimation	m_speedupBtnSpine;

	[Header("Purchase Car")]
	public	dhUIButton			m_purchaseCarButton;

	[Header("Sell")]
	public	Transform			m_sellTrans;
	public	GameObject			m_sellObject;
	public	ParticleSystem		m_sellCoinParticle;
	public	FinishEffectObject	m_sellEffectObject;

	[Header("Quick Merge")]
	public	TimerUI				m_quickMergeTimerUI;
	public	GameObject			m_quickMergeEffectObject;
	public	GameObject			m_quickMergeButtonObject;

	[Header("Drop Down Menu")]
	public	GameObject			m_dropDownMenuCenterObject;
	public	dhUIButton			m_dropDownMenuButton;
	public	dhUIButton			m_rareBoxButton;
	public	GameObject			m_timeAttackButtonLockObject;
	public	GameObject			m_pvpButtonLockObject;
	/// <summary>
	/// SetDropDownMenuVisible flips the menu objects rather than setting them, so this flag and
	/// their active state must change together.
	/// </summary>
	bool				m_dropDownMenuOpen		= false;

	[Header("Sponsor")]
	public	UISprite		m_sponsorButtonSprite;
	public	GameObject		m_sponsorTimeFrameObject;
	public	TimerUI			m_sponsorTimerUI;

	[Header("Other")]
	public	GameObject			m_CheatButton;

	/// <summary>
	/// Filled on first use by UpdateRareBox or onClickBuyRareBox; if the table has no entry it
	/// stays null and the lookup repeats next time.
	/// </summary>
	ShopData			m_rareBoxShopData;

	public void Init()
	{
		if( m_playerThumbnailUI != null )
		{
			m_playerThumbnailUI.Init();
		}

		if( m_speedTimeUI != null )
		{
			m_speedTimeUI.setTextType( TimerUI.TextType.MMSS );
			m_speedTimeUI.setFinishedCallback( delegate {
				// The broadcast reaches OnChangeSpeedUp below, which resets this timer's display,
				// and the game layer then recomputes track gold per second.
				UIRoot.Broadcast( "OnChangeSpeedUp" );
				UI_Singleton<GameLayer>.Instance.UpdateTrackGoldPerSec();
			} );
		}

		if( m_quickMergeTimerUI != null )
		{
			m_quickMergeTimerUI.setTextType( TimerUI.TextType.MMSS );
			m_quickMergeTimerUI.setFinishedCallback( delegate {
				UpdageQuickMerge();
			} );
		}

		if( m_sponsorTimerUI != null )
		{
			m_sponsorTimerUI.setTextType( TimerUI.TextType.MMSS );
			m_sponsorTimerUI.setFinishedCallback( delegate {
				updateSponsorButton();
			} );
		}

		updateSpeedTimer();
		UpdageQuickMerge();

		updateSponsorButton();

		// Runs after the timers are set up so the purchase price and quick-merge button reflect
		// the current state.
		Refresh();

		if( m_CheatButton != null )
			m_CheatButton.SetActive( Config.DEVELOPMENT );
	}

	public override void Refresh()
	{
		base.Refresh();

		updatePurchaseCar();

		if( m_quickMergeButtonObject != null )
		{
			// Shown once the user's level reaches the open level; e.g. with an open level of 5,
			// level 4 hides the button and level 5 shows it.
			m_quickMergeButtonObject.SetActive( ConfigTable.QuickMergeButtonOpenLevel <= MRUser.Instance.Level );
		}
	}

	void updatePurchaseCar()
	{
		if( m_purchaseCarButton != null )
		{
			m_purchaseCarButton.SetValue( string.Format( "{0}", RecordManager.Instance.CarPurchasePrice ) );
		}
	}

	public void UpdageQuickMerge()
	{
		if( m_quickMergeTimerUI != null )
		{
			// Stopping and resetting first means a restart always begins from a cleared timer,
			// whichever branch follows.
			m_quickMergeTimerUI.stopTimer();
			m_quickMergeTimerUI.Reset();

			if( MRUser.Instance.isQuickMerge() )
			{
				m_quickMergeTimerUI.startTimer( MRUser.Instance.QuickMergeEndTime, 1.0f );
			}
			else
			{
				m_quickMergeTimerUI.SetValue( "Quick" );
			}
		}

		if( m_quickMergeEffectObject != null )
		{
			// The effect object is on only while quick merge is active.
			m_quickMergeEffectObject.SetActive( MRUser.Instance.isQuickMerge() );
		}
	}

	public void UpdateRareBox()
	{
		if( m_rareBoxShopData == null )
		{
			m_rareBoxShopData = ShopTable.GetData( Config.CONST_SUPER_RARE_BOX_SHOP_ID );
		}
		if( m_rareBoxShopData != null && m_rareBoxButton != null )
		{
			m_rareBoxButton.SetValue( string.Format( "{0}", m_rareBoxShopData.Price ) );
		}
	}


	public void SetTrackGoldPerSec( float v )
	{
		if( m_trackGoldPerSecLabel != null )
		{
			// The "0.#" format keeps at most one decimal: 12.34 shows "12.3G PER SEC" and 5 shows
			// "5G PER SEC".
			m_trackGoldPerSecLabel.text = string.Format( "{0:0.#}G PER SEC", v ); 
		}
	}

	public bool IsNearDistanceSell( Vector3 pt )
	{
		if( m_sellTrans != null )
		{
			// A point closer than 0.15 world units to the sell spot counts as over it; with no
			// sell transform nothing counts.
			return 0.15f >  Vector3.Distance( pt, m_sellTrans.position );
		}
		return false;
	}

	public void SetSellVisible( bool b )
	{
		if( m_sellObject != null )
		{
			m_sellObject.SetActive( b );
		}
	}

	/// <summary>
	/// Message handler reached through UIRoot broadcasts; it only re-runs updateSpeedTimer.
	/// </summary>
	void OnChangeSpeedUp()
	{
		updateSpeedTimer();
	}

	/// <summary>
	/// Also reached by broadcast, since the particle below depends on the effects setting.
	/// </summary>
	void OnChangeEffectEnabled()
	{
		updateSpeedTimer();
	}

	void updateSpeedTimer()
	{
		if( m_speedTimeUI != null )
		{
			m_speedTimeUI.stopTimer();
			m_speedTimeUI.Reset();

			if( MRUser.Instance.isSpeedUp() )
			{
				m_speedTimeUI.startTimer( MRUser.Instance.SpeedUpEndTime, 1.0f );
			}
			else
			{
				m_speedTimeUI.SetValue( "SPEEDX2" );
			}
		}

		if( m_speedUpParticle != null )
		{
			// The particle needs both effects enabled and speed-up active.
			m_speedUpParticle.gameObject.SetActive( MRUser.Instance.EffectEnabled && MRUser.Instance.isSpeedUp() );
		}

		if( m_speedupBtnSpine != null )
		{
			// Re-initializing the skeleton before setting the animation makes the looping on or
			// off animation replace the previous one.
			m_speedupBtnSpine.Initialize( true );
			m_speedupBtnSpine.state.SetAnimation( 0, MRUser.Instance.isSpeedUp() ? "on" : "off", true );
		}

		if( PlayerPrefsManager.IsOnMusic() )
		{
			string tBgm = MRUser.Instance.isSpeedUp() ? SoundManager.bgmSoundName.bgm_speed.ToString() : SoundManager.bgmSoundName.bgm_ingame.ToString();

			// The background music is switched only when it differs from the one last played, so
			// repeated updates don't restart the track.
			if( SoundManager.instance.GetPreBgmName().Equals( tBgm ) == false )
			{
				SoundManager.instance.StopBgm();
				SoundManager.instance.PlayBgm(SoundManager.SoundType.bgm, tBgm, 1f );
			}
		}
	}

	void updateSponsorButton()
	{
		// Cancels any pending self-call first, so at most one scheduled recheck exists.
		if( IsInvoking( "updateSponsorButton"))
		{
			CancelInvoke("updateSponsorButton");
		}

		bool is_valid_sponsor = MRUser.Instance.ValidSponsor();

		if( m_sponsorTimerUI != null )
		{
			m_sponsorTimerUI.stopTimer();
			m_sponsorTimerUI.Reset();

			if( is_valid_sponsor == false )
			{
				// The next free time is the last reward time plus the interval; e.g. with a 3600 s
				// interval and now 1800 s after the last reward, ts is 1800 s and the recheck runs
				// after 1802 s.
				DateTime next_time = MRUser.Instance.LastSponsorGainRewardTime.AddSeconds( Config.CONST_SPONSOR_INTERVAL_SEC );
				TimeSpan ts = next_time - DateTime.Now;
				m_sponsorTimerUI.startTimer( next_time, 1.0f );
				Invoke( "updateSponsorButton", (int) ts.TotalSeconds + 2 );
			}
			else
			{
				m_sponsorTimerUI.SetValue( "FREE" );
			}
		}
	}

	public void ShowSellCoinEffect( int gold )
	{
		// The particle depends on the effects setting, while the gold effect object below is shown
		// either way.
		if( MRUser.Instance.EffectEnabled )
		{
			if( m_sellCoinParticle != null )
			{
				m_sellCoinParticle.gameObject.SetActive( true );
				m_sellCoinParticle.Play();
			}
		}
		if( m_sellEffectObject != null )
		{
			m_sellEffectObject.Show( WealthType.Gold, 0, gold, 0, m_sellCoinParticle.transform.position );
		}
	}

	public void onClickPlayerInfo()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		PopupUI.ShowPopup( PopupType.PlayerInfoPopup );
	}

	public void onClickGarage()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_garage" );

		isShowGarage = !isShowGarage;

		if( isShowGarage )
		{
			UI_Singleton<GarageUI>.Instance.Show();
		}
		else
		{
			UI_Singleton<GarageUI>.Instance.Hide();
		}

		if( m_garageSpine != null )
		{
			m_garageSpine.Initialize( true );
			// The garage button's looping animation follows the new garage state.
			m_garageSpine.state.SetAnimation( 0, isShowGarage ? "on" : "off", true );
		}
	}

	public void onClickQuest()
	{
	}

	public void onClickSpeedUP()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "menu" );

		PopupUI.ShowPopup( PopupType.SpeedUpPopup );

		if( Config.IsFirebaseEnabled )
		{
			// The event is logged only while the PlayerPrefs flag is 0, and setting it to 1 stops
			// later logs from this device.
			if( PlayerPrefs.GetInt( Config.FIREBASE_CLICK_BUTTON_SPEED, 0 ) == 0 )
			{
				FirebaseAnalytics.LogEvent("speed_btn",
					"percent",
					1d);
				PlayerPrefs.SetInt(Config.FIREBASE_CLICK_BUTTON_SPEED, 1);
			}
		}
	}

	public void onClickBuyCar()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

		int slot_index = CarManager.Instance.GetEmptySlot(GarageType.Normal, 0 );
		// A negative slot index means the normal garage has no free slot.
		if( 0 <= slot_index )
		{
			long gold = RecordManager.Instance.CarPurchasePrice;

			// Gold is spent before the car is added; when UseGold returns false, no car is bought
			// and the lack-of-gold alert is shown.
			if( Wealth.Instance.UseGold( gold ) == true )
			{
				bool is_tierup = false;

				int NewCarTier = 1;

				Buff buff = BuffManager.Instance.GetBuff(SkillType.CarPurchaseTierUp);
				// Random.value lies between 0 and 1, so a buff value of 0.2 gives about a
				// one-in-five chance of a tier 2 car.
				if (buff != null && UnityEngine.Random.value < buff.Value)
				{
					is_tierup = true;
					NewCarTier = 2;
				}

				Car tCar = CarManager.Instance.AddCar( NewCarTier, -1 );
				if( tCar != null )
				{
					// The slot UI is found from the slot index the new car reports.
					CarSlot car_slot = UI_Singleton<GarageUI>.Instance.GetCarSlot( GarageType.Normal, 0, tCar.SlotIndex );
					if( car_slot != null )
					{
						car_slot.SetCar( tCar );
						car_slot.AnimationAppearCarEffect();

						if (is_tierup == true)
						{
							car_slot.ShowAlert(LangPack.Get("SelfAlertTierUpBuff"));
						}

						QuestManager.Instance.AddQuestValue( QuestType.CarPurchase, 1, tCar.Data.id );

						AchievementManager.Instance.AddAchievementValue(AchievementType.CarPurchase, 1);
					}
				}
				// Recorded whenever gold was spent; updatePurchaseCar then shows the price read
				// after this record.
				RecordManager.Instance.PurchaseCar();

				updatePurchaseCar();

				if( Config.IsFirebaseEnabled )
				{
					if( PlayerPrefs.GetInt( Config.FIREBASE_CLICK_BUTTON_BUY_CAR, 0 ) == 0 )
					{
						FirebaseAnalytics.LogEvent("buy_car",
							"percent",
							1d);
						PlayerPrefs.SetInt(Config.FIREBASE_CLICK_BUTTON_BUY_CAR, 1);
					}
				}
			}
			else
			{
				AlertManager.Instance.Show( AlertType.Warning, LangPack.Get("AlertWarningLackGold") );
			}
		}
		else
		{
			AlertManager.Instance.Show( AlertType.Warning, LangPack.Get("AlertWarningNormalGarageSlot") );
		}
	}

	public void onClickUpgrade()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "menu" );

		UICamera.ValidTouch = false;
		PopupUI.ShowPopup( PopupType.UpgradePopup );

		if( Config.IsFirebaseEnabled )
		{
			if( PlayerPrefs.GetInt( Config.FIREBASE_CLICK_BUTTON_UPGRADE, 0 ) == 0 )
			{
				FirebaseAnalytics.LogEvent("upgrade_btn",
					"percent",
					1d);
				PlayerPrefs.SetInt(Config.FIREBASE_CLICK_BUTTON_UPGRADE, 1);
			}
		}
	}

	public void onClickQuickMerge()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		// With quick merge active, the tap merges at once; otherwise the popup opens, and the
		// start effect shows on close only if quick merge became active.
		if( MRUser.Instance.isQuickMerge() )
		{
			UI_Singleton<GarageUI>.Instance.AutoMergeCar();
		}
		else
		{
			PopupUI popup = PopupUI.ShowPopup( PopupType.QuickMergePopup );
			popup.onDestoryCallback = delegate () {

				if( MRUser.Instance.isQuickMerge() )
				{
					UI_Singleton<StatusEffectManger>.Instance.ShowQuickMergeStart();
				}

			};
		}
	}

	public void onClickSponsor()
	{
		// Taps do nothing while the sponsor is not yet valid; closing the popup recomputes the
		// button and its timer.
		if( MRUser.Instance.ValidSponsor() == true )
		{
			PopupUI popup = PopupUI.ShowPopup( PopupType.SponsorPopup );
			popup.onDestoryCallback = delegate () {
				updateSponsorButton();
			};

			if( Config.IsFirebaseEnabled )
			{
				if( PlayerPrefs.GetInt( Config.FIREBASE_CLICK_BUTTON_SPON, 0 ) == 0 )
				{
					FirebaseAnalytics.LogEvent("spon_btn",
						"percent",
						1d);
					PlayerPrefs.SetInt(Config.FIREBASE_CLICK_BUTTON_SPON, 1);
				}
			}
		}
	}

	public void onClickSell()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		AlertManager.Instance.Show( AlertType.Normal, LangPack.Get("AlertSellDesc") );
	}

	public void onClickCheat()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		PopupUI.ShowPopup( PopupType.CheatPopup );
	}

	public bool IsDropDownMenuOpen
	{
		get { return m_dropDownMenuOpen; }
	}

	public void onClickDropDown()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		// The flag flips on each tap, and the menu objects flip with it.
		m_dropDownMenuOpen = !m_dropDownMenuOpen;
		SetDropDownMenuVisible( m_dropDownMenuOpen );

		if( Config.IsFirebaseEnabled )
		{
			if( PlayerPrefs.GetInt( Config.FIREBASE_CLICK_BUTTON_DROPDOWN_MENU, 0 ) == 0 )
			{
				FirebaseAnalytics.LogEvent("menu_btn",
					"percent",
					1d);
				PlayerPrefs.SetInt(Config.FIREBASE_CLICK_BUTTON_DROPDOWN_MENU, 1);
			}
		}

	}

	void SetDropDownMenuVisible( bool b )
	{
		if( m_dropDownMenuButton != null )
		{
			m_dropDownMenuButton.Enabled = !m_dropDownMenuButton.Enabled;
		}

		if( m_dropDownMenuCenterObject != null )
		{
			m_dropDownMenuCenterObject.SetActive( !m_dropDownMenuCenterObject.activeSelf );
		}

		if (m_timeAttackButtonLockObject != null)
		{
			// Lock objects stay visible while the unlock key is 0, which is also its value when
			// never saved.
			m_timeAttackButtonLockObject.SetActive(0 == PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_OPEN_KEY, 0));
		}

		if (m_pvpButtonLockObject != null)
		{
			m_pvpButtonLockObject.SetActive(0 == PlayerPrefs.GetInt(Config.SAVE_PVP_OPEN_KEY, 0));
		}
	}

	public void HideDropDownMenu()
	{
		// Acts only when open, since SetDropDownMenuVisible flips state and a call while closed
		// would open the menu.
		if( m_dropDownMenuOpen == true )
		{
			m_dropDownMenuOpen = false;
			SetDropDownMenuVisible( m_dropDownMenuOpen );
		}
	}

	public void onClickSetting()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		PopupUI.ShowPopup( PopupType.SettingPopup );
	}

	public void onClickAchievement()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		PopupUI.ShowPopup( PopupType.AchievementPopup );
	}

	public void onClickTrack()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "menu");

		PopupUI.ShowPopup( PopupType.TrackPopup );
	}

	public void onClickAttendance()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		PopupUI.ShowPopup( PopupType.AttendancePopup );
	}

	public void onClickCarGuide()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		PopupUI.ShowPopup( PopupType.CarGuidePopup );
	}

	public void onClickShop()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		MRUtil.ShowShopPopup();
	}

	public void onClickMessage()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );
		
		// The badges refresh and the popup opens whether or not the fetch succeeded.
		MessageManager.Instance.GetMessages( delegate( bool success ) {

			BadgeManager.Instance.Refresh();

			PopupUI.ShowPopup( PopupType.MessagePopup );

		} );
	}

	public void onClickHelp()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		PopupUI.ShowPopup( PopupType.HelpPopup );
	}

	public void onClickBuyRareBox()
	{
		if( m_rareBoxShopData == null )
		{
			m_rareBoxShopData = ShopTable.GetData( Config.CONST_SUPER_RARE_BOX_SHOP_ID );
		}

		if( m_rareBoxShopData != null )
		{
			// If the diamonds can't be spent, a popup offers the shop's Cash tab, and this HUD
			// refreshes when that shop closes.
			if( Wealth.Instance.UseDiamond( m_rareBoxShopData.Price ) == true )
			{
				SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "buy" );

				MRUtil.ReceiveRewardPool( m_rareBoxShopData.RewardPoolData );

				if (Config.IsFirebaseEnabled)
				{
					FirebaseAnalytics.LogEvent("Larebox_buying",
						"percent",
						1d);
				}

				if( AnalyticsManager.Instance.isValid( "cash_superrarebox" ) )
				{
					AnalyticsManager.Instance.Set( AnalyticsDateType.DailyCount, "cash_superrarebox" );
				}
			}
			else
			{
				SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

				ShopInducePopupData popup_data = new ShopInducePopupData( LangPack.Get("ShopInducePopupDescCash") );
				PopupUI.ShowPopup( PopupType.ShopInducePopup, popup_data, delegate {

					ShopPopupData data = new ShopPopupData( ShopTabMenu.Cash );

					MRUtil.ShowShopPopup( data, delegate {

						Refresh();

					} );

				}, null, false );
			}
		}
    }

	public void onClickFaq()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		PopupUI.ShowPopup( PopupType.FaqPopup );
	}

	public void onClickNotice()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		PopupUI.ShowPopup( PopupType.GameServiceEndNoticePopup );
	}

	public void onClickTimeAttack()
	{
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "btn_main" );

		// Uses the same unlock key as the drop-down lock object.
		if (PlayerPrefs.GetInt(Config.SAVE_TIME_ATTACK_OPEN_KEY, 0) == 0)
		{
			AlertManager.Instance.Show(AlertType.Warning, LangPack.Get("TimeAttackLockDesc"));
		}
		else
		{
			PopupUI.ShowPopup(PopupType.TimeAttackEnterPopup);
		}
	}

	public void onClickPvp()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

		if (PlayerPrefs.GetInt(Config.SAVE_PVP_OPEN_KEY, 0) == 0)
		{
			AlertManager.Instance.Show(AlertType.Warning, LangPack.Get("PvpLockDesc"));
		}
		else
		{
			MessageManager.Instance.GetMessages(delegate (bool success) {

				// PvP entry needs a successful message fetch; a user with no nickname gets the
				// user info fetched, and if it is still missing, the nickname popup opens first,
				// then the PvP entry popup.
				if( success == true )
				{
					BadgeManager.Instance.Refresh();

					if( MRUser.Instance.Nickname == null )
					{
						MRUtil.GetUserInfo( delegate ( bool getUserInfoSuccess ) {

							if( MRUser.Instance.Nickname == null )
							{
								PopupUI.ShowPopup(PopupType.NicknamePopup, null, delegate {
									PopupUI.ShowPopup(PopupType.PvpEnterPopup);
								}, null , true);
							}
							else
							{
								PopupUI.ShowPopup(PopupType.PvpEnterPopup);
							}

						} );
					}
					else
					{
						PopupUI.ShowPopup(PopupType.PvpEnterPopup);
					}
				}

			} );

		}
	}
}
