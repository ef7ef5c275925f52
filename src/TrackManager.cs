using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// TrackManager.cs
/// 서킷 슬롯 관련 매니저
/// </summary>
public class TrackManager : DH_Singleton<TrackManager> {
	Track m_selectTrack;						// selected track
	List<Track> m_tracks = new List<Track>();	// track list

	public List<Track> Tracks { get { return m_tracks; }}
	public Track selectTrack { get { return m_selectTrack; }}
	public void LoadDatas() {
		// Tracks must be loaded first, or GetTrack cannot resolve the saved selection.
		LoadTrackData();
		LoadSelectTrack();
	}

	public void LoadTrackData() {
		m_tracks.Clear();

		// get track datas from DB
		string json = PlayerPrefs.GetString(Config.SAVE_TRACK_KEY, string.Empty);
		// An empty string means no track data has been saved yet.
		if (0 < json.Length) {
			List<object> jsonList = Json.Deserialize(json) as List<object>;
			foreach (Dictionary<string, object> pair in jsonList) {
				m_tracks.Add(new Track(pair));
			}
		}

		// if existing track datas are not equal with the table,
		// add additional track data and set first track to selected track.
		if (m_tracks.Count != TrackTable.Datas.Count) {
			List<TrackData> tdatas = TrackTable.Datas;
			for (int i = 0; i < tdatas.Count; i++ ) {
				bool add = true;
				for (int j = 0; j < m_tracks.Count; j++ ) {
					if (tdatas[i].id == m_tracks[j].Data.id) {
						add = false;
						break;
					}
				}
				
				if (add) {
					Track track = new Track(tdatas[i]);
					m_tracks.Add(track);
					// Track id 1 becomes the default selection only when no selection has ever
					// been saved.
					if (track.Data.id == 1 && !PlayerPrefs.HasKey(Config.SAVE_SELECT_TRACK_KEY)) {
						m_selectTrack = track;
					}
				}
			}

			// Both are saved so the next launch finds the selection key. A null selection is not
			// written.
			SaveTrackData();
			SaveSelectTrack();
		}
	}

	// save current all track data to the DB  
	public void SaveTrackData() {
		List<Dictionary<string, object>> jsonList = new List<Dictionary<string, object>>();
		for (int i = 0; i < m_tracks.Count; i++ ) {
			jsonList.Add(m_tracks[i].getSaveData());
		}

		string json = Json.Serialize(jsonList);
		PlayerPrefs.SetString(Config.SAVE_TRACK_KEY, json);
	}

	// get track data by id
	public Track GetTrack(int id) {
		for (int i = 0; i < m_tracks.Count; i++ ) {
			if ( m_tracks[i].Data.id == id ) {
				return m_tracks[i];
			}
		}
		return null;
	}

	// add track slot
	public void AddTrackSlot(int trackID, bool isFree) {
		Track track = GetTrack(trackID);
		// A missing track does nothing. Save and broadcast happen only when a slot was actually
		// added.
		if (track && track.AddTrackSlot(isFree)) {
			SaveTrackData();

			UIRoot.Broadcast("ChangeTrackSlot");
		}
	}

	// load saved selected track from the DB
	public void LoadSelectTrack() {
		if (PlayerPrefs.HasKey(Config.SAVE_SELECT_TRACK_KEY)) {
			// If the stored id is no longer in m_tracks, the selection becomes null.
			m_selectTrack = GetTrack(PlayerPrefs.GetInt(Config.SAVE_SELECT_TRACK_KEY, 1));
		}
	}

	// save selected track to the DB
	public void SaveSelectTrack() {
		// A null selection leaves the previously stored id in place.
		if (m_selectTrack) {
			PlayerPrefs.SetInt(Config.SAVE_SELECT_TRACK_KEY, m_selectTrack.Data.id);
		}
	}
	
	// set selected track by id
	public void SelectTrack(int id) {
		// An unknown id clears the selection without entering a track or saving.
		m_selectTrack = GetTrack(id);
		if (m_selectTrack) {
			UI_Singleton<GameLayer>.Instance.EnterTrack(id);
			SaveSelectTrack();
		}
	}
}
