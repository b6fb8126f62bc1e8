/*
 * Pairs an IDCliente with a Nome string.
 */
namespace DalraRel
{
    public class Cliente
    {
        public long IDCliente { get; set; }
        public string Nome { get; set; }
    }
}
