/*
 * Covers scene changes with a fade overlay that survives scene loads. Instance finds, or
 * instantiates from a prefab, a single object. Show blocks UI touches and fades in; Hide unblocks
 * touches and fades out. The tween's finish handler runs and clears whichever callback Show or
 * Hide stored last. TransitionGameScene saves user state, then loads the Game scene under the
 * overlay.
 */
using UnityEngine;

public class SceneTransitionManager : MonoBehaviour
{
	private static SceneTransitionManager _instance = null;
	private static bool applicationIsQuitting = false;

	public static SceneTransitionManager Instance {
		get {
			if (applicationIsQuitting) {
				return null;
			}
			
			if (_instance == null) {
				_instance = ((SceneTransitionManager)FindObjectOfType (typeof(SceneTransitionManager)));
				
				// If it is still null, create a new instance
				if (_instance == null) {
					
					// When the scene has no instance, the prefab is loaded from the asset bundle
					// and the new object is renamed to the class name.
					GameObject obj = Instantiate <GameObject>  (ResourcesManager.LoadAsset<GameObject> (AssetManager.AssetBundleType.Prefab, "MR/SceneTransitionManager"));		
					_instance =	obj.GetComponent<SceneTransitionManager>();
					
					_instance.transform.localPosition = Vector3.zero;
					_instance.transform.localScale = Vector3.one;
					obj.name = _instance.GetType ().Name;
				}
			}			
			return _instance;
		}
	}

	public Spine.Unity.SkeletonAnimation m_Spine;

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}
	
	public TweenAlpha m_tweenAlpha;

	public System.Action  m_callback = null;
	void Start ()
	{
		if (m_tweenAlpha) {
			// The stored callback runs at most once per finished tween and is then cleared, so
			// each fade fires only the callback set by the latest Show or Hide.
			m_tweenAlpha.AddOnFinished (() => {
				if (null != m_callback) {
					m_callback();
				}
				m_callback = null;
			});
		}
	}
	
	public void Show (System.Action finishedCallback, bool isSpine = false)
	{
		UICamera.ValidTouch = false;

		m_callback = finishedCallback;
		if (isSpine && m_Spine) {

			// In Spine mode the callback is removed from the tween and attached to the animation's
			// Complete event, so it runs when the animation ends rather than when the fade
			// finishes.
			m_callback = null;

			m_Spine.gameObject.SetActive (true);
			m_Spine.Initialize (true);
			m_Spine.state.SetAnimation (0, "animation", false);
			m_Spine.state.Complete += delegate {
				if (null != finishedCallback) {
					finishedCallback ();
				}
			};

			SoundManager.instance.PlaySound (SoundManager.SoundType.effect, "line_start", false);
		}

		if (m_tweenAlpha) {
			m_tweenAlpha.PlayForward ();
		}
	}
	
	public void Hide (System.Action finishedCallback = null)
	{
		UICamera.ValidTouch = true;

		m_callback = finishedCallback;
		if (m_tweenAlpha) {
			m_tweenAlpha.PlayReverse ();
		}
	}

	public static void TransitionGameScene ()
	{
		// クイット時間保存
		DH_Singleton<MRUser>.Instance.SaveQuitTime ();

		//広告バフ終了
		DH_Singleton<BuffManager>.Instance.AdFinishBuffTime ();

		// The Game scene loads once the show finishes, then the overlay hides in the new scene;
		// the object persists because Awake marks it DontDestroyOnLoad.
		Instance.Show (() => {
			UnityEngine.SceneManagement.SceneManager.LoadScene ("Game");
			Instance.Hide (null);
		}, true);
	}
}
