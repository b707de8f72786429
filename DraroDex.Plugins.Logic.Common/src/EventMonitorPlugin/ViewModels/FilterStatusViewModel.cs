/*
 * Holds the alarm status filter list (new, viewed, dismissed) and announces when filtering should
 * run. The constructor fills the list with every status selected. FilterAlarmByStatus raises an
 * event that subscribers handle; the filtering itself is not done here.
 */
using System.Collections.ObjectModel;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public class FilterStatusViewModel : ViewModelBase
    {
        #region Properties
        public delegate void OnFilterAlarmByStatusEventHandler();
        /// <summary>
        /// Has no arguments; handlers read the selection from StatusList themselves.
        /// </summary>
        public event OnFilterAlarmByStatusEventHandler OnFilterAlarmByStatus;

        private ObservableCollection<StatusDetail> _StatusList;
        public ObservableCollection<StatusDetail> StatusList
        {
            get { return _StatusList; }
            set
            {
                _StatusList = value;
                OnPropertyChanged("StatusList");
            }
        }
        #endregion

        #region Constructor Methods
        public FilterStatusViewModel()
        {
            InitStatusList();
        }

        /// <summary>
        /// Replaces the whole collection rather than changing flags in place, so calling it again
        /// resets all three statuses to selected and notifies the binding.
        /// </summary>
        public void InitStatusList()
        {
            StatusList = new ObservableCollection<StatusDetail>
            {
                new StatusDetail
                {
                    Name = Resources.AlarmStatusNew,
                    IsSelected = true
                },
                new StatusDetail
                {
                    Name = Resources.Viewed,
                    IsSelected = true
                },
                new StatusDetail
                {
                    Name = Resources.Dismissed,
                    IsSelected = true
                },
            };
        }
        #endregion

        #region Events Methods
        public void FilterAlarmByStatus()
        {
            // With no subscribers, the null-conditional call does nothing.
            OnFilterAlarmByStatus?.Invoke();
        }
        #endregion
    }
}
