/*
 * Read-only wrapper over a MiniJSON-parsed object that returns typed values by key. It converts
 * between numbers, booleans and strings and falls back to a default when a key is missing or
 * cannot be converted. Nested objects and lists come back as new wrappers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class JSONObject
{
    private Dictionary<string, object> m_dict;

    public JSONObject( string json )
    {
        m_dict = MiniJSON.Json.Deserialize( json ) as Dictionary<string, object>;
        // Text that is not valid JSON, or that is a JSON array or scalar, gives an empty object
        // rather than null.
        if ( m_dict == null )
        {
            m_dict = new Dictionary<string, object>();
        }
    }

    internal JSONObject( Dictionary<string, object> dict )
    {
        // The dictionary is wrapped as is, so the new object shares it with its caller.
        m_dict = dict ?? new Dictionary<string, object>();
    }

    public static string Serialize( object obj )
    {
        return MiniJSON.Json.Serialize( obj );
    }

    public object Get( string key )
    {
        object value;
        m_dict.TryGetValue( key, out value );
        return value;
    }

    public string GetString( string key, string defaultValue = "" )
    {
        object value = Get( key );
        if ( value == null )
        {
            return defaultValue;
        }
        if ( value is string )
        {
            return (string)value;
        }
        // Nested objects and lists come back as JSON text.
        if ( value is Dictionary<string, object> || value is List<object> )
        {
            return Serialize( value );
        }
        return Convert.ToString( value, CultureInfo.InvariantCulture );
    }

    public int GetInt( string key, int defaultValue = 0 )
    {
        // Truncates toward zero through GetDouble: 3.9 and "3.9" give 3, -2.5 gives -2 and true
        // gives 1.
        return (int)GetDouble( key, defaultValue );
    }

    public long GetLong( string key, long defaultValue = 0 )
    {
        object value = Get( key );
        // A long is returned as is, which keeps the precision a double loses above 2^53.
        if ( value is long )
        {
            return (long)value;
        }
        return (long)GetDouble( key, defaultValue );
    }

    public float GetFloat( string key, float defaultValue = 0f )
    {
        return (float)GetDouble( key, defaultValue );
    }

    private double GetDouble( string key, double defaultValue = 0 )
    {
        object value = Get( key );
        double result;
        if ( value is long || value is double )
        {
            return Convert.ToDouble( value, CultureInfo.InvariantCulture );
        }
        if ( value is bool )
        {
            return (bool)value ? 1 : 0;
        }
        // Numeric strings are parsed with the invariant culture, so "1.5" works whatever the
        // device locale is.
        if ( value is string && double.TryParse( (string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out result ) )
        {
            return result;
        }
        return defaultValue;
    }

    public bool GetBoolean( string key, bool defaultValue = false )
    {
        object value = Get( key );
        if ( value is bool )
        {
            return (bool)value;
        }
        if ( value is string )
        {
            bool result;
            // A string that is neither true/false nor a number ends as false, not as defaultValue,
            // because GetDouble falls back to 0 there.
            return bool.TryParse( (string)value, out result ) ? result : GetDouble( key ) != 0;
        }
        return value == null ? defaultValue : GetDouble( key ) != 0;
    }

    public JSONObject GetJSONObject( string key )
    {
        object value = Get( key );
        if ( value is string )
        {
            // An object stored as JSON text is parsed as well.
            value = MiniJSON.Json.Deserialize( (string)value );
        }
        Dictionary<string, object> dict = value as Dictionary<string, object>;
        return dict == null ? null : new JSONObject( dict );
    }

    public List<JSONObject> GetJSONList( string key )
    {
        List<JSONObject> result = new List<JSONObject>();
        List<object> list = Get( key ) as List<object>;
        if ( list != null )
        {
            foreach ( object item in list )
            {
                // Items that are not objects are dropped.
                Dictionary<string, object> dict = item as Dictionary<string, object>;
                if ( dict != null )
                {
                    result.Add( new JSONObject( dict ) );
                }
            }
        }
        return result;
    }

    public List<string> GetStringList( string key )
    {
        List<string> result = new List<string>();
        List<object> list = Get( key ) as List<object>;
        if ( list != null )
        {
            foreach ( object item in list )
            {
                // Null items become empty strings, so positions still line up with the source
                // list.
                result.Add( item == null ? string.Empty : Convert.ToString( item, CultureInfo.InvariantCulture ) );
            }
        }
        return result;
    }
}
