/*
 * Loads a table's JSON text and hands it to the subclass's InsertData: a list of row objects for
 * DataTable, or one object for DataTableSingle. A copy under the temporary cache's Assets folder
 * is preferred over the built-in Resources asset.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Lorneren
{
    public abstract class DataTable
    {
        public abstract void InsertData( List<JSONObject> datas );

        protected void LoadLocalFile( string name, bool isLocal = false )
        {
            List<JSONObject> rows = new List<JSONObject>();
            // A missing or malformed file, or one whose top level is not an array, still calls
            // InsertData, with an empty list; elements that are not objects are skipped.
            List<object> list = MiniJSON.Json.Deserialize( ReadText( name, isLocal ) ) as List<object>;
            if ( list != null )
            {
                foreach ( object item in list )
                {
                    Dictionary<string, object> dict = item as Dictionary<string, object>;
                    if ( dict != null )
                    {
                        rows.Add( new JSONObject( dict ) );
                    }
                }
            }
            InsertData( rows );
        }

        public static string ReadText( string name, bool isLocal )
        {
            string path = string.Format( "{0}/Assets/{1}", Application.temporaryCachePath, name );
            // isLocal skips the cached copy and reads the built-in asset.
            if ( !isLocal && File.Exists( path ) )
            {
                return File.ReadAllText( path );
            }

            TextAsset textAsset = Resources.Load( name, typeof( TextAsset ) ) as TextAsset;
            if ( textAsset == null )
            {
                Debug.LogError( "Table not found: " + name );
                return null;
            }
            return textAsset.text;
        }
    }

    public abstract class DataTableSingle
    {
        public abstract void InsertData( JSONObject data );

        protected void LoadLocalFile( string name, bool isLocal = false )
        {
            string text = DataTable.ReadText( name, isLocal );
            // InsertData gets null when no text was found.
            InsertData( text == null ? null : new JSONObject( text ) );
        }
    }
}
