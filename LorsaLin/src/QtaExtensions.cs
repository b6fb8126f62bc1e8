/*
 * Converts loosely typed quantity values to double, accepting either comma or dot as the decimal
 * separator and giving 0 for empty or unparseable input.
 */
using System;
using System.Globalization;

namespace LorsaLin
{
    public static class QtaExtensions
    {
        /// <summary>
        /// Only null maps to null; text that cannot be parsed still gives 0.
        /// </summary>
        public static double? ToDblN(this object qta)
        {
            if (qta == null)
            {
                return null;
            }
            return ObjToDbl(qta);
        }
        
        public static double ObjToDbl(object qta)
        {
            try
            {
                if (qta == null)
                {
                    return 0;
                }
                else
                {
                    // Every comma becomes a dot before an invariant-culture parse, so "1,5" gives
                    // 1.5, while "1.234,5" becomes "1.234.5", fails to parse and gives 0 through
                    // the catch.
                    string txtdetqta = qta.ToString().Replace(',', '.');
                    txtdetqta = txtdetqta.Trim();
                    if (txtdetqta == "0")
                    {
                        return 0;
                    }
                    else if (txtdetqta.Length == 0)
                    {
                        return 0;
                    }
                    else if (txtdetqta.Length == 1 && txtdetqta[0] == '.')
                    {
                        return 0;
                    }
                    return double.Parse(txtdetqta, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
