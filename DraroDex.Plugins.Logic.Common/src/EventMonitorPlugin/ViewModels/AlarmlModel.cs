/*
 * Pairs a camera with the alarm rows shown for it; ListAlarm raises a change notification when it
 * is replaced, while Camera does not. Dispose drops both references once and does not dispose the
 * alarm items or the camera.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System.Collections.ObjectModel;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
	public class AlarmlModel : ViewModelBase
	{
		public AICameraInfo Camera { get; set; }

		private ObservableCollection<AlarmItemViewModel> _ListAlarm;
		public ObservableCollection<AlarmItemViewModel> ListAlarm
		{
			get => _ListAlarm;
			set
			{
				_ListAlarm = value;
				OnPropertyChanged("ListAlarm");
			}
		}

		#region Dispose

		private bool _DisposedValue = false;

		protected virtual void Dispose(bool disposing)
		{
			if (!_DisposedValue)
			{
				if (disposing)
				{
					if (Camera != null)
					{
						Camera = null;
					}
					if (ListAlarm != null)
					{
						ListAlarm = null;
					}
				}

				_DisposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}
}
