/*
 * Bindable level models. LevelItem pairs a number with display text. ModuleLevel holds six level
 * flags for one function. ServerLevel lists a server's users, and UserLevel holds one user's
 * chosen level along with a fixed list of choices. Every bindable setter raises PropertyChanged on
 * each assignment, even when the value is unchanged, and the level setters also raise their own
 * selection-changed event so an owner can react. Dispose on ServerLevel cascades to its users and
 * then to their level items.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DraroDex.Plugins.Logic.Common.Properties;

namespace DraroDex.Plugins.Logic.Common.Domain.Models.Admin
{
    /// <summary>
    /// One option in a level list, with SelectValue as the number and DisplayValue as its text.
    /// UserLevel builds six of these, numbered 0 through 5.
    /// </summary>
    public class LevelItem : IDisposable
    {
        public int SelectValue { get; set; }
        public string DisplayValue { get; set; }

        public LevelItem(int selectValue, string displayValue)
        {
            SelectValue = selectValue;
            DisplayValue = displayValue;
        }

        private bool _DisposedValue = false;

        /// <summary>
        /// Only the text is cleared; SelectValue is a value type and keeps its number.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    DisplayValue = null;
                }
            }

            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

    }

    /// <summary>
    /// Six independent flags, Level0 to Level5, for the function named by FunctionName. Nothing
    /// here keeps them mutually exclusive, so any combination can be true at once.
    /// </summary>
    public class ModuleLevel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _Level0;
        private bool _Level1;
        private bool _Level2;
        private bool _Level3;
        private bool _Level4;
        private bool _Level5;
        public string FunctionName { get; set; }
        public bool Level0
        {
            get => _Level0;
            set
            {
                _Level0 = value;
                OnPropertyChanged("Level0");
                // Raised after PropertyChanged and with no arguments, so a handler must read the
                // flags itself to learn what changed.
                OnHandleMoudleLevelSelectionChanged?.Invoke();
            }
        }
        public bool Level1
        {
            get => _Level1;
            set
            {
                _Level1 = value;
                OnPropertyChanged("Level1");
                OnHandleMoudleLevelSelectionChanged?.Invoke();
            }
        }
        public bool Level2
        {
            get => _Level2;
            set
            {
                _Level2 = value;
                OnPropertyChanged("Level2");
                OnHandleMoudleLevelSelectionChanged?.Invoke();
            }
        }
        public bool Level3
        {
            get => _Level3;
            set
            {
                _Level3 = value;
                OnPropertyChanged("Level3");
                OnHandleMoudleLevelSelectionChanged?.Invoke();
            }
        }
        public bool Level4
        {
            get => _Level4;
            set
            {
                _Level4 = value;
                OnPropertyChanged("Level4");
                OnHandleMoudleLevelSelectionChanged?.Invoke();
            }
        }
        public bool Level5
        {
            get => _Level5;
            set
            {
                _Level5 = value;
                OnPropertyChanged("Level5");
                OnHandleMoudleLevelSelectionChanged?.Invoke();
            }
        }

        public ModuleLevel(string functionName)
        {
            FunctionName = functionName;
        }

        /// <summary>
        /// Handlers take no arguments, and this one event is shared by all six flag setters.
        /// </summary>
        public delegate void OnHandleMoudleLevelSelectionChangedEventHandler();
        public event OnHandleMoudleLevelSelectionChangedEventHandler OnHandleMoudleLevelSelectionChanged;

        private bool _DisposedValue = false;

        /// <summary>
        /// Only FunctionName is cleared; the six flags keep their values.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    FunctionName = null;
                }
            }

            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

    }

    /// <summary>
    /// Describes one server and the users whose levels are set under it. Replacing ServerUser
    /// raises PropertyChanged, but adding to or removing from the collection raises only the
    /// collection's own events.
    /// </summary>
    public class ServerLevel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _ServerId;
        public string ServerId
        {
            get => _ServerId;
            set
            {
                _ServerId = value;
                OnPropertyChanged("ServerId");
            }
        }

        private string _ServerIp;
        public string ServerIp
        {
            get => _ServerIp;
            set
            {
                _ServerIp = value;
                OnPropertyChanged("ServerIp");
            }
        }

        private string _ServerName;
        public string ServerName
        {
            get => _ServerName;
            set
            {
                _ServerName = value;
                OnPropertyChanged("ServerName");
            }
        }
        private ObservableCollection<UserLevel> _ServerUser;
        public ObservableCollection<UserLevel> ServerUser
        {
            get => _ServerUser;
            set
            {
                _ServerUser = value;
                OnPropertyChanged("ServerUser");
            }
        }

        private bool _DisposedValue = false;

        /// <summary>
        /// Clears the strings through their setters, then disposes each user before clearing the
        /// list, and sets ServerUser to null last. The flag is set inside the guard, so the body
        /// runs once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    ServerId = null;
                    ServerIp = null;
                    ServerName = null;
                    if (ServerUser != null)
                    {
                        foreach (var x in ServerUser)
                        {
                            x.Dispose();
                        }
                        ServerUser.Clear();
                        ServerUser = null;
                    }

                }
                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }

    /// <summary>
    /// One user's level choice. Each instance builds its own LevelList of six LevelItems, numbered
    /// 0 to 5, whose texts are read from Resources when the object is constructed.
    /// </summary>
    public class UserLevel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _UserName;
        public string UserName
        {
            get => _UserName;
            set
            {
                _UserName = value;
                OnPropertyChanged("UserName");
            }
        }
        public ObservableCollection<LevelItem> LevelList { get; set; }

        /// <summary>
        /// Null until a level is assigned. The setter notifies on every assignment and then raises
        /// OnHandleUserLevelSelectionChanged.
        /// </summary>
        private int? _Level;
        public int? Level
        {
            get => _Level;
            set
            {
                _Level = value;
                OnPropertyChanged("Level");
                OnHandleUserLevelSelectionChanged?.Invoke();
            }
        }
        public delegate void OnHandleUserLevelSelectionChangedEventHandler();
        public event OnHandleUserLevelSelectionChangedEventHandler OnHandleUserLevelSelectionChanged;

        private bool _IsLevelEnabled;
        public bool IsLevelEnabled
        {
            get => _IsLevelEnabled;
            set
            {
                _IsLevelEnabled = value;
                OnPropertyChanged("IsLevelEnabled");
            }
        }

        private bool _IsDropDownOpenLevel;
        public bool IsDropDownOpenLevel
        {
            get => _IsDropDownOpenLevel;
            set
            {
                _IsDropDownOpenLevel = value;
                OnPropertyChanged("IsDropDownOpenLevel");
            }
        }

        /// <summary>
        /// Each instance gets a separate list, so disposing one user's items leaves every other
        /// user's list intact.
        /// </summary>
        public UserLevel()
        {
            LevelList = new System.Collections.ObjectModel.ObservableCollection<LevelItem>()
            {
                new LevelItem(0, Resources.Level0) ,
                new LevelItem(1, Resources.Level1),
                new LevelItem(2, Resources.Level2),
                new LevelItem(3, Resources.Level3),
                new LevelItem(4, Resources.Level4),
                new LevelItem(5, Resources.Level5)
            };

        }

        private bool _DisposedValue = false;

        /// <summary>
        /// Level is set to null through its setter, so PropertyChanged and the selection-changed
        /// event both fire during disposal, and handlers must expect a null Level. The level items
        /// are then disposed before the list is cleared and set to null. The flag is set on every
        /// call, so later calls skip the body.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    UserName = null;
                    Level = default(int?);
                    if (LevelList != null)
                    {
                        foreach (var x in LevelList)
                        {
                            x.Dispose();
                        }
                        LevelList.Clear();
                        LevelList = null;
                    }
                }
            }

            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
