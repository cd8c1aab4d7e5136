// Stand-in for Prism's commands: written from the launcher's calls only.
using System;

namespace Prism.Commands
{
    /// <summary>
    /// A command that runs a parameterless action and can always execute; the parameter is
    /// ignored.
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        /// <summary>
        /// Creates a command that runs <paramref name="execute"/> when executed.
        /// </summary>
        public DelegateCommand(Action execute)
            : base(parameter => execute())
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
        }
    }
}
