/*
 * Keeps a single background camera object, built from a UI prefab loaded through ResourcesManager,
 * alive across scenes. Awake compares the screen aspect with the ManualWidth/ManualHeight design
 * aspect and computes the scale ratio and centering offset. ShowBackGround turns blackObj off and
 * HideBackGround turns it on.
 */
using UnityEngine;

public class BackGroundCamera : MonoBehaviour
{
	
	private static BackGroundCamera s_instance;

	public static BackGroundCamera Instance
	{
		get
		{
			if (s_instance == null)
			{
				CreateObject();
			}

			return s_instance;
		}
	}

	/// <summary>
	/// s_instance is set before Instance is used on the next line, so that access finds it and does
	/// not call CreateObject again.
	/// </summary>
	public static void CreateObject()
	{
		if (s_instance == null)
		{
			GameObject go = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.None, "UI/BackGroundCamera");
			GameObject instance = Instantiate<GameObject>(go);
			s_instance = instance.GetComponent<BackGroundCamera>();
			Instance.blackObj.SetActive(false);
		}
	}
	
	public float ManualHeight;
	public float ManualWidth;

	public UIRoot uiRoot;
	public GameObject blackObj;
		
	void Awake()
	{
		float topOffset = 0.0f;
		float leftOffset = 0.0f;
		float ratioW = 1.0f;
		float ratioH = 1.0f;
		
		float widthRatio = (float)Screen.width / (float)Screen.height;
		float widthRatio16per9 = ManualWidth / ManualHeight;
		
		// Screen narrower than the design: height is scaled and centered vertically. For example,
		// a 1280x720 design on a 1024x768 screen gives 1024*0.5625/768 = 0.75, so ratioH is 0.75
		// and topOffset is 0.125.
		if (widthRatio < widthRatio16per9)
		{			
			ratioH = Mathf.RoundToInt(Screen.width * (ManualHeight / ManualWidth) / Screen.height * 1000f) / 1000f;
			topOffset = (1 - ratioH) / 2f;
		}
		else
		{			
			// Screen as wide or wider: width is scaled the same way and centered horizontally,
			// rounded to three decimals.
			ratioW = Mathf.RoundToInt(Screen.height * (ManualWidth / ManualHeight) / Screen.width * 1000f) / 1000f;
			leftOffset = (1 - ratioW) / 2f;
		}
		
		DontDestroyOnLoad(this.gameObject);
	}
	
	public static void ShowBackGround()
	{
		Instance.blackObj.SetActive(false);
	}

	public static void HideBackGround()
	{
		Instance.blackObj.SetActive(true);
	}
}
