/*
 * Keeps one user's search history strings in an observable collection, so bound lists update when
 * entries are added or removed.
 */
using System.Collections.ObjectModel;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class UserSearchHistory
    {
        public string UserID { get; set; }
        public ObservableCollection<string> Histories { get; set; }

        public UserSearchHistory()
        {
            Histories = new ObservableCollection<string>();
        }
    }
}
