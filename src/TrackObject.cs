using UnityEngine;

/// <summary>
/// 트랙 모델 제어 스크립트
/// </summary>
public class TrackObject : RHMonoBehaviour
{
	/// <summary>
	/// 트랙 일련번호
	/// </summary>
	public int ID;

	/// <summary>
	/// 결승선 위치 파라미터
	/// </summary>
	[Header ("Point")]
	public int[] FinishLineIndexs;
	/// <summary>
	/// FinishLineIndexs and FinishLineParams are read with the same index. The getters do no bounds
	/// check, so both arrays need matching lengths.
	/// </summary>
	public float[] FinishLineParams;

	/// <summary>
	/// 전체 이동 거리
	/// </summary>
	private float m_totalDistance;

	/// <summary>
	/// 트랙 데이터
	/// </summary>
	private Track m_track;

	/// <summary>
	/// 경로
	/// </summary>
	[Header ("Routes")]
	[SerializeField] private BezierRoute[] routes;

	public StartingPointUI StartingPointUI;

	public int GetFinishLineRouteNumber (int index)
	{
		return FinishLineIndexs [index];
	}

	public float GetFinishLineRouteParam (int index)
	{
		return FinishLineParams [index];
	}

	//전체 이동 거리
	//반환 타입 float, 읽기 전용
	public float TotalDistance {
		get {
			return m_totalDistance;
		}//BezierRoute.Init()의 반환값을 모두 더해 이를 저장
	}

	//트랙 데이터
	//반환 Track
	public Track GetTrack ()
	{
		// The track is looked up by ID once and cached. A null result is looked up again on the
		// next call.
		if (m_track == null) {
			m_track = TrackManager.Instance.GetTrack (ID);
		}
		return m_track;
	}

	//초기화
	public void Init ()
	{
		m_totalDistance = 0.0f;
		// TotalDistance stays 0 until Init runs. It is the sum of every route's Init return value.
		for (int i = 0; i < routes.Length; i++) {
			m_totalDistance += routes [i].Init ();
		}
		Debug.Log (m_totalDistance);
	}

	//오픈모델 표시
	public void Show ()
	{
		cacheGameObject.SetActive (true);
	}

	//오픈모델 숨김
	public void Hide ()
	{
		cacheGameObject.SetActive (false);
	}

	//초당 골드 획득량 구하는 메소드
	//모든 루트의 distance * distanceRate/speed 합 = 이동시간
	//완주 골드 / 이동시간 으로 계산
	public float GetTrackGoldPerSecWithCar (Car car)
	{
		float moveTime = 0.0f;
	
		if (null != car) {
			for (int i = 0; i < routes.Length; i++) {
				// Each route adds distance times rate over speed. For example, 100 * (1.0 / 20)
				// gives 5 s. Gold per second is finish gold divided by the summed time, and -1
				// means no car.
				moveTime += routes [i].Distance * (routes [i].DistanceRate / car.GetBezierRouteSpeed (routes [i], GetTrack (), true));
			}
			return car.GetTrackFinishGold () / moveTime;
		} else {
			return -1;
		}
	}

	//경로
	//index 0부터
	//반환 BezierRoute
	public BezierRoute Get (int index)
	{
		// An index at or past the route count returns null.
		if (routes.Length > index) {
			return routes [index];
		} else {
			return null;
		}
	}

	/// <summary>
	/// 루트 개수
	/// </summary>
	/// <returns></returns>
	public int GetRouteCount ()
	{
		return routes.Length;
	}

	//경로 관련하여 도착 지점 확인하는 메소드
	public bool IsNearDistanceStartingPoint (Camera ingameCamera, Vector3 pt)
	{
		if (null != ingameCamera && null != StartingPointUI) {
			Size2D size = new Size2D (160.0f, 420.0f);
			// pos is the screen offset from pt to the starting point UI, shifted by 40 and 210 px,
			// a quarter of 160 and half of 420. Comprise then tests it against the 160x420 box.
			Vector3 pos = ingameCamera.WorldToScreenPoint (StartingPointUI.cacheTransform.position) - ingameCamera.WorldToScreenPoint (pt) + new Vector3 (size.width * 0.25f, size.height * 0.5f);
			return size.Comprise (pos);
		}
		return false;
	}

	public void SetStartingPointCount (int current, int free, int pay)
	{
		if (null != StartingPointUI) {
			StartingPointUI.Show (current, free, pay);
		}
	}
}
