/*
 * Gives the DataGrid row at index 0 FirstRowStyle. Every other row, the new-item placeholder row
 * and any container that is not a DataGridRow get DataRowStyle.
 */
using System.Reflection.Emit;
using System.Resources;
using System.Windows;
using System.Windows.Controls;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    public class CustomRowStyleSelector : StyleSelector
    {
        public Style FirstRowStyle { get; set; }
        public Style DataRowStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (container is DataGridRow row && !row.IsNewItem)
            {
                // The index is read when WPF asks for a style. It is the row's position at that
                // moment, not a fixed property of the item.
                int index = row.GetIndex();
                if (index == 0)
                {
                    return FirstRowStyle;
                }
            }

            return DataRowStyle;
        }
    }
}
