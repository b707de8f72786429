/*
 * Base for the per-kind alarm presets, holding an observable list of event items and two
 * filter-control flags. AlarmPresetEventList has no constructor to create it, so it starts null.
 * Dispose only marks the instance as disposed and neither clears nor disposes that list.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class AlarmRequestPreset : ViewModelBase, IDisposable
    {
        public ObservableCollection<AlarmItemPreset> AlarmPresetEventList { get; set; }
        
        public bool IsFilterControlTurnOn { get; set; }
        public bool IsFilterControlVisible { get; set; }

        private bool _DisposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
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
