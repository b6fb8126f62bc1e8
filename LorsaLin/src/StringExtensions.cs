using System.Linq;
using System.Reflection;
using System;
using System.Net;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;

public static class StringExtensions {
    /// <summary>
    /// Looks for an enum member whose name matches exactly, with case mattering, and falls back to
    /// defaultValue when none matches.
    /// </summary>
    public static T ToEnum<T>(this string str, T  defaultValue) {
        if (!typeof(T).GetTypeInfo().IsEnum) {
            return defaultValue;
        }

        // Enum members are static fields; the instance field that holds the value has a different
        // name, so only real member names can match.
        var enumTypes = typeof(T).GetRuntimeFields();

        foreach (FieldInfo enumType in enumTypes) {
            if (enumType.Name == str) {
                return (T)Convert.ChangeType(enumType.GetValue(enumType), typeof(T));
            }
        }

        // For an enum T the default value is a boxed value and is never null, so a no-match always
        // returns defaultValue.
        if (defaultValue != null) {
            return defaultValue;
        }

        throw new Exception();
    }

    public static T[] ToEnum<T>(this string[] arr, T defaultValue) {
        if (arr == null) return null;
        var ris = new T[arr.Length];
        for (int i = 0; i < arr.Length; i++) {
            // Every element is trimmed before lookup; a null element throws on Trim.
            ris[i]= ToEnum<T>(arr[i].Trim(), defaultValue);
        }
        return ris;
    }


    public static bool IsRafBarcodeFormat(this string str) {
        try {
            // Two or more dots identify this barcode format; null text gives a null comparison,
            // which reads as false.
            return str?.Count(c => c == '.') > 1;
        }
        catch {
            return false;
        }
    }

