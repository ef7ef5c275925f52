/*
 * Debug panel whose buttons push resources, cars, characters, garage slots and league results
 * straight into the managers, open PvP ranking reward popups, or wipe saved preferences. The car
 * handlers share one pattern: add the car, then, if the garage has a slot for its type, team and
 * slot index, put the car there and play the appear effect.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

public class CheatPopup : PopupUI
{
	public UIInput m_input;

	public void onClickCharacterLevel ()
	{
		if (m_input) {
			// Empty input does nothing; text that does not parse becomes -1 and fails the range
			// check, so only 0 to 999 is applied: "1000" and "abc" both show Fail.
			if (0 < m_input.value.Length) {
				int level = 0;
				if (!int.TryParse (m_input.value, out level))
					level = -1;

				if (0 <= level && 1000 > level) {
					CharacterManager.Instance.SetCharacterLevels (level);
					AlertManager.Instance.Show (AlertType.Normal, "Complete");
				} else {
					AlertManager.Instance.Show (AlertType.Normal, "Fail");
				}
			}
		}
	}

	public void onClickReset ()
	{
		// Every PlayerPrefs key is deleted before the Game scene is reloaded.
		PlayerPrefs.DeleteAll ();
		SceneManager.LoadScene ("Game");
	}

	public void onClickRareBox ()
	{
		// Adds the car box with table id 2 to the normal garage.
		CarBoxManager.Instance.AddCarBox (CarBoxTable.GetData (2), GarageType.Normal, -1);
	}

	public void onClickAdd10StepCar ()
	{
		Car car = CarManager.Instance.AddCar (10, -1, true, -1);
		if (car) {
			// Looks the slot up under team 0, while the other car handlers use the car's own
			// TeamID.
			CarSlot carSlot = GarageUI.Instance.GetCarSlot (car.Data.Type, 0, car.SlotIndex);
			if (carSlot) {
				carSlot.SetCar (car);
				carSlot.AnimationAppearCarEffect ();
			}
		}
	}

	public void onClickDinosaur ()
	{
		Car car = CarManager.Instance.AddCar (1000, -1, true, -1);
		if (car) {
			CarSlot carSlot = GarageUI.Instance.GetCarSlot (car.Data.Type, car.Data.TeamID, car.SlotIndex);
			if (carSlot) {
				carSlot.SetCar (car);
				carSlot.AnimationAppearCarEffect ();
			}
		}
	}

	public void onClickWeggis ()
	{
		Car car = CarManager.Instance.AddCar (61, -1, true, -1);
		if (car) {
			CarSlot carSlot = GarageUI.Instance.GetCarSlot (car.Data.Type, car.Data.TeamID, car.SlotIndex);
			if (carSlot) {
				carSlot.SetCar (car);
				carSlot.AnimationAppearCarEffect ();
			}
		}
	}

	public void onClickAddRare ()
	{
		// Car ids 11 to 20, each with its character added before the car.
		for (int i = 11; i < 21; i += 1) {
			CharacterManager.Instance.AddCharacter (CarTable.GetData (i).CharacterID);
			Car car = CarManager.Instance.AddCar (i, -1, true, -1);
			if (car) {
				CarSlot carSlot = GarageUI.Instance.GetCarSlot (car.Data.Type, car.Data.TeamID, car.SlotIndex);
				if (carSlot) {
					carSlot.SetCar (car);
					carSlot.AnimationAppearCarEffect ();
				}
			}
		}

		// Steps by 5, so only car ids 61, 66 and 71 are added.
		for (int i = 61; i < 76; i += 5) {
			CharacterManager.Instance.AddCharacter (CarTable.GetData (i).CharacterID);
			Car car = CarManager.Instance.AddCar (i, -1, true, -1);
			if (car) {
				CarSlot carSlot = GarageUI.Instance.GetCarSlot (car.Data.Type, car.Data.TeamID, car.SlotIndex);
				if (carSlot) {
					carSlot.SetCar (car);
					carSlot.AnimationAppearCarEffect ();
				}
			}
		}
	}

	public void onClickAddRareCar1 ()
	{
		// For each id 11 to 15, the car is added twice and then once at i + 10, i + 20 and i + 30:
		// id 11 gives 11, 11, 21, 31, 41. Only the character of car i is added.
		for (int i = 11; i < 16; i += 1) {
			CharacterManager.Instance.AddCharacter (CarTable.GetData (i).CharacterID);

			for (int j = 0; j < 2; j += 1) {
				Car car = CarManager.Instance.AddCar (i, -1, true, -1);
				if (car) {
					CarSlot carSlot = GarageUI.Instance.GetCarSlot (car.Data.Type, car.Data.TeamID, car.SlotIndex);
					if (carSlot) {
						carSlot.SetCar (car);
						carSlot.AnimationAppearCarEffect ();
					}
				}
			}

			for (int j = 1; j < 4; j += 1) {
				Car car = CarManager.Instance.AddCar (i + (j * 10), -1, true, -1);
				if (car) {
					CarSlot carSlot = GarageUI.Instance.GetCarSlot (car.Data.Type, car.Data.TeamID, car.SlotIndex);
					if (carSlot) {
						carSlot.SetCar (car);
						carSlot.AnimationAppearCarEffect ();
					}
				}
			}
		}
	}

	public void onClickAddRareCar2 ()
	{
		// Same pattern as onClickAddRareCar1 for ids 16 to 20: id 16 gives 16, 16, 26, 36, 46.
		for (int i = 16; i < 21; i += 1) {
			CharacterManager.Instance.AddCharacter (CarTable.GetData (i).CharacterID);

			for (int j = 0; j < 2; j += 1) {
				Car car = CarManager.Instance.AddCar (i, -1, true, -1);
				if (car) {
					CarSlot carSlot = GarageUI.Instance.GetCarSlot (car.Data.Type, car.Data.TeamID, car.SlotIndex);
					if (carSlot) {
						carSlot.SetCar (car);
						carSlot.AnimationAppearCarEffect ();
					}
				}
			}

			for (int j = 1; j < 4; j += 1) {
				Car car = CarManager.Instance.AddCar (i + (j * 10), -1, true, -1);
				if (car) {
					CarSlot carSlot = GarageUI.Instance.GetCarSlot (car.Data.Type, car.Data.TeamID, car.SlotIndex);
					if (carSlot) {
						carSlot.SetCar (car);
						carSlot.AnimationAppearCarEffect ();
					}
				}
			}
		}
	}

	public void onClickAddRareCar3 ()
	{
		for (int k = 0; k < 3; k += 1) {
			// Bases are 61, 66 and 71; each base id gets two cars and the next three ids one each,
			// for example 61, 61, 62, 63, 64, and every one of those four ids has its character
			// added.
			int carId = 61 + k * 5;
			for (int i = 0; i < 4; i += 1) {
				CharacterManager.Instance.AddCharacter (CarTable.GetData (carId + i).CharacterID);

				for (int j = 0; j < 2; j += 1) {
					// Ends the inner loop after one car for every id except the base.
					if (i != 0 && j == 1)
						break;
					
					Car car = CarManager.Instance.AddCar (carId + i, -1, true, -1);
					if (car) {
						CarSlot carSlot = GarageUI.Instance.GetCarSlot (car.Data.Type, car.Data.TeamID, car.SlotIndex);
						if (carSlot) {
							carSlot.SetCar (car);
							carSlot.AnimationAppearCarEffect ();
						}
					}
				}
			}
		}
	}

	public void onClickAddTeamBadge ()
	{
		for (int i = 0; i < 5; i++) {
			// Team ids 1 to 5 each get 10,000,000 badges.
			Wealth.Instance.AddTeamBadge (i + 1, 10000000);
		}
	}

	public void onClickDoubleGoldBuff ()
	{
		MRUser.Instance.AddDoubleGoldBuffTime (30);
	}

	public void onClickUnlockGarageSlotNormal ()
	{
		// Adds 14 normal slots, all under team 0.
		for (int i = 0; i < 14; i++) {
			MRUser.Instance.AddGarageSlot (GarageType.Normal, 0, true);
		}
		GarageUI.Instance.Refresh ();
	}

	public void onClickUnlockGarageSlotRare ()
	{
		// Adds 14 rare slots to each of teams 1 to 5, 70 in all.
		for (int team = 1; team < 6; team++) {
			for (int i = 0; i < 14; i++) {
				MRUser.Instance.AddGarageSlot (GarageType.Rare, team, true);
			}
		}
		GarageUI.Instance.Refresh ();
	}

	public void ShowDrone ()
	{
		DecorationManager.Instance.PlayDrone ();
	}

	public void onClickCaster ()
	{
		CasterManager.Instance.Show (CasterTable.GetData (1));
	}

	public void onClickAddGold ()
	{
		Wealth.Instance.AddGold (99999999);
	}

	public void onClickAddCash ()
	{
		Wealth.Instance.AddDiamond (9999999);
	}

	public void onClickLevelUP ()
	{
		// Adds exactly the Exp value of the player's current level data.
		MRUser.Instance.AddExp (MRUser.Instance.PlayerLevelData.Exp);
	}

	public void onClickPush ()
	{
		NotificationManager.Instance.SetNotification (string.Empty, "title", "body", 10);
	}

	public void onClickAllClearTimeAttack ()
	{
		List<int> points = new List<int> ();
		points.Add (1);
		points.Add (2);
		points.Add (3);

		// Leagues 1 to 16 are each registered in progress with points [1, 2, 3] and then finished
		// with 3 and Complete.
		for (int i = 0; i < 16; i++) {
			TimeAttackLeagueManager.Instance.Add (new TimeAttackLeagueStorage (i + 1, CommonMissionStatus.Progress, points));
			TimeAttackLeagueManager.Instance.Finish (i + 1, 3, CommonMissionStatus.Complete);
		}
	}

	public void onClickGem ()
	{
		Wealth.Instance.AddGem (1000000);
	}

	public void onClickPvpRankingReward ()
	{
		// The five ranking reward handlers differ only in the table id they open, 1 to 5.
		PvpRankingRewardPopupData popupData = new PvpRankingRewardPopupData (PvpRankingRewardTable.GetData (1));
		PopupUI.ShowPopup (PopupType.PvpRankingRewardPopup, popupData, null, null, true);
	}

	public void onClickPvpRankingReward2 ()
	{
		PvpRankingRewardPopupData popupData = new PvpRankingRewardPopupData (PvpRankingRewardTable.GetData (2));
		PopupUI.ShowPopup (PopupType.PvpRankingRewardPopup, popupData, null, null, true);
	}

	public void onClickPvpRankingReward3 ()
	{
		PvpRankingRewardPopupData popupData = new PvpRankingRewardPopupData (PvpRankingRewardTable.GetData (3));
		PopupUI.ShowPopup (PopupType.PvpRankingRewardPopup, popupData, null, null, true);
	}

	public void onClickPvpRankingReward4 ()
	{
		PvpRankingRewardPopupData popupData = new PvpRankingRewardPopupData (PvpRankingRewardTable.GetData (4));
		PopupUI.ShowPopup (PopupType.PvpRankingRewardPopup, popupData, null, null, true);
	}

	public void onClickPvpRankingReward5 ()
	{
		PvpRankingRewardPopupData popupData = new PvpRankingRewardPopupData (PvpRankingRewardTable.GetData (5));
		PopupUI.ShowPopup (PopupType.PvpRankingRewardPopup, popupData, null, null, true);
	}
}
