/*
 * Holds the app's color palette as hex strings in public static fields, which stay writable at
 * runtime, and maps a document type to a color through GetColor.
 */
using DalraRel;
using Xamarin.Forms;

namespace LorsaLin
{
    public static class ColorUtility
    {
        public static string PrimaryColorHex = "#779A9E";
        public static string PrimarySubColorHex = "#90BCC1";
        public static string PrimaryColorBlackHex = "#5A6F71";
        public static string SecondaryColorHex = "#88c7c7c7";
        public static string PrimaryTextColorHex = "#000000";
        public static string SecondaryTextColorHex = "#000000";
        public static string BackgroundColorHexString = "#9EC0C4";
        public static string DocHeadBackgroundColorHexString = "#FFFDEF";
        public static string DetailItemColorHexString = "#480060";
        public static string DetailValueColorHexString = "#000C60";
        public static string AziHeadBackgroundColorHexString = "#00E2EEF4";

        public static string BottomBarBackgroundColorHexString = "#779A9E";

        public static string PopUpAskBorderColorHexString = "#FFA715";
        public static string PopUpAskBackgroundColorHexString = "#FFFFFF";
        public static string ENTRY_BackgroundColorHexString = "#E3F3E7";

        public static string ConfirmHex = "#7CD78B";
        public static string UndoHex = "#E75959";
        
        /// <summary>
        /// Ignores docType and returns PrimaryColorHex for every value, so all document types share
        /// one color; being a field read, it reflects any runtime change to PrimaryColorHex.
        /// </summary>
        public static string GetColor(EN_DOC_TYPE docType)
        {
            return PrimaryColorHex;
        }
    }
}
