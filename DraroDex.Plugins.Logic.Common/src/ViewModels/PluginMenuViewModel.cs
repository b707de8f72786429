/*
 * Drives the plugin's settings menu: it reads the current user's admin flag and the plugin
 * settings once, at construction, to decide which menu entries are visible. Its commands close the
 * popup and hand off to callbacks or the service hub to open the preference, attribute-setting or
 * update windows. The recording-search constructor stores the workspace type, which later decides
 * which preference window opens. The camera-search constructor only keeps the camera search model
 * and computes update visibility. These visibility values are set in the constructors and are not
 * recomputed when the settings change.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.SampleApp.ViewModels;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    #region PluginMenu

    public class PluginMenuViewModel : ViewModelBase, IDisposable
    {
        #region Declare

        //Command
        public ICommand OpenPreferenceWindowCommand { get; set; }
        public ICommand SettingClickCommand { get; set; }
        public ICommand OpenAttributeSettingCommand { get; set; }
        public ICommand OpenUpdateNewVersionWindowCommand { get; set; }

        public bool AllowPermissionFaceWatchlist
        {
            get => _AllowPermissionFaceWatchlist;
            set
            {
                _AllowPermissionFaceWatchlist = value;
                OnPropertyChanged("AllowPermissionFaceWatchlist");
            }
        }


        public bool AllowPermissionPeopleWatchlist
        {
            get => _AllowPermissionPeopleWatchlist;
            set
            {
                _AllowPermissionPeopleWatchlist = value;
                OnPropertyChanged("AllowPermissionPeopleWatchlist");
            }
        }

        private CameraSearchViewModel _CameraSearchModel;
        private bool _AllowPermissionFaceWatchlist;
        private bool _AllowPermissionPeopleWatchlist;
        private bool _IsMenuPreferenceOpen;
        private Visibility _IsActiveReferenceWindow;
        private Visibility _IsActiveUserAttributeSettingWindow;
        private Visibility _IsActiveSettingMenu;
        private bool _IsAdmin;
        private string _SettingTooltip;
        private Constants.PluginWorkspaceType _PluginWorkSpace;

        public bool IsMenuPreferenceOpen
        {
            get => _IsMenuPreferenceOpen;
            set
            {
                _IsMenuPreferenceOpen = value;
                OnPropertyChanged("IsMenuPreferenceOpen");
            }
        }

        public Visibility IsActiveReferenceWindow
        {
            get => _IsActiveReferenceWindow;
            set
            {
                _IsActiveReferenceWindow = value;
                OnPropertyChanged("IsActiveReferenceWindow");
            }
        }

        public Visibility IsActiveUserAttributeSettingWindow
        {
            get => _IsActiveUserAttributeSettingWindow;
            set
            {
                _IsActiveUserAttributeSettingWindow = value;
                OnPropertyChanged("IsActiveUserAttributeSettingWindow");
            }
        }

        public Visibility IsActiveSettingMenu
        {
            get => _IsActiveSettingMenu;
            set
            {
                _IsActiveSettingMenu = value;
                OnPropertyChanged("IsActiveSettingMenu");
            }
        }

        public bool IsAdmin
        {
            get => _IsAdmin;
            set
            {
                _IsAdmin = value;
                OnPropertyChanged("IsAdmin");
            }
        }

        public bool IsVisibleSoftwareUpdate
        {
            get
            {
                return _isVisibleSoftwareUpdate;
            }

            set
            {
                _isVisibleSoftwareUpdate = value;
                OnPropertyChanged("IsVisibleSoftwareUpdate");
            }
        }

        public bool IsConnectedToInternet
        {
            get
            {
                // Reads a shared static setting on each get, and reports offline when no version
                // setting is loaded. With no setter it raises no change notification, so a binding
                // sees a new value only when it re-reads the property.
                if (AIPluginViewModel.PluginVersionSetting != null)
                {
                    return AIPluginViewModel.PluginVersionSetting.IsConnectedToInternet;
                }

                return false;
            }
        }

        public bool IsNotificationNewerVersion
        {
            get
            {
                return _IsNotificationNewerVersion;
            }

            set
            {
                _IsNotificationNewerVersion = value;

                // Resets the tooltip to the plain settings title through the backing field, so no
                // SettingTooltip notification is raised here. IsVisibleSoftwareUpdate is not
                // recomputed either, because it is evaluated only in the constructors.
                _SettingTooltip = Properties.Resources.SettingTitle;

                OnPropertyChanged("IsNotificationNewerVersion");

            }
        }

        public string SettingTooltip
        {
            get
            {
                return _SettingTooltip;
            }

            set
            {
                _SettingTooltip = value;
                OnPropertyChanged("SettingTooltip");
            }
        }

        private bool _isVisibleSoftwareUpdate = false;
        private bool _IsNotificationNewerVersion = false;

        public PluginMenuViewModel(Constants.PluginWorkspaceType pluginWorkSpace = Constants.PluginWorkspaceType.RecordingSearch)
        {
            // IsAdmin is assigned first because both the attribute-setting visibility and the
            // update visibility below read it.
            IsAdmin = DraroDexFactory.CurrentUser.IsAdmin;

            IsMenuPreferenceOpen = false;


            IsActiveReferenceWindow = Utilities.GetDraroDexPluginSetting().UsePlaybacktimeConfig ? Visibility.Visible : Visibility.Collapsed;

            // Needs both the config flag and an admin user; a non-admin with UserAttributesConfig
            // on still gets Collapsed.
            IsActiveUserAttributeSettingWindow = (Utilities.GetDraroDexPluginSetting().UserAttributesConfig && IsAdmin) ? Visibility.Visible : Visibility.Collapsed;

            // The settings menu shows when at least one of its two entries is visible; with
            // playback-time config off and attribute setting collapsed, the whole menu collapses.
            if (IsActiveReferenceWindow == Visibility.Collapsed && IsActiveUserAttributeSettingWindow == Visibility.Collapsed)
            {
                IsActiveSettingMenu = Visibility.Collapsed;
            }
            else
            {
                IsActiveSettingMenu = Visibility.Visible;
            }

            OpenPreferenceWindowCommand = new RelayCommand<object>(param => true, param => OpenPreferenceWindow());
            OpenAttributeSettingCommand = new RelayCommand<object>(param => true, param => OpenAttributeSettingWindow());
            OpenUpdateNewVersionWindowCommand = new RelayCommand<object>(param => true, param => OpenUpdateNewVersionWindow());

            // IsNotificationNewerVersion is still false at this point, so this reduces to IsAdmin
            // and connectivity: an admin who is offline gets false.
            IsVisibleSoftwareUpdate = (IsNotificationNewerVersion || IsAdmin) && IsConnectedToInternet;

            _PluginWorkSpace = pluginWorkSpace;
        }

        public PluginMenuViewModel(CameraSearchViewModel cameraSearchModel)
        {
            // Here IsAdmin and IsNotificationNewerVersion keep their false defaults, so the update
            // visibility computed next comes out false.
            _CameraSearchModel = cameraSearchModel;

            IsVisibleSoftwareUpdate = (IsNotificationNewerVersion || IsAdmin) && IsConnectedToInternet;
        }

        #endregion //Declare

        #region Action

        //Open Preference Window
        public void OpenPreferenceWindow()
        {
            // Closes the menu popup before the window opens; every workspace other than
            // RecordingSearch goes to the event-monitor preference callback.
            IsMenuPreferenceOpen = false;
            if (_PluginWorkSpace == Constants.PluginWorkspaceType.RecordingSearch)
            {
                CallBack.OpenPreferenceWindowCB();
            }
            else
            {
                CallBack.OpenPreferenceEventMonitorWindowCB();
            }
        }

        //Open Attribute Setting Window
        public void OpenAttributeSettingWindow()
        {
            IsMenuPreferenceOpen = false;
            // A fresh view model is built on each open, so no attribute-setting state carries over
            // between windows.
            AttributeSettingViewModel attributeSettingModel = new AttributeSettingViewModel();
            ServiceHub.ShowAttributeSettingWindow(attributeSettingModel);
        }

        public void OpenUpdateNewVersionWindow()
        {
            // Unlike the other actions, this leaves IsMenuPreferenceOpen unchanged.
            CallBack.OpenUpdateNewVersionWindowCB();
        }

        #endregion //Action

        #region Dispose

        private bool _DisposedValue = false;

        /// <summary>
        /// Only flips the disposed flag and releases nothing itself; repeated calls change nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion //Dispose
    }

    #endregion //PluginMenu
}
