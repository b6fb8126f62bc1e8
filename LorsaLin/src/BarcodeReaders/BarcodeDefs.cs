/*
 * Parses scanned barcode strings by their fixed-length prefix into a field map keyed by
 * EN_BARCODE_FIELDS, and offers string extensions to test, classify and strip that prefix. Parse
 * always stores the raw text under BUFFER first. A document-in or document-out prefix then adds
 * DOCTYPE, NDOC and DATADOC from the separated body, and a printer prefix adds PRINTERID.
 * HasBarcodePrefix gates RemoveBCRAFPrefix and GetBCRAFType and compares the prefix uppercased,
 * while Parse's switch matches the prefix exactly as scanned.
 */
using DalraRel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorsaLin.BarcodeReaders
{
    /// <summary>
    /// Holds no state; every member works only on the string passed in.
    /// </summary>
    public static class BarcodeDefs
    {
        /// <summary>
        /// Returns null for blank input, otherwise a map that always contains BUFFER.
        /// Exceptions are logged and whatever was collected so far is returned.
        /// </summary>
        public static Dictionary<EN_BARCODE_FIELDS, object> Parse(string barcode)
        {
            // Declared outside the try block so that the catch handler can still return it.
            var vals = new Dictionary<EN_BARCODE_FIELDS, object>(); 
            try
            {
                if (string.IsNullOrWhiteSpace(barcode))
                {
                    return null;
                }

                // The prefix is taken only when at least one character follows it, so a barcode of
                // exactly BARCODE_PREFIX_LEN characters gets a null prefix and skips the switch
                // below.
                string barcodePrefix = barcode.Length > RENVEVIAConst.BARCODE_PREFIX_LEN ? barcode.Substring(0, RENVEVIAConst.BARCODE_PREFIX_LEN) : null;

                // BUFFER is added before any prefix check, so an unrecognized or prefix-only
                // barcode still produces a one-entry map.
                vals.Add(EN_BARCODE_FIELDS.BUFFER, barcode); 

                // Repeats the length test above, so barcodePrefix is non-null wherever its Length
                // is read inside the switch.
                if (barcode.Length > RENVEVIAConst.BARCODE_PREFIX_LEN)
                {
                    // String case labels compare ordinally and by case, so a lowercase prefix
                    // matches no case and leaves only BUFFER.
                    switch (barcodePrefix)
                    {
                        //BCRAF6-----------------------------------
                        case RENVEVIAConst.BARCODE_DOCIN_PREFIX:
                        case RENVEVIAConst.BARCODE_DOCOUT_PREFIX:
                            {
                                // After the prefix the body is split on '@' as
                                // doctype@yyyymmdd@code, so "USC@20240115@ABC" gives DATADOC
                                // 20240115 and NDOC "ABC".
                                barcode = barcode.Remove(0, barcodePrefix.Length);
                                // Split on a non-null string returns at least one element, even
                                // for an empty body, so list[0] can be read below.
                                var list = barcode.Split(RENVEVIAConst.RAF_BARCODE_SEP);
                                if (list == null || list.Length == 0)
                                {
                                    break;
                                }
                                // EN_BARCODE_DOCTYPE.NULL is passed as the fallback value, and
                                // NULL is what the test below uses to decide whether any fields
                                // are added.
                                EN_BARCODE_DOCTYPE bType = list[0].ToEnum(EN_BARCODE_DOCTYPE.NULL);
                                

                                // DATADOC and NDOC are read only when all three parts are present;
                                // with fewer parts DATADOC is null and NDOC is empty.
                                int? date = (list.Length > 2 && list[1].IsValidDate_yyyymmdd()) ? int.Parse(list[1]) : (int?)null;
                                string code = list.Length > 2 ? list[2].Trim() : "";

                                // An unknown document type adds no fields, leaving only BUFFER
                                // in the map.
                                if (bType != EN_BARCODE_DOCTYPE.NULL)
                                {
                                    // The three keys are added together, so a map holding DOCTYPE
                                    // also holds NDOC and DATADOC, though DATADOC may be null.
                                    vals.Add(EN_BARCODE_FIELDS.DOCTYPE, bType);
                                    vals.Add(EN_BARCODE_FIELDS.NDOC, code);
                                    vals.Add(EN_BARCODE_FIELDS.DATADOC, date);

                                    break;
                                }
                            }   
                            break;

                        //BCRAF6-----------------------------------
                        //BCRAF8-----------------------------------
                        case RENVEVIAConst.BARCODE_PRINTER_PREFIX:
                            {
                                // Everything after the prefix, trimmed, becomes the printer code;
                                // no separator split happens here, so a body such as "P1@X" is
                                // kept whole.
                                string printerCode = barcode.Remove(0, barcodePrefix.Length).Trim();
                                vals.Add(EN_BARCODE_FIELDS.PRINTERID, printerCode);
                            }
                            
                            break;
                            //BCRAF8-----------------------------------
                    }
                }

                return vals;
            }
            catch (Exception e)
            {
                // The returned map still holds BUFFER plus any fields added before the exception.
                App.TrackError(e);
                return vals;
            }
        }

        /// <summary>
        /// Strips the prefix only when HasBarcodePrefix accepts it; blank, too-short or unlisted
        /// input is returned unchanged, including null.
        /// </summary>
        public static string RemoveBCRAFPrefix(this string barcode)
        {
            if (string.IsNullOrWhiteSpace(barcode) || !barcode.HasBarcodePrefix()) return barcode;

            return barcode.Remove(0, RENVEVIAConst.BARCODE_PREFIX_LEN);
        }

        /// <summary>
        /// Uppercases the prefix before matching, so lowercase and uppercase prefixes classify
        /// alike; a prefix in BARCODE_PREFIX_LIST that equals none of the three constants also
        /// yields NULL.
        /// </summary>
        public static EN_BARCODE_TYPE GetBCRAFType(this string barcode)
        {
            if (string.IsNullOrWhiteSpace(barcode) || !barcode.HasBarcodePrefix()) return EN_BARCODE_TYPE.NULL;

            return barcode.Substring(0, RENVEVIAConst.BARCODE_PREFIX_LEN).ToUpper() switch
            {
                RENVEVIAConst.BARCODE_DOCIN_PREFIX => EN_BARCODE_TYPE.BCDOCIN,
                RENVEVIAConst.BARCODE_DOCOUT_PREFIX => EN_BARCODE_TYPE.BCDOCOUT,
                RENVEVIAConst.BARCODE_PRINTER_PREFIX => EN_BARCODE_TYPE.BCPRT,
                _ => EN_BARCODE_TYPE.NULL
            };
        }

        /// <summary>
        /// Extension form of Parse with identical results, including null for blank input.
        /// </summary>
        public static Dictionary<EN_BARCODE_FIELDS, object> ParseBarcode(this string barcode)
        {
            return Parse(barcode);
        }

        public static bool HasBarcodePrefix(this string barcode)
        {
            // Requires at least one character after the prefix, the same length rule Parse uses.
            if (string.IsNullOrWhiteSpace(barcode) || barcode.Length <= RENVEVIAConst.BARCODE_PREFIX_LEN) return false;

            // Uppercased before the lookup, so membership in BARCODE_PREFIX_LIST is tested on the
            // uppercase form.
            var pref = barcode.Substring(0, RENVEVIAConst.BARCODE_PREFIX_LEN)?.ToUpper();
            return RENVEVIAConst.BARCODE_PREFIX_LIST.Contains(pref);
        }
    }
}
