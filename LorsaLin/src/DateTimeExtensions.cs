/*
 * Converts compact numeric date and time encodings, held as strings or integers, into DateTime
 * values or display strings, and converts DateTime values back into those encodings. The encodings
 * are yyyyMMdd, yyyyMMddHHmmss, HHmmss and six-digit yyMMdd. Integer overloads turn the number
 * into text and delegate to the string versions. Those versions slice fixed positions: year 0–3,
 * month 4–5, day 6–7.
 */
using System;
using System.Globalization;

public static class DateTimeExtensions {
    public static string ToFullDateString(this string date) {
        // A wrong length returns null rather than the fallback text, and a null input throws here.
        if (date.Length != 8) return null;
        var gg = date.Substring(6, 2);
        var mm = date.Substring(4, 2);
        var aa = date.Substring(0, 4);
        try {
            DateTime d = new DateTime(int.Parse(aa), int.Parse(mm), int.Parse(gg));
            // "D" is the current culture's long date pattern.
            return d.ToString("D");
        }
        catch(Exception) {
            return "data sconosciuta :-(";
        }
    }
    public static string ToDateString(this string date) {
        if (date.Length != 8) return null;
        var gg = date.Substring(6, 2);
        var mm = date.Substring(4, 2);
        var aa = date.Substring(0, 4);
        try {
            DateTime d = new DateTime(int.Parse(aa), int.Parse(mm), int.Parse(gg));
            return d.ToString("dd/MM/yy", CultureInfo.CurrentCulture);
        }
        catch (Exception) {
            return "data sconosciuta :-(";
        }
    }
    public static DateTime? ToDate(this string date) {
        // For an 8-character date the time stays at midnight; "20240315093005" gives 15 March 2024
        // 09:30:05.
        if(date == null || (date.Length!=8 && date.Length != 14)) return null;
        var gg = date.Substring(6, 2);
        var mm = date.Substring(4, 2);
        var aa = date.Substring(0, 4);

        int hh = 0;
        int min = 0;
        int ss = 0;

        try {
            if (date.Length == 14) {
                hh = int.Parse(date.Substring(8, 2));
                min = int.Parse(date.Substring(10, 2));
                ss = int.Parse(date.Substring(12, 2));
            }

            return new DateTime(int.Parse(aa), int.Parse(mm), int.Parse(gg), hh,min,ss);
        }
        catch (Exception) {
            return null;
        }
    }
    public static string ToDateString(this int dateInt) {
        // No padding is applied, so an int with fewer than eight digits fails the length check and
        // yields null.
        return ToDateString(dateInt.ToString());
    }
    public static string ToDateString(this int? dateInt) {
        if (dateInt == null) return null;
        return ToDateString(dateInt.GetValueOrDefault().ToString());
    }
    public static DateTime? ToDate(this int? dateInt) {
        if (dateInt == null) return null;
        return ToDate(dateInt.GetValueOrDefault().ToString());
    }

    public static string ToTimeString(this string time) {
        if (time.Length != 6) return null;
        var ss = time.Substring(4, 2);
        var mm = time.Substring(2, 2);
        var hh = time.Substring(0, 2);
        try {
            TimeSpan d = new TimeSpan(int.Parse(hh), int.Parse(mm), int.Parse(ss));
            return d.ToString(@"hh\:mm");
        }
        catch (Exception) {
            return "ora sconosciuta :-(";
        }
    }
    public static string ToTimeString(this int time) {
        // "D6" zero-pads, so 93005 becomes "093005" and displays as "09:30", dropping the seconds.
        return ToTimeString(time.ToString("D6"));
    }

    public static string ToIntString(this DateTime date) {
        return date.ToString("yyyyMMddHHmmss");
    }
    public static int ToDBInt(this DateTime date) {
        // yyyyMMdd has at most eight digits, so it fits in an int.
        return int.Parse(date.ToString("yyyyMMdd"));
    }
    public static int? ToDBIntN(this DateTime? date) { 
        // DateTime.MinValue and 1 January 1900 are treated as no date and map to null.
        if(date.HasValue && date != DateTime.MinValue && date != new DateTime(1900,1,1)) {
            return date.Value.ToDBInt();
        }
        return null;
    }
    public static bool IsValidDate_yyyymmdd(this int? dateInt) {
        try {
            if (dateInt == null) return false;
            var date = dateInt.ToString();
            if (date.Length != 8) return false;
            int rAnno = int.Parse(date.Substring(0, 4));
            int rMese = int.Parse(date.Substring(4, 2));
            int rGiorno = int.Parse(date.Substring(6, 2));
            // The parsed result is discarded; this only throws for a day that does not exist. The
            // later year check still rejects real dates such as 20160229.
            DateTime.Parse(rAnno.ToString() + "/" + rMese.ToString() + "/" + rGiorno.ToString());
            if (rAnno < 2017 || rAnno > 2100) return false;
            return true;
        }
        catch (Exception) {
            return false;
        }
    }
    public static int? ToDate8(this string date6) {
        if (!String.IsNullOrWhiteSpace(date6) && date6.Length == 6) {
            // The year is placed in the 2000s: "240315" becomes 20240315, and non-numeric text
            // yields null.
            return ("20" + date6[0] + date6[1] + date6[2] + date6[3] + date6[4] + date6[5]).ToIntNull();
        }
        return null;
    }
}
