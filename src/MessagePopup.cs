/*
 * Lists the player's messages in a recycling list view. Start takes the message list from
 * MessageManager and wires the item-count and item-update callbacks before Init. Refresh redraws
 * the list, and each cell receives its message and this popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessagePopup : PopupUI {
    public CUIListView m_ListView;
    private List<Message> m_data;

    //callback
    public void OnUpdateItem(int index, GameObject go)
    {
        MessageCell _cell = go.GetComponent<MessageCell>();
        if(_cell != null)
        {
            // The index is expected to be below the count that OnGetItemCount reports from the
            // same m_data list.
            _cell.Show(m_data[index], this);
        }
    }

    public int OnGetItemCount()
    {
        return m_data.Count;
    }

    //init data
    // Use this for initialization
    void Start () {
        m_data = DH_Singleton<MessageManager>.Instance.Messages;

        if (m_ListView != null)
        {
            m_ListView.OnUpdateItem = OnUpdateItem;
            m_ListView.OnGetItemCount = OnGetItemCount;
            m_ListView.Init();
        }
    }

    public override void Refresh ()
    {
        base.Refresh ();

        if (m_ListView != null)
        {
            m_ListView.Refresh();
        }
    }
}
