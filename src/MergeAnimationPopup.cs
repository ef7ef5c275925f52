/*
 * Plays the merge animation for a car. The popup loads the car's merge skeleton, slides in with a
 * position tween and labels the step from the previous level to the car's id. The tween's finish
 * callback runs twice: the first call starts the skeleton animation and the second call hides the
 * popup. Spine events from that animation play sounds, and the end event sends the tween 700 units
 * further right, whose completion is the second finish.
 */
using UnityEngine;
using Spine.Unity;


public class MergeAnimationPopupData : PopupData
{
    public Car car;

    public MergeAnimationPopupData(Car car)
    {
        this.car = car;
    }
}

public class MergeAnimationPopup : PopupUI {
    public UILabel m_preLevelLabel;
    public UILabel m_currentLevelLabel;
    public SkeletonAnimation m_spine;
    public TweenPosition m_tweenPosition;
    /// <summary>
    /// Separates the first FinishedTweenPosition call, when the slide-in is done, from the second,
    /// when the slide-out is done. It starts true and nothing here resets it, so one instance runs
    /// the sequence once.
    /// </summary>
    private bool isFrist = true;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "merge_start");

        MergeAnimationPopupData data = popupData as MergeAnimationPopupData;
        if (data && data.car)
        {
            if (m_spine) {
                m_spine.skeletonDataAsset = ResourcesManager.LoadAsset<SkeletonDataAsset>(AssetManager.AssetBundleType.None, string.Format("Merge/{0}/skeleton_SkeletonData", data.car.Data.MergeSpineModel));
                m_spine.Initialize(true);
                // This handler starts the slide-out, so without the subscription the popup never
                // reaches HideUI through the tween.
                m_spine.state.Event += State_Event;
            }

            if (m_tweenPosition)
            {
                m_tweenPosition.PlayForward();
            }

            if (m_preLevelLabel)
            {
                // The previous level is the car's id minus one, so an id of 5 shows 4 and 5.
                m_preLevelLabel.text = string.Format("{0}", data.car.Data.id -1);
            }
            
            if (m_currentLevelLabel)
            {
                m_currentLevelLabel.text = string.Format("{0}", data.car.Data.id);
            }
        }
        
        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    private void State_Event(Spine.TrackEntry trackEntry, Spine.Event e) {
        // Events are matched by their string form against fixed names. Any event that matches none
        // of them does nothing.
        if (e.ToString().Equals("sound_1"))
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "wheel_out");
        }
        else if (e.ToString().Equals("sound_2"))
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "box");
        }
        else if (e.ToString().Equals("sound_3"))
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "merge_result");
        }
        else if (e.ToString().Equals("end")) {
            if (m_tweenPosition)
            {
                // The new start is the current position and not the old from value, so the
                // slide-out continues from where the slide-in stopped.
                m_tweenPosition.from = m_tweenPosition.cachedTransform.localPosition;
                m_tweenPosition.to = m_tweenPosition.from + new Vector3(700.0f, 0.0f);

                // ResetToBeginning is needed so that PlayForward replays from the new from value
                // instead of staying at the finished end.
                m_tweenPosition.ResetToBeginning();
                m_tweenPosition.PlayForward();
            }
        }
    }

    public void FinishedTweenPosition()
    {
        if (isFrist) {
            isFrist = false;

            if (m_spine)
            {
                m_spine.state.SetAnimation(0, "animation", false);
            }
        }
        else
        {
            HideUI();
        }
    }

}
