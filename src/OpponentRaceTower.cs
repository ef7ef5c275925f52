/*
 * Shows one race tower's record as gold per second and speed. With no record passed, it looks up
 * the user's record for the given tower number. A click with a record selects that record type in
 * the record manager and opens the race record popup.
 */
using UnityEngine;

public class OpponentRaceTower : RHMonoBehaviour 
{

	public UILabel m_numberLabel;
	public UILabel m_goldLabel;
	public UILabel m_speedLabel;
	public UISprite m_portraitSprite;

	public UILabel m_timeLabel;

	Record m_record;	
	int m_raceTowerNum = 0;
	
	public void Show(Record record, int num)
	{
		cacheGameObject.SetActive(true);

		m_raceTowerNum = num;

		//inventory RaceTower 고르는 팝업에서 사용될 때는 데이터가 없다.
		if(record == null)
		{
			// The tower number is the lookup key here; a null result leaves the labels unchanged
			// because Refresh returns early.
			m_record = DH_Singleton<MRUser>.Instance.GetRecord(m_raceTowerNum);

		}else
        {
            m_record = record;
        }
		Refresh();

	}
	
	public void Refresh()
	{
		if(m_record == null)
		{
			return;
		}

     	m_goldLabel.text = m_record.GoldPerSec.ToString();
        // e.g. speed 12 shows "12 (m/s)"; the time label is always cleared.
        m_speedLabel.text = m_record.Speed.ToString() + " (m/s)";
        m_timeLabel.text = "";
	}

	/// <summary>
	/// Clearing the record makes clicks do nothing until the next Show.
	/// </summary>
	public void Reset()
	{
        m_record = null;
		cacheGameObject.SetActive(false);
	}

   	#region event

   	public void onClick()
   	{
		if(m_record == null)
		{
			return;
		}

		//여기서 설정해준 값은 팝업으로 넘겨주면서 초기화 된다
		DH_Singleton<RecordManager>.Instance.SelectedRace = DH_Singleton<RecordManager>.Instance.GetRecord(m_record.Type);
			
		//팝업 출력
		RaceRecordPopupData param = new RaceRecordPopupData(DH_Singleton<RecordManager>.Instance.GetRaceRecords(), true);
		PopupUI.ShowPopup(PopupType.RaceRecordPopup, param);
   	}

   	#endregion
}
