/*
 * Shows one shared indicator popup and counts the outstanding Show calls. The first Show loads,
 * parents and resets the prefab; later calls only reactivate it. The popup hides once Hide brings
 * the count to zero. If the load fails, the count still rises and the next Show tries to load
 * again.
 */
using UnityEngine;


/**
 * Indicator 팝업 관리자.
 * UIManager 참조가 필요해 PopupUI의 사용법을 카피해 작성함.
 **/
public class CommonIndicatorManager {
	private const string PATH = "MR/Popup/CommonIndicatorPopup";
	static private PopupUI m_popup = null;

	private static int m_retainCount = 0;

	public static bool IsShowIndicator {
		get { return 0 < m_retainCount; }
	}

	public static void Show() {
		++m_retainCount;

		
		if (m_popup == null) {
			GameObject loadPopup = ResourcesManager.LoadAsset<GameObject>( AssetManager.AssetBundleType.Prefab, PATH );

			if(loadPopup != null)
			{
				GameObject newObject = GameObject.Instantiate(loadPopup) as GameObject;

				newObject.transform.parent = UIManager.Instance.uiParent;
				newObject.transform.localPosition = Vector3.zero;
				newObject.transform.localScale = Vector3.one;

				m_popup = newObject.GetComponent<PopupUI>();
			}

		} else {
			m_popup.gameObject.SetActive(true);
	    }
	}

	public static void Hide( int decrement = 1 ) {
		// Clamped at zero, so extra Hide calls cannot drive the count negative. A larger decrement
		// releases several Show calls at once.
		m_retainCount = Mathf.Max( 0, m_retainCount - decrement );

		if( m_popup && 0 >= m_retainCount ) {
			m_popup.gameObject.SetActive(false);
		}
	}

	public static void HideCompulsion() {
		if( m_popup ) {
			m_popup.gameObject.SetActive(false);
		}
	}
}
