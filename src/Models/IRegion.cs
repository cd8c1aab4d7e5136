namespace Launcher.Models
{
    /// <summary>
    /// A screen that a container can show: it has a name for its tab and is closed when its
    /// container closes.
    /// </summary>
    public interface IRegion
    {
        string Name { get; }

        void Close();
    }
}
