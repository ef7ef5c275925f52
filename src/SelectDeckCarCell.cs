/*
 * Holds one deck slot, which shows either a car or an empty frame and passes clicks on to its
 * owner. Init stores the select and delete callbacks that the two click handlers call with this
 * cell. SetCar fills the slot. SetTimeAttackStartInventoryCell also remembers which inventory cell
 * the car came from, so UnselectInventoryCell can remove that cell's highlight later. Clear resets
 * only the visuals and leaves the Car and SelectInventoryCell properties unchanged. Select and
 * Unselect toggle only the highlight object.
 */
using UnityEngine;
using System;

public class SelectDeckCarCell : MonoBehaviour {
    public UISprite m_bgSprite;
    public UISprite m_carSprite;
    public GradeUI m_gradeUI;
    public GameObject m_selectObject;
    public GameObject m_deleteObject;
    public GameObject m_emptyObject;
    public UILabel m_goalLabel;
    public int Index;

    private	System.Action<SelectDeckCarCell>	m_selectCallback;
    private System.Action<SelectDeckCarCell>	m_deleteCallback;
    private Car m_car;
    private	SelectMinicarInventoryCell 			m_inventoryCell;

    public Car Car {
        get {
            return m_car;
        }
    }

    public	SelectMinicarInventoryCell	SelectInventoryCell {
        get {
            return m_inventoryCell;
        }
    }


    [Header("Frame")]
    public	string			m_frameSpriteNameOn		= "frame_league_car_on";
    public	string			m_frameSpriteNameOff	= "frame_league_car_off";

    /// <summary>
    /// Until Init has run, both click handlers only play their sound.
    /// </summary>
    public void Init(System.Action<SelectDeckCarCell> selectCallback, System.Action<SelectDeckCarCell> deleteCallback) {
        m_selectCallback 	= selectCallback;
        m_deleteCallback	= deleteCallback;
    }

    public	void	Show(int goalCount) {
        if (m_goalLabel) {
            // The localized format string receives the goal count as argument {0}.
            m_goalLabel.text	= string.Format(LangPack.Get("TimeAttackStartTrackGoalCountDesc"), goalCount);
        }
    }
    public void SetTimeAttackStartInventoryCell(SelectMinicarInventoryCell cell) {
        m_inventoryCell = cell;
        // If the cell tests false, the link is still stored but the displayed car stays as it was.
        if (cell) {
            SetCar(cell.Car);
        }
    }

    public void UnselectInventoryCell() {
        if (m_inventoryCell) {
            m_inventoryCell.Unselect();
        }
        // The link is dropped even when no cell was linked, so this call is fine to repeat.
        m_inventoryCell = null;
    }

    public void SetCar(Car car) {
        m_car = car;
        // A car that tests false only toggles the empty and delete objects. The old sprite, frame
        // and grade stay until Clear runs.
        if (car) {
            MRUtil.SetCarSpriteAtlas(m_carSprite, car.Data.AtlasNum);
            Util.SetUISpriteFileName(m_carSprite, car.Data.IconFileName, true);
            if (m_carSprite) {
                m_carSprite.cachedGameObject.SetActive(true);
            }
            if (m_bgSprite) {
                m_bgSprite.spriteName = m_frameSpriteNameOn;
            }
            if (m_gradeUI) {
                m_gradeUI.Show(car.Data.Grade);
            }
        }
        if (m_emptyObject) {
            m_emptyObject.SetActive(!car);
        }
        if (m_deleteObject) {
            // The delete control is shown only while a car is in the slot.
            m_deleteObject.SetActive(car);
        }
    }

    /// <summary>
    /// m_car and m_inventoryCell are not reset here, so the Car property still returns the last
    /// car.
    /// </summary>
    public	void	Clear() {
        if (m_carSprite) {
            m_carSprite.cachedGameObject.SetActive(false);
        }
        if (m_bgSprite) {
            m_bgSprite.spriteName = m_frameSpriteNameOff;
        }
        if (m_gradeUI) {
            m_gradeUI.Hide();
        }
        if (m_emptyObject) {
            m_emptyObject.SetActive(true);
        }
        if (m_deleteObject) {
            m_deleteObject.SetActive(false);
        }
    }

    public void Select() {
        if (m_selectObject) {
            m_selectObject.SetActive(true);
        }
    }

    public void Unselect() {
        if (m_selectObject) {
            m_selectObject.SetActive(false);
        }
    }

    /// <summary>
    /// The click plays a sound and then passes this cell to the owner's select callback.
    /// </summary>
    public void onClick() {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

        if (m_selectCallback != null) {
            m_selectCallback(this);
        }
    }

    public void onClickDelete() {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);

        if (m_deleteCallback != null) {
            m_deleteCallback(this);
        }
    }

}
