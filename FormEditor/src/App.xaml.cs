namespace FormEditor
{
    /// <summary>
    /// The browser application; it opens MainPage.
    /// </summary>
    public partial class App
    {
    }
}
