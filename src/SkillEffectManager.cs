/*
 * Shows a short skill banner with a character icon, frame sprites and names. Show starts it only
 * when effects are enabled and Status is Cache, then switches Status to Play. After 1.5 seconds,
 * Hide plays the content tween away. FinishedHideTweenPosition hides the content and returns
 * Status to Cache, and until then further Show calls are ignored.
 */
using UnityEngine;

public class SkillEffectManager : MonoBehaviour
{
	public GameObject m_contentObject;
	public UISprite m_characterIconSprite;
	public UILabel m_nameEngLabel;
	public UILabel m_nameLabel;
	public UISprite m_bgSprite;
	public UISprite m_decoSprite1;
	public UISprite m_decoSprite2;

	public TweenPosition m_contentTP;
	public TweenPosition[] m_tweenPositions;

	/// <summary>
	/// Cache means idle and ready; Play means a banner is on screen.
	/// </summary>
	public CommonStatus Status = CommonStatus.Cache;

	void Start ()
	{
		MRUtil.SetSkillEffectManager (this);
	}

	public void Show (SkillData data)
	{
		if (!DH_Singleton<MRUser>.Instance.EffectEnabled) {
			return;
		}
		
		// In the Game scene, the banner survives the first roll with probability
		// ViewAnimationRate. It is then skipped with probability 0.8 × rare cars playing / total
		// track slots; for example, 5 rare cars on 10 slots skip 40% of the remaining shows.
		if (data && Status == CommonStatus.Cache) {

			// ゲーム中の場合、確率
			if(MRUser.Scene == Scene.Game && Random.value > data.ViewAnimationRate){
				// 失敗
				return;
			}
			
			// レースゲーム中はレア車の走行数に応じて表示を間引く
			if (MRUser.Scene == Scene.Game && Random.value < (float)(UI_Singleton<GameLayer>.Instance.PlayRareCarCount) / (float)(Config.MAX_TRACK_FREE_SLOT + Config.MAX_TRACK_PAY_SLOT) * 0.8f) {
				// 失敗
				return;
			}

			// タイムアタックゲーム中でプレイしていない場合は表示しない
			if (MRUser.Scene == Scene.TimeAttackGame && !UI_Singleton<TimeAttackGameLayer>.Instance.isPlay) {
				return;
			}

			SoundManager.instance.PlaySound (SoundManager.SoundType.effect, "skill_ready", false);

			Status = CommonStatus.Play;

			if (m_contentTP) {
				// The content tween is only reset here; Hide plays it forward to move the banner
				// out.
				m_contentTP.ResetToBeginning ();
			}
			for (int i=0; i<m_tweenPositions.Length; ++i) {
				m_tweenPositions [i].ResetToBeginning ();
				m_tweenPositions [i].PlayForward ();
			}
			
			Util.SetUISpriteFileName (m_characterIconSprite, data.EffectCharacterIconFileName, true);
			Util.SetUISpriteFileName (m_bgSprite, data.EffectFrameBGFileName, false);
			Util.SetUISpriteFileName (m_decoSprite1, data.EffectFrameDecoFileName1, false);
			Util.SetUISpriteFileName (m_decoSprite2, data.EffectFrameDecoFileName2, false);
			
			if (m_nameEngLabel) {
				m_nameEngLabel.text = data.name_eng;
			}
			if (m_nameLabel) {
				m_nameLabel.text = data.name;
			}
			
			if (m_contentObject) {
				m_contentObject.SetActive (true);
			}
			
			// Hide can also be called early, and it cancels this pending call so it does not run
			// twice.
			Invoke ("Hide", 1.5f);
		}
	}

	public void Hide ()
	{
		if (IsInvoking ("Hide")) {
			CancelInvoke ("Hide");
		}
		if (m_contentTP) {
			m_contentTP.PlayForward ();
		}
	}

	public void FinishedHideTweenPosition ()
	{
		if (m_contentObject) {
			m_contentObject.SetActive (false);
		}
		Status = CommonStatus.Cache;
	}
}
