/*
 * Reward announcement popup that accepts three kinds of data: a reward pool, a car definition, or
 * an icon with a value string. For a pool, only the first reward is shown, as a car, a car-box
 * icon, or one of the fixed icons for types below 4. Any car found either way then gets its icon,
 * scale and name. The title, the description and the particle effect follow the data, and the
 * particles are drawn above the popup's lowest depth.
 */
using UnityEngine;

public class RewardPopupData : PopupData
{    
    /// <summary>
    /// These defaults stay in place for the first two constructors, which set neither title nor
    /// isViewParticle.
    /// </summary>
    public string title = "REWARD";
    public string desc;
    public string icon;
    public string value;
    public bool isCar;
    public CarData carData;
    public bool isViewParticle = true;

    public RewardPoolData Data;

    public RewardPopupData(string desc, string icon, string value, bool isCar = false)
    {
        this.desc = desc;
        this.icon = icon;
        this.value = value;
        this.isCar = isCar;
    }

    public RewardPopupData(string desc, CarData carData)
    {
        this.desc = desc;
        this.carData = carData;
    }

    public RewardPopupData(RewardPoolData data, string desc, string title = "REWARD", bool isViewParticle = true)
    {
        this.Data = data;
        this.desc = desc;
        this.title = title;
        this.isViewParticle = isViewParticle;
    }
}

public class RewardPopup : PopupUI
{
    /// <summary>
    /// Indexed by the int value of a RewardType.
    /// </summary>
    public static string[] m_iconNames = new string[] { "icon_track_slot_1", "garage_light", "quest_cash", "quest_gold", "icon_rare_box" };

    public UISprite m_iconSprite;
    public UISprite m_carSprite;

    public UILabel m_titleLabel;
    public UILabel m_valueLabel;
    public UILabel m_desclabel;

    public ParticleSystems m_particles;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "effect_fireworks");

        RewardPopupData rewardPopupData = popupData as RewardPopupData;

        if (rewardPopupData)
        {
            // value stays 0 unless the first pool reward is a car, so the car label shows no count
            // on the other paths.
            int value = 0;
            CarData carData = null;

            if (rewardPopupData.Data)
            {
                // Only index 0 of the pool is read; any further rewards are not shown by this
                // popup.
                if (rewardPopupData.Data.RewardTypes[0] == RewardType.Car)
                {
                    carData = CarTable.GetData(rewardPopupData.Data.RewardIDs[0]);
                    value = rewardPopupData.Data.RewardValues[0];
                }
                else if (rewardPopupData.Data.RewardTypes[0] == RewardType.CarBox)
                {
                    CarBoxData carBoxTableData = CarBoxTable.GetData(rewardPopupData.Data.RewardIDs[0]);

                    if (carBoxTableData)
                    {
                        Util.SetUISpriteFileName(m_iconSprite, carBoxTableData.IconFileName);
                        if (m_iconSprite) m_iconSprite.cachedGameObject.SetActive(true);

                        // The #,##0 format groups thousands with the current culture's separator,
                        // so 12500 shows as 12,500.
                        if (m_valueLabel) m_valueLabel.text = string.Format("{0:#,##0}", rewardPopupData.Data.RewardValues[0]);
                    }
                }
                else if ((int)rewardPopupData.Data.RewardTypes[0] < 4)
                {
                    // Types with an int value below 4 map straight to m_iconNames, so value 2 uses
                    // quest_cash. Any other type shows no icon or value.
                    Util.SetUISpriteFileName(m_iconSprite, m_iconNames[(int)rewardPopupData.Data.RewardTypes[0]]);
                    if (m_iconSprite) m_iconSprite.cachedGameObject.SetActive(true);

                    if (m_valueLabel) m_valueLabel.text = string.Format("{0:#,##0}", rewardPopupData.Data.RewardValues[0]);
                }

            }
            else if (rewardPopupData.carData)
            {
                carData = rewardPopupData.carData;
            }
            else
            {
                if (m_valueLabel)
                {
                    // A numeric string is regrouped, so 1500 shows as 1,500; text that does not
                    // parse is shown exactly as given.
                    m_valueLabel.text = long.TryParse(rewardPopupData.value, out long amount) ? string.Format("{0:#,##0}", amount) : rewardPopupData.value;
                }

                Util.SetUISpriteFileName(m_iconSprite, rewardPopupData.icon);
                if (m_iconSprite) m_iconSprite.cachedGameObject.SetActive(true);
            }


            if (carData)
            {
                Util.SetUISpriteFileName(m_carSprite, carData.IconFileName);
                if (m_carSprite)
                {
                    m_carSprite.cachedGameObject.SetActive(true);
                    m_carSprite.cachedTransform.localScale = Vector3.one * carData.IconScale;
                }

                if (m_valueLabel)
                {
                    // The count appears only above 1: a value of 3 gives "name x3", while 1 or 0
                    // gives the name alone.
                    if (value > 1) m_valueLabel.text = string.Format("{0} x{1}", carData.name_eng, value);
                    else m_valueLabel.text = carData.name_eng;
                }
            }

            if (m_titleLabel)
            {
                m_titleLabel.text = rewardPopupData.title;
            }

            if (m_desclabel)
            {
                m_desclabel.text = rewardPopupData.desc;
            }

            if (m_particles)
            {
                // Particles sit 5 above the popup's LowDepth so they draw over it.
                m_particles.SetDepth(LowDepth + 5);
                m_particles.gameObject.SetActive(rewardPopupData.isViewParticle);
            }

        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }


    public void onClick()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "buy");

        HideUI();
    }
}
