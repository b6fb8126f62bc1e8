// Stand-in for the app's backend api.php (not in the repository): an HttpListener on loopback that
// takes the client's JSON POSTs, dispatches on ACTION_REQ_CODE and answers with DalraRel's models.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DalraRel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public sealed class BackendServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        public Data Data { get; }
        public int Port { get; }
        public string Host { get; }
        public string BaseUrl => $"http://{Host}:{Port}";
        /// <summary>Every printed label, as "printer|label" (also logged on stdout).</summary>
        public List<string> Printed { get; } = new List<string>();

        BackendServer(int port, string dataFile, string host)
        {
            Host = string.IsNullOrWhiteSpace(host) ? "127.0.0.1" : host;
            Port = port;
            Data = Data.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
            listener.Prefixes.Add($"http://{Host}:{Port}/");
            if (Host == "127.0.0.1") listener.Prefixes.Add($"http://localhost:{Port}/");
            listener.Start();
            Task.Run(Loop);
        }

        /// <summary>Starts on http://127.0.0.1:port/ (port 0 picks a free one) with a fresh copy of the data.</summary>
        public static BackendServer Start(int port, string dataFile = null, string host = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            return new BackendServer(port, dataFile, host);
        }

        public void Stop() { if (listener.IsListening) listener.Stop(); listener.Close(); }
        public void Dispose() => Stop();

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch { return; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            int status = 200;
            string text, type = "application/json; charset=utf-8";
            try
            {
                var path = ctx.Request.RawUrl ?? "";
                if (path.Contains('?')) path = path[..path.IndexOf('?')];
                if (path.TrimStart('/') != "api.php") { status = 404; text = "Risorsa non trovata"; }
                else if (ctx.Request.HttpMethod != "POST") { status = 405; text = "Metodo non ammesso"; }
                else
                {
                    string body;
                    using (var sr = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = sr.ReadToEnd();
                    lock (gate) text = Handle(body, out status);
                }
            }
            catch (Exception ex) { status = 500; text = "Errore interno: " + ex.Message; }
            if (status != 200) type = "text/plain; charset=utf-8";
            try
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch { }
        }

        /// <summary>Answers one request body; an unreadable body gives 400.</summary>
        public string Handle(string body, out int status)
        {
            status = 200;
            JObject req;
            EN_REQ_ACTION action;
            BaseActionModelResponse resp;
            try
            {
                req = JObject.Parse(body);
                try { action = req["ACTION_REQ_CODE"]?.ToObject<EN_REQ_ACTION>() ?? EN_REQ_ACTION.NONE; }
                catch (ArgumentException ex) { throw new JsonSerializationException(ex.Message); }
                resp = Dispatch(action, req);
            }
            catch (JsonException ex)
            {
                status = 400;
                return "Richiesta non leggibile: " + ex.Message;
            }
            return JsonConvert.SerializeObject(resp);
        }

        static T Fail<T>(string message) where T : BaseActionModelResponse, new() => new T { Success = false, Message = message };
        static T Ok<T>(T r) where T : BaseActionModelResponse { r.Success = true; return r; }
        const string BadToken = "Sessione non valida o scaduta: effettuare di nuovo il login";

        BaseActionModelResponse Dispatch(EN_REQ_ACTION action, JObject req)
        {
            if (action == EN_REQ_ACTION.LOGIN) return Login(req.ToObject<LoginModelRequest>());
            var token = req.Value<string>("token");
            var user = Data.Users.FirstOrDefault(u => !string.IsNullOrEmpty(token) && u.Token == token);
            switch (action)
            {
                case EN_REQ_ACTION.ARRIVALS:
                    var ar = req.ToObject<ArrivalsModelRequest>();
                    return user == null ? Fail<ArrivalsModelResponse>(BadToken) : Ok(new ArrivalsModelResponse { Arrivals = Heads(ar.RifDate, ar.MagId, true) });
                case EN_REQ_ACTION.DEPARTURES:
                    var dr = req.ToObject<DeparturesModelRequest>();
                    return user == null ? Fail<DeparturesModelResponse>(BadToken) : Ok(new DeparturesModelResponse { Departures = Heads(dr.RifDate, dr.MagId, false) });
                case EN_REQ_ACTION.TRAVEL:
                    return user == null ? Fail<TravelModelResponse>(BadToken) : Travel(req.ToObject<TravelModelRequest>());
                case EN_REQ_ACTION.CONFIRM_TRAVEL_DETAIL:
                    return user == null ? Fail<ConfirmTravelDetailModelResponse>(BadToken) : ConfirmTravelRow(user, req.ToObject<ConfirmTravelDetailModelRequest>());
                case EN_REQ_ACTION.UNDO_TRAVEL_DETAIL:
                    return user == null ? Fail<UndoTravelDetailModelResponse>(BadToken) : UndoTravelRow(req.ToObject<UndoTravelDetailModelRequest>());
                case EN_REQ_ACTION.DIRARRIVALS:
                    var da = req.ToObject<DirectArrivalsModelRequest>();
                    return user == null ? Fail<DirectArrivalsModelResponse>(BadToken) : Ok(new DirectArrivalsModelResponse
                    {
                        Arrivals = Data.DirectArrivals.Where(a => a.Day == da.RifDate && (!(da.MagId > 0) || a.Mag == da.MagId)).Select(Data.DirArrHead).ToList()
                    });
                case EN_REQ_ACTION.DIRARRIVAL_DETAIL:
                    return user == null ? Fail<PiatArrivalDetailModelResponse>(BadToken) : PiatDetail(req.ToObject<PiatArrivalDetailModelRequest>());
                case EN_REQ_ACTION.CONFIRM_PIAT_DETAIL:
                    return user == null ? Fail<ConfirmPiatDetailModelResponse>(BadToken) : ConfirmPiatRow(user, req.ToObject<ConfirmPiatDetailModelRequest>());
                case EN_REQ_ACTION.UNDO_PIAT_DETAIL:
                    return user == null ? Fail<UndoPiatDetailModelResponse>(BadToken) : SetPiatRow(req.ToObject<UndoPiatDetailModelRequest>().IDDettOrd, false, new UndoPiatDetailModelResponse());
                case EN_REQ_ACTION.SETPRINTER:
                    return user == null ? Fail<PrintersModelResponse>(BadToken) : SetPrinter(user, req.ToObject<SetPrinterModelRequest>().PrinterCode);
                case EN_REQ_ACTION.GETPRINTER:
                    return user == null ? Fail<PrintersModelResponse>(BadToken) : Ok(Printers(user));
                case EN_REQ_ACTION.GETPARAMETER:
                    if (user == null) return Fail<ParameterModelResponse>(BadToken);
                    var pu = Data.Users.FirstOrDefault(u => u.Id == req.ToObject<ParameterModelRequest>().IDParameterUser.ToString());
                    return pu == null ? Fail<ParameterModelResponse>("Utente non trovato") : Ok(new ParameterModelResponse { Parameters = new Dictionary<string, object>(pu.Parameters) });
                case EN_REQ_ACTION.DEVINFO:
                    if (user == null) return Fail<BaseActionModelResponse>(BadToken);
                    var dev = req.ToObject<DevInfoModelRequest>().DevInfo;
                    if (dev == null) return Fail<BaseActionModelResponse>("Informazioni dispositivo mancanti");
                    Console.WriteLine($"[DEVINFO] {user.Username}: {dev.DevMan} {dev.DevModel} app {dev.AppVer} ip {dev.DevIP}");
                    return Ok(new BaseActionModelResponse { Message = "Informazioni dispositivo registrate" });
                case EN_REQ_ACTION.CONFIRM_LABEL:
                    var cl = req.ToObject<ConfirmLabelModelRequest>();
                    return user == null ? Fail<ConfirmLabelModelResponse>(BadToken) : ConfirmLabel(cl.Label, cl.ArrDep);
                case EN_REQ_ACTION.GETLABELINFO:
                    var li = req.ToObject<LabelInfoModelRequest>();
                    return user == null ? Fail<LabelInfoModelResponse>(BadToken) : LabelInfo(li.Label, li.ArrDep);
                case EN_REQ_ACTION.PRINT:
                    return user == null ? Fail<PrintModelResponse>(BadToken) : Print(user, req.ToObject<PrintModelRequest>());
                default:
                    return Fail<BaseActionModelResponse>($"Azione {(int)action} non gestita");
            }
        }

        LoginModelResponse Login(LoginModelRequest r)
        {
            var u = Data.Users.FirstOrDefault(x => string.Equals(x.Username, r.Username?.Trim(), StringComparison.OrdinalIgnoreCase) && x.Password == r.Password);
            if (u == null) return new LoginModelResponse(false, "Utente o password errati");
            var p = Data.Printer(u.Printer);
            var now = DateTime.Now;
            return new LoginModelResponse(true)
            {
                User = new UserModel
                {
                    Token = u.Token, Date = Data.DateInt(now), Time = Data.TimeInt(now), IdUser = u.Id, Username = u.Username,
                    Description = u.Description, Category = u.Category, DefaultPrinterId = p?.Id, DefaultPrinterCode = p?.Code
                },
                Parameters = new Dictionary<string, object>(u.Parameters)
            };
        }

        /// <summary>Arrivals: the trips the platform unloads on that date; departures: those it loads.</summary>
        List<TravelHeadModel> Heads(int date, int? magId, bool arrivals) =>
            Data.Trips.Where(t => (arrivals ? t.DataScarico : t.DataCarico) == date && (!(magId > 0) || (arrivals ? t.MagScarico : t.MagCarico) == magId))
                .Select(Data.TravelHead).ToList();

        TravelModelResponse Travel(TravelModelRequest r)
        {
            TripData t = null;
            RowData row = null;
            if (r.IDViaggio.HasValue)
            {
                t = Data.Trips.FirstOrDefault(x => x.Id == r.IDViaggio);
                if (t == null) return Fail<TravelModelResponse>($"Viaggio {r.IDViaggio} non trovato");
            }
            else if (r.IDDettViaggio.HasValue)
            {
                t = Data.TripOfRow(r.IDDettViaggio.Value);
                if (t == null) return Fail<TravelModelResponse>($"Riga viaggio {r.IDDettViaggio} non trovata");
                row = Data.Row(r.IDDettViaggio.Value);
            }
            else if (!string.IsNullOrWhiteSpace(r.Label))
            {
                (t, row) = TripOfLabel(Data.Label(r.Label));
                if (t == null) return Fail<TravelModelResponse>($"Etichetta {r.Label.Trim()} non trovata su alcun viaggio");
            }
            else return Fail<TravelModelResponse>("Indicare viaggio, riga o etichetta");
            // rows keep their order (the app works the first TODO row); filterTravelDetail keeps only the asked row
            return Ok(new TravelModelResponse { Viaggio = Data.Travel(t, r.ArrDep, r.FilterTravelDetail ? row : null, r.FilterTravelDetail) });
        }

        /// <summary>A trip label belongs to a trip row; a client-order label to the trip row carrying its order.</summary>
        (TripData, RowData) TripOfLabel(LabelData l)
        {
            if (l == null) return (null, null);
            if (l.Type == EN_LABEL_TYPE.BCSUPCL) return Data.RowOfOrder(l.Ref);
            var t = Data.TripOfRow(l.Ref);
            return (t, t?.Rows.First(r => r.Id == l.Ref));
        }

        void MarkLabels(EN_LABEL_TYPE type, long rif, bool confirmed)
        {
            foreach (var l in Data.LabelsOf(type, rif)) l.State = confirmed ? EN_LABEL_STATE.CON : EN_LABEL_STATE.NULL;
        }

        BaseActionModelResponse ConfirmTravelRow(UserData u, ConfirmTravelDetailModelRequest r)
        {
            var row = r.IDDettViaggio.HasValue ? Data.Row(r.IDDettViaggio.Value) : Data.RowOfOrder(r.IDDettOrdine).Item2;
            if (row == null) return Fail<ConfirmTravelDetailModelResponse>($"Riga viaggio {r.IDDettViaggio?.ToString() ?? "per ordine " + r.IDDettOrdine} non trovata");
            if (r.IDDettOrdine > 0 && row.Order != r.IDDettOrdine) return Fail<ConfirmTravelDetailModelResponse>($"La riga {row.Id} non appartiene all'ordine {r.IDDettOrdine}");
            if (row.State != EN_ROW_STATE.TODO) return Fail<ConfirmTravelDetailModelResponse>($"Riga {row.Id} non da confermare (stato {row.State})");
            row.State = EN_ROW_STATE.CONF;
            MarkLabels(EN_LABEL_TYPE.BCSUP, row.Id, true);
            Data.TripOfRow(row.Id).Changed = DateTime.Now;
            int printed = PrintConfirmed(u, r.PrintLabels, Data.Order(row.Order), "V" + row.Id, r.LblToPrint);
            return Ok(new ConfirmTravelDetailModelResponse { Message = $"Riga {row.Id} confermata", PrintedLabels = printed });
        }

        BaseActionModelResponse UndoTravelRow(UndoTravelDetailModelRequest r)
        {
            var row = Data.Row(r.IDDettViaggio);
            if (row == null) return Fail<UndoTravelDetailModelResponse>($"Riga viaggio {r.IDDettViaggio} non trovata");
            if (row.State != EN_ROW_STATE.CONF) return Fail<UndoTravelDetailModelResponse>($"Riga {row.Id} non confermata: impossibile annullare (stato {row.State})");
            row.State = EN_ROW_STATE.TODO;
            MarkLabels(EN_LABEL_TYPE.BCSUP, row.Id, false);
            Data.TripOfRow(row.Id).Changed = DateTime.Now;
            return Ok(new UndoTravelDetailModelResponse { Message = $"Conferma riga {row.Id} annullata" });
        }

        PiatArrivalDetailModelResponse PiatDetail(PiatArrivalDetailModelRequest r)
        {
            var a = Data.DirectArrivals.FirstOrDefault(x => x.Day == r.RifDate && (r.IDPiat == 0 || x.Mag == r.IDPiat) && x.Cliente == r.IDCliente && x.IdProd == r.IDProd);
            if (a == null) return new PiatArrivalDetailModelResponse(false, $"Arrivo diretto cliente {r.IDCliente} prodotto {r.IDProd} del {r.RifDate} non trovato");
            return Ok(new PiatArrivalDetailModelResponse { PiatRows = Data.DirArrGroups(a) });
        }

        BaseActionModelResponse ConfirmPiatRow(UserData u, ConfirmPiatDetailModelRequest r)
        {
            var resp = (ConfirmPiatDetailModelResponse)SetPiatRow(r.IDDettOrd, true, new ConfirmPiatDetailModelResponse());
            if (resp.Success) resp.PrintedLabels = PrintConfirmed(u, r.PrintLabels, Data.Order(r.IDDettOrd), "O" + r.IDDettOrd, null);
            return resp;
        }

        /// <summary>A confirmed row's labels, printed on the user's printer unless the app says otherwise
        /// or the user has none; gives how many were printed.</summary>
        int PrintConfirmed(UserData u, bool printLabels, OrderData o, string rif, List<string> given)
        {
            var p = Data.Printer(u.Printer);
            return printLabels && p != null ? PrintLabels(u, p, o, rif, given) : 0;
        }

        BaseActionModelResponse SetPiatRow<T>(long orderId, bool confirm, T resp) where T : BaseActionModelResponse
        {
            var (_, row) = Data.PiatRow(orderId);
            if (row == null) { resp.Message = $"Ordine {orderId} non trovato tra gli arrivi diretti"; return resp; }
            if (row.State != (confirm ? EN_ROW_STATE.TODO : EN_ROW_STATE.CONF))
            {
                resp.Message = confirm ? $"Ordine {orderId} non da confermare (stato {row.State})" : $"Ordine {orderId} non confermato: impossibile annullare (stato {row.State})";
                return resp;
            }
            row.State = confirm ? EN_ROW_STATE.CONF : EN_ROW_STATE.TODO;
            MarkLabels(EN_LABEL_TYPE.BCSUPCL, orderId, confirm);
            resp.Message = confirm ? $"Ordine {orderId} confermato" : $"Conferma ordine {orderId} annullata";
            return Ok(resp);
        }

        ConfirmLabelModelResponse ConfirmLabel(string label, EN_ARRDEP arrDep)
        {
            var l = Data.Label(label);
            if (l == null) return new ConfirmLabelModelResponse(false, $"Etichetta {label?.Trim()} non trovata");
            var (t, row) = TripOfLabel(l);
            if (t == null) return new ConfirmLabelModelResponse(false, l.Type == EN_LABEL_TYPE.BCSUPCL ? $"Etichetta {l.Id}: nessun viaggio trasporta l'ordine {l.Ref}" : $"Etichetta {l.Id}: riga {l.Ref} non trovata");
            var (a, piat) = l.Type == EN_LABEL_TYPE.BCSUPCL ? Data.PiatRow(l.Ref) : (null, null);
            if (l.Type == EN_LABEL_TYPE.BCSUPCL && piat == null) return new ConfirmLabelModelResponse(false, $"Etichetta {l.Id}: ordine {l.Ref} non trovato tra gli arrivi diretti");
            var state = piat?.State ?? row.State;
            if (l.State == EN_LABEL_STATE.CON) return new ConfirmLabelModelResponse(false, $"Etichetta {l.Id} già confermata");
            if (state != EN_ROW_STATE.TODO) return new ConfirmLabelModelResponse(false, $"Etichetta {l.Id}: riga non da confermare (stato {state})");
            l.State = EN_LABEL_STATE.CON;
            if (Data.LabelsOf(l.Type, l.Ref).All(x => x.State == EN_LABEL_STATE.CON))
            {
                if (piat != null) piat.State = EN_ROW_STATE.CONF;
                else row.State = EN_ROW_STATE.CONF;
            }
            t.Changed = DateTime.Now;
            return Ok(new ConfirmLabelModelResponse
            {
                Label = Data.LabelInfo(l), Viaggio = Data.Travel(t, arrDep, row),
                ClientOrder = piat == null ? null : Data.DirArrGroups(a, new List<PiatRowData> { piat })[0]
            });
        }

        LabelInfoModelResponse LabelInfo(string label, EN_ARRDEP arrDep)
        {
            var l = Data.Label(label);
            if (l == null) return new LabelInfoModelResponse(false, $"Etichetta {label?.Trim()} non trovata");
            if (l.Type == EN_LABEL_TYPE.BCSUPCL)
            {
                var (a, piat) = Data.PiatRow(l.Ref);
                if (piat == null) return new LabelInfoModelResponse(false, $"Etichetta {l.Id}: ordine {l.Ref} non trovato");
                return Ok(new LabelInfoModelResponse { Label = Data.LabelInfo(l), ClientOrder = Data.DirArrGroups(a, new List<PiatRowData> { piat })[0] });
            }
            var (t, row) = TripOfLabel(l);
            if (t == null) return new LabelInfoModelResponse(false, $"Etichetta {l.Id}: riga {l.Ref} non trovata");
            return Ok(new LabelInfoModelResponse { Label = Data.LabelInfo(l), Viaggio = Data.Travel(t, arrDep, row) });
        }

        PrintersModelResponse Printers(UserData u)
        {
            var p = Data.Printer(u.Printer);
            return new PrintersModelResponse
            {
                IDPrintersList = Data.Printers.Select(x => x.Code).ToList(),
                SelectedPrinterId = p?.Id, SelectedPrinterCode = p?.Code, PrintAllColli = p?.PrintAllColli
            };
        }

        PrintersModelResponse SetPrinter(UserData u, string code)
        {
            var p = Data.Printer(code);
            var resp = Printers(u);   // on failure the user's printer stays as it was
            if (p == null) { resp.Message = $"Stampante {code?.Trim()} non trovata"; return resp; }
            u.Printer = p.Code;
            resp = Printers(u);
            resp.Message = $"Stampante {p.Code} ({p.Name}) associata";
            return Ok(resp);
        }

        PrintModelResponse Print(UserData u, PrintModelRequest r)
        {
            var p = Data.Printer(u.Printer);
            if (p == null) return Fail<PrintModelResponse>("Nessuna stampante associata: scansionare l'etichetta di una stampante");
            OrderData o;
            string rif;
            if (r.IDDettViaggio > 0)
            {
                var row = Data.Row(r.IDDettViaggio.Value);
                if (row == null) return Fail<PrintModelResponse>($"Riga viaggio {r.IDDettViaggio} non trovata");
                if (r.IDDettOrdine > 0 && row.Order != r.IDDettOrdine) return Fail<PrintModelResponse>($"La riga {row.Id} non appartiene all'ordine {r.IDDettOrdine}");
                o = Data.Order(row.Order);
                rif = "V" + row.Id;
            }
            else
            {
                o = Data.Order(r.IDDettOrdine);
                if (o == null) return Fail<PrintModelResponse>($"Ordine {r.IDDettOrdine} non trovato");
                rif = "O" + o.Id;
            }
            int printed = PrintLabels(u, p, o, rif, r.LabelsToPrint);
            return Ok(new PrintModelResponse { PrintedLabels = printed, Message = $"Stampate {printed} etichette su {p.Code}" });
        }

        /// <summary>Prints the given labels, else one per support of the order, all colli as one label
        /// unless the printer prints every collo; gives how many were printed.</summary>
        int PrintLabels(UserData u, PrinterData p, OrderData o, string rif, List<string> given)
        {
            var labels = new List<string>();
            if (given != null && given.Count > 0) labels.AddRange(given);
            else
                foreach (var kv in o.Qta.ValuesInt)
                {
                    if (kv.Key == EN_SUP_TYPE.COLLO && !p.PrintAllColli) labels.Add($"{rif}-{kv.Key} 1-{kv.Value}/{kv.Value}");
                    else for (int i = 1; i <= kv.Value; i++) labels.Add($"{rif}-{kv.Key} {i}/{kv.Value}");
                }
            foreach (var l in labels) Printed.Add(p.Code + "|" + l);
            Console.WriteLine($"[PRINT] {p.Code} per {u.Username}: {labels.Count} etichette [{string.Join(", ", labels)}]");
            return labels.Count;
        }
    }
}
