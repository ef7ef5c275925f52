/*
 * Lays out one garage's car slots for a team and garage type. Refresh puts CarManager cars, and
 * car boxes for Normal garages, into slots by their SlotIndex, then shows the unlocked slots plus
 * one more. Init routes clicks on locked slots to an unlock popup; confirming it adds a slot and
 * calls Refresh again. Show reveals the layer, either animated or with a help alert.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageLayer : RHMonoBehaviour {

	public int TeamID;
	public GarageType GarageType = GarageType.None;
	[Header("Slot")]
	public CarSlot[] m_slots;
	public UIGrid m_grid;

	private const float CellWidth = 130.56f;
	private const float CellHeight = -111.84f;

	public void Show(bool animation)
	{
		cacheGameObject.SetActive(true);
		if(animation)
		{	
			int slotCount = MRUser.Instance.GetGarageSlotCount(GarageType, TeamID) + 1;
			for (int i = 0; i < m_slots.Length; i++)
			{
				// More than 10 slots means Refresh uses its compact layout, so the animation also
				// scales slots to 0.8.
				bool isRareType = slotCount > 10;
				m_slots[i].ShowAnimation(isRareType ? Vector3.one * 0.8f : Vector3.one);
			}
		}
		else
		{
			// Without animation, an empty garage gets a help alert, chosen by whether this is the
			// nightmare team.
			if (CarManager.Instance.GetCarCount(GarageType, TeamID) <= 0)
			{
				if (Config.CONST_NIGHTMARE_TEAM_ID == TeamID)
				{
					AlertManager.Instance.Show(AlertType.Normal, LangPack.Get("NightmareCarHelpDesc"));
				}
				else
				{
					AlertManager.Instance.Show(AlertType.Normal, LangPack.Get("RareCarHelpDesc"));
				}
			}
		}
	}

	public void Hide()
	{
		cacheGameObject.SetActive(false);
	}

	public void Init()
	{
		for (int i = 0; i < m_slots.Length; i++)
		{
			m_slots[i].OnClick = delegate(CarSlot slot)
			{
				if(slot && slot.isLock)
				{
					UnlockGarageSlotPopupData data = new UnlockGarageSlotPopupData(delegate()
					{
						MRUser.Instance.AddGarageSlot(GarageType, TeamID, false);
						Refresh();
						slot.AnimationOpenSlotEffect();
						SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "buy");
						UIRoot.Broadcast("RefreshDropCarBox");
					}, GarageType, TeamID);

					PopupUI.ShowPopup(PopupType.UnlockGarageSlotPopup, data);	
				}				
			};
		}
		Refresh();
	}

	void ChangeGarageSlot()
	{
		Refresh();
	}

	public void Refresh()
	{
		// This is one more than the stored slot count. The last of these slots gets a third Show
		// argument of true while its index is below MAX_GARAGE_SLOT_COUNT.
		int slotCount = MRUser.Instance.GetGarageSlotCount(GarageType, TeamID) + 1;
		
		List<Car> cars = CarManager.Instance.Cars;
		for (int i = 0; i < cars.Count; i++)
		{
			if(cars[i].Data.Type == GarageType && cars[i].Data.TeamID == TeamID)
			{
				// Slots are indexed by each car's SlotIndex, not by list order, so every matching
				// car needs an index inside m_slots.
				m_slots[cars[i].SlotIndex].SetCar(cars[i]);
			}
		}
		
		if (GarageType == GarageType.Normal)
		{
			List<CarBox> carBoxs = CarBoxManager.Instance.CarBoxs;
			for (int i = 0; i < carBoxs.Count; i++)
			{
				if(carBoxs[i].GarageType == GarageType)
				{
					m_slots[carBoxs[i].SlotIndex].SetCarBox(carBoxs[i], false);
				}
			}
		}

		// Up to 10 slots sit at zero and UIGrid arranges them; with more, positions are computed
		// by hand.
		if (slotCount < 11)
		{
			for (int i = 0; i < m_slots.Length; i++)
			{
				if (i < slotCount)
				{
					m_slots[i].Show(Vector2.zero, Vector3.one, i < Config.MAX_GARAGE_SLOT_COUNT && i == slotCount - 1);
				}
				else
				{
					m_slots[i].Hide();
				}
			}
			if (m_grid)
				m_grid.Reposition();
		}
		else
		{
			int inx = 0;
			int countnum = slotCount - 10;
			for (; inx < countnum * 3 && inx < Config.MAX_GARAGE_SLOT_COUNT; inx++)
			{
				// Slots are placed in three columns centred on x=0. With slotCount 12, countnum is
				// 2, slots 0 to 5 fill two rows, and slot 4 lands at (0, 111.84).
				Vector2 pos = new Vector2(inx % 3 * CellWidth - CellWidth, (inx / 3) * CellHeight - (2 * CellHeight));
				if (inx < slotCount)
				{
					m_slots[inx].Show(pos, Vector3.one * 0.8f, inx < Config.MAX_GARAGE_SLOT_COUNT && inx == slotCount - 1);
				}
				else
				{
					m_slots[inx].Hide();
				}
			}
			int addposindex = 0;
			 for (; inx < m_slots.Length; inx++)
			 {
				// The remaining slots form two-column rows, shifted by half a cell (65.28) and
				// starting countnum rows lower. With slotCount 12, slot 6 lands at (-65.28, 0).
				Vector2 pos = new Vector2((addposindex % 2 * CellWidth) - CellWidth + 65.28f, ((addposindex / 2) * CellHeight) - (2 * CellHeight) + (CellHeight * countnum));

				 addposindex++;
				if (inx < slotCount)
				{
					m_slots[inx].Show(pos, Vector3.one*0.8f, inx < Config.MAX_GARAGE_SLOT_COUNT && inx == slotCount - 1);
				}
				else
				{
					m_slots[inx].Hide();
				}
			 }
		}
	}

	/// <summary>
	/// This matches each slot's SlotIndex field rather than its array position, and returns null
	/// when none matches.
	/// </summary>
	public CarSlot GetCarSlot(int slotIndex)
	{
		for (int i = 0; i < m_slots.Length; i++)
		{
			if(m_slots[i].SlotIndex == slotIndex)
			{
				return m_slots[i];
			}
		}
		return null;
	}

	public CarSlot GetCarSlotWithCarID(int id, int IgnoreSlotIndex, CarStatus status)
	{
		for (int i = 0; i < m_slots.Length; i++)
		{
			// This returns the first slot whose car has the given data id and status, skipping the
			// slot whose index is IgnoreSlotIndex.
			if(m_slots[i].car && m_slots[i].car.Data.id == id && m_slots[i].SlotIndex != IgnoreSlotIndex && m_slots[i].car.Status == status)
			{
				return m_slots[i];
			}
		}
		return null;
	}
	public CarSlot GetCarSlotWithCarKey(int carKey)
    {
		for (int i = 0; i < m_slots.Length; i++)
		{
			if(m_slots[i].car && m_slots[i].car.UniqueKey == carKey)
			{
				return m_slots[i];
			}
		}
		return null;
	}
}
