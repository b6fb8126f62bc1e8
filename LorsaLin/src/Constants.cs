/*
 * Enumerations for barcode field kinds and for operation outcomes, the data variant separating
 * online success from backup success.
 */
namespace LorsaLin
{
    public enum en_barcode_fields
    {
        NULL,
        BUFFER,
        SSCC,     
        SSCC14,
        DATASCAD6,
        COLLI,
        LOTTO,
        CODPRD,
        DATA1,
        PESO2DEC,
        PESO3DEC
    }

    public enum OutcomeEvents
    {
        success, error
    }

    public enum OutcomeDataEvents
    {
        onlineSuccess, backupSuccess, error
    }
}
