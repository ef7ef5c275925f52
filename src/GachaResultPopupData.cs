using UnityEngine;

/// <summary>
/// 가챠 결과 팝업 데이터 클래스
/// </summary>
public class GachaResultPopupData : PopupData {
	public Car car;
	/// <summary>
	/// Defaults to true when the caller does not pass a value.
	/// </summary>
	public bool isBlue = true;

	public GachaResultPopupData (Car car, bool isBlue = true) {
		this.car = car;
		this.isBlue = isBlue;
	}
}
