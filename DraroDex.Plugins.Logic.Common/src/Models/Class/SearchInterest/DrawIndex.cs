/*
 * Bindable index, name and checked flag. Each setter stores the value and then raises
 * PropertyChanged with a literal property name, so renaming a property also means changing that
 * string.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;

namespace DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest
{
    public class DrawIndex: ViewModelBase
    {
        private int _Index;
        public int Index
        {
            get => _Index;
            set
            {
                _Index = value;
                OnPropertyChanged("Index");
            }
        }
        private String _Name;
        public String Name
        {
            get => _Name;
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get => _IsChecked;
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
        public DrawIndex()
        {
           
        }
    }
}
