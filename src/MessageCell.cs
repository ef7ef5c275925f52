/*
 * Shows one mailbox message with its reward and remaining time, and claims it on click. A car
 * reward first needs a free garage slot for that car's type and team; with none, a warning is
 * shown and the claim stops. Otherwise the message manager receives the message, and on success
 * the cell hides itself and the owning popup and badges are refreshed.
 */
using UnityEngine;

public class MessageCell : RHMonoBehaviour 
{
	public UISprite m_iconSprite;
	public UILabel m_nameLabel;
	public UILabel m_descLabel;
	public UILabel m_timeLabel;

	Message m_message;

	MessagePopup m_popup;

	public void Show(Message message, MessagePopup popup)
	{
		m_message = message;
		m_popup = popup;

		if(message)
		{
			cacheGameObject.SetActive(true);

			// Car rewards use the car atlas and all other rewards the lobby atlas; the icon scale
			// comes from GetRewardScale.
			if(message.RewardResult.RewardType == RewardType.Car)
			{
				m_iconSprite.atlas = ResourcesManager.LoadAtlas("Car_Atlas");
			}
			else
			{
				m_iconSprite.atlas = ResourcesManager.LoadAtlas("Lobby_Atlas");
			}

			if(m_nameLabel)
			{
				// texts is indexed by the language code's enum value, so it needs an entry for
				// each language.
				m_nameLabel.text = message.texts[(int)LangPack.langCode];
			}
			if(m_descLabel)
			{
				m_descLabel.text = string.Format("{0} {1}", MRUtil.GetRewardName(message.RewardResult.RewardType, message.RewardResult.ID), message.RewardResult.Value);
			}

			if(m_timeLabel)
			{
				// e.g. 1 day, 5 hours and 30 minutes shows "1D 5H 30M"; seconds are not shown.
				m_timeLabel.text = string.Format("{0}D {1}H {2}M", message.expireTime.Days, message.expireTime.Hours, message.expireTime.Minutes);
			}
			
			Util.SetUISpriteFileName(m_iconSprite, MRUtil.GetRewardIcon(message.RewardResult.RewardType, message.RewardResult.ID));
			if(m_iconSprite) m_iconSprite.cachedTransform.localScale = MRUtil.GetRewardScale(message.RewardResult.RewardType);
		}
	}

    #region event

    public void onClick()
    {
        if (m_message)
        {
            // check starts true, so non-car rewards go straight to claiming.
            bool check = true;

            if (m_message.RewardResult.RewardType == RewardType.Car)
            {
                //차량이 보상일경우 보유한 카스톡 확인을해서 카스톡에 빈자리가 없으면 보관.
                CarData carData = CarTable.GetData(m_message.RewardResult.ID);
                if (carData)
                {
                    // -1 means no free slot, and the warning names the normal or rare garage
                    // according to the car's type.
                    int emptySlotIndex = DH_Singleton<CarManager>.Instance.GetEmptySlot(carData.Type, carData.TeamID, true,false);
                    if (emptySlotIndex == -1)
                    {
						UI_Singleton<AlertManager>.Instance.Show(AlertType.Warning, LangPack.Get((carData.Type == GarageType.Normal) ? "AlertWarningNormalGarageSlot" : "AlertWarningRareGarageSlot"));                                       
						check = false;
                    }
                }
                else
                {
                    // A car id missing from the table also blocks the claim, with no alert.
                    check = false;
                }
            }

            if (check)
            {
                DH_Singleton<MessageManager>.Instance.ReceiveMessage(m_message, delegate(bool success)
                {
                    if (success)
                    {
                        // The cell hides only after the manager reports success; on failure it
                        // stays visible.
                        cacheGameObject.SetActive(false);

                        if (m_popup)
                        {
                            m_popup.Refresh();
                        }

                        UI_Singleton<BadgeManager>.Instance.Refresh();
                    }

                });
            }
        }
    }
	#endregion
}
