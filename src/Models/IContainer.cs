using System.Collections.ObjectModel;

namespace Launcher.Models
{
    /// <summary>
    /// Holds several regions and shows one of them at a time.
    /// </summary>
    public interface IContainer
    {
        IRegion CurrentRegion { get; set; }

        ObservableCollection<IRegion> Regions { get; set; }
    }
}