    public static bool IsFloat(this string str) {
        try {
            // float.Parse follows the current culture, so whether "1,5" or "1.5" counts as a
            // number depends on device settings.
            float.Parse(str);
            return true;
        }
        catch {
            return false;
        }
    }
    public static bool IsFloat(this object str) {
        if (str == null) return false;
        return IsFloat(str.ToString());
    }
    public static bool IsNumeric(this string str) {
        try {
            // This accepts only values in int range; longer digit strings are reported as
            // non-numeric.
            int.Parse(str);
            return true;
        }
        catch {
            return false;
        }

    }
    public static bool IsNumeric(this object str) {
        if (str == null) return false;
        return IsNumeric(str.ToString());
    }
    /// <summary>
    /// Verifica che la stringa contenga la sottostringa indicata.
    /// </summary>
    /// <param name="source">string sorgente.</param>
    /// <param name="toCheck">string di ricerca.</param>
    /// <param name="comp">set di opzioni di comparazione stringhe.</param>
    /// <returns>Bool.</returns>
    public static bool Contains(this string source, string toCheck, StringComparison comp) {
        return source?.IndexOf(toCheck, comp) >= 0;
    }
    public static bool IsAnEmail(string input) {
        string pattern = @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";
        // The timeout stops backtracking on long input; a timeout throws, as does a null input.
        return Regex.IsMatch(input, pattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
    }
    public static bool IsPhoneNumber(string input) {
        if (String.IsNullOrWhiteSpace(input)) return false;
        input=input.Replace(" ", "").Replace("-","");
        // The pattern is anchored: the whole text, once spaces and hyphens are removed, must be
        // the ten digits.
        string pattern = @"^\+?[0-9]{10}$";
        return Regex.IsMatch(input, pattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
    }
    public static bool IsEmail(this string input) {
        return IsAnEmail(input);
    }
    public static bool IsValidDate_yyyymmdd(this string date) {
        try {
            if (String.IsNullOrWhiteSpace(date)) return false;
            if (date.Length != 8) return false;
            int rAnno = int.Parse(date.Substring(0, 4));
            int rMese = int.Parse(date.Substring(4, 2));
            int rGiorno = int.Parse(date.Substring(6, 2));
            DateTime.Parse(rAnno.ToString() + "/" + rMese.ToString() + "/" + rGiorno.ToString());
            if (rAnno < 2017 || rAnno > 2100) return false;
            return true;
        }
        catch (Exception) {
            return false;
        }
    }
    public static bool IsUrl(this string input) {
        try {
            if (String.IsNullOrWhiteSpace(input)) return false;
            // A prefix is added only when the text lacks "http", so bare host names are checked as
            // absolute URLs.
            input = input.ToUrl();
            return Uri.IsWellFormedUriString(input, UriKind.RelativeOrAbsolute);
        }
        catch {
            return false;
        }
    }
    public static bool IsValidIP(this string input) {
        if (String.IsNullOrWhiteSpace(input)) return false;

        IPAddress ip = null;
        // TryParse leaves ip null on failure, so the null check gives the answer.
        IPAddress.TryParse(input, out ip);
        return ip != null;
    }

    public static string ToUrl(this string url) {
        // Any occurrence of "http", even in the middle of the text, skips the prefix.
        if (url.Contains("http")) return url;
        return url.Insert(0, "http://");
    }
    public static IPAddress ToIP(this string ipStr) {
        if (String.IsNullOrWhiteSpace(ipStr)) return null;

        IPAddress ip = null;
        IPAddress.TryParse(ipStr, out ip);
        return ip;
    }
    /// <summary>
    /// Ottiene la posizione del campo con questo nome. Null se non viene trovato
    /// </summary>
    /// <param name="colmap"></param>
    /// <param name="colname"></param>
    /// <returns></returns>
    public static int? GetPosition(this Dictionary<string,int> colmap, string colname) {
        if (colmap==null || !colmap.ContainsKey(colname)) {
            return null;
        }
        return colmap[colname];
    }
    /// <summary>
    /// Converte il numero in formato stringa in intero. Se non leggibile restituisce null
    /// </summary>
    /// <param name="value"></param>
    /// <param name="checkNumeric"></param>
    /// <returns></returns>
    public static int? ToIntNull(this string value, bool checkNumeric = true) {
        if (String.IsNullOrWhiteSpace(value)) return null;
        // Checking first keeps the parse below from throwing; text out of int range returns null.
        if (value.IsNumeric()) {
            return int.Parse(value);
        }
        else {
            return null;
        }
    }
    /// <summary>
    /// Converte il numero in formato stringa in intero. Se non leggibile restituisce 0
    /// </summary>
    /// <param name="value"></param>
    /// <param name="checkNumeric"></param>
    /// <returns></returns>
    public static int ToInt(this string value, bool checkNumeric = true) {
        if (String.IsNullOrWhiteSpace(value)) return 0;
        if (value.IsNumeric()) {
            return int.Parse(value);
        }
        else {
            return 0;
        }
    }
    /// <summary>
    /// Converte il numero in formato stringa in long. Se non leggibile restituisce 0
    /// </summary>
    /// <param name="value"></param>
    /// <param name="checkNumeric"></param>
    /// <returns></returns>
    public static long ToLong(this string value, bool checkNumeric = true) {
        if (String.IsNullOrWhiteSpace(value)) return 0;
        if (long.TryParse(value, out long result)) {
            return result;
        }
        else {
            return 0;
        }
    }
    /// <summary>
    /// Converte il numero in formato stringa in intero nullable del tipo indicato. Se non leggibile restituisce null.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="s"></param>
    /// <returns></returns>
    public static T? ToNullable<T>(this string s) where T : struct {
        T? result = new T?();
        try {
            if (!string.IsNullOrEmpty(s) && s.Trim().Length > 0) {
                TypeConverter conv = TypeDescriptor.GetConverter(typeof(T));
                // Any conversion error, including a type that has no converter, is swallowed and
                // leaves the result null.
                result = (T)conv.ConvertFrom(s);
            }
        }
        catch { }
        return result;
    }
}
