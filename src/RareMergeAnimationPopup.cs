/*
 * Plays a full-screen Spine animation for a rare merge of the given car, loading the skeleton,
 * skin and animation named in the car's data. Spine events play sound effects, and the
 * effect_start event also starts a second effect animation. When the main track completes, the
 * popup closes. The background gradient takes the car's top and bottom colours. Its tween starts
 * at once for cars whose CollectView is false, and at effect_start, with a thunder sound, for cars
 * whose CollectView is true.
 */
using UnityEngine;
using Spine;

public class RareMergeAnimationPopupData : PopupData
{
    public Car car;

    public RareMergeAnimationPopupData(Car car)
    {
        this.car = car;
    }
}

public class RareMergeAnimationPopup : PopupUI
{
    public Spine.Unity.SkeletonAnimation m_spine;
    public Spine.Unity.SkeletonAnimation m_effectSpine;

    [Header("BG Color")]
    public UISprite m_bgTopSprite;
    public UISprite m_bgBottomSprite;
    public UITweener[] m_bgTweeners;

    /// <summary>
    /// Kept from SetPopupInfo so the event handler can read CollectView later.
    /// </summary>
    private Car m_car;
    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "hero_merge_start");

        RareMergeAnimationPopupData rareMergeAnimationPopupData = popupData as RareMergeAnimationPopupData;
        if(rareMergeAnimationPopupData && rareMergeAnimationPopupData.car)
        {
            m_car = rareMergeAnimationPopupData.car;

            if (m_spine)
            {
                m_spine.gameObject.SetActive(true);
                // The asset path is built from the model name, so model X loads
                // Merge/X/skeleton_SkeletonData.
                m_spine.skeletonDataAsset = ResourcesManager.LoadAsset<Spine.Unity.SkeletonDataAsset>(AssetManager.AssetBundleType.None, string.Format("Merge/{0}/skeleton_SkeletonData", rareMergeAnimationPopupData.car.Data.MergeSpineModel));
                m_spine.initialSkinName = rareMergeAnimationPopupData.car.Data.MergeSpineSkin;
                // Initialize(true) rebuilds the skeleton so the new asset and skin take effect;
                // the event handlers are attached afterwards to the state it creates.
                m_spine.Initialize(true);
                m_spine.state.Event += State_Event;
                m_spine.state.Complete += State_Complete;
                // Plays once on track 0 with looping off, so Complete fires after a single play
                // and closes the popup.
                m_spine.state.SetAnimation(0, rareMergeAnimationPopupData.car.Data.MergeSpineAnimation, false);
            }

            if(m_bgTopSprite)
            {
                m_bgTopSprite.color = rareMergeAnimationPopupData.car.Data.MergeColorTop;
            }
            if(m_bgBottomSprite)
            {
                m_bgBottomSprite.color = rareMergeAnimationPopupData.car.Data.MergeColorBottom;
            }

            // CollectView cars wait for the effect_start event before starting the background
            // tween.
            if(rareMergeAnimationPopupData.car && !rareMergeAnimationPopupData.car.Data.CollectView)
            {
                startBgColorAnimation();
            }
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    /// <summary>
    /// Closes the popup when a track entry completes; only track 0 is set here.
    /// </summary>
    private void State_Complete(TrackEntry trackEntry)
    {
        HideUI();
    }

    private void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        // Event names are matched through ToString(), and names not listed are ignored. sound_hit
        // and sound_box both play box_open.
        if (e.ToString().Equals("sound_hit"))
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "box_open");
        }
        else if (e.ToString().Equals("sound_iron"))
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "hero_merge_iron");
        }
        else if (e.ToString().Equals("sound_result"))
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "hero_merge_result");
        }
        else if (e.ToString().Equals("sound_throw"))
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "hero_merge_throw");
        }
        else if (e.ToString().Equals("sound_merge_1"))
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "merge_1");
        }
        else if (e.ToString().Equals("sound_wheel"))
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "wheel_out");
        }
        else if (e.ToString().Equals("sound_box"))
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "box_open");
        }
        else if (e.ToString().Equals("sound_thunder"))
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "merge_thunder");
        }
        else if (e.ToString().Equals("effect_start"))
        {
            if (m_effectSpine)
            {
                m_effectSpine.gameObject.SetActive(true);
                m_effectSpine.Initialize(true);
                m_effectSpine.state.SetAnimation(0, "animation", false);
            }

            if (m_car && m_car.Data.CollectView)
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "merge_thunder");
                startBgColorAnimation();
            }
            else
            {
                SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "hero_merge_result");
            }
        }
    }

    void startBgColorAnimation()
    {
        if (m_bgTopSprite)
        {
            m_bgTopSprite.cachedGameObject.SetActive(true);
        }
        if (m_bgBottomSprite)
        {
            m_bgBottomSprite.cachedGameObject.SetActive(true);
        }
        // Each tweener is rewound before it plays, so a later start replays from the beginning.
        for (int i = 0; i < m_bgTweeners.Length; i++)
        {
            m_bgTweeners[i].ResetToBeginning();
            m_bgTweeners[i].PlayForward();
        }
    }
}
