/*
 * Handles cars crossing the start line, with effects and skill start or countdown, and draws the
 * row of start markers with a count. Each car object that enters the trigger gets DidStart called.
 * Effects and skills are applied only while IsStart is still false, so a car is handled once until
 * that flag is reset.
 */
using System;
using UnityEngine;

public class StartingPointUI : RHMonoBehaviour
{
    public SpriteRenderer[] m_cells;
    public UIGrid m_grid;
    public Sprite m_onFreeSprite;
    public Sprite m_offFreeSprite;
    public Sprite m_onPaySprite;
    public Sprite m_offPaySprite;
    public Transform m_countTrans;
    public TextMesh m_countTextMesh;
    private DateTime m_preTime = DateTime.MinValue;

    private void OnTriggerEnter2D(Collider2D other)
    {
        CarObject carObject = other.GetComponent<CarObject>();
        if (carObject != null)
        {
            if (!carObject.IsStart)
            {
                Car car = carObject ? carObject.Car : null;
                if (car != null)
                {
                    // Parsed as time attack OR (effects enabled AND a 40% roll). In time attack
                    // the dust and sound therefore play on every crossing. The sound picks one of
                    // two clips with even odds.
                    if (MRUser.Scene == Scene.TimeAttackGame || DH_Singleton<MRUser>.Instance.EffectEnabled && 0.4f > UnityEngine.Random.value)
                    {
                        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, (UnityEngine.Random.value < 0.5f) ? "line_start" : "line_start_2");
                        MRUtil.ShowTrackEffect(TrackEffectType.CarFireDust, cacheTransform.position);
                    }

                    Skill skill = car.Skill;
                    if (skill != null)
                    {
                        // Outside time attack, only a Warp skill that is not active can start
                        // here, and only when CheckRate passes.
                        if (MRUser.Scene != Scene.TimeAttackGame)
                        {
                            if (!car.isActiveSkill && skill.SkillType == SkillType.Warp && skill.CheckRate())
                            {
                                carObject.StartSkill();
                            }
                        }
                        else
                        {
                            // In time attack, an active skill uses up one count each time the car
                            // crosses. When SkillCountDown returns true, the skill ends.
                            // TransformationBall then shows a strike effect with probability
                            // IncreaseRate, and otherwise a ball effect.
                            if (car.isActiveSkill)
                            {
                                switch (skill.SkillType)
                                {
                                    case SkillType.TransformationBall:
                                        if (car.SkillCountDown())
                                        {
                                            carObject.EndSkill(true);
                                            if (UnityEngine.Random.value < skill.IncreaseRate)
                                            {
                                                MRUtil.ShowTrackEffect(TrackEffectType.StrikeEffect, cacheTransform.position);
                                            }
                                            else
                                            {
                                                MRUtil.ShowTrackEffect(TrackEffectType.BallEffect, cacheTransform.position);
                                            }
                                            MRUtil.ShowTrackEffect(TrackEffectType.DustBoom, cacheTransform.position);
                                        }
                                        break;
                                    case SkillType.CloneTechnique:
                                        if (car.SkillCountDown())
                                        {
                                            carObject.EndSkill(true);
                                            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "skill_gold");
                                        }
                                        break;
                                    case SkillType.Phoenix:
                                    case SkillType.IncreaseGold:
                                    case SkillType.Dash:
                                    case SkillType.Warp:
                                    case SkillType.Dragon:
                                        if (car.SkillCountDown())
                                        {
                                            carObject.EndSkill(true);
                                        }
                                        break;
                                }
                            }
                            else if (!carObject.FinishLap && (skill.SkillType == SkillType.None || skill.SkillType == SkillType.CloneTechnique || skill.SkillType == SkillType.TransformationBall || skill.SkillType == SkillType.Dragon) && skill.CheckRate())
                            {
                                carObject.StartSkill();
                            }
                        }
                    }
                }
            }

            carObject.DidStart();
        }
    }

    public void Show(int current, int free, int pay)
    {
        // Markers are laid out free first, then paid. Example: current=3, free=2, pay=2 gives
        // num=4. Cells 0 and 1 are free "on", cell 2 is paid "on", cell 3 is paid "off", and any
        // other cells are hidden.
        int num = free + pay;
        for (int i = 0; i < m_cells.Length; i++)
        {
            m_cells[i].gameObject.SetActive(i < num);
            if (i < num)
            {
                m_cells[i].sprite = ((i < current) ? ((i >= free) ? m_onPaySprite : m_onFreeSprite) : ((i >= free) ? m_offPaySprite : m_offFreeSprite));
            }
        }

        if (m_grid)
        {
            m_grid.Reposition();
        }
        if (m_countTrans)
        {
            Vector3 localPosition = m_countTrans.localPosition;
            // Places the count above the markers. For num=4: 4*0.5*0.28 - 0.14 + 0.385 = 0.805.
            localPosition.y = num * 0.5f * 0.28f - 0.14f + 0.385f;
            m_countTrans.localPosition = localPosition;
        }
        if (m_countTextMesh)
        {
            m_countTextMesh.text = $"{current}/{num}";
        }
    }
}
