/*
 * Fills a car detail panel (names, description, icon, four stat cells, racer icon, skill text and
 * grade stars) from either table data or an owned Car. The CarData overload checks the collection
 * record. For an uncollected car it darkens the icon, turns on the icon's first child, shows zero
 * stats and uses the off racer icon. It reads stats from CarStatTable for Random-stat cars and
 * from the data's fixed base values otherwise. The Car overload treats the car as owned and adds a
 * stat grade sprite for Random-stat cars. Every widget is optional and is skipped when unset.
 */
using UnityEngine;

public class CarInfoUI : RHMonoBehaviour
{
	public UILabel m_nameEngLabel;
	public UILabel m_nameLabel;
	public UILabel m_descLabel;
	public UISprite m_iconSprite;
	public GradeUI m_gradeUI;

	public UISprite m_statGradeSprite;

	[Header("Stat")]
	public StatCell m_speedStatCell;
	public StatCell m_corneringStatCell;
	public StatCell m_goldStatCell;
	public StatCell m_gearStatCell;

	[Header("Racer")]
	public UISprite m_racerIconSprite;

	[Header("Skill")]
	public dhHorizontalLabelAlign m_skillNameAlign;
	public UILabel m_skillEngNameLabel;
	public UILabel m_skillNameLabel;
	public UILabel m_skillDescLabel;

