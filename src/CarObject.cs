/*
 * Drives one car's on-track object: it binds a Car to a BezierFollow path, shows its sprite and
 * trail, and runs its skill effects. Play or PlayBezierFollow starts the follow and hooks position
 * and goal callbacks. Start hooks the section-change callback that rolls, starts and counts down
 * skills. StartSkill and EndSkill toggle the car's booster flag, which Car.GetBezierRouteSpeed
 * reads, and keep the trail state in step. Attached track effects are held in a list that removes
 * entries through their OnHide callbacks, and Hide returns the object to the cache and clears them
 * all.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CarObject : RHMonoBehaviour
{
    [HideInInspector]
    public CommonStatus Status = CommonStatus.Cache;
    [SerializeField]
    private BezierFollow m_bezierFollow = null;
    [SerializeField]
    private TrailRenderer m_trailRenderer = null;
    public SpriteRenderer m_sprite = null;
    [Header("Slot")]
    public Transform m_bottomTrans = null;
    public Transform m_centerTrans = null;

    /// <summary>
    /// Guards PlayBezierFollow from starting a second follow; only Hide clears it.
    /// </summary>
    private bool m_isPlayBezierFollow = false;
    private Car m_car;
    private TrackObject m_trackObject;
    public Sprite m_ballSprite = null;

    /// <summary>
    /// Sprite passed to Play, restored by EndSkill after a skill such as TransformationBall swapped
    /// it.
    /// </summary>
    private Sprite m_preSprite = null;
    [HideInInspector]
    public bool IsStart { get; protected set; }

    private List<TrackEffectObject> m_trackEffectObjects = new List<TrackEffectObject>();

    /// <summary>
    /// Route index passed to PlayBezierFollow and reused by WarpFinishLine and Dash as the goal
    /// route.
    /// </summary>
    private int m_goalRouteIndex;
    private int m_goalRouteNumber;
    public Action<int> OnGoalinCallback;
    private int m_goalCount;

    /// <summary>
    /// BezierFollow 객체
    /// </summary>
    public BezierFollow BezierFollow { get { return m_bezierFollow; } }
    public Car Car { get { return m_car; } }
    private void Start()
    {
        if (m_trailRenderer)
        {
            m_trailRenderer.sortingLayerName = "default";
            m_trailRenderer.sortingOrder = 6;
        }
        if (m_bezierFollow)
        {
            // 도로 위 첫번째 돌입한 시점에 처리할 이펙트
            m_bezierFollow.OnChangeTrackSection = (float cornerResistance) =>
            {
                // Runs on each section change. An active section skill uses one charge; an idle
                // skill rolls CheckRate and, on success, starts only if its type fits the section.
                if (m_car)
                {
                    Skill skill = m_car.Skill;
                    if (skill)
                    {
                        if (m_car.isActiveSkill)
                        {
                            if (skill.SkillType == SkillType.SpeedUpCornering || skill.SkillType == SkillType.SpeedUpStraight || skill.SkillType == SkillType.BlueFlame || skill.SkillType == SkillType.ThunderStorm)
                            {
                                // Only these four types are counted per section. Other skill types
                                // stay active until EndSkill is called elsewhere.
                                if (m_car.SkillCountDown())
                                {
                                    EndSkill(true);
                                }
                            }
                        }
                        else if (skill.CheckRate())
                        {
                            // A value below 1 marks a corner, matching the split in
                            // Car.GetBezierRouteSpeed, so corner skills start only in corners and
                            // straight skills only on straights.
                            if (1f > cornerResistance)
                            {
                                if (skill.SkillType == SkillType.SpeedUpCornering)
                                {
                                    StartSkill();
                                    MRUtil.ShowTrackEffect(TrackEffectType.MusicalNote, this);
                                }
                                else if (skill.SkillType == SkillType.BlueFlame)
                                {
                                    StartSkill();
                                    MRUtil.ShowTrackEffect(TrackEffectType.BlueFlameEffect, this);
                                }
                            }
                            else
                            {
                                if (skill.SkillType == SkillType.SpeedUpStraight)
                                {
                                    StartSkill();
                                    MRUtil.ShowTrackEffect(TrackEffectType.CarFireBooster, this);
                                }
                                else if (skill.SkillType == SkillType.ThunderStorm)
                                {
                                    StartSkill();
                                    MRUtil.ShowTrackEffect(TrackEffectType.ThunderStormEffect, this);
                                }
                            }
                            // Dash is checked outside the corner/straight split, so it can start
                            // in either kind of section.
                            if (skill.SkillType == SkillType.Dash)
                            {
                                StartSkill();
                                MRUtil.ShowTrackEffect(TrackEffectType.DustBoom, cacheTransform.position);
                            }
                        }
                    }
                }
            };
        }
    }

    public void SetSpriteColor(Color color)
    {
        if (m_sprite)
        {
            m_sprite.color = color;
        }
    }

    [HideInInspector]
    public bool FinishLap { get; protected set; }
    public void PlayBezierFollow(TrackObject track, int goalCount, Action<int> onChangeRoute = null, int trackRoute = 0, int trackRouteIndex = 0)
    {
        m_goalCount = goalCount;
        // A goal count of 1 or less counts as finished from the start.
        FinishLap = 1 >= goalCount;
        m_goalRouteNumber = trackRoute;
        m_goalRouteIndex = trackRouteIndex;
        // Callbacks are hooked only on the first call after Play or Hide; later calls update the
        // goal fields but do not restart the follow.
        if (m_bezierFollow && !m_isPlayBezierFollow)
        {
            m_bezierFollow.Play(track, m_car, .5f, trackRoute);

            m_bezierFollow.OnChangePosition = () =>
            {
                OnChangeSpeedUp();
            };
            m_isPlayBezierFollow = true;
            // Forwards each goal count to OnGoalinCallback. FinishLap turns true once the count
            // reaches m_goalCount, so with 3 goals it flips on the third.
            m_bezierFollow.SetGoalInAction((int currentGoalcount) =>
            {
                if (OnGoalinCallback != null)
                {
                    OnGoalinCallback(currentGoalcount);
                }
                if (FinishLap == false && m_goalCount - currentGoalcount <= 0)
                {
                    FinishLap = true;
                }
            }, trackRoute, .5f);
            m_bezierFollow.OnChangeRoute = onChangeRoute;
            CheckElementalSkill();
        }
    }

    public void StopBezierFollow()
    {
        if (m_bezierFollow)
        {
            m_bezierFollow.Stop();
        }
    }


    /// <summary>
    /// Resets the object for reuse by hiding and forgetting leftover effects and parking it at
    /// (100,100,100) before the follower places it. It then either starts following or only places
    /// the car on the given route.
    /// </summary>
    public void Play(TrackObject track, Car car, Sprite sp, bool isPlay = true, int routeNumber = 0)
    {
        for (int i = 0; i < m_trackEffectObjects.Count; i++)
        {
            m_trackEffectObjects[i].Hide(true);
        }
        m_trackEffectObjects.Clear();
        cacheTransform.position = Vector3.one * 100f;
        cacheTransform.localRotation = Quaternion.Euler(Vector3.zero);
        Status = CommonStatus.Play;
        m_car = car;
        m_trackObject = track;
        IsStart = true;

        cacheGameObject.SetActive(true);
        if (sp && m_sprite)
        {
            m_sprite.sprite = sp;
        }
        // Stored even when sp is null; EndSkill restores to whatever is stored here.
        m_preSprite = sp;
        SetSpriteColor(Color.white);
        if (m_bezierFollow)
        {
            if (isPlay)
            {
                // Unlike PlayBezierFollow, this path does not check m_isPlayBezierFollow and
                // always starts the follow.
                m_bezierFollow.Play(track, m_car, .5f);

                m_bezierFollow.OnChangePosition = () =>
                {
                    OnChangeSpeedUp();
                };
                m_isPlayBezierFollow = true;
            }
            else
            {
                m_bezierFollow.Set(track, m_car);
                m_bezierFollow.SetPosition(routeNumber, .5f);
            }
        }

        if (car)
        {
            if (m_trailRenderer)
            {
                m_trailRenderer.startColor = car.Data.TrailColor;
                Color color = car.Data.TrailColor;
                // The trail fades from the car's color to a fully transparent copy of it.
                color.a = 0;
                m_trailRenderer.endColor = color;
                // Enabled here only in TimeAttack; OnChangeSpeedUp later widens this to boosters,
                // speed-up and Pvp.
                m_trailRenderer.enabled = car.Data.TrailEnabled && MRUser.Scene == Scene.TimeAttackGame;
            }
            if (MRUser.Scene != Scene.TimeAttackGame)
            {
                CheckElementalSkill();
            }
        }
    }

    /// <summary>
    /// Shows effects only; the elemental speed bonus itself is applied in Car.GetBezierRouteSpeed.
    /// m_car must be set, and enemy cars are skipped.
    /// </summary>
    public void CheckElementalSkill()
    {
        if (!m_car.isEnemy && m_car.Skill && m_trackObject && m_trackObject.GetTrack())
        {
            if (m_trackObject.GetTrack().Data.Elemental == Elemental.Earth)
            {
                if (m_car.Skill.SkillType == SkillType.SpeedUpEarthTrack)
                {
                    MRUtil.ShowSkillEffect(m_car.Skill.Data);
                    MRUtil.ShowTrackEffect(TrackEffectType.SmokeEffect, this);
                }
            }
            else if(m_trackObject.GetTrack().Data.Elemental == Elemental.Ice)
            {
                if (m_car.Skill.SkillType == SkillType.SpeedUpIceTrack)
                {
                    MRUtil.ShowSkillEffect(m_car.Skill.Data);
                    MRUtil.ShowTrackEffect(TrackEffectType.CarIce, this);
                }
            }
        }
    }

    public void DidStart()
    {
        IsStart = false;
    }

    public void WarpFinishLine()
    {
        if (m_bezierFollow)
        {
            // Jumps to the stored goal route index. The trail is cleared so no streak is drawn
            // across the jump.
            m_bezierFollow.WarpFinishLine(m_goalRouteIndex, () =>
            {
                MRUtil.ShowTrackEffect(TrackEffectType.WarpEffect, cacheTransform.position);
            });
        }
        if(m_trailRenderer)
        {
            m_trailRenderer.Clear();
        }
    }

    public void Dash()
    {
        // Does nothing once the goal route is finished.
        if (m_bezierFollow && !m_bezierFollow.isFinishRoute(m_goalRouteIndex))
        {
            m_bezierFollow.Dash(() =>
            {
                MRUtil.ShowTrackEffect(TrackEffectType.DustBoom, cacheTransform.position);
            });
            if (m_trailRenderer)
            {
                m_trailRenderer.Clear();
            }
        }
    }

    public void TransformationBall()
    {
        if (m_sprite && m_ballSprite)
        {
            m_sprite.sprite = m_ballSprite;
        }
    }

    /// <summary>
    /// Ends the skill with ignore false, so every attached effect is hidden, including
    /// TimeAttackMyCar ones. Resetting the flag lets the next PlayBezierFollow hook its callbacks
    /// again.
    /// </summary>
    public void Hide()
    {
        Status = CommonStatus.Cache;
        cacheGameObject.SetActive(false);
        m_isPlayBezierFollow = false;
        StopBezierFollow();
        EndSkill(false);
    }

    /// <summary>
    /// Parents the effect under the bottom slot with an identity local transform. Its OnHide is
    /// replaced so hiding removes it from the tracked list.
    /// </summary>
    public void SetBottomObject(TrackEffectObject obj)
    {
        if (m_bottomTrans && obj)
        {
            obj.cacheTransform.parent = m_bottomTrans;
            obj.cacheTransform.localScale = Vector3.one;
            obj.cacheTransform.localPosition = Vector3.zero;
            obj.cacheTransform.localRotation = Quaternion.Euler(Vector3.zero);
            m_trackEffectObjects.Add(obj);
            obj.OnHide = (TrackEffectObject o) =>
            {
                m_trackEffectObjects.Remove(o);
            };
        }
    }

    /// <summary>
    /// Same as SetBottomObject but under the center slot.
    /// </summary>
    public void SetCenterObject(TrackEffectObject obj)
    {
        if (m_centerTrans && obj)
        {
            obj.cacheTransform.parent = m_centerTrans;
            obj.cacheTransform.localScale = Vector3.one;
            obj.cacheTransform.localPosition = Vector3.zero;
            obj.cacheTransform.localRotation = Quaternion.Euler(Vector3.zero);
            m_trackEffectObjects.Add(obj);
            obj.OnHide = (TrackEffectObject o) =>
            {
                m_trackEffectObjects.Remove(o);
            };
        }
    }

    public void StartSkill()
    {
        // ActiveSkill returns false for a skill that is already running, so a second StartSkill
        // shows no effects and changes nothing.
        if (m_car && m_car.Skill && m_car.ActiveSkill())
        {
            //Skill effect
            if (!m_car.isEnemy && m_car.Skill.Data)
            {
                MRUtil.ShowSkillEffect(m_car.Skill.Data);
            }

            switch (m_car.Skill.SkillType)
            {
                // Phoenix, Dragon and the four section skills set isBooster, which adds
                // Skill.IncreaseRate to the route speed until EndSkill clears it.
                case SkillType.Phoenix:
                    MRUtil.ShowTrackEffect(TrackEffectType.Phoenix, this);
                    m_car.isBooster = true;
                    break;
                case SkillType.Dragon:
                    MRUtil.ShowTrackEffect(TrackEffectType.DragonEffect, this);
                    m_car.isBooster = true;
                    break;
                case SkillType.SpeedUpStraight:
                case SkillType.SpeedUpCornering:
                case SkillType.BlueFlame:
                case SkillType.ThunderStorm:
                    m_car.isBooster = true;
                    break;
                // Warp, Dash and TransformationBall act at once instead of boosting, so isBooster
                // stays false for them.
                case SkillType.Warp:
                    {
                        MRUtil.ShowTrackEffect(TrackEffectType.WarpEffect, cacheTransform.position);
                        WarpFinishLine();
                    }
                    break;
                case SkillType.Dash:
                    Dash();
                    break;
                case SkillType.TransformationBall:
                    TransformationBall();
                    MRUtil.ShowTrackEffect(TrackEffectType.DustBoom, cacheTransform.position);
                    break;
                case SkillType.CloneTechnique:
                    MRUtil.ShowTrackEffect(TrackEffectType.CloneTechnique, this);
                    break;
            }

            // Refreshes the trail because isBooster may have just changed.
            OnChangeSpeedUp();
        }
    }

    /// <summary>
    /// Dereferences m_car, so a car must be assigned. With ignore true, TimeAttackMyCar effects
    /// stay attached and all others are hidden.
    /// </summary>
    public void EndSkill(bool ignore = true)
    {
        m_car.isBooster = false;
        OnChangeSpeedUp();
        if (m_sprite && m_sprite.sprite != m_preSprite)
        {
            m_sprite.sprite = m_preSprite;
        }
        if(ignore)
        {
            List<TrackEffectObject> removelist = new List<TrackEffectObject>();
            for (int i = 0; i < m_trackEffectObjects.Count; i++)
            {
                if (m_trackEffectObjects[i].Type != TrackEffectType.TimeAttackMyCar)
                {
                    m_trackEffectObjects[i].Hide(true);
                }
                else
                {
                    removelist.Add(m_trackEffectObjects[i]);
                }
            }
            m_trackEffectObjects.Clear();
            // The list is replaced by the kept effects, so only TimeAttackMyCar entries remain
            // tracked.
            m_trackEffectObjects = removelist;
        }
        else
        {
            for (int i = 0; i < m_trackEffectObjects.Count; i++)
            {
                m_trackEffectObjects[i].Hide(true);
            }
            m_trackEffectObjects.Clear();
        }
    }

    /// <summary>
    /// Called on skill changes and on every follower position change. It shows the trail only when
    /// the car data enables it and speed-up, a booster, TimeAttack or Pvp applies.
    /// </summary>
    void OnChangeSpeedUp()
    {
        if (m_car && m_trailRenderer)
        {
            m_trailRenderer.enabled = m_car.Data.TrailEnabled && (DH_Singleton<MRUser>.Instance.isSpeedUp() || m_car.isBooster || MRUser.Scene == Scene.TimeAttackGame || MRUser.Scene == Scene.Pvp);
        }
    }

}
