// Stand-in for the maker's UI library (Norbezo): command keys of the virtual keyboard. Written from the launcher's calls only.
namespace Norbezo.VirtualKeyboard.Event
{
    /// <summary>
    /// Non-character keys of the virtual keyboard.
    /// </summary>
    public enum ESpecialKey
    {
        Shift,
        Capslock,
        Space,
        Enter,
        Hide,
        BackSpace,
        DirL,
        DirR
    }
}
