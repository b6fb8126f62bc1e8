/*
 * Holds one Client per remote area, plus the data services built on them, behind a lazily created
 * singleton. The login, document and utility services each get their own Client. This lets
 * DismissDocService dismiss document requests alone, while DismissAll dismisses all four Clients.
 * NewInstance builds fresh Clients and services, and code that kept the previous services keeps
 * using those.
 */
using DalraRel;

namespace LorsaLin
{
    public class RemoteDataManager
    {
        private static RemoteDataManager instance;
        public LoginDataService LoginDataService { get; private set; }
        public DocDataService DocDataService { get; private set; }
        public UtlDataService UtlDataService { get; private set; }
        Client lc { get; set; }
        Client dc { get; set; }
        Client ac { get; set; }
        Client uc { get; set; }

        public void DismissAll()
        {
            lc.DismissRequest();
            dc.DismissRequest();
            ac.DismissRequest();
            uc.DismissRequest();
        }
        public void DismissDocService()
        {
            dc.DismissRequest();
        }

        private RemoteDataManager()
        {
            lc = new Client();
            dc = new Client();
            ac = new Client();
            uc = new Client();

            LoginDataService = new LoginDataService(new LoginRemote(lc));
            DocDataService = new DocDataService(new DocRemote(dc));
            UtlDataService = new UtlDataService(new UtlRemote(uc));
        }

        /// <summary>
        /// Store info and configuration in context of the new instance 
        /// </summary>
        public static void NewInstance()
        {
            // Replaces the singleton every time, even if one already exists.
            instance = new RemoteDataManager();
        }

        public static RemoteDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RemoteDataManager();
                }
                return instance;
            }
        }
    }
}
