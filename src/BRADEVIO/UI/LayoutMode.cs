namespace BRADEVIO.UI
{
    /// <summary>
    /// How a widget panel lays out its widgets.
    /// </summary>
    public enum LayoutMode
    {
        None,
        Horizontal,
        Vertical,
        Grid
    }
}
