/*
 * Holds an entity's id plus a name and description in eight languages, filled from a JSON object.
 * Init and Update run the same setDatas, which reads the ID and every Name and Desc key, so an
 * update replaces all fields rather than only those present. The name and descript getters choose
 * the field for LangPack.langType at each call, falling back to the untagged Name or Desc. The id
 * sits in a CSecureVar, so it is encoded in memory and decoded on every read.
 */
using UnityEngine;
using System;

[Serializable]
public class RHEntity : ListDataBase
{
    /// <summary>
    /// Default-language name, returned for any LangPack.langType the name getter does not match.
    /// </summary>
    protected string m_name;

    /// <summary>
    /// Per-language names; each becomes string.Empty in setDatas when its key is missing, and stays
    /// null if setDatas has never run with data.
    /// </summary>
    protected string m_name_eng;
    protected string m_name_tha;
    protected string m_name_chi_s;
    protected string m_name_chi_t;
    protected string m_name_esp;
    protected string m_name_ger;
    protected string m_name_ita;

    /// <summary>
    /// Descriptions follow the same per-language rule as the names; these fields are public, unlike
    /// the names.
    /// </summary>
    public string m_desc;
    public string m_desc_eng;
    public string m_desc_tha;
    public string m_desc_chi_s;
    public string m_desc_chi_t;
    public string m_desc_esp;
    public string m_desc_ger;
    public string m_desc_ita;

    /// <summary>
    /// Created in the field initializer, so it exists before the constructor's Init call assigns
    /// the id; until then the id reads as 0.
    /// </summary>
    protected CytaVan.CSecureVar<int> se_id = new CytaVan.CSecureVar<int>();
    /// <summary>
    /// Reads and writes go through CSecureVar, so the plain int is not kept in a field.
    /// </summary>
    public int id
    {
        get { return se_id.Get(); }
        protected set
        {
            se_id.Set( value );
        }
    }

    /// <summary>
    /// With no data the entity stays empty: id 0 and all text fields null.
    /// </summary>
    public RHEntity( JSONObject data = null )
    {
        if ( data != null )
        {
            Init( data );
        }
    }

    /// <summary>
    /// Evaluated at each call, so switching LangPack.langType changes what existing entities return
    /// without reloading them.
    /// </summary>
    public virtual string name
    {
        get
        {
            if ( LangPack.langType == LangPack.LangType.CHI_S )
            {
                return m_name_chi_s;
            }
            else if ( LangPack.langType == LangPack.LangType.CHI_T )
            {
                return m_name_chi_t;
            }
            else if ( LangPack.langType == LangPack.LangType.THA )
            {
                return m_name_tha;
            }
            else if ( LangPack.langType == LangPack.LangType.ENG )
            {
                return m_name_eng;
            }
            else if ( LangPack.langType == LangPack.LangType.ESP )
            {
                return m_name_esp;
            }
            else if ( LangPack.langType == LangPack.LangType.GER )
            {
                return m_name_ger;
            }
            else if ( LangPack.langType == LangPack.LangType.ITA )
            {
                return m_name_ita;
            }

            return m_name;
        }
    }

    /// <summary>
    /// The English field regardless of the current language.
    /// </summary>
    public string name_eng
    {
        get { return m_name_eng; }
    }

    /// <summary>
    /// Same language selection as name, over the description fields.
    /// </summary>
    public virtual string descript
    {
        get
        {
            if ( LangPack.langType == LangPack.LangType.CHI_S )
            {
                return m_desc_chi_s;
            }
            else if ( LangPack.langType == LangPack.LangType.CHI_T )
            {
                return m_desc_chi_t;
            }
            else if ( LangPack.langType == LangPack.LangType.THA )
            {
                return m_desc_tha;
            }
            else if ( LangPack.langType == LangPack.LangType.ENG )
            {
                return m_desc_eng;
            }
            else if ( LangPack.langType == LangPack.LangType.ESP )
            {
                return m_desc_esp;
            }
            else if ( LangPack.langType == LangPack.LangType.GER )
            {
                return m_desc_ger;
            }
            else if ( LangPack.langType == LangPack.LangType.ITA )
            {
                return m_desc_ita;
            }

            return m_desc;
        }
    }

