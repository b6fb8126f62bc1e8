/*
 * Asynchronous utility calls for setting and reading the printer, sending device info and looking
 * up parameters, each typed as an Outcome of a response model and DataException.
 */
using DalraRel;
using System.Threading.Tasks;

namespace LorsaLin
{
    public interface IUtlDataService
    {
        Task<Outcome<PrintersModelResponse, DataException>> SetPrinter(string printerCode);
        Task<Outcome<PrintersModelResponse, DataException>> GetPrinter();

        Task<Outcome<BaseActionModelResponse, DataException>> SendDevInfo(DevSysInfo devInfo);

        Task<Outcome<ParameterModelResponse, DataException>> GetParameter(string idParameterUser);

    }
}
