/*
 * Holds a label with its reference id, support index, success flag and error text.
 */
namespace DalraRel
{
    public class BLSupLabel
    {
        public string Label;
        public long IDRif;
        public int SupIdx;
        public bool Success;
        public string ErrorMessage;
    }
}
