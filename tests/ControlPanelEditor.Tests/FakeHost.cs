/*
 * Stands in for the host application behind IExternalApp. Item pickers answer from a queue filled
 * by Pick: each picker call takes one entry and maps its ids to the fixed items, so a test queues
 * one entry per call, and Dequeue throws on an empty queue. Filtered picker calls record their
 * filters in Filters. Confirmations record their caption and return ConfirmationAnswer. Values are
 * handed out as a copy taken under a lock on the dictionary.
 */
using ControlPanelEditorIntegration.Interface;
using ControlPanels.Managed;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ControlPanelEditor.Tests
{
	/// <summary>
	/// The test's host: fixed items, answers queued by the test, and a record of what the editor
	/// asked for.
	/// </summary>
	public class FakeHost : IExternalApp
	{
		public Dictionary<string, ControlPanelItem> Items { get; } = new[]
		{
			Item("cpu", "CPU load", ItemType.Text, ItemValueClass.UsageRatio),
			Item("memory", "Memory used", ItemType.Text, ItemValueClass.MemorySize),
			Item("net", "Network in", ItemType.Text, ItemValueClass.Bitrate),
			Item("status", "Server", ItemType.Text, ItemValueClass.OnlineStatus),
			Item("restart", "Restart service", ItemType.Button, ItemValueClass.Undefined),
			Item("record", "Recording", ItemType.Switch, ItemValueClass.Boolean),
		}.ToDictionary(i => i.Id);

		/// <summary>
		/// Item ids the pickers answer with next, one entry per call.
		/// </summary>
		public Queue<string[]> Picks { get; } = new();

		/// <summary>
		/// One entry per filtered picker call, in call order.
		/// </summary>
		public List<(ItemType, ItemValueClass)[]> Filters { get; } = new();

		public bool ConfirmationAnswer { get; set; }

		public List<string> Confirmations { get; } = new();

		public Dictionary<string, ControlPanelItemValue> Values { get; } = new();

		public static ControlPanelItem Item(string id, string title, ItemType type, ItemValueClass valueClass) =>
			new() { ResourceId = 7, Id = id, Title = title, Type = type, Class = valueClass };

		public void Pick(params string[] ids) => Picks.Enqueue(ids);

		/// <summary>
		/// An id missing from Items throws KeyNotFoundException.
		/// </summary>
		private ControlPanelItem[] NextPick() => Picks.Dequeue().Select(id => Items[id]).ToArray();

		public bool OpenSelectIconDialog(ref string icon)
		{
			icon = "picked-icon";
			return true;
		}

		/// <summary>
		/// Single-item pickers return the first id of the queued entry, or null when the entry is
		/// empty.
		/// </summary>
		public ControlPanelItem SelectControlPanelItem(string id = null!) => NextPick().FirstOrDefault()!;

		public ControlPanelItem SelectControlPanelItem((ItemType, ItemValueClass)[] itemsTypes, string id = null!)
		{
			Filters.Add(itemsTypes);
			return NextPick().FirstOrDefault()!;
		}

		public ControlPanelItem[] SelectControlPanelItems() => NextPick();

		public ControlPanelItem[] SelectControlPanelItems((ItemType, ItemValueClass)[] itemsTypes)
		{
			Filters.Add(itemsTypes);
			return NextPick();
		}

		public Bitmap LoadIcon(string icon) => null!;

		public Dictionary<string, ControlPanelItemValue> GetItemsValues()
		{
			// Returns a snapshot, so callers never hold the live dictionary that tests change
			// under this same lock.
			lock (Values)
				return new Dictionary<string, ControlPanelItemValue>(Values);
		}

		/// <summary>
		/// Returns a copy, so removing an id from Items later leaves the returned dictionary
		/// unchanged.
		/// </summary>
		public Task<Dictionary<string, ControlPanelItem>> GetItemsAsync() =>
			Task.FromResult(new Dictionary<string, ControlPanelItem>(Items));

		public bool ShowConfirmation(string question, string info, string caption, MessageBoxIcon icon = MessageBoxIcon.Question, string id = null!, CancellationToken cancellationToken = default)
		{
			// Only the caption is recorded, which is what tests count confirmations by.
			Confirmations.Add(caption);
			return ConfirmationAnswer;
		}
	}
}
