/*
 * Shows one diamond-priced buff upgrade row with its icon, name, description, level, current and
 * next value, and upgrade price. Show stores the buff and fills the fixed text, then Refresh
 * recomputes everything that depends on the enchant level. onClick spends diamonds, enchants,
 * refreshes and plays a one-shot effect, or sends the player to the cash shop when diamonds run
 * short.
 */
using UnityEngine;


public class OtherUpgradeCell : MonoBehaviour
{
    public UISprite m_iconSprite;
    public UILabel m_levelLabel;
    public UILabel m_nameLabel;
    public UILabel m_descLabel;
    public UILabel m_subDescLabel;
    public UILabel m_currentValueLabel;
    public UILabel m_nextValueLabel;
    public dhUIButton m_button;

    [Header("Effect")]
    public Spine.Unity.SkeletonAnimation m_effectSpine;

    /// <summary>
    /// The buff on display; while it is null, Refresh and onClick do nothing.
    /// </summary>
    private Buff m_buff;

    public void Show(Buff buff, int depth)
    {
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
            if (m_subDescLabel)
            {
                // The sub-description appears only when its key is longer than one character;
                // otherwise the label is cleared.
                m_subDescLabel.text = 1 < buff.Data.SubDescKey.Length ? LangPack.Get(buff.Data.SubDescKey) : string.Empty;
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

            if (m_currentValueLabel)
            {
                // Purchase-type buffs at level 0 or below show a dash; otherwise Value is scaled
                // by ViewRate and formatted with ViewFormat.
                m_currentValueLabel.text = m_buff.Data.UsePurchase && 0 >= m_buff.EnchantLevel ? "-" :
                                           string.Format(m_buff.Data.ViewFormat, m_buff.Value * m_buff.Data.ViewRate);
            }

            // Data for the next level; null data or isMax means no further upgrade.
            EnchantData ed = EnchantTable.GetData(m_buff.EnchantLevel + 1);
            if (ed && false == m_buff.isMax)
            {
                // The next value applies the buff's operator to the current value and the
                // per-level increase times EnchantIncrementLevel, then scales by ViewRate for
                // display.
                float nextValue = MRUtil.Operator(m_buff.Data.Operator, m_buff.Value, ed.OtherBuffEnchantIncrease * m_buff.Data.EnchantIncrementLevel) * m_buff.Data.ViewRate;

                if (m_nextValueLabel)
                {
                    m_nextValueLabel.text = string.Format(m_buff.Data.ViewFormat, nextValue);
                }
                if (m_button)
                {
                    // Price uses thousands separators, e.g. 12345 shows as 12,345.
                    m_button.SetValue(string.Format("{0:#,##0}", m_buff.GetEnchantPrice()));
                }

            }
            else
            {
                if (m_nextValueLabel)
                {
                    m_nextValueLabel.text = "MAX";
                }
            }

            if (m_button)
            {
                // Once no next level exists or the buff is maxed, the button is hidden rather than
                // just disabled.
                m_button.cacheGameObject.SetActive(ed != null && false == m_buff.isMax);
            }
        }
    }

    public void onClick()
    {
        if (m_buff)
        {
            // Diamonds are spent before OnEnchant runs; if OnEnchant returns false, only the plain
            // button sound plays.
            if (Wealth.Instance.UseDiamond(m_buff.GetEnchantPrice()))
            {
                if (m_buff.OnEnchant())
                {
                    SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "upgrade", false);
                    Refresh();
                    if (m_effectSpine)
                    {

                        // Activating and re-initialising the skeleton restarts the effect from its
                        // first frame; the animation plays once on track 0 without looping.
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
                // Short of diamonds, the induce popup leads to the Cash shop tab, and the cell
                // refreshes once that shop closes.
                PopupUI.ShowPopup(PopupType.ShopInducePopup, new ShopInducePopupData(LangPack.Get("ShopInducePopupDescCash")), delegate {
                    MRUtil.ShowShopPopup(new ShopPopupData(ShopTabMenu.Cash), delegate {
                        Refresh();
                    });
                });
            }
        }
    }
}
