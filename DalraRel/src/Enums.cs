/*
 * Declares the enums shared by the action models, most beginning with a NULL or NONE placeholder.
 * It also provides extension helpers that turn text or database values into enums, trimmed strings
 * and integers. ToEnum matches a member name through reflection and falls back to a supplied
 * default. The integer helpers route through IsNumeric, which counts a value as numeric only if
 * int.Parse accepts it.
 */
using System;
using System.Linq;
using System.Reflection;

namespace DalraRel
{
    public enum EN_OPE
    {
        NULL,
        CONFIRM,
        UNDO
    }

    public static class StringExtensions
    {
        /// <summary>
        /// Lists T's fields through reflection and returns the value of the one whose Name equals
        /// str exactly, so matching is case-sensitive and str is not trimmed:
        /// "ARR".ToEnum(EN_ARRDEP.NULL) gives ARR, while "arr" or " ARR" fall back to NULL. A
        /// non-enum T returns defaultValue without searching.
        /// </summary>
        public static T ToEnum<T>(this string str, T defaultValue)
        {

            if (!typeof(T).GetTypeInfo().IsEnum)
                return defaultValue;

            var enumTypes = typeof(T).GetRuntimeFields().ToList();
            foreach (var f in enumTypes)
            {
                // Enum members are static fields, so the object passed to GetValue is ignored.
                if (f.Name == str)
                    return (T)Convert.ChangeType(f.GetValue(f), typeof(T));
            }

            if (defaultValue != null)
                return defaultValue;

            throw new Exception();
        }

        /// <summary>
        /// Trims each element before matching, so " DEP " maps to DEP; a null array returns null,
        /// and every element must be non-null because Trim is called on it.
        /// </summary>
        public static T[] ToEnum<T>(this string[] arr, T defaultValue)
        {
            if (arr == null)
                return null;

            T[] ret = new T[arr.Length];
            for (var i = 0; i < arr.Length; i++)
            {
                ret[i] = arr[i].Trim().ToEnum(defaultValue);
            }

            return ret;
        }

        /// <summary>
        /// Database nulls arrive as DBNull.Value, so it maps to null just like null itself;
        /// anything else is converted with ToString and trimmed, e.g. "  AB " gives "AB".
        /// </summary>
        public static string ToStringTrim(this object val)
        {
            return val == null || val == DBNull.Value ? null : val.ToString().Trim();
        }

        /// <summary>
        /// Returns null for null, blank text, or text int.Parse rejects: " 42 " gives 42, "4.2"
        /// gives null, and "3000000000" gives null because it overflows Int32.
        /// </summary>
        public static int? ToIntN(this object val, bool checkNumeric = true)
        {
            if (val == null)
                return null;

            var txt = val.ToStringTrim();
            if (string.IsNullOrWhiteSpace(txt))
                return null;

            if (IsNumeric(txt))
                return int.Parse(txt);
            else
                return null;
        }

        /// <summary>
        /// Follows the same path as ToIntN but falls back to 0, so a stored 0 and an unreadable
        /// value look the same.
        /// </summary>
        public static int ToInt(this object val, bool checkNumeric = true)
        {
            if (val == null)
                return 0;

            var txt = val.ToStringTrim();
            if (string.IsNullOrWhiteSpace(txt))
                return 0;

            if (IsNumeric(txt))
                return int.Parse(txt);
            else
                return 0;
        }

        /// <summary>
        /// Decides by trying int.Parse and catching any exception, so null, decimals and values
        /// outside the Int32 range all return false.
        /// </summary>
        public static bool IsNumeric(this string str)
        {
            try
            {
                int.Parse(str);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Returns false for null and otherwise tests the ToString text, so a boxed 7 is numeric
        /// and 7.5 is not.
        /// </summary>
        public static bool IsNumeric(this object str)
        {
            if (str == null)
                return false;
            
            return IsNumeric(str.ToString());
        }
    }

    public enum EN_PRD_UM
    {
        NULL,
        PZ,
        KG
    }

    public enum EN_LABEL_TYPE
    {
        NULL,
        BCSUP, 
        BCSUPCL
    }

    public enum EN_LABEL_STATE
    {
        NULL,
        CON         //Confirmed
    }

    /// <summary>
    /// Request constructors in Actions.cs stamp one of these, e.g. ConfirmLabelModelRequest sets
    /// CONFIRM_LABEL; NONE is first, so default(EN_REQ_ACTION) is NONE.
    /// </summary>
    public enum EN_REQ_ACTION
    {
        NONE,
        ARRIVALS,
        DEPARTURES,
        TRAVEL,
        CONFIRM_TRAVEL_DETAIL,
        UNDO_TRAVEL_DETAIL,
        DIRARRIVALS,
        DIRARRIVAL_DETAIL,
        CONFIRM_PIAT_DETAIL,
        UNDO_PIAT_DETAIL,
        LOGIN,
        SETPRINTER,
        GETPRINTER,
        GETPARAMETER,
        DEVINFO,
        CONFIRM_LABEL,
        GETLABELINFO,
        PRINT
    }

    public enum EN_ARRDEP
    {
        NULL,
        ARR,
        DEP
    }

    public enum EN_ROW_STATE
    {
        NULL,   
        CONF,   //CONFIRM
        TODO,   //DA FARE
        DONE,   //FATTO.
        LOCKED,
        LOCKED_BY_ME
    }

    public enum EN_DOC_TYPE
    {
        NULL, IN, OUT
    }

    public enum EN_DOC_STATE
    {
        NULL,
        CONF,	//confirmed
        TODO,	//Da fare
        LOCK	//lock
    }

    public enum EN_SUP_TYPE
    {
        NULL,
        EURO,
        COLLO,
        STBIN,
        CESTONE,
        PEDANA,
        ROLL
    }
    public enum EN_ACTION_STATE
    {
        NULL,
        TODO,
        DONE,
        DOING
    }
    
    public enum EN_BARCODE_TYPE
    {
        NULL,
        BCDOCIN,
        BCDOCOUT,
        BCPOS,
        BCPRD,
        UDC,
        BCPRT
    }

    /// <summary>
    /// Unlike the other enums, NULL comes last here, so default(EN_BARCODE_DOCTYPE) is CHK, not
    /// NULL.
    /// </summary>
    public enum EN_BARCODE_DOCTYPE
    {
        CHK,    //Lista di carico
        USC,    //Buono d'uscita
        NULL
    }

    public enum EN_BARCODE_FIELDS
    {
        NULL,
        BUFFER,
        SSCC,
        DATASCAD6,
        COLLI,
        LOTTO,
        /// <summary>
        /// prodotto
        /// </summary>
        CODPRD,
        /// <summary>
        /// data scadenza GS1
        /// </summary>
        DATA1,
        PESO2DEC,
        PESO3DEC,
        /// <summary>
        /// EN_BARCODE_DOCTYPE
        /// </summary>
        DOCTYPE,
        NDOC,
        DATADOC,
        /// <summary>
        /// numero udc
        /// </summary>
        UDC,
        POSTAZIONE,
        PRINTERID
        
    }
}
