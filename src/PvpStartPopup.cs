/*
 * Pre-match screen for PvP, where the player picks a deck of cars. Tapping start runs a chain of
 * nested callbacks: a time-window check, an upload of the deck and buffs, and an opponent search.
 * Only then does it spend a PvP ticket, or without one show a rewarded video, before asking the
 * server to start the match. OnStart receives the chosen decks and the opponent only after the
 * server confirms. While picking, the other inventory cells for the same team and character as a
 * chosen car are covered, and they are uncovered when that car leaves the deck.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvpStartPopup : PopupUI
{
    public SelectMinicarUI m_selectMinicarUI;
    public dhUIButton m_startButton;

    /// <summary>
    /// Called with the selected decks and the found opponent once the server accepts the start; if
    /// it is unassigned, OnClickOK still runs.
    /// </summary>
    public System.Action<Dictionary<int,Car>, PvpUser> OnStart;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        if (m_selectMinicarUI)
        {
            m_selectMinicarUI.Init(Config.PVP_GOALS);
            // Called on each deck change with the slot index, the new car and the replaced car;
            // either car may be absent.
            m_selectMinicarUI.OnChangeDeckCar = (int index, Car selectCar, Car preCar) =>
            {
                if (preCar)
                {
                    // The team index is passed as TeamID - 1, so TeamID 1 maps to index 0.
                    List<SelectMinicarInventoryCell> cells = m_selectMinicarUI.GetInventoryCells(preCar.Data.TeamID - 1, preCar.Data.CharacterID);
                    for (int i = 0; i < cells.Count; i++)
                    {
                        // The replaced car's own cell is skipped; only its sibling cells for the
                        // same team and character are uncovered.
                        if (cells[i].Car != preCar)
                        {
                            PvpStartInventoryCell cell = cells[i] as PvpStartInventoryCell;
                            if (cell)
                            {
                                cell.SetCoverVisible(false);
                            }
                        }
                    }
                }
                if (selectCar)
                {
                    List<SelectMinicarInventoryCell> cells = m_selectMinicarUI.GetInventoryCells(selectCar.Data.TeamID - 1, selectCar.Data.CharacterID);
                    for (int i = 0; i < cells.Count; i++)
                    {
                        // Covers the sibling cells of the newly chosen car, so other copies of
                        // that team and character show as blocked.
                        if (cells[i].Car != selectCar)
                        {
                            PvpStartInventoryCell cell = cells[i] as PvpStartInventoryCell;
                            if (cell)
                            {
                                cell.SetCoverVisible(true);
                            }
                        }
                    }
                }
            };
        }

        UI_Singleton<BuffThumbnailUI>.Instance.Clear();

        Refresh();

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    public override void Refresh()
    {
        base.Refresh();

        if (m_startButton)
        {
            // The start button follows the ticket state each time Refresh runs.
            m_startButton.Enabled = Wealth.Instance.ValidPvpTicket;
        }
    }

    /// <summary>
    /// Asks the server to start the match against an opponent that has a deck. useTicket says
    /// whether a ticket was spent and must be returned on failure.
    /// </summary>
    void startGame(PvpUser enemy, bool useTicket)
    {
        if (enemy && enemy.GetDeck() != null)
        {
            MRWWW.instance.Send(Config.URL_PVP_START, new Dictionary<string, object>(), (bool success, JSONObject json) =>
            {
                // Success needs the transport flag, a true "success" field, a "result" object, and
                // result.ok equal to 1. If any of these is missing, the code falls through to the
                // refund and the alert.
                if (success && json != null && json.Get("success") != null && json.GetBoolean("success") && json.Get("result") != null)
                {
                    JSONObject result = json.GetJSONObject("result");

                    if (result != null && result.Get("ok") != null && result.GetInt("ok") == 1)
                    {
                        if (OnStart != null && m_selectMinicarUI)
                        {
                            OnStart(m_selectMinicarUI.GetSelectDecks, enemy);
                        }

                        OnClickOK();
                        return;
                    }
                }

                // Returns the ticket taken in onClickStart; the ad path spent none, so nothing is
                // returned.
                if (useTicket)
                    Wealth.Instance.AddPvpTicket(1);
                UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("ServerConnectFail"));
            });
        }
    }

    public void onClickStart()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

        // With fewer than three valid deck cars the tap does nothing.
        if (m_selectMinicarUI && m_selectMinicarUI.GetValidCount() >= 3)
        {
            // Each step runs inside the previous step's callback, so a failure stops the chain. A
            // failed time check shows no alert from this method; the later failures each show one.
            MRUtil.ValidPvpTime(true, (bool pvpTimeSuccess) => 
            {
                if (pvpTimeSuccess)
                {
                    MRUtil.SetPvpInfo(MRUtil.CreatePvpInfoB(m_selectMinicarUI.GetSelectDecks, DH_Singleton<BuffManager>.Instance, m_selectMinicarUI.TeamBuff), (bool success) =>
                    {
                        if (success)
                        {
                            MRUtil.PvpFindEnemy(PvpManager.PVP_SCORE, true, (bool findEnemySuccess, PvpUser enemy) =>
                            {
                                if (findEnemySuccess && enemy != null)
                                {
                                    // The ticket is checked and spent only after an opponent is
                                    // found, so a failed search costs nothing.
                                    if (Wealth.Instance.ValidPvpTicket)
                                    {
                                        if (Wealth.Instance.UsePvpTicket())
                                        {
                                            startGame(enemy, true);
                                        }
                                        else
                                        {
                                            UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("AlertWarningLackPvpTicket"));
                                        }
                                    }
                                    else
                                    {
                                        // Without a ticket, a rewarded video stands in for it; if
                                        // the video does not succeed, the match is not started.
                                        UI_Singleton<AdvertisementManager>.Instance.ShowRewardBasedVideo(11, (bool adSuccess) => 
                                        {
                                            if (adSuccess)
                                            {
                                                startGame(enemy, false);
                                            }
                                        });
                                    }
                                }
                                else
                                {
                                    UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("PvpFindEnemyFailDesc"));
                                }
                            });
                        }
                        else
                        {
                            UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get("ServerConnectFail"));
                        }
                    });
                }
            });
        }
    }

    public void onClickBack()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        // Back leaves by switching to the game scene.
        SceneTransitionManager.TransitionGameScene();
    }

    public void onClickRewardInfo()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
        PopupUI.ShowPopup(PopupType.PvpRankingRewardInfoPopup, null);
    }
}
