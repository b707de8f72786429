/*
 * Holds the text, icon and button visibility for a message dialog. Each public property keeps a
 * backing field, and its setter raises a change notification through OnPropertyChanged, inherited
 * from ViewModelBase. The constructor fills every setting from its arguments: first the plain
 * message text, then the buttons chosen by the layout type. When watchlist permission is
 * requested, it then switches to the watchlist layout flags and replaces both message lines with
 * resource text. DialogResult is not touched here and starts false.
 */
using DraroDex.Plugins.Logic.Common.Properties;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class MessageBoxViewModel : ViewModelBase
    {
        private string _MessageTitle;
        public string MessageTitle
        {
            get
            {
                return _MessageTitle;
            }
            set
            {
                _MessageTitle = value;
                // The string passed must match the property name exactly; renaming the property
                // without changing this literal leaves listeners keyed on the old name without
                // updates.
                OnPropertyChanged("MessageTitle");
            }
        }

        /// <summary>
        /// Starts true while IsWatchlistMessage starts false; only the constructor's watchlist
        /// branch swaps them, so the pair acts as two opposite layout selectors.
        /// </summary>
        private bool _IsDefaultMessage = true;
        public bool IsDefaultMessage
        {
            get
            {
                return _IsDefaultMessage;
            }
            set
            {
                _IsDefaultMessage = value;
                OnPropertyChanged("IsDefaultMessage");
            }
        }

        private bool _IsWatchlistMessage = false;
        public bool IsWatchlistMessage
        {
            get
            {
                return _IsWatchlistMessage;
            }
            set
            {
                _IsWatchlistMessage = value;
                OnPropertyChanged("IsWatchlistMessage");
            }
        }
        
        private string _MessageCaption;
        public string MessageCaption
        {
            get
            {
                return _MessageCaption;
            }
            set
            {
                _MessageCaption = value;
                OnPropertyChanged("MessageCaption");
            }
        }

        private string _Message1;

        public string Message1
        {
            get
            {
                return _Message1;
            }
            set
            {
                _Message1 = value;
                OnPropertyChanged("Message1");
            }
        }

        private string _Message2;

        public string Message2
        {
            get
            {
                return _Message2;
            }
            set
            {
                _Message2 = value;
                OnPropertyChanged("Message2");
            }
        }

        private bool _IsShowButtonOK;

        public bool IsShowButtonOK
        {
            get
            {
                return _IsShowButtonOK;
            }
            set
            {
                _IsShowButtonOK = value;
                OnPropertyChanged("IsShowButtonOK");
            }
        }

        private bool _IsShowButtonYes;

        public bool IsShowButtonYes
        {
            get
            {
                return _IsShowButtonYes;
            }
            set
            {
                _IsShowButtonYes = value;
                OnPropertyChanged("IsShowButtonYes");
            }
        }

        private bool _IsShowButtonNo;

        public bool IsShowButtonNo
        {
            get
            {
                return _IsShowButtonNo;
            }
            set
            {
                _IsShowButtonNo = value;
                OnPropertyChanged("IsShowButtonNo");
            }
        }

        private bool _IsShowInvalidIcon;

        public bool IsShowInvalidIcon
        {
            get
            {
                return _IsShowInvalidIcon;
            }
            set
            {
                _IsShowInvalidIcon = value;
                OnPropertyChanged("IsShowInvalidIcon");
            }
        }

        /// <summary>
        /// The constructor never assigns this, so it stays false until some other code sets it.
        /// </summary>
        private bool _DialogResult;

        public bool DialogResult
        {
            get
            {
                return _DialogResult;
            }
            set
            {
                _DialogResult = value;
                OnPropertyChanged("DialogResult");
            }
        }

        /// <summary>
        /// With only message1 given, the defaults produce an OK-only dialog with the warning icon
        /// shown, no second line and no watchlist text; watchlistType is read only when
        /// isWatchlistPermission is true.
        /// </summary>
        public MessageBoxViewModel(string message1, string message2 = null, Constants.MessageLayoutType layoutType = Constants.MessageLayoutType.OKLayout, bool warning= true, bool isWatchlistPermission=false, Constants.SystemType watchlistType = Constants.SystemType.Face)
        {
            // Assignments go through the property setters, so each one raises a change
            // notification even while the object is still being built.
            IsShowInvalidIcon = warning;
            MessageTitle = Resources.PluginName;
            Message1 = message1;
            Message2 = message2;
            // A layout type other than OKLayout or YesNoLayout matches no case, so all three
            // button flags keep their default false and no button is shown.
            switch (layoutType)
            {
                case Constants.MessageLayoutType.OKLayout:
                    IsShowButtonOK = true;
                    IsShowButtonYes = false;
                    IsShowButtonNo = false;
                    break;

                case Constants.MessageLayoutType.YesNoLayout:
                    IsShowButtonOK = false;
                    IsShowButtonYes = true;
                    IsShowButtonNo = true;
                    break;
            }

            // This branch runs after the plain messages are set, so it overwrites message1 and
            // message2. For example, passing "x" with isWatchlistPermission true and watchlistType
            // Vehicle ends with Message1 = NoVehicleCamera and Message2 =
            // DoNotHavePermisionUseVehicleWatchlist.
            if (isWatchlistPermission)
            {
                // isWatchlistPermission is always true here, so this sets the flag to true.
                this.IsWatchlistMessage = isWatchlistPermission;
                this.IsDefaultMessage = false;
                this.MessageCaption = Resources.WatchlistFunctionNotUseMessage;
                // A system type other than Face, People or Vehicle matches no case. The caller's
                // messages then remain, but the watchlist caption and layout flags are still
                // applied.
                switch (watchlistType)
                {
                    case Constants.SystemType.Face:
                        Message1 = Resources.NoFaceCamera;
                        Message2 = Resources.DoNotHavePermissionUseFaceWatchlist;
                        break;
                    case Constants.SystemType.People:
                        Message1 = Resources.NoPeopleCamera;
                        Message2 = Resources.DoNotHavePermisionUsePeopleWatchlist;
                        break;
                    case Constants.SystemType.Vehicle:
                        Message1 = Resources.NoVehicleCamera;
                        Message2 = Resources.DoNotHavePermisionUseVehicleWatchlist;
                        break;
                }

            }


        }



    }
}
