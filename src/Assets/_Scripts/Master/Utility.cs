/*
 * Static helpers for master data: typed access to children of untyped dictionaries, finding and
 * creating types by full name, coercing a parsed value into a property type, and small string and
 * time formatters. TryParse sends nested lists and dictionaries to MasterTableUtil.ParseFromObject
 * and converts enums, booleans and other scalars itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MasterData
{
    public static class Utility
    {
        static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary> 空のリクエスト用辞書 </summary>
        public static Hashtable NewDictionary
        {
            get { return new Hashtable(); }
        }

        public static IDictionary GetChildAsDict(this IDictionary dict, string key)
        {
            return dict[key] as IDictionary;
        }

        public static IList GetChildAsList(this IDictionary dict, string key)
        {
            return dict[key] as IList;
        }

        public static T CastChildWith<T>(this IDictionary dict, string key)
        {
            object value = dict[key];
            // Absent or mismatched values give default(T) instead of throwing; a boxed long asked
            // for as int gives 0.
            if (value is T)
            {
                return (T)value;
            }
            return default(T);
        }

        public static Type CreateGenericType(this Type genericType, Type typeArgument)
        {
            return genericType.MakeGenericType(typeArgument);
        }

        /// <summary> 読み込み済みのアセンブリから完全名で型を探す </summary>
        public static Type StringToType(string typeName)
        {
            // Returns the first loaded assembly's match, so names must be namespace-qualified; the
            // result is null when no assembly has it.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(typeName);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        public static T StringToInstance<T>(string typeName)
        {
            // An unknown name makes CreateInstance throw ArgumentNullException.
            return (T)Activator.CreateInstance(StringToType(typeName));
        }

        /// <summary> JSONの値をプロパティの型へ変換する </summary>
        public static bool TryParse(object value, Type type, out object result)
        {
            // Preloads 0, false or null so that a false return still leaves a usable result.
            result = type.IsValueType ? Activator.CreateInstance(type) : null;
            if (value == null)
            {
                return false;
            }
            if (type.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            // Nullable targets convert as their underlying type, e.g. int? is converted as int.
            Type destType = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (value is IList || value is IDictionary)
                {
                    result = MasterTableUtil.ParseFromObject(value, destType);
                }
                else if (destType.IsEnum)
                {
                    var str = value as string;
                    // Strings match member names ignoring case; numbers are not checked, so 7
                    // becomes (E)7 even when no member has that value.
                    result = str != null ? Enum.Parse(destType, str, true) : Enum.ToObject(destType, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                }
                else if (destType == typeof(bool) && value is string)
                {
                    var str = (string)value;
                    // Only "1" or any casing of "true" gives true; any other string gives false,
                    // not an error.
                    result = str == "1" || string.Equals(str, "true", StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    // Invariant culture keeps "1.5" readable whatever the device locale.
                    result = Convert.ChangeType(value, destType, CultureInfo.InvariantCulture);
                }
                return true;
            }
            catch (FormatException)
            {
                // These failures report false, with result still holding the preloaded default.
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public static long ConvertToUnixTime(DateTime time)
        {
            // Truncates fractional seconds; times of Unspecified kind are treated as local.
            return (long)(time.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
        }

        /// <summary> 先頭だけ大文字、残りを小文字にする ("SEND_OFFER" → "Send_offer") </summary>
        public static string StartCapital(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            // "sendOffer" becomes "Sendoffer"; null and empty strings come back unchanged.
            return str.Substring(0, 1).ToUpper() + str.Substring(1).ToLower();
        }

        /// <summary> "_" 区切りの各語の先頭を大文字にしてつなぐ ("line_bomb" → "LineBomb") </summary>
        public static string ToPascalCase(string str)
        {
            // Empty segments are dropped and word tails keep their case: "__a_bC" gives "ABC".
            return string.Concat(str.Split('_').Where(s => s.Length > 0).Select(s => s.Substring(0, 1).ToUpper() + s.Substring(1)));
        }

        /// <summary> "yyyy-MM-dd HH:mm:ss" の日時から現在までの経過を表示用の文字列にする </summary>
        public static string ConvertTimeStringToDisplayString(string time)
        {
            // Any other layout throws FormatException; the parsed time is read as device local
            // time.
            return ConvertTimeSpanToDisplayString(DateTime.Now - DateTime.ParseExact(time, "yyyy-MM-dd HH:mm:ss", null));
        }

        public static string ConvertTimeSpanToDisplayString(TimeSpan span)
        {
            // 30 hours gives "1日前", 90 minutes gives "1時間前", and a future time gives "0分前".
            if (span.TotalDays >= 1)
            {
                return (int)span.TotalDays + "日前";
            }
            if (span.TotalHours >= 1)
            {
                return (int)span.TotalHours + "時間前";
            }
            return Math.Max(0, (int)span.TotalMinutes) + "分前";
        }

        public static string ConvertSplitCommaString(List<int> values)
        {
            // [3, 5, 8] gives "3,5,8".
            return string.Join(",", values);
        }
    }
}
