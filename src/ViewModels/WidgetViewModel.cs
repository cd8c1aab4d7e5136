/*
 * Starts one external program described by an ApplicationModel, keeps its Process, and closes it
 * on request or when it exits. StartApp resolves the path, checks that the file exists and starts
 * the process, raising ApplicationLaunched; any path that starts nothing goes through CloseApp.
 * For Omnitapps entries, the export folder named after the configuration gets a leading "z" while
 * the program runs, and CloseApp renames it back. Every CloseApp call ends by publishing a Closed
 * ApplicationEvent, which the shell uses to clear its launched state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Norbezo.ViewModels;
using Launcher.Events;
using Launcher.Models;
using Prism.Commands;

namespace Launcher.ViewModels
{
    public class WidgetViewModel : BaseViewModel
    {
        public event EventHandler ApplicationLaunched;
        protected virtual void OnApplicationLaunched()
        {
            ApplicationLaunched?.Invoke(this, new EventArgs());
        }
        public event EventHandler ApplicationClosed;
        protected virtual void OnApplicationClosed()
        {
            ApplicationClosed?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// A field, so that CloseApp can swap it atomically with Interlocked.Exchange; null while
        /// nothing runs.
        /// </summary>
        public Process CurrentProcess;
        private bool _isOmnitapps;
        private bool _closeButtonVisible;
        private string _omniAppsConfig;

        public bool CloseButtonVisible
        {
            get { return _closeButtonVisible; }
            set
            {
                _closeButtonVisible = value;
                OnPropertyChanged(nameof(CloseButtonVisible));
            }
        }


        public ICommand CloseCommand { get; set; }

        public WidgetViewModel()
        {
            CloseCommand = new DelegateCommand(OnClose);
        }

        private void OnClose()
        {
            CloseApp();
        }


        public void StartApp(ApplicationModel appModel)
        {
            var appPath = appModel.AppPath;
            // Only the first %NAME% pair is expanded. For "%VAR%\app\a.exe" the split gives "",
            // "VAR" and "\app\a.exe", and the result is the variable's full path followed by
            // "\app\a.exe". Text before the first % is dropped.
            if (appPath.Contains("%"))
            {
                var splitter = appPath.Split('%', '%');
                var variableName = splitter[1];
                var variable = Environment.GetEnvironmentVariable(variableName);
                // A variable that is not set names no folder: nothing is started.
                if (variable == null) { CloseApp(); return; }
                var directory = new DirectoryInfo(variable);
                var root = directory.FullName;
                appPath = root + splitter[2];
            }

            // When nothing is started, CloseApp tells the shell so it clears AppLaunched.
            if (!File.Exists(appPath)) { CloseApp(); return; }
           
            var workingDir = Path.GetDirectoryName(appPath);
            var process = new Process
            {
                StartInfo =
                {
                    FileName = appPath,
                    WorkingDirectory = workingDir,
                }
            };

            if (!File.Exists(process.StartInfo.FileName)) { CloseApp(); return; }
            if (appModel.IsOmnitapps)
            {
                var config = Path.Combine(Environment.ExpandEnvironmentVariables("%userprofile%"), "Documents\\Omnitapps");
                // Renamed only if the folder exists; CloseApp renames the "z" folder back using
                // the name kept in _omniAppsConfig.
                if (Directory.Exists(config + "\\" + appModel.OmnitappsConfigurationName + " - export"))
                {
                    Directory.Move(config + "\\" + appModel.OmnitappsConfigurationName + " - export", config + "\\z" + appModel.OmnitappsConfigurationName + " - export");

                }
                _isOmnitapps = true;
                _omniAppsConfig = appModel.OmnitappsConfigurationName;
            }

            try
            {

                // The close button follows IsClosable before the process starts; a failed start is
                // logged at Debug level and handled by CloseApp.
                CloseButtonVisible = appModel.IsClosable;
                process.Start();
                CurrentProcess = process;
                // Exited fires only with EnableRaisingEvents set, and its handler routes the exit
                // into CloseApp.
                CurrentProcess.EnableRaisingEvents = true;
                CurrentProcess.Exited += OnAppClosed;
                OnApplicationLaunched();
            }
            catch (Exception e)
            {
                NLog.LogManager.GetCurrentClassLogger().Debug(e);
                CloseApp();
            }
        }

        private void OnAppClosed(object sender, EventArgs e)
        {
            CloseApp();
        }

        /// <summary>
        /// Called both by the user and by Exited, which comes on a thread-pool thread; the process
        /// is taken and cleared at once, and the handler is unsubscribed before Kill, so only one
        /// call closes it.
        /// </summary>
        public void CloseApp()
        {
            var process = Interlocked.Exchange(ref CurrentProcess, null);
            if (process != null)
            {
                process.Exited -= OnAppClosed;
                if (!process.HasExited)
                    process.Kill();
                process.Dispose();
                OnApplicationClosed();
            }

            if (_isOmnitapps)
            {
                
                var config = Path.Combine(Environment.ExpandEnvironmentVariables("%userprofile%"), "Documents\\Omnitapps");
                if (Directory.Exists(config + "\\z" + _omniAppsConfig + " - export"))
                {
                    Directory.Move(config + "\\z" + _omniAppsConfig + " - export", config + "\\" + _omniAppsConfig + " - export");
                }
                _isOmnitapps = false;
                _omniAppsConfig = "";
            }

            // Published even when no process was taken, so the shell also clears LockBackground
            // when a start fails.
            App.EventAggregator.GetEvent<ApplicationEvent>().Publish(new ApplicationEventArgs(){Sender = this, Closed = true});
        }

        /// <summary>
        /// Only raises ApplicationLaunched again for the running process; the shell calls it when a
        /// second start is requested.
        /// </summary>
        public void BringToFront()
        {
            OnApplicationLaunched();
        }
    }
}
