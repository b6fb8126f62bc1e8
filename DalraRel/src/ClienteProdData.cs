/*
 * ClienteProdDataHead holds a client and product pair with two long values, and ClienteProdData
 * extends it with CliPiatRowModel rows.
 */
using System;
using System.Collections.Generic;

namespace DalraRel
{
    public class ClienteProdDataHead
    {
        public int IDCliente { get; set; }
        public string NomeCliente { get; set; }

        public int IDProd { get; set; }
        public string NomeProd { get; set; }

        public long DataInt1 { get; set; }
        public long DataInt2 { get; set; }

        /// <summary>
        /// Absolute gap, so the order does not matter: 5 and 12 give 7, as do 12 and 5.
        /// </summary>
        public long DataDiff => Math.Abs(DataInt1 - DataInt2);
        /// <summary>
        /// For example, "A" with a blank NomeProd gives "A", and "A" with "B" gives "A - B".
        /// </summary>
        public string Description => NomeCliente + (!string.IsNullOrWhiteSpace(NomeProd) ? " - " + NomeProd : "");
    }

    public class ClienteProdData: ClienteProdDataHead
    {
        public List<CliPiatRowModel> PiatRows;
    }
}
