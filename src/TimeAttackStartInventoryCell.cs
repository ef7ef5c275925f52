/*
 * Adds a "used" overlay to an inventory car cell and passes on clicks only for cars that are not
 * used.
 */
using UnityEngine;

public class TimeAttackStartInventoryCell : SelectMinicarInventoryCell {

	public GameObject	m_usedObject;

	public override void Show(Car car, System.Action<SelectMinicarInventoryCell> selectCallback) {
		base.Show(car, selectCallback);

		if (car && m_usedObject) {
			// The overlay is shown when TimeAttackLeagueManager.ValidCar is false for the car's
			// id.
			m_usedObject.SetActive(!TimeAttackLeagueManager.Instance.ValidCar(car.Data.id));
		}
	}

	public override void onClick() {
		SoundManager.instance.PlaySound( SoundManager.SoundType.effect, "hero_merge_iron", false);
		
		// The callback runs only when the overlay object exists and is inactive. If m_usedObject
		// is not assigned, clicks only play the sound.
		if (m_usedObject && !m_usedObject.activeSelf) {
			if (m_onClickAction != null) {
				m_onClickAction(this);
			}
		}
	}

}
