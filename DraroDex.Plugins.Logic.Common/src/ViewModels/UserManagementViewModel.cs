/*
 * Backs the user management window, where each user's six watchlist permission flags are shown and
 * edited. Users are loaded from DraroDexFactory into a bound collection that is filtered by user
 * name through its default collection view. A snapshot string of every flag, in list order, is
 * kept as TagToCompare, and saving compares against it to detect changes. On save, the factory's
 * user list is replaced with copies and the current user's flags are updated. The factory save
 * callback is then invoked, and its success flag chooses the dialog shown. Cancel reloads from the
 * factory, discarding edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DraroDex.Plugins.Logic.Common.Models;
using System.Collections.ObjectModel;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using System.Reflection;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Properties;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class UserManagementViewModel : ViewModelBase
    {
        /// <summary>
        /// Default view over the current UserMngs instance. It is rebuilt whenever the collection
        /// is replaced and stays null until the first non-null assignment.
        /// </summary>
        private ICollectionView _collectionView;
        private ObservableCollection<UserMng> _UserMngs = new ObservableCollection<UserMng>();
        private string _FilterUserName = string.Empty;
        private bool _IsOpenPopupFilter = false;
        private IMessageBoxService _messageBoxService;
        bool _IsShowProcessIcon = true;
        private bool _IsDataHasChange = false;

        public bool IsWindowLoaded { get; set; } = false;
        /// <summary>
        /// Holds each user's six flags as bool text, concatenated in list order. For two users
        /// whose flags are all false except the first one's face flag, it reads
        /// "TrueFalseFalseFalseFalseFalse" followed by six times "False". User names are not part
        /// of it.
        /// </summary>
        public System.Text.StringBuilder StringToCheckDataHasChange { get; set; } = new System.Text.StringBuilder();
        public ICommand SaveUserManagementCommand { get; set; }
        public ICommand ClearFilterCommand { get; set; }
        public ICommand OpenPopupFilterCommand { get; set; }
        public ICommand OnFilterByNameCommand { get; set; }
        public ICommand SaveUserMngConfigCommand { get; set; }
        public ICommand CancelUserMngConfigCommand { get; set; }

        public ObservableCollection<UserMng> UserMngs
        {
            get => _UserMngs;
            // Replacing the collection counts as a change only after the constructor has finished,
            // because IsWindowLoaded is still false during the first load. The filter is attached
            // again since the view belongs to the old instance.
            set
            {
                _UserMngs = value;
                OnPropertyChanged(nameof(UserMngs));
                if (value != null)
                {
                    if (IsWindowLoaded)
                        IsDataHasChange = true;
                    _collectionView = CollectionViewSource.GetDefaultView(UserMngs);
                    _collectionView.Filter = Filter;
                }
            }
        }

        public string FilterUserName
        {
            get => _FilterUserName;
            set
            {
                _FilterUserName = value;
                OnPropertyChanged(nameof(FilterUserName));
                // Refreshing re-runs Filter on every item, so the list narrows as the text
                // changes. Before any collection has been assigned, nothing is refreshed.
                if (_collectionView != null)
                {
                    _collectionView.Refresh();
                }
            }
        }
        public bool IsOpenPopupFilter
        {
            get => _IsOpenPopupFilter;
            set { _IsOpenPopupFilter = value; OnPropertyChanged(nameof(IsOpenPopupFilter)); }
        }

        public bool IsShowProcessIcon
        {
            get => _IsShowProcessIcon;
            set { _IsShowProcessIcon = value; OnPropertyChanged(nameof(IsShowProcessIcon)); }
        }

        public bool IsDataHasChange
        {
            get => _IsDataHasChange;
            set
            {
                _IsDataHasChange = value;
                OnPropertyChanged(nameof(IsDataHasChange));
            }
        }

        /// <summary>
        /// Baseline snapshot taken at construction and after each successful save;
        /// SaveUserMngsConfig compares the current flags against it.
        /// </summary>
        public string TagToCompare { get; set; }

        public UserManagementViewModel(IMessageBoxService messageBoxService)
        {
            // The language is set before any command or text is created, so resource strings
            // resolve in the current user's language.
            Utilities.SetPluginLanguage(DraroDexFactory.CurrentUser.Language);
            ClearFilterCommand = new RelayCommand<object>(param => true, param => ClearFilterByUserName());
            OpenPopupFilterCommand = new RelayCommand<object>(param => true, param => OpenPopupFilter());
            SaveUserMngConfigCommand = new RelayCommand<object>(param => true, async param => await SaveUserMngsConfig());
            CancelUserMngConfigCommand = new RelayCommand<object>(param => true, param => OnCancel());
            GetUserMngFromVMS();
            // Captured after GetUserMngFromVMS has rebuilt the builder, so the baseline reflects
            // the flags as loaded from the factory.
            TagToCompare = StringToCheckDataHasChange.ToString();
            IsWindowLoaded = true;
            _messageBoxService = messageBoxService;
        }

        private void GetUserMngFromVMS()
        {
            // Assigning through the property reattaches the filter to the new collection. When
            // called from OnCancel after the window has loaded, this also sets IsDataHasChange to
            // true, which OnCancel then resets.
            UserMngs = new ObservableCollection<UserMng>();
            StringToCheckDataHasChange = new System.Text.StringBuilder();
            foreach (UserMng config in DraroDexFactory.GetUserMngConfig())
            {
                // Each entry is a new object copied from the factory's config, so edits in the
                // grid do not alter the factory's list until a save.
                UserMng user = new UserMng()
                {
                    UserName = config.UserName,
                    AllowFaceWatchlist = config.AllowFaceWatchlist,
                    AllowPeopleWatchlist = config.AllowPeopleWatchlist,
                    AllowVehicleWatchlist = config.AllowVehicleWatchlist,
                    AllowLPRWatchlist = config.AllowLPRWatchlist,
                    AllowOCRWatchlist = config.AllowOCRWatchlist,
                    AllowContainerWatchlist = config.AllowContainerWatchlist
                };
                UserMngs.Add(user);
                // The flags are appended in the same order used in SaveUserMngsConfig; the
                // comparison only works while both orders match.
                StringToCheckDataHasChange.Append(config.AllowFaceWatchlist);
                StringToCheckDataHasChange.Append(config.AllowPeopleWatchlist);
                StringToCheckDataHasChange.Append(config.AllowVehicleWatchlist);
                StringToCheckDataHasChange.Append(config.AllowLPRWatchlist);
                StringToCheckDataHasChange.Append(config.AllowOCRWatchlist);
                StringToCheckDataHasChange.Append(config.AllowContainerWatchlist);
            }
        }

        private bool Filter(object o)
        {
            // An empty filter keeps every user. Otherwise the match is a case-insensitive
            // substring test, so "ad" matches "Admin" and "Readonly".
            bool isMatch = true;
            UserMng user = (UserMng)o;
            if (!string.IsNullOrEmpty(FilterUserName))
            {
                isMatch &= user.UserName.ToLower().Contains(FilterUserName.ToLower());
            }
            return isMatch;
        }

        public void ClearFilterByUserName()
        {
            FilterUserName = string.Empty;
        }

        public void OpenPopupFilter()
        {
            IsOpenPopupFilter = true;
        }

        public async Task SaveUserMngsConfig()
        {
            CancellationTokenSource cancelToken = new CancellationTokenSource();
            try
            {
                // The snapshot is rebuilt from the edited collection. Equal text means no flag
                // differs from the baseline, so no save is attempted.
                StringToCheckDataHasChange = new System.Text.StringBuilder();
                foreach (UserMng user in UserMngs)
                {
                    StringToCheckDataHasChange.Append(user.AllowFaceWatchlist);
                    StringToCheckDataHasChange.Append(user.AllowPeopleWatchlist);
                    StringToCheckDataHasChange.Append(user.AllowVehicleWatchlist);
                    StringToCheckDataHasChange.Append(user.AllowLPRWatchlist);
                    StringToCheckDataHasChange.Append(user.AllowOCRWatchlist);
                    StringToCheckDataHasChange.Append(user.AllowContainerWatchlist);
                }
                if (TagToCompare.Equals(StringToCheckDataHasChange.ToString()))
                {
                    _messageBoxService.ShowDialog("Nothing change !", MessageLayoutType.OKLayout, null, null);
                    return;
                }
                // The flag is false for the duration of the save, which is when the view shows its
                // progress bar; it is set back whether or not the save succeeded.
                IsShowProcessIcon = false;
                await Task.Factory.StartNew(() =>
                {
                    Dispatcher.CurrentDispatcher.Invoke(() =>
                    {
                        // The empty-list check runs before the factory list is replaced, so an
                        // empty collection leaves the stored users as they were.
                        if (UserMngs == null || UserMngs.Count == 0)
                        {
                            _messageBoxService.ShowDialog("Can not save empty list !", MessageLayoutType.OKLayout, null, null);
                        }
                        else
                        {
                            // The factory receives fresh copies, not the bound objects, so later
                            // edits in the window cannot change the saved list.
                            DraroDexFactory.UserMngs = new List<UserMng>();
                            UserMng currentUser = null;
                            foreach (UserMng user in UserMngs)
                            {
                                DraroDexFactory.UserMngs.Add(new UserMng()
                                {
                                    UserName = user.UserName,
                                    AllowFaceWatchlist = user.AllowFaceWatchlist,
                                    AllowPeopleWatchlist = user.AllowPeopleWatchlist,
                                    AllowVehicleWatchlist = user.AllowVehicleWatchlist,
                                    AllowLPRWatchlist = user.AllowLPRWatchlist,
                                    AllowOCRWatchlist = user.AllowOCRWatchlist,
                                    AllowContainerWatchlist = user.AllowContainerWatchlist
                                });
                                // The current user is matched by exact, case-sensitive name. When
                                // none matches, CurrentUser keeps its old permissions while the
                                // list is still saved.
                                if (user.UserName == DraroDexFactory.CurrentUser.UserName)
                                {
                                    currentUser = user;
                                }
                            }
                            if (currentUser != null)
                            {
                                DraroDexFactory.CurrentUser.AllowFaceWatchlist = currentUser.AllowFaceWatchlist;
                                DraroDexFactory.CurrentUser.AllowPeopleWatchlist = currentUser.AllowPeopleWatchlist;
                                DraroDexFactory.CurrentUser.AllowVehicleWatchlist = currentUser.AllowVehicleWatchlist;
                                DraroDexFactory.CurrentUser.AllowLPRWatchlist = currentUser.AllowLPRWatchlist;
                                DraroDexFactory.CurrentUser.AllowOCRWatchlist = currentUser.AllowOCRWatchlist;
                                DraroDexFactory.CurrentUser.AllowContainerWatchlist = currentUser.AllowContainerWatchlist;
                            }
                            DraroDexFactory.SaveUserMngConfigCB();
                        }
                    });
                    // The worker waits one second after the save, so the progress state lasts at
                    // least that long.
                    Thread.Sleep(1000);
                }, cancelToken.Token, TaskCreationOptions.None, TaskScheduler.Current);
                IsShowProcessIcon = true;
                // Success is read from the factory flag set by the save callback, not from the
                // task's result. On success the new snapshot becomes the baseline, so saving again
                // reports nothing changed.
                if (DraroDexFactory.IsSaveUserConfigSuccess)
                {
                    _messageBoxService.ShowDialog(Resources.DisplayTextSaveSuccess, null, MessageLayoutType.OKLayout, Resources.RestartPlugin, false, null, false, null);
                    TagToCompare = StringToCheckDataHasChange.ToString();
                    IsDataHasChange = false;
                }
                else
                {
                    _messageBoxService.ShowDialog(Resources.DisplayTextSaveFailure, MessageLayoutType.OKLayout, null, null);
                    IsDataHasChange = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged only, so no dialog is shown. If the exception comes after
                // IsShowProcessIcon was set false, the progress bar stays shown.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                cancelToken.Dispose();
            }
        }

        public void OnCancel()
        {
            // Reloads from the factory, discarding unsaved edits and resetting the snapshot. The
            // change flag is cleared last because the reload sets it.
            GetUserMngFromVMS();
            IsDataHasChange = false;
        }
    }
}
