namespace LorsaLin
{
    /// <summary>
    /// One entry of a page's toolbar menu: its icon and its text.
    /// </summary>
    public class ToolbarItemModel
    {
        public string ImagePath { get; set; }
        public string MenuText { get; set; }
    }
}
