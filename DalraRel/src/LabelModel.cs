/*
 * Builds a LabelModel from a DataRow through conversion extensions. LabelState records one label's
 * state by id, as carried in row models.
 */
using System.Data;

namespace DalraRel
{
    public class LabelModel
    {
        public string IDLabel { get; set; }
        public string IDRif { get; set; }
        public EN_LABEL_TYPE LabelType { get; set; }
        public int Counter { get; set; }
        public string c1 { get; set; }
        public string c2 { get; set; }
        public string c3 { get; set; }
        public int? n1 { get; set; }
        public int? n2 { get; set; }
        public int? n3 { get; set; }
        /// <summary>
        /// A null c1 yields NULL directly; otherwise c1 is converted with NULL passed as the
        /// fallback value.
        /// </summary>
        public EN_SUP_TYPE SupType => this.c1 == null ? EN_SUP_TYPE.NULL : this.c1.ToEnum<EN_SUP_TYPE>(EN_SUP_TYPE.NULL);
        public int TotLabels { get; set; }
        public int TotLabelsCon { get; set; }
        /// <summary>
        /// Returns null for a null row. Otherwise it reads the columns IDLabel, IDRif, type,
        /// counter, c1 to c3 and n1 to n3 by name, so a row missing any of them throws
        /// ArgumentException from the DataRow indexer. Both totals start at 0 and are not computed
        /// here.
        /// </summary>
        public static LabelModel GetLabel(DataRow row)
        {
            if (row == null) return null;
            return new LabelModel()
            {
                IDLabel = row["IDLabel"].ToStringTrim(),
                IDRif = row["IDRif"].ToStringTrim(),
                LabelType = row["type"].ToStringTrim().ToEnum(EN_LABEL_TYPE.NULL),
                Counter = row["counter"].ToInt(true),
                TotLabels = 0,
                TotLabelsCon = 0,
                c1 = row["c1"].ToStringTrim(),
                c2 = row["c2"].ToStringTrim(),
                c3 = row["c3"].ToStringTrim(),
                n1 = row["n1"].ToIntN(true),
                n2 = row["n2"].ToIntN(true),
                n3 = row["n3"].ToIntN(true)
            };
        }
    }
    public class LabelState
    {
        public string IDLabel { get; set; }
        public EN_LABEL_STATE State { get; set; }
    }
}
