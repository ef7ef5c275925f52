/*
 * Fetches the player's server messages, caches them for 60 seconds, and claims their rewards.
 * GetMessages refreshes the list and keeps one PvP reward message apart from the others.
 * ReceiveMessage asks the server to claim and delete a message, then grants the reward locally and
 * drops the message from the cache through RemoveMessage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MessageManager : DH_Singleton<MessageManager>
{
    static int RELOAD_INTERVAL_SEC = 60;

    /// <summary>
    /// Held apart from m_messages, so it does not count toward isNew.
    /// </summary>
    Message m_pvpRewardMessage;
    List<Message> m_messages = new List<Message>();
    /// <summary>
    /// DateTime.MinValue means never loaded and forces the first request.
    /// </summary>
    DateTime m_loadTime = DateTime.MinValue;

    public List<Message> Messages { get { return m_messages; } }
    public Message PvpRewardMessage { get { return m_pvpRewardMessage; } }
    /// <summary>
    /// True whenever any ordinary message is cached; the PvP reward message on its own does not
    /// count.
    /// </summary>
    public bool isNew
    {
        get
        {
            return 0 < Messages.Count;
        }
    }

    public void GetMessages(Action<bool> callback)
    {
        TimeSpan timeSpan = DateTime.Now - m_loadTime;
        // Example: a load 45 seconds ago is reused and the callback gets true without a request;
        // at 61 seconds a new request is sent.
        if (m_loadTime == DateTime.MinValue || RELOAD_INTERVAL_SEC < timeSpan.TotalSeconds)
        {

            MRWWW.instance.Send(Config.URL_MESSAGE_GET, null, (bool success, JSONObject json) 
                =>
                {
                    if (success)
                    {
                        // Any successful transport resets the cache, even when the body lacks a
                        // true success flag; in that case both the list and the PvP message end up
                        // empty.
                        m_loadTime = DateTime.Now;
                        m_messages.Clear();
                        m_pvpRewardMessage = null;
                        if (json != null && json.Get("success") != null && json.GetBoolean("success") && json.Get("result") != null)
                        {
                            JSONObject result = json.GetJSONObject("result");
                            if (result.Get("messages") != null)
                            {
                                List<JSONObject> messages = result.GetJSONList("messages");
                                for (int i = 0; i < messages.Count; ++i)
                                {
                                    Message message = new Message(messages[i]);
                                    if (message)
                                    {
                                        // If several messages match the PvP reward type, the last
                                        // one wins.
                                        if ((int)message.RewardResult.RewardType == Config.PVP_REWARD_MESSAGE_ITEMTYPE)
                                        {
                                            m_pvpRewardMessage = message;
                                        }
                                        else
                                        {
                                            m_messages.Add(message);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Called with the transport result whether or not any messages were parsed.
                    if (callback != null)
                    {
                        callback(success);
                    }
                });
        }
        else
        {
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    /// <summary>
    /// Sends the message id with isDel set to true. When the server confirms, it grants the reward,
    /// optionally shows a popup, and removes the message locally. A null message sends nothing and
    /// never calls the callback.
    /// </summary>
    public void ReceiveMessage(Message message, Action<bool> callback, bool isShowRewardPopup = false)
    {
        if (message)
        {
            MRWWW.instance.Send(Config.URL_MESSAGE_RECEIVE, 
                new Dictionary<string, object> 
                {
                    {"messageId", message.id},
                    {"isDel", true},
                }
                , (bool success, JSONObject json) =>
                {
                    if (success)
                    {
                        if (json != null && json.Get("success") != null && json.GetBoolean("success"))
                        {
                            MRUtil.ReceiveReward(message.RewardResult);
                            if (isShowRewardPopup)
                            {
                                RewardPopupData popupData = null;
                                if (message.RewardResult.RewardType == RewardType.Car)
                                {
                                    // The popup text is picked from the message's texts by the
                                    // current language code; car rewards show the car's data
                                    // instead of an icon and value.
                                    popupData = new RewardPopupData(message.texts[(int)LangPack.langCode], CarTable.GetData(message.RewardResult.ID));
                                }
                                else
                                {
                                    popupData = new RewardPopupData(message.texts[(int)LangPack.langCode], MRUtil.GetRewardIcon(message.RewardResult.RewardType, message.RewardResult.ID), message.RewardResult.Value.ToString(), message.RewardResult.RewardType == RewardType.Car);
                                }
                                PopupUI.ShowPopup(PopupType.RewardPopup, popupData);
                            }
                            RemoveMessage(message);
                            if (callback != null)
                            {
                                callback(true);
                            }
                        }
                        else
                        {
                            // The server answered but did not confirm, so no reward is granted and
                            // the message stays cached.
                            if (callback != null)
                            {
                                callback(false);
                            }
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback(false);
                        }
                    }
                });
        }
    }

    public void RemoveMessage(Message message)
    {
        if (message)
        {
            // Casting to object forces a reference comparison, so no overloaded equality on
            // Message is used.
            if ((object)m_pvpRewardMessage == (object)message)
            {
                m_pvpRewardMessage = null;
            }
            else
            {
                m_messages.Remove(message);
            }
        }
    }
}
