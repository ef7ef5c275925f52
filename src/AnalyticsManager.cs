/*
 * Keeps one AnalyticsData per key. The data is loaded lazily from a JSON list in PlayerPrefs on
 * the first access of Datas, and the whole set is written back after every Set.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class AnalyticsManager : DH_Singleton<AnalyticsManager>
{
    Dictionary<string, AnalyticsData> m_datas;

    Dictionary<string, AnalyticsData> Datas
    {
        get
        {
            if ( m_datas == null )
            {
                LoadAnalyticsData();
            }
            return m_datas;
        }
    }

    public void LoadAnalyticsData()
    {
        m_datas = new Dictionary<string, AnalyticsData>();
        // Anything other than a JSON list, including a missing entry, leaves the dictionary empty;
        // a repeated key keeps the later entry.
        List<object> list = Json.Deserialize( PlayerPrefs.GetString( Config.SAVE_ANALYTICS_KEY, string.Empty ) ) as List<object>;
        if ( list != null )
        {
            foreach ( object item in list )
            {
                AnalyticsData data = new AnalyticsData( item as Dictionary<string, object> );
                m_datas[data.Key] = data;
            }
        }
    }

    void saveAnalyticsData()
    {
        List<object> list = new List<object>();
        foreach ( AnalyticsData data in Datas.Values )
        {
            list.Add( data.getSaveData() );
        }
        PlayerPrefs.SetString( Config.SAVE_ANALYTICS_KEY, Json.Serialize( list ) );
    }

    public bool isValid( string key )
    {
        AnalyticsData data;
        // A key that was never recorded counts as valid.
        return !Datas.TryGetValue( key, out data ) || data.isValid;
    }

    public void Set( AnalyticsDateType type, string key, string value = null )
    {
        AnalyticsData data;
        if ( !Datas.TryGetValue( key, out data ) )
        {
            // A key seen for the first time starts at 0 with the given type; for a key already
            // known, type is ignored and value is only logged.
            data = new AnalyticsData( type, key, 0 );
            Datas.Add( key, data );
        }
        data.Set();
        saveAnalyticsData();
        Debug.Log( string.Format( "[Analytics] {0} {1}", key, value ) );
    }
}
