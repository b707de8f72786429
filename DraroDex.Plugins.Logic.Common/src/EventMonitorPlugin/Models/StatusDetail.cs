/*
 * Selectable named item for data binding that raises a change notification on every set and starts
 * out selected.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.Models
{
	public class StatusDetail : ViewModelBase
	{
		private bool _IsSelected;

		public bool IsSelected
		{
			get => _IsSelected;
			set
			{
				_IsSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}
        private string _Name;

		public string Name
		{
			get => _Name;
			set
			{
				_Name = value;
				OnPropertyChanged("Name");
			}
		}

		public StatusDetail()
		{
			IsSelected = true;
		}
	}
}
