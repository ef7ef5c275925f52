/*
 * Keeps two pieces of saved player state in PlayerPrefs as MiniJSON text. The first is a list of
 * StorageData used first-in first-out, and the second is a fixed row of 15 play car keys where -1
 * marks an empty slot. Each Load method rebuilds its state from the saved string, and each add or
 * remove writes its collection back at once.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class StorageManager : DH_Singleton<StorageManager>
{
	List<StorageData> m_storageDatas = new List<StorageData>();

	/// <summary>
	/// Slot positions are kept, so a removed key leaves a -1 hole that AddPlayCar fills first.
	/// </summary>
	int[] m_playCarKeys = new int[15];
	
	public void LoadStorageDatas ()
	{
		//딕셔너리에 담긴 차량정보들이 List에 추가됩니다.
		m_storageDatas.Clear();

		//PlayerPrefs:아래의 문자열이 파일 형식으로 저장됩니다.
		//Config.SAVE_STORAGE_KEY 부분에서 key로 값을 찾음
		//PlayerPrefs.GetString 폴더 열듯이 키로 값을 불어냄
		string json = PlayerPrefs.GetString (Config.SAVE_STORAGE_KEY, string.Empty);

		if (0 < json.Length)
		{
			//List화된 dictionary<string, object>
			//MiniJSON.Json.Deserialize -> 해석해주는 곳.
			List<object> jsonList = Json.Deserialize (json) as List<object>;
			// Each entry must be a JSON object; anything else fails the cast in the loop.
			foreach (Dictionary<string, object> pair in jsonList)
			{
				m_storageDatas.Add (new StorageData (pair));
			}
		}
	}
	
	public void SaveStorageDatas ()
	{
		//dictionary형식의 string형식 키반환 데이터 짐
		List<Dictionary<string, object>> jsonList = new List<Dictionary<string, object>>();

		for (int i = 0; i < m_storageDatas.Count; i++)
		{
			jsonList.Add (m_storageDatas [i].getSaveData ());
		}
		
		// 아래의 jsonList는 {}열속에 다시 []이런 형태로 구성
		string json = Json.Serialize (jsonList);
		
		PlayerPrefs.SetString (Config.SAVE_STORAGE_KEY, json);
	}

	public int GetStorageCount ()
	{
		return m_storageDatas.Count;
	}
	

	public void EnqueueStorageData (StorageData data)
	{
		m_storageDatas.Add (data);

		SaveStorageDatas();

		//when added, update savedReward
		UI_Singleton<GarageUI>.Instance.RefreshSavedReward();
	}
	
	/// <summary>
	/// Index 0 is the earliest entry still held, since EnqueueStorageData appends; returns null
	/// when the list is empty.
	/// </summary>
	public StorageData PeekStorageData ()
	{
		if (0 < m_storageDatas.Count)
		{
			return m_storageDatas[0];
		}
		
		return null;
	}

	public void RemoveStorageData (StorageData data)
	{
		if (data)
		{
			m_storageDatas.Remove(data);
			
			SaveStorageDatas();
		}
	}

	public List<int> PlayCarKeys
	{
		get
		{
			// Builds a new list on each call, keeping slot order and leaving out -1 holes.
			List<int> keys = new List<int>();
			
			for (int i = 0; i < m_playCarKeys.Length; i++)
			{
				if (-1 < m_playCarKeys[i])
				{
					keys.Add (m_playCarKeys[i]);
				}
			}
			
			return keys;
		}
	}
	
	public void LoadPlayCarData ()
	{
		for (int i = 0; i < m_playCarKeys.Length; i++)
		{
			// Clearing every slot to -1 first means slots missing from the saved text read as
			// empty.
			m_playCarKeys[i] = -1;
		}
		
		string json = PlayerPrefs.GetString (Config.SAVE_PLAY_CARS_KEY, string.Empty);
		
		if (0 < json.Length)
		{
			List<object> jsonList = Json.Deserialize (json) as List<object>;
			
			for (int i = 0; i < jsonList.Count; i++)
			{
				// MiniJSON yields whole numbers as long, hence the double cast.
				m_playCarKeys[i] = (int)(long)jsonList[i];
			}
		}
	}

	public void SavePlayCarData ()
	{
		string json = Json.Serialize(m_playCarKeys);
		
		PlayerPrefs.SetString (Config.SAVE_PLAY_CARS_KEY, json);
	}

	public void AddPlayCar (int key)
	{
		//같은 데이터가 있는지 없는지 확인
		for (int i = 0; i < m_playCarKeys.Length; i++)
		{
			if (m_playCarKeys[i] == key)
			{
				m_playCarKeys[i] = -1;
				break;
			}
		}

		//비어 있는 인덱스 순으로 키(m_playCarKeys)에 key를 저장해줌
		for (int i = 0; i < m_playCarKeys.Length; i++)
		{
			// Example: with keys [3, -1, 5, …], AddPlayCar(5) clears slot 2 and then fills slot 1,
			// giving [3, 5, -1, …]; when all 15 slots hold other keys, nothing is stored.
			if (m_playCarKeys[i] == -1)
			{
				m_playCarKeys[i] = key;
				break;
			}
		}
		
		SavePlayCarData();
	}

	public void RemovePlayCar (int key)
	{
		for (int i = 0; i < m_playCarKeys.Length; i++)
		{
			if (m_playCarKeys[i] == key)
			{
				m_playCarKeys[i] = -1;
				break;
			}
		}
		
		SavePlayCarData();
	}

	public void RemovePlayCar (List<int> keys)
	{
		for (int i = 0; i < keys.Count; i++)
		{
			for (int j = 0; j < m_playCarKeys.Length; j++)
			{
				if (m_playCarKeys[j] == keys[i])
				{
					m_playCarKeys[j] = -1;
					break;
				}
			}
		}
		
		SavePlayCarData();
	}
}
