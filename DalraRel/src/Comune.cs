/*
 * Pairs an IDComune with a Descrizione string.
 */
namespace DalraRel
{
    public class Comune
    {
        public long IDComune { get; set; }
        public string Descrizione { get; set; }
    }
}
