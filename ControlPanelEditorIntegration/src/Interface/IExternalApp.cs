using ControlPanels.Managed;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;

namespace ControlPanelEditorIntegration.Interface
{
    /// <summary>
    /// Control panel editor integration external app interface.
    /// </summary>
    public interface IExternalApp
    {
        /// <summary>
        /// Open icon select dialog.
        /// </summary>
        /// <param name="icon">Icon.</param>
        /// <returns>Returns if user has selected icon.</returns>
        bool OpenSelectIconDialog(ref string icon);

        /// <summary>
        /// Select control panel item.
        /// </summary>
        /// <param name="id">Id (optional).</param>
        /// <returns>Returns control panel item.</returns>
        ControlPanelItem SelectControlPanelItem(string id = null);

        /// <summary>
        /// Select control panel item.
        /// </summary>
        /// <param name="itemsTypes">Items types (optional).</param>
        /// <param name="id">Id (optional).</param>
        /// <returns>Returns control panel item.</returns>
        ControlPanelItem SelectControlPanelItem((ItemType, ItemValueClass)[] itemsTypes, string id = null);

        /// <summary>
        /// Select control panel items.
        /// </summary>
        /// <returns>Returns control panel items.</returns>
        ControlPanelItem[] SelectControlPanelItems();

        /// <summary>
        /// Select control panel items.
        /// </summary>
        /// <param name="itemsTypes">Items types (optional).</param>
        /// <returns>Returns control panel items.</returns>
        ControlPanelItem[] SelectControlPanelItems((ItemType, ItemValueClass)[] itemsTypes);

        /// <summary>
        /// Gets icon from file path.
        /// </summary>
        /// <param name="icon">Icon.</param>
        /// <returns>Returns icon image.</returns>
        Bitmap LoadIcon(string icon);

        /// <summary>
        /// Gets items values.
        /// </summary>
        /// <returns>Returns items values.</returns>
        Dictionary<string, ControlPanelItemValue> GetItemsValues();

        /// <summary>
        /// Gets items.
        /// </summary>
        /// <returns>Returns items.</returns>
        Task<Dictionary<string, ControlPanelItem>> GetItemsAsync();

        /// <summary>
        /// Show confirmation message.
        /// </summary>
        /// <param name="question">Question.</param>
        /// <param name="info">Info.</param>
        /// <param name="caption">Caption.</param>
        /// <param name="icon">Icon.</param>
        /// <param name="id">Id (optional).</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Return if user has confirmed.</returns>
        bool ShowConfirmation(string question, string info, string caption, MessageBoxIcon icon = MessageBoxIcon.Question, string id = null, CancellationToken cancellationToken = default);
    }
}
