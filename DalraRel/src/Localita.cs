/*
 * Pairs an IDLoc with a Loc string.
 */
namespace DalraRel
{
    public class Localita
    {
        public long IDLoc { get; set; }
        public string Loc { get; set; }
    }
}
