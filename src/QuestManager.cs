/*
 * Tracks the player's single active quest and its progress, and persists both as JSON in
 * PlayerPrefs. AddQuestValue advances progress only for events matching the quest type and target,
 * capped at the goal. OnReward pays out a completed quest and OnPass skips a passable one; both
 * then move on through nextQuest. Each change is saved and the quest UI refreshed.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class QuestManager : DH_Singleton<QuestManager>
{
	QuestData m_currentQuestData;
	public QuestData CurrentQuestData {
		get {
			return m_currentQuestData;
		}
	}

	int m_currentValue;
	public int CurrentValue {
		get {
			return m_currentValue;
		}
	}

	/// <summary>
	/// False when there is no current quest, which is the state after the last quest in the chain.
	/// </summary>
	public bool isComplete {
		get {
			return CurrentQuestData && 
				CurrentQuestData.Goal <= CurrentValue;
		}
	}

	public void LoadQuests ()
	{
		// With no saved data, quest ID 1 is started and saved at once. MiniJSON returns integers
		// as long, hence the double cast below.
		string jsonString = PlayerPrefs.GetString (Config.SAVE_QUEST_KEY, string.Empty);
		if (0 < jsonString.Length) {
			Dictionary<string, object> saveData = Json.Deserialize (jsonString) as Dictionary<string, object>;

			if (saveData.ContainsKey ("QuestCurrentValue")) {
				m_currentValue = (int)(long)saveData ["QuestCurrentValue"];
			}
			if (saveData.ContainsKey ("QuestCurrentID")) {
				m_currentQuestData = QuestTable.GetData ((int)(long)saveData ["QuestCurrentID"]);
			}
		} else {
			m_currentValue = 0;
			m_currentQuestData = QuestTable.GetData (1);
			SaveQuests ();
		}
	}

	public void SaveQuests ()
	{
		var saveData = new Dictionary<string, object> ();
		saveData.Add ("QuestCurrentValue", m_currentValue);
		if (m_currentQuestData) {
			saveData.Add ("QuestCurrentID", m_currentQuestData.id);
		}
		string jsonString = Json.Serialize (saveData);
		PlayerPrefs.SetString (Config.SAVE_QUEST_KEY, jsonString);
	}

	public void AddQuestValue (QuestType type, int value, int id = 0)
	{
		if (CurrentQuestData && CurrentQuestData.QuestType == type) {
			if (CurrentQuestData.Goal > m_currentValue) {
				// A TargetID of 0 matches any id. Example: goal 10, value 8, adding 5 gives
				// min(10, 13) = 10, which completes the quest.
				if (CurrentQuestData.TargetID == 0 || CurrentQuestData.TargetID == id) {
					m_currentValue = Mathf.Min (CurrentQuestData.Goal, m_currentValue+value);
					// クエストを達成している場合、インゲームのキャスター出現率を30%
					if (CurrentQuestData.Goal <= m_currentValue && 0.3f > Random.value) {
						UI_Singleton<CasterManager>.Instance.Show (CasterTiriggerType.QuestComplete);
					}
					UI_Singleton<QuestUI>.Instance.Refresh ();
					SaveQuests ();

					Debug.Log (string.Format ("Quest Type:{0} Cu:{1} Finish:{2}", CurrentQuestData.QuestType, m_currentValue, CurrentQuestData.Goal <= m_currentValue));
				}
			}
		}
	}

	public void OnReward ()
	{
		if (CurrentQuestData && CurrentQuestData.Goal <= m_currentValue) {
			// Without a matching reward pool entry nothing is paid and the quest stays where it
			// is.
			RewardPoolData rewardPoolData = RewardPoolTable.GetData (CurrentQuestData.RewardPoolID);
			if (rewardPoolData) {
				MRUtil.ReceiveRewardPool (rewardPoolData, 1, 0);

				// clean up and next step
				nextQuest ();

				// 報酬獲得ポップアップ
				RewardPopupData rewardPopupData = new RewardPopupData (rewardPoolData, 
					                                  LangPack.Get ("RewardPopupQuestDesc"), 
					                                  "REWARD", true);
				PopupUI.ShowPopup (PopupType.RewardPopup, rewardPopupData);
			}
		}
	}

	public void OnPass ()
	{
		if (CurrentQuestData && CurrentQuestData.Pass) {
			// clean up and next step
			nextQuest ();
		}
	}

	/// <summary>
	/// Resets progress to 0 and follows NextQuestID; a value of 0 or less ends the chain.
	/// </summary>
	void nextQuest ()
	{
		m_currentValue = 0;
		if (CurrentQuestData && 0 < CurrentQuestData.NextQuestID) {
			// 次のクエスト
			m_currentQuestData = QuestTable.GetData (CurrentQuestData.NextQuestID);
		} else {
			// Nullの場合、最終クエストを再度達成しても報酬は受取れない
			m_currentQuestData = null;
		}

		UI_Singleton<QuestUI>.Instance.Refresh ();
		SaveQuests ();
	}

	/// <summary>
	/// Restarts the chain at quest 1 whatever was saved before.
	/// </summary>
	public void Reset ()
	{
		m_currentValue = 0;
		m_currentQuestData = QuestTable.GetData (1);
		SaveQuests ();

		UI_Singleton<QuestUI>.Instance.Refresh ();
	}

}
