/*
 * A user control that exposes a background brush BG and an IsExcluded flag as change-notifying
 * properties and sets itself as DataContext, so its own XAML binds to them directly.
 */
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.Security;
using System.Windows.Media;


namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    public partial class ColorSelection : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        private Brush _BG;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling member's name; BG and IsExcluded raise
        /// PropertyChanged themselves instead of going through this helper.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangingEventHandler PropertyChanging;
        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        public Brush BG
        {
            get
            {
                return _BG;
            }
            set
            {
                // Notification is raised on every assignment, even when the new brush equals the
                // old one.
                _BG = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BG)));
            }
        }

        public bool IsExcluded { get => _IsExcluded; set { _IsExcluded = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsExcluded")); } }
        private bool _IsExcluded = false;

        public ColorSelection()
        {
            InitializeComponent();
            this.DataContext = this;
        }

    }
}