	public void Show(CarData data)
	{
		if( data )
		{
			Collect collect = DH_Singleton<RecordManager>.Instance.GetCollectCar(data.id);

			if( m_nameEngLabel )
			{
				m_nameEngLabel.text = data.name_eng;
			}

			if( m_nameLabel )
			{
				// Blank for English, where m_nameEngLabel already shows name_eng; every other
				// language gets the localized name here.
				m_nameLabel.text = LangPack.langCode != LangPack.LangCode.en ? data.name : string.Empty;
			}

			if( m_descLabel )
			{
				m_descLabel.text = data.descript;
			}

			// The atlas is picked from the car's AtlasNum first, then the icon file name is
			// applied.
			MRUtil.SetCarSpriteAtlas(m_iconSprite, data.AtlasNum);
			Util.SetUISpriteFileName(m_iconSprite, data.IconFileName, true);
			if( m_iconSprite )
			{
				// Uncollected cars are drawn almost black (0.1 for each channel) with the icon's
				// first child switched on; collected cars are drawn in full colour with it off.
				m_iconSprite.color = collect ? Color.white : new Color(0.1f, 0.1f, 0.1f);

				if( 0 < m_iconSprite.cachedTransform.GetChildCount() )
				{
					var disabledObj = m_iconSprite.cachedTransform.GetChild(0);
					if( disabledObj )
						disabledObj.gameObject.SetActive(!collect);
				}
			}

			// Random-stat cars show their level-0 base value together with the table maximum, and
			// fixed-stat cars pass 0 as the second value; uncollected cars get 0 for both either
			// way.
			if (data.CarStatsType == CarStatsType.Random)
			{
				var stat = CarStatTable.GetData(data.StatID);
				if( stat )
				{
					if( m_speedStatCell )
					{
						m_speedStatCell.Show((collect ? stat.GetBaseSpeed(0) : 0), (collect ? stat.GetMaxBaseSpeed() : 0), true);
					}

					if( m_corneringStatCell )
					{
						m_corneringStatCell.Show((collect ? stat.GetBaseCornering(0) : 0), (collect ? stat.GetMaxBaseCornering() : 0), true);
					}

					if( m_goldStatCell )
					{
						m_goldStatCell.Show((collect ? stat.GetBaseGold(0) : 0), (collect ? stat.GetMaxBaseGold() : 0), true);
					}

					if( m_gearStatCell )
					{
						m_gearStatCell.Show((collect ? stat.GetBaseGear(0) : 0), (collect ? stat.GetMaxBaseGear() : 0), true);
					}
				}
			}
			else
			{
				// 차량 능력치
				if( m_speedStatCell )
				{
					m_speedStatCell.Show((collect ? data.BaseSpeed : 0), 0, true);
				}

				if( m_corneringStatCell )
				{
					m_corneringStatCell.Show((collect ? data.BaseCornering : 0), 0, true);
				}

				if( m_goldStatCell )
				{
					m_goldStatCell.Show((collect ? data.BaseGold : 0), 0, true);
				}

				if( m_gearStatCell )
				{
					m_gearStatCell.Show((collect ? data.BaseGear : 0), 0, true);
				}
			}

			// 레이서
			CharacterData cha = CharacterTable.GetData(data.CharacterID);
			if( cha )
			{
				// A collected car gets upgrade_team_cha_ plus its character ID (ID 3 gives
				// upgrade_team_cha_3), an uncollected one the off sprite; when the character row
				// is missing the previous icon stays.
				Util.SetUISpriteFileName(m_racerIconSprite, collect ? string.Format("upgrade_team_cha_{0}", data.CharacterID) : "upgrade_team_cha_off", true);
			}

			// 스킬
			SkillData skill = SkillTable.GetData(data.SkillID);
			if( skill )
			{
				if( m_skillEngNameLabel )
				{
					m_skillEngNameLabel.text = skill.name_eng;
				}

				if( m_skillNameLabel )
				{
					m_skillNameLabel.text = skill.name;
				}

				if( m_skillNameAlign )
				{
					// Runs after both skill name labels hold their new text.
					m_skillNameAlign.Set();
				}

				if( m_skillDescLabel )
				{
					m_skillDescLabel.text = skill.Descript;
				}
			}


			// 등급
			if( m_gradeUI )
			{
				m_gradeUI.Show(data.Grade);
			}
		}

		// Outside the data check, so this overload hides the stat grade sprite even for null data;
		// only the Car overload has a StatGrade to show.
		if (m_statGradeSprite)
		{
			m_statGradeSprite.cachedGameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Same layout for an owned car: full colour with the icon's first child off, stats from the
	/// car's own base values with 0 as the second value, and the racer icon always in its on form.
	/// </summary>
	public void Show(Car car)
	{
		if( car )
		{
			if( m_nameEngLabel )
			{
				m_nameEngLabel.text = car.Data.name_eng;
			}

			if( m_nameLabel )
			{
				m_nameLabel.text = LangPack.langCode != LangPack.LangCode.en ? car.Data.name : string.Empty;
			}

			if( m_descLabel )
			{
				m_descLabel.text = car.Data.descript;
			}

			MRUtil.SetCarSpriteAtlas(m_iconSprite, car.Data.AtlasNum);
			Util.SetUISpriteFileName(m_iconSprite, car.Data.IconFileName, true);
			if( m_iconSprite )
			{
				m_iconSprite.color = Color.white;

				if( 0 < m_iconSprite.cachedTransform.GetChildCount() )
					m_iconSprite.cachedTransform.GetChild(0).gameObject.SetActive(false);
			}

			if( m_speedStatCell )
			{
				m_speedStatCell.Show(car.BaseSpeed, 0, true);
			}

			if( m_corneringStatCell )
			{
				m_corneringStatCell.Show(car.BaseCornering, 0, true);
			}

			if( m_goldStatCell )
			{
				m_goldStatCell.Show(car.BaseGold, 0, true);
			}

			if( m_gearStatCell )
			{
				m_gearStatCell.Show(car.BaseGear, 0, true);
			}

			// 레이서
			CharacterData cha = CharacterTable.GetData(car.Data.CharacterID);
			if( cha )
			{
				Util.SetUISpriteFileName(m_racerIconSprite, string.Format("upgrade_team_cha_{0}", car.Data.CharacterID), true);
			}

			// 스킬
			SkillData skill = SkillTable.GetData(car.Data.SkillID);
			if( skill )
			{
				if( m_skillEngNameLabel )
				{
					m_skillEngNameLabel.text = skill.name_eng;
				}

				if( m_skillNameLabel )
				{
					m_skillNameLabel.text = skill.name;
				}

				if( m_skillNameAlign )
				{
					m_skillNameAlign.Set();
				}

				if( m_skillDescLabel )
				{
					m_skillDescLabel.text = skill.Descript;
				}
			}

			// 등급
			if( m_gradeUI )
			{
				m_gradeUI.Show(car.Data.Grade);
			}

			if (m_statGradeSprite)
			{
				// Visible only for Random-stat cars, with its sprite name taken from the car's
				// StatGrade.
				m_statGradeSprite.cachedGameObject.SetActive(car.Data.CarStatsType == CarStatsType.Random);

				if (car.Data.CarStatsType == CarStatsType.Random)
				{
					Util.SetUISpriteFileName(m_statGradeSprite, MRUtil.GetCarStatGradeSpirteName(car.StatGrade), true);
				}
			}
		}
	}
}
