/*
 * Holds no data or behaviour; it has only an empty constructor.
 */
using Newtonsoft.Json;

namespace LorsaLin
{
    public class PiatDtlViewModel
    {
        public PiatDtlViewModel()
        {
        }
    }
}
