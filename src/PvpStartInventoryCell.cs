/*
 * Inventory cell for the PvP start screen that reuses the base display and adds a cover object
 * callers can show or hide.
 */
using System;
using UnityEngine;


public class PvpStartInventoryCell : SelectMinicarInventoryCell
{
    public GameObject m_coverObject;

    public override void Show(Car car, System.Action<SelectMinicarInventoryCell> selectCallback)
    {
        base.Show(car, selectCallback);
    }

    public void SetCoverVisible(bool b)
    {
        if (m_coverObject)
        {
            m_coverObject.SetActive(b);
        }
    }

}
