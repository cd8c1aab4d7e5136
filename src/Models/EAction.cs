namespace Launcher.Models
{
    /// <summary>
    /// Menu actions that run once the password is accepted.
    /// </summary>
    public enum EAction
    {
        OpenSetting,
        CloseApp,
        Reboot,
        Shutdown
    }
}