    /// <summary>
    /// Shares setDatas with Update, so the first load and a refresh parse the same keys.
    /// </summary>
    public virtual void Init( JSONObject data )
    {
        setDatas( data );
    }

    public virtual void Update( JSONObject data )
    {
        setDatas( data );
    }

    /// <summary>
    /// A null data leaves every field as it was, so Update(null) changes nothing.
    /// </summary>
    private void setDatas( JSONObject data )
    {
        if ( data != null )
        {
            // 9999 is the fallback passed to GetInt for a missing ID.
            id = data.GetInt( "ID", 9999 );

            // Checking Get first turns a missing key into string.Empty instead of calling
            // GetString; Replace turns the two characters backslash and n in the data into a real
            // line break.
            if ( data.Get( "Name" ) != null )
            {
                m_name = data.GetString( "Name" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_name = string.Empty;
            }

            // Each language key is handled on its own; a missing key is not filled from another
            // language, so the getter can return an empty string for it.
            if ( data.Get( "Name_ENG" ) != null )
            {
                m_name_eng = data.GetString( "Name_ENG" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_name_eng = string.Empty;
            }

            if ( data.Get( "Name_THA" ) != null )
            {
                m_name_tha = data.GetString( "Name_THA" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_name_tha = string.Empty;
            }

            if ( data.Get( "Name_CHI_S" ) != null )
            {
                m_name_chi_s = data.GetString( "Name_CHI_S" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_name_chi_s = string.Empty;
            }

            if ( data.Get( "Name_CHI_T" ) != null )
            {
                m_name_chi_t = data.GetString( "Name_CHI_T" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_name_chi_t = string.Empty;
            }

            if ( data.Get( "Name_ESP" ) != null )
            {
                m_name_esp = data.GetString( "Name_ESP" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_name_esp = string.Empty;
            }

            if ( data.Get( "Name_GER" ) != null )
            {
                m_name_ger = data.GetString( "Name_GER" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_name_ger = string.Empty;
            }

            if ( data.Get( "Name_ITA" ) != null )
            {
                m_name_ita = data.GetString( "Name_ITA" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_name_ita = string.Empty;
            }

            // Desc keys mirror the Name keys, with the same empty-string default and line-break
            // conversion.
            if ( data.Get( "Desc" ) != null )
            {
                m_desc = data.GetString( "Desc" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_desc = string.Empty;
            }

            if ( data.Get( "Desc_ENG" ) != null )
            {
                m_desc_eng = data.GetString( "Desc_ENG" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_desc_eng = string.Empty;
            }

            if ( data.Get( "Desc_THA" ) != null )
            {
                m_desc_tha = data.GetString( "Desc_THA" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_desc_tha = string.Empty;
            }

            if ( data.Get( "Desc_CHI_S" ) != null )
            {
                m_desc_chi_s = data.GetString( "Desc_CHI_S" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_desc_chi_s = string.Empty;
            }

            if ( data.Get( "Desc_CHI_T" ) != null )
            {
                m_desc_chi_t = data.GetString( "Desc_CHI_T" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_desc_chi_t = string.Empty;
            }

            if ( data.Get( "Desc_ESP" ) != null )
            {
                m_desc_esp = data.GetString( "Desc_ESP" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_desc_esp = string.Empty;
            }

            if ( data.Get( "Desc_GER" ) != null )
            {
                m_desc_ger = data.GetString( "Desc_GER" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_desc_ger = string.Empty;
            }

            // Last key read; a new language needs a field, a block here and a branch in both
            // getters.
            if ( data.Get( "Desc_ITA" ) != null )
            {
                m_desc_ita = data.GetString( "Desc_ITA" ).Replace( "\\n", "\n" );
            }
            else
            {
                m_desc_ita = string.Empty;
            }
        }
    }
}
