/*
 * Shows a ranking-reward popup. It plays a win sound and finds a reward pool in one of two ways:
 * from a ranking-reward entry passed in the popup data, or from the pending PvP reward message. It
 * then hands the pool to MRUtil.ReceiveRewardPool, fills the reward cells and styles the art by
 * rank. On the popup-data path, the rank shown is fixed at 1 and the score at 0.
 */
using UnityEngine;

public class PvpRankingRewardPopupData : PopupData
{
    /// <summary>
    /// Ranking-reward entry whose RewardPoolID selects the pool to show.
    /// </summary>
    public PvpRankingRewardData PvpRankingRewardData;

    public PvpRankingRewardPopupData(PvpRankingRewardData data)
    {
        this.PvpRankingRewardData = data;
    }
}

public class PvpRankingRewardPopup : PopupUI
{
    public UITexture m_imageTexture;
    public PvpRankUI m_myRankUI;

    public PlayerLevelUpCell[] m_rewardCells;

    public UIGrid m_grid;
    public UISprite m_effectSprite;
    public GameObject m_effectRotationObject;

    public override void SetPopupInfo(PopupType popupType, PopupData popupData, System.Action okAction = null, System.Action cancelAction = null, object param = null)
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, "vs_result_win");

        PvpRankingRewardPopupData pvpRankingRewardPopupData = popupData as PvpRankingRewardPopupData;
        if (pvpRankingRewardPopupData)
        {
            RewardPoolData rewardPoolData = RewardPoolTable.GetData(pvpRankingRewardPopupData.PvpRankingRewardData.RewardPoolID);

            if (rewardPoolData)
            {
                _show(1, 0, rewardPoolData);
            }
        }
        else if (DH_Singleton<MessageManager>.Instance.PvpRewardMessage)
        {
            // The message's RewardResult.ID is used as the rank, and together with
            // RewardResult.Value it picks the ranking-reward entry.
            int rank = DH_Singleton<MessageManager>.Instance.PvpRewardMessage.RewardResult.ID;
            int score = 0;
            // The score comes from the first message text; if that text does not parse, TryParse
            // leaves it at 0.
            int.TryParse(DH_Singleton<MessageManager>.Instance.PvpRewardMessage.texts[0], out score);

            PvpRankingRewardData pvpRankingRewardData = PvpRankingRewardTable.GetData(rank, DH_Singleton<MessageManager>.Instance.PvpRewardMessage.RewardResult.Value);

            if (pvpRankingRewardData)
            {
                RewardPoolData rewardPoolData = RewardPoolTable.GetData(pvpRankingRewardData.RewardPoolID);

                if (rewardPoolData)
                {
                    _show(rank, score, rewardPoolData);
                }
            }
        }

        base.SetPopupInfo(popupType, popupData, okAction, cancelAction, param);
    }

    void _show(int rank, int score, RewardPoolData rewardPoolData)
    {
        // Ranks above 3 share one image: rank 2 loads pvp_reward_cha_2, and ranks 4 and 7 both
        // load pvp_reward_cha_4.
        Util.SetUITexture(m_imageTexture, "PVP", string.Format("pvp_reward_cha_{0}", rank < 4 ? rank : 4));        
        if(m_effectRotationObject)
        {
            // The rotating effect and the yellow tint are only for ranks 1 to 3; other ranks get
            // the cyan tint without rotation.
            m_effectRotationObject.SetActive(rank < 4);
        }
        if(m_effectSprite)
        {
            m_effectSprite.color = rank < 4 ? Util.hexToColor("FCFF12FF") : Util.hexToColor("0ffffc");
        }
        if (m_myRankUI)
        {
            m_myRankUI.Show(rank, string.Empty, score);
        }

        if (rewardPoolData)
        {
            MRUtil.ReceiveRewardPool(rewardPoolData);

            for (int i = 0; i < rewardPoolData.RewardTypes.Length; i++)
            {
                // Cell i shows reward i of the pool, and the last argument steps by 0.2 per cell:
                // 0, 0.2, 0.4 and so on.
                m_rewardCells[i].Show(rewardPoolData.RewardTypes[i], rewardPoolData.RewardIDs[i], rewardPoolData.RewardValues[i], i * 0.2f);
            }

            if (m_grid)
            {
                // Repositions the grid after the cells are filled, so the layout matches what is
                // shown.
                m_grid.Reposition();
            }

            if(DH_Singleton<MessageManager>.Instance.PvpRewardMessage)
            {
                // Passes the pending reward message back to the message manager with an empty
                // callback. This runs on either path whenever such a message exists and a pool was
                // shown.
                DH_Singleton<MessageManager>.Instance.ReceiveMessage(DH_Singleton<MessageManager>.Instance.PvpRewardMessage, (bool success) => { }, false);
            }
        }
    }
}
