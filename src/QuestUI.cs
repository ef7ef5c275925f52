/*
 * Shows the current quest as a small widget: a progress bar, a description, and either a quest
 * icon or a reward marker. Refresh reads everything from QuestManager and hides the widget when
 * there is no quest. Tapping the widget either claims a completed quest's reward or toggles the
 * description panel. The pass button skips the quest after the pass popup is confirmed and a
 * reward video succeeds; each of these paths ends in Refresh.
 */
using UnityEngine;

public class QuestUI : UI_Singleton<QuestUI> {
    public UIProgressBar m_progressBar;
    public GameObject m_iconObject;
    public GameObject m_contentObject;
    public GameObject m_rewardObject;
    public UILabel m_descLabel;

    [Header("Pass")]
    public GameObject m_passObject;

    public void Init()
    {
        Refresh();        
    }

    /// <summary>
    /// Redraws so the localized description is fetched again.
    /// </summary>
    void OnChangeLang()
    {
        Refresh();
    }

    public override void Refresh()
    {
        base.Refresh();

        // With no current quest the widget hides and nothing else is updated.
        if (QuestManager.Instance.CurrentQuestData == null)
        {
            cacheGameObject.SetActive(false);
            return;
        }

        cacheGameObject.SetActive(true);

        if (m_progressBar)
        {
            // Float division: 3 of 10 sets the bar to 0.3.
            m_progressBar.Set((float)QuestManager.Instance.CurrentValue / (float)QuestManager.Instance.CurrentQuestData.Goal);
        }

        if(m_rewardObject)
        {
            // The reward marker and the quest icon are never shown together.
            m_rewardObject.SetActive(QuestManager.Instance.isComplete);
        }

        if(m_iconObject)
        {
            m_iconObject.SetActive(!QuestManager.Instance.isComplete);
        }

        if(m_passObject)
        {
            // The pass button needs an incomplete quest that allows passing.
            m_passObject.SetActive(!QuestManager.Instance.isComplete && QuestManager.Instance.CurrentQuestData.Pass);
        }

        if (QuestManager.Instance.isComplete)
        {
            if(m_descLabel)
            {
                m_descLabel.text = LangPack.Get("QuestCompleteRewardDesc");
            }

            if(m_contentObject)
            {
                // A completed quest opens the content panel so the reward text is visible.
                m_contentObject.SetActive(true);
            }
        }
        else if (m_descLabel)
        {
            // A positive TargetID means the quest names one car, track, character, team or buff,
            // looked up in the table that matches the quest type.
            if (0 < QuestManager.Instance.CurrentQuestData.TargetID)
            {
                string target = null;
                switch (QuestManager.Instance.CurrentQuestData.QuestType)
                {
                    case QuestType.CarSell:
                    case QuestType.CarFusion:
                    case QuestType.CarGain:
                    case QuestType.CarRareGain:
                    case QuestType.TrackFinishCar:
                    case QuestType.TrackStart:
                        {
                            CarData data = CarTable.GetData(QuestManager.Instance.CurrentQuestData.TargetID);
                            if (data != null)
                            {
                                target = data.name;
                            }
                        }
                        break;

                    case QuestType.TrackUpgradeGold:
                    case QuestType.TrackUpgradeTeamBadge:
                    case QuestType.TrackUpgradeSlot:
                    case QuestType.TrackFinish:
                        {
                            TrackData data = TrackTable.GetData(QuestManager.Instance.CurrentQuestData.TargetID);
                            if (data != null)
                            {
                                target = data.name;
                            }
                        }
                        break;

                    case QuestType.UpgradeCharacter:
                        {
                            CharacterData data = CharacterTable.GetData(QuestManager.Instance.CurrentQuestData.TargetID);
                            if (data != null)
                            {
                                target = data.name;
                            }
                        }
                        break;

                    case QuestType.UpgradeTeam:
                    case QuestType.GainTeamBadge:
                        {
                            TeamData data = TeamTable.GetData(QuestManager.Instance.CurrentQuestData.TargetID);
                            if (data != null)
                            {
                                target = data.name;
                            }
                        }
                        break;
                    case QuestType.UpgradeOther:
                        {
                            BuffData data = BuffTable.GetData(QuestManager.Instance.CurrentQuestData.TargetID);
                            if (data != null)
                            {
                                target = data.name;
                            }
                        }
                        break;
                }

                // If no name was found, because the type has no case here or the row is missing,
                // the label keeps its old text.
                if(target != null)
                {
                    // The key is the quest type plus "_EachDesc", for example "CarSell_EachDesc",
                    // filled with target name, current value and goal.
                    m_descLabel.text = string.Format(LangPack.Get(string.Format("{0}_EachDesc", QuestManager.Instance.CurrentQuestData.QuestType)),
                        target,
                        QuestManager.Instance.CurrentValue,
                        QuestManager.Instance.CurrentQuestData.Goal);
                }            
            }
            else
            {
                // Quests without a target use the "_AllDesc" key with only the current value and
                // goal.
                m_descLabel.text = string.Format(LangPack.Get(string.Format("{0}_AllDesc", QuestManager.Instance.CurrentQuestData.QuestType)),
                    QuestManager.Instance.CurrentValue,
                    QuestManager.Instance.CurrentQuestData.Goal);
            }
        }
    }

    public void onClick()
    {
        if (QuestManager.Instance.isComplete)
        {
            // Refresh follows the reward so the widget moves to the next quest or hides.
            QuestManager.Instance.OnReward();
            Refresh();
        }
        else
        {
            SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "btn_main");

            if(m_contentObject)
            {
                // While incomplete, a tap only toggles the description panel open or closed.
                m_contentObject.SetActive(!m_contentObject.activeSelf);
            }            
        }
    }

    public void onClickPass()
    {
        if (!QuestManager.Instance.isComplete)
        {
            // The pass is granted only when the popup's callback runs and the rewarded video
            // reports success; a failed video changes nothing.
            PopupUI.ShowPopup(PopupType.QuestPassPopup, null, () => { AdvertisementManager.Instance.ShowRewardBasedVideo(9, (success) => {if(success){ QuestManager.Instance.OnPass(); Refresh(); }}); });
        }
    }
}
