/*
 * Shows the gold, diamond and gem balances from Wealth.Instance in labels, counting gold and
 * diamonds up or down over about a second and a third after a change while gems update at once.
 * Start records the current values as the shown baseline, fills the labels and subscribes to the
 * change events, which OnDestroy removes. The gold and diamond handlers mark an animation as
 * running, and Update moves the shown value toward the real balance each frame. The button
 * handlers play a click sound and open a shop tab or an FAQ popup.
 */
using UnityEngine;


public class WealthUI : MonoBehaviour
{
	public UILabel m_goldValueLabel;
	public UILabel m_dialValueLabel;
	public UILabel m_gemValueLabel;

	[Header("Color")]
	public bool isGoldColorAnimation;
	public Color m_goldDefaultColor = Color.white;
	public Color m_goldAnimationColor = Color.black;

	bool isPlayEffectGold = false;
	bool isPlayEffectDiamond = false;

	double m_incrementGold = 0;
	double m_incrementDia = 0;
	/// <summary>
	/// Values the labels showed when the current animation began; they are set to the real balance
	/// when it ends.
	/// </summary>
	long m_preGold = 0;
	long m_preDiamond = 0;


	private void Start()
	{
		m_preGold = Wealth.Instance.Gold;
		m_preDiamond = Wealth.Instance.Diamond;

		UpdateGoldLabel();
		UpdateDiamondlLabel();
		UpdateGemLabel();
		Wealth.Instance.ChangeGold += Instance_ChangeGold;
		Wealth.Instance.ChangeDiamond += Instance_ChangeDiamond;
		Wealth.Instance.ChangeGem += Instance_ChangeGem;
	}

	void OnDestroy()
	{
		Wealth.Instance.ChangeGold -= Instance_ChangeGold;
		Wealth.Instance.ChangeDiamond -= Instance_ChangeDiamond;
		Wealth.Instance.ChangeGem -= Instance_ChangeGem;
	}

	private void Instance_ChangeDiamond()
	{
		if (0 != Wealth.Instance.Diamond - m_preDiamond)
		{
			if (!isPlayEffectDiamond)
			{
				m_incrementDia = 0;
			}
			isPlayEffectDiamond = true;
		}
	}

	private void Instance_ChangeGold()
	{
		// A gain tints the label with m_goldAnimationColor, a loss with the default color. An
		// animation already running keeps its accumulated increment, so a second change only moves
		// the target.
		if (0 != Wealth.Instance.Gold - m_preGold)
		{
			if (m_goldValueLabel && isGoldColorAnimation)
			{
				m_goldValueLabel.color = 0 < (Wealth.Instance.Gold - m_preGold) ? m_goldAnimationColor : m_goldDefaultColor;
			}

			if (!isPlayEffectGold)
			{
				m_incrementGold = 0;
			}
			isPlayEffectGold = true;
		}
	}

	private void Instance_ChangeGem()
	{
		UpdateGemLabel();
	}

	void Update()
	{
		if (isPlayEffectGold)
		{
			double dif = Wealth.Instance.Gold - m_preGold;
			// The increment grows by 75% of the full difference per second, so it reaches the
			// target in about 1/0.75 = 1.33 s. Example: baseline 1000, balance 2000 gives 750 per
			// second, so the label reads 1,750 after one second; once the increment passes the
			// difference the else branch shows exactly 2,000 and makes it the new baseline.
			m_incrementGold += (dif * 0.75 * Time.deltaTime);
			bool isBiggerZero = 0 < dif;
			// For a loss both dif and the increment are negative, so the comparison is flipped to
			// detect overshoot in that direction.
			if (isBiggerZero ? 0 < dif - m_incrementGold : dif < m_incrementGold)
			{
				if (m_goldValueLabel)
				{
					m_goldValueLabel.text = string.Format("{0:#,##0}", m_preGold + m_incrementGold);
				}
			}
			else
			{
				isPlayEffectGold = false;
				m_incrementGold = 0;
				m_preGold = Wealth.Instance.Gold;
				if (m_goldValueLabel)
				{
					m_goldValueLabel.text = string.Format("{0:#,##0}", Wealth.Instance.Gold);
					m_goldValueLabel.cachedTransform.localScale = Vector3.one;
					if (isGoldColorAnimation)
					{
						m_goldValueLabel.color = m_goldDefaultColor;
					}
				}
			}
		}

		if (isPlayEffectDiamond)
		{
			float dif = Wealth.Instance.Diamond - m_preDiamond;
			m_incrementDia += (dif * 0.75f * Time.deltaTime);
			bool isBiggerZero = 0 < dif;

			if (isBiggerZero ? 0 < dif - m_incrementDia : dif < m_incrementDia)
			{
				if (m_dialValueLabel)
				{
					m_dialValueLabel.text = string.Format("{0:#,##0}", m_preDiamond + m_incrementDia);
				}
			}
			else
			{
				isPlayEffectDiamond = false;
				m_incrementDia = 0;
				m_preDiamond = Wealth.Instance.Diamond;
				if (m_dialValueLabel)
				{
					m_dialValueLabel.text = string.Format("{0:#,##0}", Wealth.Instance.Diamond);
					m_dialValueLabel.cachedTransform.localScale = Vector3.one;
				}
			}
		}
	}


	public void UpdateGoldLabel()
	{
		if (m_goldValueLabel)
		{
			m_goldValueLabel.text = string.Format("{0:#,##0}", Wealth.Instance.Gold);
		}
	}

	public void UpdateDiamondlLabel()
	{
		if (m_dialValueLabel)
		{
			m_dialValueLabel.text = string.Format("{0:#,##0}", Wealth.Instance.Diamond);
		}
	}

	public void UpdateGemLabel()
	{
		if (m_gemValueLabel)
		{
			// Gems are written without thousands grouping, unlike gold and diamonds.
			m_gemValueLabel.text = string.Format("{0}", Wealth.Instance.Gem);
		}
	}


	// 코인 충전 하기 
	public void onClickGoldPlus()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

		ShopPopupData popupData = new ShopPopupData(ShopTabMenu.Other);
		MRUtil.ShowShopPopup(popupData, null);
	}

	// 다이아 충전하기 
	public void onClickDiamondPlus()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

		ShopPopupData popupData = new ShopPopupData(ShopTabMenu.Cash);
		MRUtil.ShowShopPopup(popupData, null);
	}


	// 젬 설명보이기 
	public void onClickGemInfo()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
		FaqDetailPopupData popupData = new FaqDetailPopupData(FaqTable.GetData(25));
		PopupUI.ShowPopup(PopupType.FaqDetailPopup, popupData);
	}


	// 젬 충전하기 
	public void onClickGemPlus()
	{
		SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

		ShopPopupData popupData = new ShopPopupData(ShopTabMenu.Gem);
		MRUtil.ShowShopPopup(popupData, null);
	}
}
