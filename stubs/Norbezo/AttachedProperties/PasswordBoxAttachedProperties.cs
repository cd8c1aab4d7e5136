// Stand-in for the maker's UI library (Norbezo): bindable SecureString password for PasswordBox. Written from the launcher's calls only.
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace Norbezo.AttachedProperties
{
    /// <summary>
    /// Attached properties for <see cref="PasswordBox"/>.
    /// </summary>
    public static class PasswordBoxAttachedProperties
    {
        /// <summary>
        /// The password as a SecureString; binds two-way by default.
        /// </summary>
        public static readonly DependencyProperty EncryptedPasswordProperty = DependencyProperty.RegisterAttached(
            "EncryptedPassword",
            typeof(SecureString),
            typeof(PasswordBoxAttachedProperties),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Sets the encrypted password of a PasswordBox.
        /// </summary>
        /// <param name="element">The PasswordBox.</param>
        /// <param name="value">The password.</param>
        public static void SetEncryptedPassword(PasswordBox element, SecureString value)
        {
            element.SetValue(EncryptedPasswordProperty, value);
        }

        /// <summary>
        /// Gets the encrypted password of a PasswordBox.
        /// </summary>
        /// <param name="element">The PasswordBox.</param>
        /// <returns>The password.</returns>
        public static SecureString GetEncryptedPassword(PasswordBox element)
        {
            return (SecureString)element.GetValue(EncryptedPasswordProperty);
        }
    }
}
