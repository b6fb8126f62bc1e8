/*
 * Enumerations of the app's pages and of scanner device makers; NULL = 0 in each is the value an
 * unset field holds by default.
 */
using DalraRel;


namespace LorsaLin
{
    public enum EN_PAGE
    {
        NULL = 0,
        ARRDEP = 1,
        DIRARR = 2,
        HOME = 3,
        LOGIN = 4,
        PIATDTL = 5,
        SETTINGS = 6,
        TRAVEL = 7
    }

    public enum EN_MANUFACTORER
    {
        NULL = 0,
        ZEBRA = 1,
        HONEYWELL = 2,
        ARCHOS = 3,
        ALPS = 4,
        OPTICON = 5,
        NEWLAND = 6
    }
}
