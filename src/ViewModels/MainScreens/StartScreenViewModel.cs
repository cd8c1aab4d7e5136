/*
 * Start-screen region: the view plays VideoPath in a loop, and tapping enter runs EnterCommand,
 * which raises EnterButtonTouched with this view model as sender.
 */
using System;
using System.Windows.Input;
using Launcher.Models;
using Norbezo.ViewModels;
using Prism.Commands;

namespace Launcher.ViewModels.MainScreens
{
    /// <summary>
    /// Start screen: a looping video and an enter button that leads to the launcher.
    /// </summary>
    public class StartScreenViewModel : BaseViewModel, IRegion
    {
        public event EventHandler EnterButtonTouched;
        protected virtual void OnEnterButtonTouched()
        {
            EnterButtonTouched?.Invoke(this, new EventArgs());
        }

        private string _videoPath;

        public string VideoPath
        {
            get { return _videoPath; }
            set
            {
                _videoPath = value;
                // StartScreenView reads the path only when it loads, so a later change is not
                // played until the view loads again.
                OnPropertyChanged(nameof(VideoPath));
            }
        }

        public string Name { get; set; }

        public ICommand EnterCommand { get; set; }

        public StartScreenViewModel()
        {
            Name = "StartScreen";
            EnterCommand = new DelegateCommand(OnEnterButtonTouched);
        }

        /// <summary>
        /// Nothing to release when the region closes.
        /// </summary>
        public void Close()
        {
        }
    }
}
