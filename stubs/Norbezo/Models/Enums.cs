// Stand-in for the maker's UI library (Norbezo): shared enums. Written from the launcher's calls only.
namespace Norbezo.Models
{
    /// <summary>
    /// Languages of the user interface.
    /// </summary>
    public enum ELanguage
    {
        FR,
        ES,
        EN,
        DE
    }

    /// <summary>
    /// Selection state of an item.
    /// </summary>
    public enum ESelectionState
    {
        None,
        Selected,
        Unselected
    }

    /// <summary>
    /// Layout of item lists.
    /// </summary>
    public enum EVisualState
    {
        Line,
        Grid
    }

    /// <summary>
    /// A direction of movement.
    /// </summary>
    public enum EDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// Visibility without WPF types.
    /// </summary>
    public enum EVisibility
    {
        Visible,
        Collapsed
    }
}
