/*
 * Relays search-history requests through static events. Callers reach the shared instance and call
 * a method, and that method raises the matching event for whichever handlers other code has
 * subscribed. Because the events and SharedHistorySource are static, every subscriber and every
 * caller in the process sees the same ones. ResetAllEvents drops all subscribers at once.
 */
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace DraroDex.Plugins.Logic.Common.IServices
{
    public class SearchHistoryService
    {
        public delegate Task OnHandleRefreshHistoryTextSearchEventHandler();
        public static event OnHandleRefreshHistoryTextSearchEventHandler OnHandleRefreshHistoryTextSearchEvent;

        public delegate Task OnHandleLoadHistoryTextSearchEventHandler();
        public static event OnHandleLoadHistoryTextSearchEventHandler OnHandleLoadHistoryTextSearchEvent;

        public delegate Task OnHandleUpdateAndSaveHistoryEventHandler(string uid, string text, string action);
        public static event OnHandleUpdateAndSaveHistoryEventHandler OnHandleUpdateAndSaveHistoryEvent;

        public delegate void OnHandleValidUserAgreeFreeTextSearchEventHandler();
        public static event OnHandleValidUserAgreeFreeTextSearchEventHandler OnHandleValidUserAgreeFreeTextSearchEvent;

        /// <summary>
        /// Store all of history text search.
        /// </summary>
        public static ObservableCollection<UserSearchHistory> SharedHistorySource { get; set; } = new ObservableCollection<UserSearchHistory>();
        public static bool SaveTerms { get; set; }

        private static SearchHistoryService _instance;

        public static SearchHistoryService Instance
        {
            get
            {
                // The instance is created on first access and reused by every later call.
                if (_instance == null)
                {
                    _instance = new SearchHistoryService();
                }
                return _instance;
            }
        }
        
        /// <summary>
        /// Raises the event only when someone has subscribed. The Task the handlers return is
        /// discarded, so this method returns without waiting for them to finish.
        /// </summary>
        public void RefreshAsync()
        {
                OnHandleRefreshHistoryTextSearchEvent?.Invoke();
        }

        public void LoadHistoryAsync()
        {
                OnHandleLoadHistoryTextSearchEvent?.Invoke();
        }

        /// <summary>
        /// Passes uid, text and action to the subscribers unchanged, with no checks here. As with
        /// the other raise methods, the returned Task is not awaited.
        /// </summary>
        public void UpdateAndSaveHistoryAsync(string uid, string text, string action)
        {
            OnHandleUpdateAndSaveHistoryEvent?.Invoke(uid, text, action);
        }

        public void ValidUserAgreeFreeTextSearchCB()
        {
            OnHandleValidUserAgreeFreeTextSearchEvent?.Invoke();
        }

        /// <summary>
        /// After this, every raise method does nothing until handlers subscribe again.
        /// SharedHistorySource and SaveTerms keep their values.
        /// </summary>
        public void ResetAllEvents()
        {
            OnHandleRefreshHistoryTextSearchEvent = null;
            OnHandleLoadHistoryTextSearchEvent = null;
            OnHandleUpdateAndSaveHistoryEvent = null;
            OnHandleValidUserAgreeFreeTextSearchEvent = null;
        }
    }
}
