/*
 * Shows one part upgrade with a stat cell comparing current and next values, priced in the buff's
 * own wealth type. Show resets the first-display flag, fills the fixed text, sets the stat cell's
 * format, title and maximum, then calls Refresh. Refresh passes that flag to the stat cell on its
 * first pass after Show and clears it at the end, so later refreshes after an upgrade are told
 * apart from the first one. onClick spends the currency, enchants, refreshes and plays the effect,
 * or opens the shop tab for that currency when funds are short.
 */
using UnityEngine;


public class PartsUpagrdeCell : MonoBehaviour
{
    public UISprite m_iconSprite;
    public UILabel m_levelLabel;
    public UILabel m_nameLabel;
    public UILabel m_descLabel;
    public StatCell m_statCell;
    public dhUIButton m_button;

    [Header("Effect")]
    public Spine.Unity.SkeletonAnimation m_effectSpine;

    private Buff m_buff;
    /// <summary>
    /// True only during the first Refresh after Show; passed to the stat cell and then cleared.
    /// </summary>
    private bool isFrist = true;

    public void Show(Buff buff, int depth)
    {
        isFrist = true;
        m_buff = buff;

        Util.SetSpineDepth(m_effectSpine, depth);

        if (buff)
        {
            Util.SetUISpriteFileName(m_iconSprite, buff.Data.IconFileName);
            if (m_nameLabel)
            {
                m_nameLabel.text = buff.Data.name_eng;
            }
            if (m_descLabel)
            {
                m_descLabel.text = buff.Data.descript;
            }

            if (m_statCell)
            {
                m_statCell.formatFloat = buff.Data.ViewFormat;
                // The title key is Desc_ followed by the skill type name.
                m_statCell.SetTitle(LangPack.Get(string.Format("Desc_{0}", buff.Data.SkillType)));
                m_statCell.MaxValue = buff.Data.MaxValue;
            }
        }
        Refresh();
    }

    public void Refresh()
    {
        if (m_buff)
        {
            if (m_levelLabel)
            {
                m_levelLabel.text = string.Format("Lv. [0ffffc]{0}[-]", m_buff.EnchantLevel);
            }

            EnchantData ed = EnchantTable.GetData(m_buff.EnchantLevel + 1);
            if (ed && false == m_buff.isMax)
            {
                // Battery skills add BatteryBuffEnchantIncrease as it is; every other skill uses
                // OtherBuffEnchantIncrease times EnchantIncrementLevel. The result goes through
                // the buff's operator and is scaled by ViewRate.
                float nextValue = MRUtil.Operator(m_buff.Data.Operator, m_buff.Value,
                                        SkillType.Battery == m_buff.Data.SkillType ? ed.BatteryBuffEnchantIncrease :
                                        ed.OtherBuffEnchantIncrease * m_buff.Data.EnchantIncrementLevel) * m_buff.Data.ViewRate;

                if (m_statCell)
                {
                    m_statCell.Show(m_buff.Value * m_buff.Data.ViewRate, nextValue, isFrist);
                }
                if (m_button)
                {
                    m_button.SetValue(string.Format("{0:#,##0}", m_buff.GetEnchantPrice()));
                }
            }
            else
            {
                if (m_statCell)
                {
                    // At max, or with no next level, -1 is passed as the next value and the
                    // first-display flag is forced to true.
                    m_statCell.Show(m_buff.Value * m_buff.Data.ViewRate, -1, true);
                }
            }

            if (m_button)
            {
                // The button stays visible and is only disabled when no upgrade remains; its icon
                // follows the buff's wealth type.
                m_button.Enabled = ed != null && false == m_buff.isMax;
                m_button.SetIconSpriteName(MRUtil.GetWealthIcon(m_buff.Data.WealthType,0));
            }
        }
        if (isFrist) isFrist = false;
    }

    public void onClick()
    {
        if (m_buff)
        {
            // Spends from the buff's wealth type with 0 as the second argument, the same pair used
            // to pick the button icon.
            if (Wealth.Instance.Use(m_buff.Data.WealthType, 0, m_buff.GetEnchantPrice()))
            {
                if (m_buff.OnEnchant())
                {
                    SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "upgrade", false);
                    Refresh();

                    if (m_effectSpine)
                    {
                        m_effectSpine.gameObject.SetActive(true);
                        m_effectSpine.Initialize(true);
                        m_effectSpine.state.SetAnimation(0, "animation", false);
                    }
                }
                else
                {
                    SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main", false);
                }
            }
            else
            {
                // Gold-priced parts point to the gold text and the Other tab; any other wealth
                // type uses the cash text and the Cash tab.
                PopupUI.ShowPopup(PopupType.ShopInducePopup,
                                  new ShopInducePopupData(LangPack.Get(WealthType.Gold == m_buff.Data.WealthType ? "ShopInducePopupDescGold" : "ShopInducePopupDescCash")),
                                  delegate {
                    MRUtil.ShowShopPopup(new ShopPopupData(WealthType.Gold == m_buff.Data.WealthType ? ShopTabMenu.Other : ShopTabMenu.Cash),
                                         delegate {
                        Refresh();
                    });
                });
            }
        }
    }
}
