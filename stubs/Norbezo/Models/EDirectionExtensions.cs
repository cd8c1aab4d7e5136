// Stand-in for the maker's UI library (Norbezo): direction helpers. Written from the launcher's calls only.
namespace Norbezo.Models
{
    /// <summary>
    /// Extension methods for <see cref="EDirection"/>.
    /// </summary>
    public static class EDirectionExtensions
    {
        /// <summary>
        /// Maps a horizontal direction to its vertical counterpart (Left to Up, Right to Down).
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <returns>The vertical direction.</returns>
        public static EDirection ToVertical(this EDirection direction)
        {
            switch (direction)
            {
                case EDirection.Left:
                    return EDirection.Up;
                case EDirection.Right:
                    return EDirection.Down;
                default:
                    return direction;
            }
        }
    }
}
