/*
 * Generic asynchronous store keyed by string id, where add, update and delete report a bool and
 * listing accepts a forceRefresh flag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorsaLin.Services
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
