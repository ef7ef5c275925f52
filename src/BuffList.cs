/*
 * Keeps one Buff per SkillType, built from a JSON array of saved buff dictionaries or from the
 * buff table. When loading, saved entries come first and any table entry whose skill type is still
 * missing is added at level 0, so table buffs absent from the save still appear. GetJsonSaveData
 * writes the same array shape back.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffList : Nullable
{
    private Dictionary<SkillType, Buff> m_buffs = new Dictionary<SkillType, Buff>();
    public Dictionary<SkillType, Buff> Buffs
    {
        get
        {
            return m_buffs;
        }
    }


    public BuffList(string s)
    {
        m_buffs.Clear();
        
        if (s != null && s.Length > 0)
        {
            List<object> list = MiniJSON.Json.Deserialize(s) as List<object>;
            foreach (Dictionary<string, object> dict in list)
            {
                Buff buff = new Buff(dict);
                // Dictionary.Add throws if two saved entries share a skill type.
                m_buffs.Add(buff.Data.SkillType, buff);
            }

            List<BuffData> datas = BuffTable.Datas;
            // Fills gaps only when the table has more entries than were loaded.
            if (datas.Count > m_buffs.Count)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    if (!m_buffs.ContainsKey(datas[i].SkillType))
                        m_buffs.Add(datas[i].SkillType, new Buff(datas[i]));
                }
            }
        }
        else
        {
            List<BuffData> datas = BuffTable.Datas;
            for (int i = 0; i < datas.Count; i++)
            {
                m_buffs.Add(datas[i].SkillType, new Buff(datas[i]));
            }
        }
    }

    /// <summary>
    /// Gives every table buff the same enchant level.
    /// </summary>
    public BuffList(int AllLevel)
    {
        m_buffs.Clear();

        List<BuffData> datas = BuffTable.Datas;
        for (int i = 0; i < datas.Count; i++)
        {
            m_buffs.Add(datas[i].SkillType, new Buff(datas[i], AllLevel));
        }
    }

    public string GetJsonSaveData()
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

        foreach (KeyValuePair<SkillType, Buff> i in m_buffs)
            list.Add(i.Value.getSaveData());

        return MiniJSON.Json.Serialize(list);
    }

	public Buff GetBuff(SkillType type)
	{
		if(m_buffs.ContainsKey(type)) {
			return m_buffs[type];
		}
		// Returns null for a skill type with no buff.
		return null;
	}
}
