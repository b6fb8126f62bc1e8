/*
 * Holds nullable quantities per support kind and turns them into whole counts, rounding each
 * fractional value up with Math.Ceiling before summing or mapping it. TotSupporti adds six of the
 * kinds, ValuesInt maps the positive ones to EN_SUP_TYPE keys, and OutSupporti builds a short text
 * summary. Peso is stored but used by none of the three.
 */
using System;
using System.Collections.Generic;

namespace DalraRel
{
    public class QtaSupporti
    {
        public double? Pedane { get; set; }
        public double? Euro { get; set; }
        public double? Cestoni { get; set; }
        public double? StBins { get; set; }
        public double? Roll { get; set; }
        public double? Colli { get; set; }
        public double? Peso { get; set; }
        public int TotSupporti
        {
            get
            {
                int tot = 0;
                // Any value that HasValue counts, zero and negatives included. For example, Pedane
                // 1.2 and Colli 3.0 give 2 + 3 = 5.
                if (Pedane.HasValue) tot += (int)Math.Ceiling(Pedane.Value);
                if (Euro.HasValue) tot += (int)Math.Ceiling(Euro.Value);
                if (Cestoni.HasValue) tot += (int)Math.Ceiling(Cestoni.Value);
                if (StBins.HasValue) tot += (int)Math.Ceiling(StBins.Value);
                if (Roll.HasValue) tot += (int)Math.Ceiling(Roll.Value);
                if (Colli.HasValue) tot += (int)Math.Ceiling(Colli.Value);
                return tot;
            }
        }

        public Dictionary<EN_SUP_TYPE, int> ValuesInt
        {
            get
            {
                Dictionary<EN_SUP_TYPE, int> outDict = new Dictionary<EN_SUP_TYPE, int>();
                // A null quantity compares false against 0, so null and non-positive kinds get no
                // entry. Each kind is added at most once, so Add never meets a duplicate key.
                if (Pedane > 0) outDict.Add(EN_SUP_TYPE.PEDANA, (int)Math.Ceiling(Pedane.Value));
                if (Euro > 0) outDict.Add(EN_SUP_TYPE.EURO, (int)Math.Ceiling(Euro.Value));
                if (Colli > 0) outDict.Add(EN_SUP_TYPE.COLLO, (int)Math.Ceiling(Colli.Value));
                if (StBins > 0) outDict.Add(EN_SUP_TYPE.STBIN, (int)Math.Ceiling(StBins.Value));
                if (Roll > 0) outDict.Add(EN_SUP_TYPE.ROLL, (int)Math.Ceiling(Roll.Value));
                if (Cestoni > 0) outDict.Add(EN_SUP_TYPE.CESTONE, (int)Math.Ceiling(Cestoni.Value));
                return outDict;
            }
        }
        public string OutSupporti
        {
            get
            {
                string outStr = "";
                // Values print unrounded with current-culture ToString, and each later part starts
                // with a space. Pedane 1.5 with Colli 2 gives "ped:1.5 cl:2"; without Pedane the
                // string begins with a space.
                if (Pedane > 0) outStr += "ped:" + Pedane.ToString();
                if (Euro > 0) outStr += " eu:" + Euro.ToString();
                if (Colli > 0) outStr += " cl:" + Colli.ToString();
                if (StBins > 0) outStr += " bin:" + StBins.ToString();
                if (Roll > 0) outStr += " rol:" + Roll.ToString();
                if (Cestoni > 0) outStr += " ces:" + Cestoni.ToString();
                return outStr;
            }
        }
    }
}
