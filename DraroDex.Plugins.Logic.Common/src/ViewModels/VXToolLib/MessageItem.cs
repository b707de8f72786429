/*
 * Holds one server message record for data binding. Each setter stores its value and raises
 * PropertyChanged with the property's name, except IPAddress, whose setter raises nothing, so
 * bound views do not refresh when it changes.
 */
using System.ComponentModel;

namespace DraroDex.Plugins.Logic.Common.ViewModels.VXToolLib
{
    public class MessageItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This method is public, so outside code can raise a notification for any property name.
        /// Names are passed as string literals, so renaming a property means updating its string
        /// too.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _ServerID;

        public string ServerID
        {
            get { return _ServerID; }
            set
            {
                _ServerID = value;
                OnPropertyChanged("ServerID");
            }
        }

        private string _IPAddress;

        public string IPAddress
        {
            get { return _IPAddress; }
            set { _IPAddress = value; }
        }

        private string _Code;

        public string Code
        {
            get { return _Code; }
            set
            {
                _Code = value;
                OnPropertyChanged("Code");
            }
        }

        private string _Message;

        public string Message
        {
            get { return _Message; }
            set
            {
                _Message = value;
                OnPropertyChanged("Message");
            }
        }

        private string _MatchingListID;

        public string MatchingListID
        {
            get { return _MatchingListID; }
            set
            {
                _MatchingListID = value;
                OnPropertyChanged("MatchingListID");
            }
        }

        private string _CategoryID;

        public string CategoryID
        {
            get { return _CategoryID; }
            set
            {
                _CategoryID = value;
                OnPropertyChanged("CategoryID");
            }
        }
    }
}
