/*
 * Describes one PvP NPC opponent. Init and Update both call setDatas, so a new and an updated
 * object parse the same fields. The two slash-separated lists become int arrays, and the upgrade
 * levels and trophy count are read as plain ints.
 */
using UnityEngine;
using Lorneren;

public class PvpNpcData : RHEntity
{
    // 생성자
    public PvpNpcData(JSONObject data = null) : base(null)
    {
        Init(data);
    }

    // -- 프로퍼티 -- //
    public string Nickname { get; protected set; }
    public int[] CarIds { get; protected set; }
    public int[] StatGrades { get; protected set; }
    public int PartsUpgradeLevel { get; protected set; }
    public int CharacterUpgradeLevel { get; protected set; }
    public int TeamUpgradeLevel { get; protected set; }
    public int Trophy { get; protected set; }

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Init(JSONObject data)
    {
        base.Init(data);
        setDatas(data);
    }
    /// <summary>
    /// 갱신
    /// </summary>
    public override void Update(JSONObject data)
    {
        base.Update(data);
        setDatas(data);
    }

    private void setDatas(JSONObject data)
    {
        Nickname = data.GetString("Nickname");

        // If the key is absent the previous array is kept, which is null on a freshly built
        // object.
        if (data.Get("CarIds") != null)
        {
            // For example "3/7/12" gives CarIds {3, 7, 12}.
            string[] strs = data.GetString("CarIds").Split('/');

            CarIds = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                // A token that does not parse, such as an empty one from "3//12", is stored as 0.
                int.TryParse(strs[i], out v);
                CarIds[i] = v;
            }
        }

        if (data.Get("StatGrades") != null)
        {
            string[] strs = data.GetString("StatGrades").Split('/');

            StatGrades = new int[strs.Length];

            for (int i = 0; i < strs.Length; i++)
            {
                int v = 0;
                int.TryParse(strs[i], out v);
                StatGrades[i] = v;
            }
        }

        // Scalar fields are read without a presence check and are overwritten on every call.
        PartsUpgradeLevel = data.GetInt("PartsUpgradeLevel");
        CharacterUpgradeLevel = data.GetInt("CharacterUpgradeLevel");
        TeamUpgradeLevel = data.GetInt("TeamUpgradeLevel");
        Trophy = data.GetInt("Trophy");
    }
}
