/*
 * Shows one reward entry with a name, count and icon chosen by reward type, then replays a scale
 * tween after a given delay. Each call activates the cell and overwrites every field, so one cell
 * can be reused for different rewards.
 */
using UnityEngine;


public class PlayerLevelUpCell : RHMonoBehaviour
{
    public UILabel m_nameLabel;
    public UILabel m_countLabel;
    public UISprite m_iconSprite;
    public TweenScale m_tweenScale;

    public void Show(RewardType type, int id, int value, float delay)
    {
        cacheGameObject.SetActive(true);

        // Defaults are the enum name, the cash icon and full scale; each case overrides only what
        // differs, and types without a case keep all three.
        string name = type.ToString();
        string iconFileName = "icon_cash";
        Vector3 scale = Vector3.one;

        switch (type)
        {
            case RewardType.Gold:
                {
                    iconFileName = "quest_gold";
                    // The gold icon is drawn at 60% scale.
                    scale = Vector3.one * 0.6f;
                }
                break;
            case RewardType.TrackSlot:
                {
                    iconFileName = string.Format("icon_track_slot_{0}", id);
                    TrackData td = TrackTable.GetData(id);
                    // The track name comes from TrackTable; for an unknown id, only the Track Slot
                    // text remains after the line break.
                    name = string.Format("{0}\nTrack Slot", td ? td.name_eng : string.Empty);
                }
                break;
            case RewardType.GarageSlot:
                {
                    iconFileName = string.Format("icon_garage_slot");
                    name = string.Format("Garage Slot");
                }
                break;
            case RewardType.Diamond:
                {
                    name = string.Format("Cash");
                }
                break;
            case RewardType.TimeAttackTicket:
                {
                    iconFileName = "icon_ticket_timeattack";
                    name = string.Format("Ticket");
                }
                break;
            case RewardType.TeamBadge:
                {
                    // TeamBadge keeps the enum name, and it keeps the cash icon unless the team is
                    // found.
                    TeamData teamData = TeamTable.GetData(id);
                    if (teamData)
                        iconFileName = teamData.BadgeIconFileName;
                }
                break;
            case RewardType.Gem:
                {
                    iconFileName = "icon_victorygem";
                    name = string.Format("Gem Of\nVictory");
                }
                break;
            default:
                break;
        }


        if (m_nameLabel)
        {
            m_nameLabel.text = name;
        }
        if (m_countLabel)
        {
            m_countLabel.text = string.Format("{0}", value);
        }
        Util.SetUISpriteFileName(m_iconSprite, iconFileName);
        if (m_iconSprite)
        {
            m_iconSprite.cachedTransform.localScale = scale;
        }

        if (m_tweenScale)
        {
            // Resetting before setting the delay makes the tween restart from its start scale on
            // every call.
            m_tweenScale.ResetToBeginning();
            m_tweenScale.delay = delay;
            m_tweenScale.PlayForward();
        }

    }
}
