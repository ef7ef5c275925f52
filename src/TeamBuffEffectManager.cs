using UnityEngine;

/// <summary>
/// TeamBuffEffectManager.cs
/// </summary>
public class TeamBuffEffectManager : UI_Singleton<TeamBuffEffectManager> {
	public TeamBuffEffectObject[] m_teamEffectObjects;	// array of team buff effect object
	public CommonStatus status = CommonStatus.Cache;	// state : cache or play

	private void Start() {
		// initialize effect object
		for (int i = 0; i < m_teamEffectObjects.Length; i++) {
			// Any team effect ending frees the manager, so only one team effect plays at a time.
			m_teamEffectObjects[i].OnHide = (obj) => {
				status = CommonStatus.Cache;
			};
		}
	}

	public void Show(int teamID) {
		if (!DH_Singleton<MRUser>.Instance.EffectEnabled) {		// stored or changed setting option
			return;
		}

		// While any team effect is playing, further Show calls are ignored.
		if (status == CommonStatus.Cache) {		// if state is cache, find team Effect object
			for (int i = 0; i < m_teamEffectObjects.Length; i++) {
				if (teamID == m_teamEffectObjects[i].ID) {
					if (m_teamEffectObjects[i].status == CommonStatus.Cache) {	// if this team object state is cache, show and set play state
						m_teamEffectObjects[i].Show();
						status = CommonStatus.Play;

						TeamData team = TeamTable.GetData(teamID);
						if (team) {		// play team sound if it has a sound in the table data
							SoundManager.instance.PlaySound(SoundManager.SoundType.effect, team.Sound, false);
						}
					}
					// Stops at the first matching ID even if that object is busy. Later objects
					// with the same ID are never tried.
					break;
				}
			}
		}
	}
}
