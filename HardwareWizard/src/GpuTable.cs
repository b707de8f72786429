using System;
using System.ComponentModel;

namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    /// <summary>
    /// The rows of the GPU table. A reset of the list (ResetBindings) is reported as Refreshed, so
    /// the views reload every row.
    /// </summary>
    public class GpuTable
    {
        public GpuTable()
        {
            Items = new BindingList<GpuTableItem>();
            Items.ListChanged += Items_ListChanged;
        }

        public event EventHandler Refreshed;

        public BindingList<GpuTableItem> Items { get; private set; }

        /// <summary>
        /// The list the grids show.
        /// </summary>
        public object ItemsSource => Items;

        /// <summary>
        /// Every row of the list is shown.
        /// </summary>
        public bool GetIsItemVisible(int listSourceRow)
        {
            return listSourceRow >= 0 && listSourceRow < Items.Count;
        }

        private void Items_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.Reset)
            {
                Refreshed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
