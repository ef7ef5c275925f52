/*
 * Shows one car in a selectable inventory list. Show stores the car and the click callback, sets
 * the icon and grade, and shows a stat-grade badge for random-stat cars. onClick plays a sound and
 * passes this cell to the callback. Its members are virtual so subclasses can add rules, such as
 * blocking clicks.
 */
using UnityEngine;
using System;

public class SelectMinicarInventoryCell : RHMonoBehaviour {
    public UISprite m_carSprite;
    public GradeUI m_gradeUI;

    public GameObject m_selectObject;
    public UISprite	m_statGradeSprite;

    /// <summary>
    /// The field is protected so subclasses can call the callback after their own checks.
    /// </summary>
    protected System.Action<SelectMinicarInventoryCell> m_onClickAction;
    private Car m_car;
    public Car Car {
        get {
            return m_car;
        }
    }

    public virtual void Show(Car car, System.Action<SelectMinicarInventoryCell> selectCallback) {
        m_car = car;
        m_onClickAction 	= selectCallback;

        // When the car tests false, the icon and grade keep their previous look, while the stored
        // car and callback are still replaced.
        if (car) {
            MRUtil.SetCarSpriteAtlas(m_carSprite, car.Data.AtlasNum);
            Util.SetUISpriteFileName(m_carSprite, car.Data.IconFileName, true);

            if (m_gradeUI) {
                m_gradeUI.Show(car.Data.Grade);
            }

            if (m_statGradeSprite) {
                // The stat-grade badge appears only for cars with CarStatsType.Random. Its sprite
                // comes from that car's StatGrade.
                m_statGradeSprite.cachedGameObject.SetActive( car.Data.CarStatsType == CarStatsType.Random );

                if (car.Data.CarStatsType == CarStatsType.Random) {
                    Util.SetUISpriteFileName(m_statGradeSprite, MRUtil.GetCarStatGradeSpirteName(car.StatGrade), true);
                }
            }
        }
    }

    public virtual void Select() {
        if (m_selectObject) {
            m_selectObject.SetActive(true);
        }
    }

    public virtual void Unselect() {
        if (m_selectObject) {
            m_selectObject.SetActive(false);
        }
    }

    public virtual void onClick() {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "hero_merge_iron", false);

        if (m_onClickAction != null) {
            m_onClickAction(this);
        }
    }
}
