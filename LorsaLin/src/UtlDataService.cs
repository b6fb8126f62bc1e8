/*
 * Passes printer, device-info and parameter calls straight to the IUtlDataService it was built
 * with, returning its Outcome tasks unchanged and adding no logic of its own.
 */
using DalraRel;
using System.Threading.Tasks;

namespace LorsaLin
{
    public class UtlDataService
    {
        private IUtlDataService _utlService;

        /// <summary>
        /// Leaves the service null, so any call on an instance made this way throws
        /// NullReferenceException.
        /// </summary>
        public UtlDataService() { }

        public UtlDataService(IUtlDataService UtlService)
        {
            _utlService = UtlService;
        }

        #region Printer
        public Task<Outcome<PrintersModelResponse, DataException>> SetPrinter(string printerCode) => _utlService.SetPrinter(printerCode);
        public Task<Outcome<PrintersModelResponse, DataException>> GetPrinter() => _utlService.GetPrinter();
        #endregion

        #region DevInfo
        public Task<Outcome<BaseActionModelResponse, DataException>> SendDevInfo(DevSysInfo devInfo) => _utlService.SendDevInfo(devInfo);
        #endregion

        #region Parameters
        public Task<Outcome<ParameterModelResponse, DataException>> GetParameter(string idParameterUser) => _utlService.GetParameter(idParameterUser);
        #endregion
    }
}
