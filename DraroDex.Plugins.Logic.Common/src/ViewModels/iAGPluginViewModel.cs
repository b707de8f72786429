/*
 * Builds the plugin's top-level view model. It narrows the user's attribute configuration into
 * per-type lists of available attributes, makes sure a current user exists and applies that user's
 * language, then creates the search and event sub view models. The search view model loads its
 * data on a thread-pool task, and AllViewModelsReady is raised only after that load ends, which
 * can be after the constructor has returned. Dispose tears down both sub view models and, on
 * explicit disposal, shuts down the playback service.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.IServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class iAGPluginViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised once, after the search view model's LoadAsync has completed; the event view model
        /// is not awaited first.
        /// </summary>
        public event EventHandler AllViewModelsReady;

        private Visibility _ForensicViewVisibility;
        public Visibility ForensicViewVisibility
        {
            get => _ForensicViewVisibility;
            set
            {
                _ForensicViewVisibility = value;
                OnPropertyChanged("ForensicViewVisibility");
            }
        }

        private Visibility _EventViewVisibility;
        public Visibility EventViewVisibility
        {
            get => _EventViewVisibility;
            set
            {
                _EventViewVisibility = value;
                OnPropertyChanged("EventViewVisibility");
            }
        }

        private ThumbnailSearchViewModel _SearchViewModel;
        /// <summary>
        /// 搜尋欄目的Context
        /// </summary>
        public ThumbnailSearchViewModel SearchViewModel
        {
            get => _SearchViewModel;
            set
            {
                _SearchViewModel = value;
                OnPropertyChanged("SearchViewModel");
            }
        }

        private PastEventFilterSectionViewModel _EventViewModel;
        /// <summary>
        /// 事件欄目的Context
        /// </summary>
        public PastEventFilterSectionViewModel EventViewModel
        {
            get => _EventViewModel;
            set
            {
                _EventViewModel = value;
                OnPropertyChanged("EventViewModel");
            }
        }

        private bool _DisposedValue = false;

        #region Construct / Destruct

        public iAGPluginViewModel(IInterestSearchAreaService interestSearchAreaService)
        {
            // Runs before Initial, so when no current user exists yet, this step is skipped and
            // the default user made in Initial gets no attribute lists from the configuration.
            LoadAttbConfig();
            Initial(interestSearchAreaService);
        }

        private void LoadAttbConfig()
        {
            // Only applies when a user is set and the plugin setting enables user attribute
            // configuration.
            if (DraroDexFactory.CurrentUser != null && Utilities.GetDraroDexPluginSetting().UserAttributesConfig)
            {
                List<AttributeSettingItem> attbConfig = Utilities.ReadAttbWithXMLFile();
                List<AttributeSettingItem> attbConfigMigrated = Utilities.MigrateAttributeSetting(attbConfig);
                // An attribute counts as available when it is hidden or checked: a visible,
                // unchecked face attribute is left out, while a hidden face attribute is kept
                // whether or not it is checked.
                DraroDexFactory.CurrentUser.AvailableFaceAttributes = attbConfigMigrated.Where(x => (!x.IsVisible || x.IsChecked) && x.Type == EType.Face).Select(x => x.Name).ToList();
                DraroDexFactory.CurrentUser.AvailablePeopleAttributes = attbConfigMigrated.Where(x => (!x.IsVisible || x.IsChecked) && x.Type == EType.Body).Select(x => x.Name).ToList();
                DraroDexFactory.CurrentUser.AvailableVehicleAttributes = attbConfigMigrated.Where(x => (!x.IsVisible || x.IsChecked) && x.Type == EType.Car).Select(x => x.Name).ToList();
                DraroDexFactory.CurrentUser.AvailableLPRAttributes = attbConfigMigrated.Where(x => (!x.IsVisible || x.IsChecked) && x.Type == EType.LPR).Select(x => x.Name).ToList();
            }
        }

        private async Task Initial(IInterestSearchAreaService interestSearchAreaService)
        {
            try
            {
                if (DraroDexFactory.CurrentUser == null)
                {
                    // Supplies a non-admin English user so the language setup and the user name
                    // lookup below have a user to read.
                    DraroDexFactory.CurrentUser = new Models.User { UserName = "test", Language = ELangCode.EN, IsAdmin = false };
                }
                Utilities.SetPluginLanguage(DraroDexFactory.CurrentUser.Language);
                InitializeSubViewModelsAsync(interestSearchAreaService);
            }
            catch (Exception ex)
            {
                // Exceptions are logged under this method's name and not rethrown, so the
                // constructor still completes.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }


        private async void InitializeSubViewModelsAsync(IInterestSearchAreaService service)
        {
            try
            {
                // The event view model is built for the current user's name.
                string currentUserName = DraroDexFactory.CurrentUser.UserName;
                SearchViewModel = new ThumbnailSearchViewModel(service);
                EventViewModel = new PastEventFilterSectionViewModel(currentUserName);

                Task searchTask = Task.Run(async () =>
                {
                    await SearchViewModel.LoadDataAsync();
                });
                var eventTask = Task.Run(() => EventViewModel);
                // Only the search task is awaited before the ready event is raised.
                await Task.WhenAll(new Task[] { searchTask });
                AllViewModelsReady?.Invoke(this, EventArgs.Empty);

            }
            catch (Exception ex)
            {
                // A failure here is logged, and then the ready event is not raised.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                // Both sub view models are disposed and cleared whether the call comes from
                // Dispose or not; only the playback shutdown depends on disposing.
                EventViewModel.Dispose();
                EventViewModel = null;
                SearchViewModel.Dispose();
                SearchViewModel = null;
                if (disposing)
                {
                    CODHelper.ShutdownCod();  //shutdown play back service
                }
            }
            // Set even if this call did nothing, so later calls skip all cleanup.
            _DisposedValue = true;
        }

        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
            // Forces a collection right after the sub view models are released.
            GC.Collect();
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
