/*
 * Plain record with string id, text and description, stored by MockDataStore.
 */
namespace LorsaLin.Models
{
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
