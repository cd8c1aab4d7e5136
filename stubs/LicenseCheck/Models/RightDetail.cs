// Stand-in for the licence library's rights model: written from the launcher's calls only.
// This stand-in always refuses; see LicenseManager.
namespace Bellabex.LicenseCheck.Models
{
    /// <summary>
    /// The limits a set of rights grants.
    /// </summary>
    public class RightDetail
    {
        /// <summary>
        /// How many programs a category may hold.
        /// </summary>
        public int ProgramLimit { get; set; }

        /// <summary>
        /// How many categories there may be.
        /// </summary>
        public int CategoryLimit { get; set; }
    }
}
