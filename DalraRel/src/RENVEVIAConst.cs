/*
 * Barcode prefix constants. Each listed prefix is three characters long, matching
 * BARCODE_PREFIX_LEN, and BARCODE_PREFIX_LIST gathers the three in one list.
 */
using System.Collections.Generic;

namespace DalraRel
{
    public static class RENVEVIAConst
    {
        public const int BARCODE_PREFIX_LEN = 3;

        public const string BARCODE_DOCIN_PREFIX = "@IN";
        public const string BARCODE_DOCOUT_PREFIX = "@OU";
        public const string BARCODE_PRINTER_PREFIX = "@PR";

        public const char RAF_BARCODE_SEP = '@';

        public static List<string> BARCODE_PREFIX_LIST = new List<string> { BARCODE_DOCIN_PREFIX, BARCODE_DOCOUT_PREFIX, BARCODE_PRINTER_PREFIX };
    }
}
