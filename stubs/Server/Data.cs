// Stand-in for the app's backend (not in the repository): the data the server keeps in memory,
// loaded from data.json (dates as day offsets from today), and the wire models built from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DalraRel;
using Newtonsoft.Json;

namespace Server
{
    public class UserData
    {
        public string Id, Username, Password, Description, Category, Printer;
        public Dictionary<string, object> Parameters;
        public string Token => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Id + ":" + Username + ":" + Password)))[..24].ToLowerInvariant();
    }

    public class PrinterData { public int Id; public string Code, Name; public bool PrintAllColli; }
    public class OrderData { public long Id; public int Cliente; public QtaSupporti Qta; public DettOrdine Dett; }
    public class RowData { public long Id, Order; public EN_ROW_STATE State; }

    public class TripData
    {
        /// <summary>MagCarico: the platform that loads the trip, MagScarico: the one that unloads it (0: a client's site).</summary>
        public long Id; public int MagCarico, MagScarico, PostiPallet, DataCarico, DataScarico; public int? OraChiusCarico;
        public string Targa, Autista1, Autista2, NoteAut, Presa;
        public List<RowData> Rows = new List<RowData>();
        public DateTime Changed;
    }

    public class LabelData { public string Id, Sup; public EN_LABEL_TYPE Type; public long Ref; public EN_LABEL_STATE State; }
    public class PiatRowData { public long Order; public int Group; public string NomePod, Note, Note2; public EN_ROW_STATE State; }
    public class DirArrData { public int Cliente, IdProd, Mag, Day; public string NomeProd; public List<PiatRowData> Rows = new List<PiatRowData>(); }

    public class Data
    {
        public Dictionary<int, string> Platforms = new Dictionary<int, string>();
        public List<UserData> Users = new List<UserData>();
        public List<PrinterData> Printers = new List<PrinterData>();
        public List<Cliente> Clienti = new List<Cliente>();
        public List<Comune> Comuni = new List<Comune>();
        public List<OrderData> Orders = new List<OrderData>();
        public List<TripData> Trips = new List<TripData>();
        public List<LabelData> Labels = new List<LabelData>();
        public List<DirArrData> DirectArrivals = new List<DirArrData>();
        [JsonIgnore] public DateTime Today;

        public static int DateInt(DateTime d) => d.Year * 10000 + d.Month * 100 + d.Day;
        public static int TimeInt(DateTime d) => d.Hour * 10000 + d.Minute * 100 + d.Second;

        /// <summary>Reads the file and turns every day offset into a yyyyMMdd date counted from today.</summary>
        public static Data Load(string file)
        {
            var d = JsonConvert.DeserializeObject<Data>(File.ReadAllText(file));
            d.Today = DateTime.Today;
            int Day(int offset) => DateInt(d.Today.AddDays(offset));
            foreach (var o in d.Orders)
            {
                o.Qta ??= new QtaSupporti();
                o.Dett ??= new DettOrdine();
                o.Dett.IDDettOrdine = o.Id;
                if (o.Dett.DataPart.HasValue) o.Dett.DataPart = Day(o.Dett.DataPart.Value);
                if (o.Dett.DataScarico.HasValue) o.Dett.DataScarico = Day(o.Dett.DataScarico.Value);
            }
            foreach (var t in d.Trips)
            {
                t.DataCarico = Day(t.DataCarico);
                t.DataScarico = Day(t.DataScarico);
                t.Changed = DateTime.Now;
            }
            foreach (var a in d.DirectArrivals) a.Day = Day(a.Day);
            return d;
        }

        public OrderData Order(long id) => Orders.FirstOrDefault(o => o.Id == id);
        public TripData TripOfRow(long rowId) => Trips.FirstOrDefault(t => t.Rows.Any(r => r.Id == rowId));
        public RowData Row(long rowId) => TripOfRow(rowId)?.Rows.First(r => r.Id == rowId);
        public LabelData Label(string id) => Labels.FirstOrDefault(l => string.Equals(l.Id, id?.Trim(), StringComparison.OrdinalIgnoreCase));
        public List<LabelData> LabelsOf(EN_LABEL_TYPE type, long rif) => Labels.Where(l => l.Type == type && l.Ref == rif).ToList();
        public PrinterData Printer(string code) => Printers.FirstOrDefault(p => string.Equals(p.Code, code?.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>The trip row that carries an order (a client order also travels on a trip).</summary>
        public (TripData, RowData) RowOfOrder(long orderId)
        {
            foreach (var t in Trips)
                foreach (var r in t.Rows)
                    if (r.Order == orderId) return (t, r);
            return (null, null);
        }

        public (DirArrData, PiatRowData) PiatRow(long orderId)
        {
            foreach (var a in DirectArrivals)
                foreach (var r in a.Rows)
                    if (r.Order == orderId) return (a, r);
            return (null, null);
        }

        static bool Confirmed(EN_ROW_STATE s) => s == EN_ROW_STATE.CONF || s == EN_ROW_STATE.DONE;

        /// <summary>LOCK = nothing done yet, CONF = every workable row confirmed or closed, TODO = in between.</summary>
        public EN_DOC_STATE DocState(TripData t)
        {
            var work = t.Rows.Where(r => r.State != EN_ROW_STATE.NULL).ToList();
            if (work.Count > 0 && work.All(r => Confirmed(r.State))) return EN_DOC_STATE.CONF;
            if (work.Any(r => Confirmed(r.State) || LabelsOf(EN_LABEL_TYPE.BCSUP, r.Id).Any(l => l.State == EN_LABEL_STATE.CON)))
                return EN_DOC_STATE.TODO;
            return EN_DOC_STATE.LOCK;
        }

        T Head<T>(TripData t, T m) where T : TravelHeadModel
        {
            m.IDViaggio = t.Id; m.Targa = t.Targa; m.Autista1 = t.Autista1; m.Autista2 = t.Autista2;
            m.NoteAut = t.NoteAut; m.Presa = t.Presa; m.PostiPallet = t.PostiPallet;
            m.StateInfo = new StateModel { DocState = DocState(t), Date = DateInt(t.Changed), Time = TimeInt(t.Changed) };
            return m;
        }

        public TravelHeadModel TravelHead(TripData t) => Head(t, new TravelHeadModel());

        /// <summary>The trip with <paramref name="first"/> as its first row, or as its only row when <paramref name="only"/>.</summary>
        public TravelModel Travel(TripData t, EN_ARRDEP arrDep, RowData first = null, bool only = false)
        {
            var rows = only && first != null ? new List<RowData> { first } : t.Rows.OrderBy(r => r == first ? 0 : 1).ToList();
            var m = Head(t, new TravelModel());
            m.DataCarico = t.DataCarico; m.DataScarico = t.DataScarico; m.OraChiusCarico = t.OraChiusCarico; m.ArrDep = arrDep;
            m.Rows = rows.Select(r => TravelRow(t, r)).ToList();
            m.Clienti = Clienti.Where(c => m.Rows.Any(r => r.IDCliente == c.IDCliente)).ToList();
            m.Comuni = Comuni.Where(c => m.Rows.Any(r => r.IDLocCarico == c.IDComune || r.IDLocScarico == c.IDComune)).ToList();
            return m;
        }

        TravelRowModel TravelRow(TripData t, RowData r)
        {
            var o = Order(r.Order);
            return new TravelRowModel
            {
                IDViaggio = t.Id, IDDettViaggio = r.Id, IDDettOrdine = o.Id, IDCliente = o.Cliente,
                IDLocCarico = o.Dett.LocCarico ?? 0, IDLocScarico = o.Dett.LocScarico ?? 0, QtaSup = o.Qta,
                DataCarico = t.DataCarico, DataScarico = t.DataScarico,
                DestinazioneOut = Comuni.FirstOrDefault(c => c.IDComune == o.Dett.LocScarico)?.Descrizione,
                DettOrdine = o.Dett, DettOrdineTratta = o.Dett.IsTratta ? Order(o.Dett.IDRDett.Value)?.Dett : null,
                RowState = r.State,
                Labels = LabelsOf(EN_LABEL_TYPE.BCSUP, r.Id).Select(l => new LabelState { IDLabel = l.Id, State = l.State }).ToList()
            };
        }

        /// <summary>The label with the totals of the labels of its row (same type and reference).</summary>
        public LabelModel LabelInfo(LabelData l)
        {
            var all = LabelsOf(l.Type, l.Ref);
            return new LabelModel
            {
                IDLabel = l.Id, IDRif = l.Ref.ToString(), LabelType = l.Type, Counter = all.IndexOf(l) + 1,
                c1 = l.Sup, n1 = all.Where(x => x.Sup == l.Sup).ToList().IndexOf(l) + 1,
                TotLabels = all.Count, TotLabelsCon = all.Count(x => x.State == EN_LABEL_STATE.CON)
            };
        }

        public ClienteProdDataHead DirArrHead(DirArrData a) => Counts(a, a.Rows, new ClienteProdDataHead(), a.NomeProd);

        T Counts<T>(DirArrData a, List<PiatRowData> rows, T m, string nomeProd) where T : ClienteProdDataHead
        {
            m.IDCliente = a.Cliente; m.NomeCliente = Clienti.FirstOrDefault(c => c.IDCliente == a.Cliente)?.Nome;
            m.IDProd = a.IdProd; m.NomeProd = nomeProd;
            m.DataInt1 = rows.Count; m.DataInt2 = rows.Count(r => Confirmed(r.State));
            return m;
        }

        /// <summary>The rows of a direct arrival, one group per group number (or only the given rows).</summary>
        public List<ClienteProdData> DirArrGroups(DirArrData a, List<PiatRowData> rows = null)
        {
            var groups = (rows ?? a.Rows).GroupBy(r => r.Group).OrderBy(g => g.Key).ToList();
            return groups.Select(g =>
            {
                var m = Counts(a, g.ToList(), new ClienteProdData(), groups.Count > 1 ? $"{a.NomeProd} (gruppo {g.Key})" : a.NomeProd);
                m.PiatRows = g.Select(r => PiatRow(a, r)).ToList();
                return m;
            }).ToList();
        }

        CliPiatRowModel PiatRow(DirArrData a, PiatRowData r)
        {
            var o = Order(r.Order);
            return new CliPiatRowModel
            {
                Group = r.Group, IDCliente = a.Cliente, IDProd = a.IdProd, NomePod = r.NomePod,
                CaricoIniz = o.Dett.CaricoIniziale, NomePiat = Platforms.GetValueOrDefault(a.Mag), DestScarico = o.Dett.Dest,
                IDDettOrdine = o.Id, QtaSup = o.Qta, DataPart = o.Dett.DataPart, DataScarico = o.Dett.DataScarico,
                Note = r.Note, Note2 = r.Note2, STATE = r.State,
                Labels = LabelsOf(EN_LABEL_TYPE.BCSUPCL, o.Id).Select(l => new LabelState { IDLabel = l.Id, State = l.State }).ToList()
            };
        }
    }
}
