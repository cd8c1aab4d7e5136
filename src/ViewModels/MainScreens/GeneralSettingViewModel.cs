/*
 * Hosts the general settings screen as a container of two regions, the interface screen and the
 * account screen, and shows the interface screen first. Its name follows locale changes, and Close
 * is passed on to each region.
 */
using Norbezo.Localization;
using Norbezo.ViewModels;
using Launcher.Models;
using Launcher.Properties;
using System.Collections.ObjectModel;

namespace Launcher.ViewModels.MainScreens
{
	public class GeneralSettingViewModel : BaseViewModel, IContainer, IRegion
	{
		private string _name;
		private IRegion _currentRegion;

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				OnPropertyChanged("Name");
			}
		}

		public IRegion CurrentRegion
		{
			get { return _currentRegion; }
			set
			{
				_currentRegion = value;
				OnPropertyChanged("CurrentRegion");
			}
		}

		public ObservableCollection<IRegion> Regions { get; set; }

		public GeneralSettingViewModel()
		{
			// CurrentRegion starts at index 0, so the order here decides which screen opens first.
			Regions = new ObservableCollection<IRegion>()
				{
					new InterfaceScreenViewModel(),
					new AccountScreenViewModel()
				};
			
			CurrentRegion = Regions[0];
			Name = Resources.Settings_General.ToUpper();
			ResourceManagerService.LocaleChanged += OnLocaleChanged;
		}

		private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
		{
			Name = Resources.Settings_General.ToUpper();
		}

		public void Close()
		{
			// Only the regions in this list are closed, and the account screen's Close does
			// nothing.
			foreach (var region in Regions)
			{
				region.Close();
			}
		}
	}
}
