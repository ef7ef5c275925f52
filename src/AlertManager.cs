/*
 * Shows a toast with a normal or a warning background for two seconds, then clears and hides it;
 * any object left unassigned is skipped.
 */
using UnityEngine;

public class AlertManager : UI_Singleton<AlertManager>
{
	const float SHOW_SEC = 2f;

	// the toast: a label over a normal or a warning background
	public GameObject m_alertObject;
	public UILabel m_label;
	public GameObject m_normalObject;
	public GameObject m_warningObject;

	public void Show(AlertType type, string text)
	{
		Debug.Log (string.Format ("[Alert] {0}: {1}", type, text));

		if (m_label)
			m_label.text = text;
		if (m_normalObject)
			m_normalObject.SetActive (type == AlertType.Normal);
		if (m_warningObject)
			m_warningObject.SetActive (type == AlertType.Warning);
		if (m_alertObject)
			m_alertObject.SetActive (true);

		// Restarts the timer, so a newer alert keeps its full two seconds instead of closing at
		// the earlier alert's time.
		CancelInvoke ("hide");
		Invoke ("hide", SHOW_SEC);
	}

	void hide()
	{
		if (m_label)
			m_label.text = string.Empty;
		if (m_alertObject)
			m_alertObject.SetActive (false);
	}
}
