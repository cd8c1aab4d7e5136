using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Launcher.ViewModels.MainScreens;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// Start screen: plays the video in a loop when its file exists, with the enter button over it.
    /// </summary>
    public partial class StartScreenView : UserControl
    {
        public StartScreenView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as StartScreenViewModel;
            if (viewModel == null || !File.Exists(viewModel.VideoPath)) return;

            Video.Source = new Uri(viewModel.VideoPath);
            Video.Play();
        }

        private void OnVideoEnded(object sender, RoutedEventArgs e)
        {
            Video.Position = TimeSpan.Zero;
            Video.Play();
        }
    }
}
