/*
 * Keeps the owned characters and saves them as JSON in PlayerPrefs. Lookups go by character data
 * id. AddCharacter appends only ids not yet owned and saves at once, and CarManager uses its
 * return value to refresh a newly gained rare car.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterManager : DH_Singleton<CharacterManager>
{
    public List<Character> m_characters = new List<Character>();

    public List<Character> Characters { get { return m_characters; } }

    /// <summary>
    /// Linear search over owned characters by data id.
    /// </summary>
    public bool isCharacter(int id)
    {
        for (int i = 0; i < m_characters.Count; ++i)
        {
            if (m_characters[i].Data.id == id)
            {
                return true;
            }
        }
        return false;
    }

    public int GetCharacterCount() { return m_characters.Count; }

    public Character GetCharacter(int id)
    {
        for (int i = 0; i < m_characters.Count; ++i)
        {
            if (m_characters[i].Data.id == id)
            {
                return m_characters[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true only when the id was not yet owned; a duplicate id changes nothing and saves
    /// nothing.
    /// </summary>
    public bool AddCharacter(int id)
    {
        if (!isCharacter(id))
        {
            m_characters.Add(new Character(CharacterTable.GetData(id), 0));
            SaveCharacterData();
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when at least one of the team's character ids is owned; an empty id list gives false.
    /// </summary>
    public bool IsTeamCharacers(TeamData data)
    {
        for (int i = 0; i < data.TeamCharacterIDs.Length; ++i)
        {
            if (isCharacter(data.TeamCharacterIDs[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets the same enchant level on every owned character and saves once after the loop.
    /// </summary>
    public void SetCharacterLevels(int level)
    {
        for (int i = 0; i < m_characters.Count; ++i)
        {
            m_characters[i].SetEnchantLevel(level);
        }
        SaveCharacterData();
    }

    public void LoadCharacterData()
    {
        m_characters.Clear();
        string json = PlayerPrefs.GetString(Config.SAVE_CHARACTER_KEY, string.Empty);
        // A missing key gives an empty string and leaves the list empty.
        if (0 < json.Length)
        {
            List<object> list = MiniJSON.Json.Deserialize(json) as List<object>;
            foreach (Dictionary<string, object> data in list)
            {
                m_characters.Add(new Character(data));
            }
        }
    }

    public void SaveCharacterData()
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        for (int i = 0; i < m_characters.Count; ++i)
        {
            list.Add(m_characters[i].getSaveData());
        }
        string json = MiniJSON.Json.Serialize(list);
        PlayerPrefs.SetString(Config.SAVE_CHARACTER_KEY, json);
    }
}
