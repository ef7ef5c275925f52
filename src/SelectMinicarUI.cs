/*
 * Runs the car-selection screen, where inventory cells are picked into numbered deck slots.
 * m_selectDeckCars maps each slot index to its car, and every change to it goes through SetDeck,
 * which raises OnChangeDeckCar and then works out the team buff again. Clicking an inventory cell
 * either takes back a car that is already in the deck or puts the car into the targeted slot.
 * After a car is placed, the target moves to the first empty slot. Start must run first: it gives
 * the slots and layers their callbacks, targets slot 0, empties the dictionary and shows the first
 * layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectMinicarUI : RHMonoBehaviour
{
	/// <summary>
	/// Only one layer is shown at a time, by selectLayer. The menu's index is used directly as the
	/// layer index.
	/// </summary>
	public SelectMinicarLayer[] m_layers;
	public dhToggleButtonsB m_menu;
	/// <summary>
	/// Init(goals) indexes these slots by goal position, so goals must not be longer than this
	/// array.
	/// </summary>
	public SelectDeckCarCell[] m_desckCells;
	public TeamBuffUI m_teamBuffUI;

	/// <summary>
	/// A cleared slot keeps its key with a null value, so Count is not the number of cars.
	/// GetValidCount counts only the non-null entries.
	/// </summary>
	Dictionary<int, Car> m_selectDeckCars = new Dictionary<int, Car>();

	/// <summary>
	/// The slot that receives the next inventory pick. It is null when nothing is targeted.
	/// </summary>
	SelectDeckCarCell m_selectDeckCell;
	TeamBuff m_teamBuff;

	/// <summary>
	/// Called with the slot index, the new car and the previous car. The previous car is null the
	/// first time a slot is filled; a cleared slot passes null as the new car.
	/// </summary>
	public System.Action<int, Car, Car> OnChangeDeckCar;

	public TeamBuff TeamBuff { get { return m_teamBuff; } }

	/// <summary>
	/// Returns the field itself, not a copy, so changes made by callers change this screen's deck.
	/// </summary>
	public Dictionary<int, Car> GetSelectDecks { get { return m_selectDeckCars; } }

	public int GetValidCount()
	{
		int count = 0;
		foreach (KeyValuePair<int, Car> pair in m_selectDeckCars)
		{
			if (pair.Value != null)
			{
				count++;
			}
		}
		return count;
	}

	public void Init(int[] goals)
	{
		for (int i = 0; i < goals.Length; i++)
		{
			// Shows only the first goals.Length slots, giving each its goal; any later slots are
			// left as they are.
			m_desckCells[i].Show(goals[i]);
		}
	}

	void Start()
	{
		for (int i = 0; i < m_desckCells.Length; i++)
		{
			m_desckCells[i].Init(SelectDeckCell, DeleteDeckCell);
			if (i == 0)
			{
				// Slot 0 becomes the target as soon as it has its callbacks, so a pick can land
				// before the user chooses a slot.
				SelectDeckCell(m_desckCells[0]);
			}
		}
		// The dictionary is emptied after the slots are set up, so the deck always starts with no
		// cars.
		m_selectDeckCars.Clear();
		if (m_menu)
		{
			m_menu.SetSelectIndex(0);
			// Each menu change plays the button sound, then shows only the layer at that index.
			m_menu.OnChange = (index) =>
			{
				SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
				selectLayer(index);
			};
		}
		for (int i = 0; i < m_layers.Length; i++)
		{
			m_layers[i].Init(SelectInventoryCell);
		}
		selectLayer(0);

		if (MRUser.Scene != Scene.Pvp)
		{
			// Outside PvP, any buff thumbnails left from before are cleared.
			UI_Singleton<BuffThumbnailUI>.Instance.Clear();
		}
	}

	void selectLayer(int index)
	{
		for (int i = 0; i < m_layers.Length; i++)
		{
			if (i == index)
			{
				m_layers[i].Show();
			}
			else
			{
				m_layers[i].Hide();
			}
		}
	}

	public void SetDeck(int index, Car car)
	{
		// For a slot that already has an entry, the callback runs before the overwrite, so during
		// the callback the dictionary still holds the old car. A new slot is added first and
		// reports null as the previous car.
		if (m_selectDeckCars.ContainsKey(index))
		{
			if (OnChangeDeckCar != null)
			{
				OnChangeDeckCar(index, car, m_selectDeckCars[index]);
			}
			m_selectDeckCars[index] = car;
		}
		else
		{
			m_selectDeckCars.Add(index, car);
			if (OnChangeDeckCar != null)
			{
				OnChangeDeckCar(index, car, null);
			}
		}
		// The team buff is recomputed on every call, clears included.
		checkTeamBuff();
	}

	public void SelectDeckCell(SelectDeckCarCell selectDeckCell)
	{
		// Picking the slot that is already targeted does nothing. Passing null unselects the
		// current target and leaves no target.
		if (m_selectDeckCell != selectDeckCell)
		{
			if (m_selectDeckCell)
			{
				m_selectDeckCell.Unselect();
			}
			m_selectDeckCell = selectDeckCell;
			if (selectDeckCell)
			{
				selectDeckCell.Select();
			}
		}
	}

	public void DeleteDeckCell(SelectDeckCarCell selectDeckCell)
	{
		// Order matters here: the inventory cell is released first, then the dictionary entry is
		// set to null (not removed), then the slot's own view is cleared.
		if (selectDeckCell)
		{
			selectDeckCell.UnselectInventoryCell();
			SetDeck(selectDeckCell.Index, null);
			selectDeckCell.Clear();
		}
	}

	public void SelectInventoryCell(SelectMinicarInventoryCell selectCell)
	{
		Car deckCar = null;
		if (selectCell)
		{
			if (selectCell.Car)
			{
				// Cars are matched by Data.id, so a car already in any slot is found whichever
				// layer it was picked from.
				foreach (KeyValuePair<int, Car> pair in m_selectDeckCars)
				{
					if (pair.Value)
					{
						if (pair.Value.Data.id == selectCell.Car.Data.id)
						{
							deckCar = pair.Value;
							break;
						}
					}
				}
			}
		}
		if (deckCar != null)
		{
			if (selectCell)
			{
				selectCell.Unselect();
			}
			// Clicking a car that is already in the deck works as a toggle. The slot holding it is
			// cleared and becomes the new target.
			for (int i = 0; i < m_desckCells.Length; i++)
			{
				if (m_desckCells[i].Car)
				{
					if (m_desckCells[i].Car.Data.id == deckCar.Data.id)
					{
						DeleteDeckCell(m_desckCells[i]);
						SelectDeckCell(m_desckCells[i]);
						break;
					}
				}
			}
		}
		else if (m_selectDeckCell)
		{
			// In PvP, a car whose CharacterID matches any car in the deck is refused with a
			// warning. The '*' characters are stripped from the localized text, and the deck is
			// left unchanged.
			if (MRUser.Scene == Scene.Pvp)
			{
				foreach (KeyValuePair<int, Car> pair in m_selectDeckCars)
				{
					if (pair.Value)
					{
						if (pair.Value.Data.CharacterID == selectCell.Car.Data.CharacterID)
						{
							UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("PvpStartPopupSelectMinicarDesc").Replace("*", string.Empty));
							return;
						}
					}
				}
			}

			// The target slot's old inventory cell is released before the new one is attached.
			// With a null selectCell, the slot only gets a null cell and the dictionary is not
			// touched.
			m_selectDeckCell.UnselectInventoryCell();
			m_selectDeckCell.SetTimeAttackStartInventoryCell(selectCell);
			if (selectCell)
			{
				SetDeck(m_selectDeckCell.Index, selectCell.Car);
				selectCell.Select();
			}

			// The target moves to the first slot that has no inventory cell. If every slot is
			// filled, the target does not change.
			for (int i = 0; i < m_desckCells.Length; i++)
			{
				if (!m_desckCells[i].SelectInventoryCell)
				{
					SelectDeckCell(m_desckCells[i]);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Counts each character ID present in the deck; duplicates count once per team check below.
	/// For each team, in table order, it counts how many of the team's character IDs are in the
	/// deck. The first team to reach Config.TEAMBUFF_ACTIVE_CAR_COUNT wins, and the loop stops, so
	/// at most one buff is active. Example: with a threshold of 3, a team listing characters 5, 6,
	/// 7 and 8, and a deck holding 5, 6 and 7, count is 3 and SetSkillData(3) is called.
	/// </summary>
	void checkTeamBuff()
	{
		//갯수세기
		TeamBuff t = null;
		Dictionary<int, int> teamIDAndCards = new Dictionary<int, int>();
		Dictionary<int, int> cheracterIDAndCards = new Dictionary<int, int>();

		foreach (KeyValuePair<int, Car> pair in m_selectDeckCars)
		{
			if (pair.Value)
			{
				int characterID = pair.Value.Data.CharacterID;
				if (cheracterIDAndCards.ContainsKey(characterID))
				{
					cheracterIDAndCards[characterID]++;
				}
				else
				{
					cheracterIDAndCards.Add(characterID, 1);
				}

				int teamID = pair.Value.Data.TeamID;
				if (teamIDAndCards.ContainsKey(teamID))
				{
					teamIDAndCards[teamID]++;
				}
				else
				{
					teamIDAndCards.Add(teamID, 1);
				}
			}
		}

		Dictionary<int, bool> checkDictionary = new Dictionary<int, bool>();
		for (int i = 0; i < TeamTable.Datas.Count; i++)
		{
			TeamData teamData = TeamTable.Datas[i];
			int count = 0;
			for (int j = 0; j < teamData.TeamCharacterIDs.Length; j++)
			{
				if (cheracterIDAndCards.ContainsKey(teamData.TeamCharacterIDs[j]))
				{
					count++;
				}
			}

			if (count >= Config.TEAMBUFF_ACTIVE_CAR_COUNT)
			{
				checkDictionary.Add(teamData.id, true);
				TeamBuff check = DH_Singleton<TeamBuffManager>.Instance.GetTeamBuff(teamData.id);
				// The buff takes the enchant level of the manager's existing buff for that team,
				// or 0 if there is none.
				t = new TeamBuff(TeamTable.GetData(teamData.id), (check) ? check.EnchantLevel : 0);
				t.SetSkillData(count);
				break;
			}
		}
		// The field stays null when no team qualifies, and TeamBuffUI then shows its empty state.
		m_teamBuff = t;

		if (m_teamBuffUI)
		{
			m_teamBuffUI.Show(t);
		}
	}

	public List<SelectMinicarInventoryCell> GetInventoryCells(int teamIndex, int characterID)
	{
		// teamIndex is used directly as an index into m_layers.
		return m_layers[teamIndex].GetCells(characterID);
	}
}
