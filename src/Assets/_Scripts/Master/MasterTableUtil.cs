/*
 * Turns CSV text, and nested lists or dictionaries, into typed objects by reflection. The CSV
 * entry points split the text into rows, map each row's values to the header names, and hand that
 * map to ParseFromObject. ParseFromObject is recursive: strings and other scalars go through
 * MasterData.Utility.TryParse, lists are filled item by item, and dictionary entries are matched
 * to properties of the target type or added to a target dictionary. Rows or values that can't be
 * used are logged and skipped rather than thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Manegement master data
/// </summary>
public class MasterTableUtil
{
    enum ERROR
    {
        /// <summary> Not found property </summary>
        PROPERTY_NOT_FOUND,
        /// <summary> Can't convert </summary>
        CANNOT_CONVERT,
        /// <summary> Null type </summary>
        TYPE_NULL,
    }

    /// <param name="filePath"> CSVファイルのパス</param>
    public static T[] ParseFromCSVFile<T>( string filePath ) where T : new()
    {
        // The path is resolved inside a Resources folder and is written without a file extension;
        // the asset must exist there, since its text is read at once.
        TextAsset asset = Resources.Load( filePath, typeof( TextAsset ) ) as TextAsset;
        return ParseFromCSVFileInMemory<T>( asset.text );
    }

    public static T[] ParseFromCSVFileInMemory<T>(string text) where T : new()
    {
        // Trimming drops outer blank lines and removing carriage returns makes CRLF files split
        // like LF files. The appended newline leaves one empty last entry, for example
        // "id,name\r\n1,a\r\n" becomes rows "id,name", "1,a" and "", and that empty row is skipped
        // later.
        text = text.Trim().Replace( "\r", string.Empty ) + "\n";
        var lines = text.Split( '\n' ).ToList();
        // The first row holds the column names, which are matched by exact, case-sensitive name to
        // properties of T.
        var keys = lines[0].Split( ',' );
        lines.RemoveAt( 0 );
        var result = new List<T>();
        foreach ( var line in lines )
        {
            ParseCSVLine( result, line, keys );
        }
        return result.ToArray();
    }

    /// <summary>
    /// 行の取得
    /// </summary>
    /// <param name="table">テーブル</param>
    /// <param name="line">行</param>
    /// <param name="keys">カラム</param>
    private static void ParseCSVLine<T>( List<T> table, string line, string[] keys ) where T : new()
    {
        // The split is plain, so a value can't itself hold a comma, and no quoting is handled.
        var values = line.Split( ',' );

        // 改行等が行末に入っていたものとして処理する
        if ( values.Length == 1 )
        {
            // An empty row splits into a single element and is dropped here.
            return;
        }

        if ( values.Length != keys.Length )
        {
            // A row whose field count differs from the header is logged and left out, so the
            // result can be shorter than the row count.
            Debug.LogWarning( string.Format( "can't load: {0}", line ) );
            return;
        }

        var dictionary = new Dictionary<string, string>();
        for ( int i = 0, l = keys.Length; i < l; i++ )
        {
            // A header that repeats a column name makes Add throw here.
            dictionary.Add( keys[i], values[i] );
        }
        // Every value is a string, so each column goes to the scalar branch of ParseFromObject and
        // is converted to the matching property's type.
        table.Add( ParseFromObject<T>( dictionary ) );
    }

    public static T ParseFromObject<T>( object obj )
    {
        // A failed conversion can leave null here, which throws when T is a value type.
        return (T)ParseFromObject( obj, typeof( T ) );
    }

    /// <summary>
    /// The destination type needs a parameterless constructor, unless it is string.
    /// </summary>
    public static object ParseFromObject( object sourceObject, Type destinationType )
    {
        var typeArgs = destinationType.GetGenericArguments();
        object destinationObject;
        // String has no parameterless constructor, so the source itself is used as the result.
        if ( destinationType == typeof( string ) )
        {
            destinationObject = sourceObject;
        }
        else
        {
            destinationObject = Activator.CreateInstance( destinationType );
        }

        var strObject = sourceObject as string;
        if ( strObject != null )
        {
            var str = destinationObject.ToString();
            if ( str == null )
            {
                Debug.LogError( "string???:" + destinationType.Name );
            }
            else
            {
                // For a string target the source is kept as is; any other type takes whatever
                // TryParse writes out, replacing the instance made above.
                if ( destinationType != typeof( string ) && !MasterData.Utility.TryParse( strObject, destinationType, out destinationObject ) )
                {
                    Debug.LogError( "変換できない:" + destinationType.AssemblyQualifiedName );
                }
            }
        }
        else if ( sourceObject is IList )
        {
            var list1 = sourceObject as IList;
            var list2 = destinationObject as IList;
            if ( list2 == null )
            {
                Debug.LogError( "List??:" + destinationType.Name );
            }
            else
            {
                // The first generic argument is the element type, so source ["1","2"] into
                // List<int> adds each item after converting it to int.
                var type = typeArgs[0];
                foreach ( var item in list1 )
                {
                    list2.Add( ParseFromObject( item, type ) );
                }
            }
        }
        else if ( sourceObject is IDictionary )
        {
            var dic1 = sourceObject as IDictionary;
            var dic2 = destinationObject as IDictionary;
            foreach ( var key in dic1.Keys )
            {
                var value = dic1[key];
                // Non-public instance properties are matched too; a key with no property is
                // handled by the branches below.
                var pi = destinationType.GetProperty( (string)key, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance );
                if ( value == null )
                {
                    continue;
                }
                var list = value as IList;
                var dic = value as IDictionary;
                // 値が配列だった場合
                if ( list != null )
                {
                    Type type;
                    if ( pi == null )
                    {
                        // Without a property, the target is taken to be a generic dictionary whose
                        // second type argument is the value type.
                        if ( typeArgs.Length < 2 )
                        {
                            Debug.LogError( "No SubType!:" + typeArgs[0].Name );
                            continue;
                        }
                        type = typeArgs[1];
                    }
                    else
                    {
                        // A property typed as IList or object takes the source list as it is,
                        // unconverted.
                        if ( pi.PropertyType == typeof( IList ) || pi.PropertyType == typeof( object ) )
                        {
                            pi.SetValue( destinationObject, value, null );
                            continue;
                        }
                        type = pi.PropertyType;
                    }
                    var obj = ParseFromObject( list, type );
                    if ( obj != null )
                    {
                        // A non-null target dictionary means the entry is added under its key
                        // instead of set on a property.
                        if ( dic2 != null )
                        {
                            dic2.Add( key, obj );
                        }
                        else
                        {
                            pi.SetValue( destinationObject, obj, null );
                        }
                    }
                    else
                    {
                        LogError( ERROR.PROPERTY_NOT_FOUND, destinationType, null, (string)key );
                    }
                }
                else if ( dic != null )
                {
                    Type type;
                    if ( pi == null )
                    {
                        if ( dic2 == null )
                        {
                            LogError( ERROR.PROPERTY_NOT_FOUND, destinationType, null, (string)key );
                            continue;
                        }
                        type = typeArgs[1];
                    }
                    else
                    {
                        // As with lists, a property typed as IDictionary or object gets the raw
                        // nested dictionary.
                        if ( pi.PropertyType == typeof( IDictionary ) || pi.PropertyType == typeof( object ) )
                        {
                            pi.SetValue( destinationObject, value, null );
                            continue;
                        }
                        type = pi.PropertyType;
                    }
                    var obj = ParseFromObject( dic, type );
                    if ( obj != null )
                    {
                        if ( dic2 != null )
                        {
                            dic2.Add( key, obj );
                        }
                        else
                        {
                            pi.SetValue( destinationObject, obj, null );
                        }
                    }
                    else
                    {
                        LogError( ERROR.PROPERTY_NOT_FOUND, destinationType, null, (string)key );
                    }
                }
                else if ( pi != null )
                {
                    object obj;
                    // If conversion fails, the property keeps its default value and nothing is
                    // logged.
                    if ( MasterData.Utility.TryParse( value, pi.PropertyType, out obj ) )
                    {
                        pi.SetValue( destinationObject, obj, null );
                    }
                }
                else
                {
                    LogError( ERROR.PROPERTY_NOT_FOUND, destinationType, null, (string)key );
                }
            }
        }
        else if ( !MasterData.Utility.TryParse( sourceObject, destinationType, out destinationObject ) )
        {
            Debug.LogError( "変換できない:" + destinationType.AssemblyQualifiedName );
        }


        return destinationObject;
    }

    private static void LogError( ERROR error, Type source, Type destination, string key )
    {
        string msg = string.Empty;
        // The message depends on the error kind: for PROPERTY_NOT_FOUND with source type Item and
        // key "hp" it reads Property not found!: "Item.hp".
        switch ( error )
        {
            case ERROR.TYPE_NULL:
                msg = "Null type!: \"" + key + "\"";
                break;
            case ERROR.PROPERTY_NOT_FOUND:
                msg = "Property not found!: \"" + source + "." + key + "\"";
                break;
            case ERROR.CANNOT_CONVERT:
                msg = "Type mismatch!: \"" + key + "\": Can't convert \"" + source + "\" to \"" + destination + "\"";
                break;
        }
    }
}
