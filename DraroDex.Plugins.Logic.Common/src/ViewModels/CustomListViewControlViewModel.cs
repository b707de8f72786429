/*
 * Implements a wheel-style picker on top of ListView. The item list is a ring that is rotated in
 * place so the selected entry always sits at row FixedIndex, and the rows around it shrink and
 * fade with distance. OnInitialized fills the list once from DataType: two-digit numbers, 12- or
 * 24-hour values, or the culture's AM/PM designators. It then rotates the list so SelectedValue
 * lands at FixedIndex. After that, every selection change, whether from a click, the wheel or the
 * arrow keys, goes through OnSelectionChanged, which rotates the list again, rebinds it, writes
 * the new SelectedValue and restyles the visible rows.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common.Properties;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class CustomListViewControlViewModel : ListView
    {
        /// <summary>
        /// Row that always shows the selected entry; OnInitialized and OnSelectionChanged rotate
        /// the list by offsets measured from this row and then set SelectedIndex to it.
        /// </summary>
        public static readonly DependencyProperty FixedIndexProperty = DependencyProperty.Register(
           "FixedIndex", typeof(int),
           typeof(CustomListViewControlViewModel),
           new FrameworkPropertyMetadata(default(int), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
           );

        /// <summary>
        /// Registered on this type under the same name as the inherited Selector.SelectedValue, so
        /// it is a separate property; it holds the chosen entry as text, and OnInitialized reads it
        /// to decide the starting rotation.
        /// </summary>
        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register(
            "SelectedValue", typeof(string),
            typeof(CustomListViewControlViewModel),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
            );

        /// <summary>
        /// For the Original data type this is the number of entries generated; the hour and AM/PM
        /// branches of OnInitialized overwrite it with 12, 24 or 2.
        /// </summary>
        public static readonly DependencyProperty ItemCountProperty = DependencyProperty.Register(
            "ItemCount", typeof(int),
            typeof(CustomListViewControlViewModel),
            new FrameworkPropertyMetadata(default(int), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
            );

        public static readonly DependencyProperty DataTypeProperty = DependencyProperty.Register(
            "DataType", typeof(DataTypeEnums),
            typeof(CustomListViewControlViewModel),
            new FrameworkPropertyMetadata(default(DataTypeEnums), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
            );

        /// <summary>
        /// The default list in the metadata is one object shared by every instance that does not
        /// set its own value; the AM/PM branch of OnInitialized replaces it with a fresh list.
        /// </summary>
        public static readonly DependencyProperty DataItemsProperty = DependencyProperty.Register(
             "DataItems", typeof(List<String>),
             typeof(CustomListViewControlViewModel),
             new FrameworkPropertyMetadata(new List<string>(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
             );

        /// <summary>
        /// Read only by the hour branch of OnInitialized: true gives 00 to 23, false gives 01 to
        /// 12. Only the second constructor sets it, so it has to be set before the control is
        /// initialized.
        /// </summary>
        public bool Is24HourFormatValue;
        /// <summary>
        /// Backing list bound to ItemsSource and rotated in place; because it is a plain List with
        /// no change notification, the view only sees a new order after ItemsSource is reassigned.
        /// </summary>
        private List<string> items = new List<string>();
        /// <summary>
        /// Stops OnSelectionChanged from re-entering itself when it sets ItemsSource and
        /// SelectedIndex, since both raise another selection change.
        /// </summary>
        private bool isProcessing = false;
        private bool isHandlingItemSelection = false;

        public int FixedIndex
        {
            get => Convert.ToInt32(GetValue(FixedIndexProperty));
            set => SetValue(FixedIndexProperty, value);
        }

        public string SelectedValue
        {
            get
            {
                // Formats the stored object as text, so a null value reads back as an empty
                // string.
                string strValue = $"{GetValue(SelectedValueProperty)}";
                return strValue;
            }
            set => SetValue(SelectedValueProperty, value);
        }

        public int ItemCount
        {
            get => Convert.ToInt32(GetValue(ItemCountProperty));
            set => SetValue(ItemCountProperty, value);
        }

        public DataTypeEnums DataType
        {
            get => (DataTypeEnums)(GetValue(DataTypeProperty));
            set => SetValue(DataTypeProperty, value);
        }

        public List<string> DataItems
        {
            get => (List<String>)(GetValue(DataItemsProperty));
            set => SetValue(DataItemsProperty, value);
        }

        public CustomListViewControlViewModel()
        {
            PreviewMouseWheel += MyListView_PreviewMouseWheel;
            Loaded += OnLoaded;
        }

        public CustomListViewControlViewModel(bool is24HourFormat)
        {
            PreviewMouseWheel += MyListView_PreviewMouseWheel;
            Loaded += OnLoaded;
            Is24HourFormatValue = is24HourFormat;
        }

        private void MyListView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            HandleItemSelection(e.Delta);
        }

        /// <summary>
        /// Up and Down become a one-row move; every other key is marked handled, so the list's own
        /// key-down handling does not act on it.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Up)
            {
                // Up passes a negative delta, which HandleItemSelection turns into SelectedIndex +
                // 1.
                HandleItemSelection(-1);
            }
            else if (e.Key == Key.Down)
            {
                HandleItemSelection(1);
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Example: with FixedIndex 3 and a click on row 5, diff is 2, so AdjustListItems moves the
        /// first two entries to the end and the clicked entry now sits at row 3. Setting
        /// SelectedIndex back to 3 then keeps that same entry selected. A click above the fixed row
        /// gives a negative diff and rotates the other way.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // The nested selection changes raised further down land here and return at once.
            if (isProcessing) return;

            isProcessing = true;

            int newSelectedIndex = SelectedIndex;
            var diff = newSelectedIndex - FixedIndex;
            AdjustListItems(diff);
            // Setting null first makes the view drop and rebuild its rows; assigning the same List
            // instance again would not change the property and would not refresh it.
            ItemsSource = null;
            ItemsSource = items;
            SelectedIndex = FixedIndex;
            // SelectedItem is now the entry at FixedIndex, so the bound SelectedValue follows the
            // rotation.
            SelectedValue = $"{SelectedItem}";

            ScrollIntoView(SelectedItem);
            // Restyling runs after the rows are rebuilt; rows that have no container yet are
            // skipped inside.
            ChangeStyleForListViewItem();

            isProcessing = false;
        }

        /// <summary>
        /// Runs once, when the control finishes initialization after its markup values have been
        /// applied, so DataType, ItemCount, SelectedValue and FixedIndex must be known by then.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            switch (DataType)
            {
                case DataTypeEnums.Original:
                    // ItemCount 60 gives "00" to "59"; a count of zero or less gives an empty
                    // list.
                    for (var i = 0; i <= ItemCount - 1; i++)
                    {
                        items.Add($"{i:D2}");
                    }

                    break;
                case DataTypeEnums.CustomWithHourListValues:
                    if (!Is24HourFormatValue)
                    {
                        ItemCount = 12;
                        for (var i = 1; i <= 12; i++)
                        {
                            items.Add($"{i:D2}");
                        }
                    }
                    else
                    {
                        ItemCount = 24;
                        for (var i = 0; i <= 23; i++)
                        {
                            items.Add($"{i:D2}");
                        }
                    }

                    break;
                case DataTypeEnums.CustomWithListValues:
                    string amDesignator = DraroDex.Plugins.Logic.Common.Properties.Resources.Culture.DateTimeFormat.AMDesignator;
                    string pmDesignator = DraroDex.Plugins.Logic.Common.Properties.Resources.Culture.DateTimeFormat.PMDesignator;
                    DataItems = new List<string> { amDesignator, pmDesignator };
                    ItemCount = DataItems.Count;
                    // From here items and DataItems are the same list object, so every later
                    // rotation also reorders DataItems.
                    items = DataItems;
                    break;
            }

            // Example: 24-hour list, SelectedValue "10" and FixedIndex 3. IndexOf gives 10, so
            // diff is 7, the first seven entries move to the end, and "10" sits at row 3. If
            // SelectedValue is not in the list, IndexOf returns -1 and the list is rotated right
            // by FixedIndex + 1, which puts the last entry at the fixed row.
            var matchItemIndex = items.IndexOf(SelectedValue) - FixedIndex;
            AdjustListItems(matchItemIndex);
            ItemsSource = items;
            // This raises OnSelectionChanged with a diff of 0, which leaves the order unchanged
            // but writes SelectedValue from the fixed row.
            SelectedIndex = FixedIndex;
            ScrollIntoView(SelectedItem);
        }

        /// <summary>
        /// Item containers exist only once the control is loaded, so the first styling pass runs
        /// here.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ChangeStyleForListViewItem();
        }

        /// <summary>
        /// A positive delta moves the selection one row toward the top, but only while the current
        /// row is above the last one; a negative delta moves it one row down. The new SelectedIndex
        /// then goes through OnSelectionChanged, which rotates the list so the new entry comes back
        /// to FixedIndex.
        /// </summary>
        private void HandleItemSelection(int delta)
        {
            if (isHandlingItemSelection) return;

            isHandlingItemSelection = true;

            int selectedIndex = SelectedIndex;

            if (delta > 0)
            {
                if (selectedIndex < items.Count - 1)
                    SelectedIndex = selectedIndex - 1;
            }
            else if (delta < 0)
            {
                SelectedIndex = selectedIndex + 1;
            }

            ScrollIntoView(SelectedItem);

            isHandlingItemSelection = false;
        }

        /// <summary>
        /// Rotates items in place. A positive diff moves the first diff entries to the end, and
        /// zero or a negative diff moves the last |diff| entries to the front. Example: [A,B,C,D,E]
        /// with diff 2 becomes [C,D,E,A,B], and with diff -2 it becomes [D,E,A,B,C]. |diff| must
        /// not exceed the item count, or the indexing throws.
        /// </summary>
        private void AdjustListItems(int diff)
        {
            var movedItems = new List<string>();
            if (diff > 0)
            {
                for (var i = 0; i <= Math.Abs(diff) - 1; i++)
                {
                    movedItems.Add(items[i]);
                }

                foreach (var movedItem in movedItems)
                {
                    // Removal is by value (the first equal entry), so the rotation stays exact
                    // only while entries are distinct, as they are in the numeric lists.
                    items.Remove(movedItem);
                }

                foreach (var movedItem in movedItems)
                {
                    items.Add(movedItem);
                }
            }
            else
            {
                for (var i = items.Count - Math.Abs(diff); i <= items.Count - 1; i++)
                {
                    movedItems.Add(items[i]);
                }

                foreach (var movedItem in movedItems)
                {
                    items.Remove(movedItem);
                }

                for (var i = 0; i <= Math.Abs(diff) - 1; i++)
                {
                    // Inserting at rising indexes keeps the moved block in its original order.
                    items.Insert(i, movedItems[i]);
                }
            }
        }


        /// <summary>
        /// Sizes the selected row and up to four rows on each side by distance. Distance 0 gets a
        /// 26 px shaded border and font size 14 at full opacity; distances 1 to 4 get 22/12/0.9,
        /// 14/10/0.7, 12/8/0.5 and 10/6/0.3 for border, font size and opacity. Rows farther away
        /// keep whatever they were last given. Nothing happens while SelectedIndex is -1.
        /// </summary>
        public void ChangeStyleForListViewItem()
        {
            if (SelectedIndex >= 0)
            {
                for (var i = 0; i <= items.Count - 1; i++)
                {
                    // ContainerFromIndex returns null for rows that have no generated container,
                    // and those rows are skipped.
                    var listViewItem = (ListViewItem)ItemContainerGenerator.ContainerFromIndex(i);
                    if (listViewItem != null)
                    {
                        listViewItem.HorizontalContentAlignment = HorizontalAlignment.Center;
                        if (SelectedIndex == i)
                        {
                            // The item template must contain elements named bdSelectedItem and
                            // tblContent; when one is missing, that part of the styling is
                            // silently skipped.
                            var border = FindChild<Border>(listViewItem, "bdSelectedItem");
                            if (border != null)
                            {
                                border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CCABABAB"));
                                border.Width = 26;
                                border.Height = 26;
                            }

                            var textBlock = FindChild<TextBlock>(listViewItem, "tblContent");
                            if (textBlock != null)
                            {
                                textBlock.FontSize = 14;
                                textBlock.Opacity = 1;
                                textBlock.FontWeight = FontWeights.Normal;
                            }
                        }
                        else if (Math.Abs(SelectedIndex - i) == 1)
                        {
                            var border = FindChild<Border>(listViewItem, "bdSelectedItem");
                            if (border != null)
                            {
                                border.Width = 22;
                                border.Height = 22;
                            }

                            var textBlock = FindChild<TextBlock>(listViewItem, "tblContent");
                            if (textBlock != null)
                            {
                                textBlock.FontSize = 12;
                                textBlock.Opacity = 0.9;
                            }
                        }
                        else if (Math.Abs(SelectedIndex - i) == 2)
                        {
                            var border = FindChild<Border>(listViewItem, "bdSelectedItem");
                            if (border != null)
                            {
                                border.Width = 14;
                                border.Height = 14;
                            }

                            var textBlock = FindChild<TextBlock>(listViewItem, "tblContent");
                            if (textBlock != null)
                            {
                                textBlock.FontSize = 10;
                                textBlock.Opacity = 0.7;
                            }
                        }
                        else if (Math.Abs(SelectedIndex - i) == 3)
                        {
                            var border = FindChild<Border>(listViewItem, "bdSelectedItem");
                            if (border != null)
                            {
                                border.Width = 12;
                                border.Height = 12;
                            }
                            var textBlock = FindChild<TextBlock>(listViewItem, "tblContent");
                            if (textBlock != null)
                            {
                                textBlock.FontSize = 8;
                                textBlock.Opacity = 0.5;
                            }
                        }
                        else if (Math.Abs(SelectedIndex - i) == 4)
                        {
                            var border = FindChild<Border>(listViewItem, "bdSelectedItem");
                            if (border != null)
                            {
                                border.Width = 10;
                                border.Height = 10;
                            }

                            var textBlock = FindChild<TextBlock>(listViewItem, "tblContent");
                            if (textBlock != null)
                            {
                                textBlock.FontSize = 6;
                                textBlock.Opacity = 0.3;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree below parent for the first element of type T whose
        /// Name equals childName. Children that are not FrameworkElements cannot match by name, but
        /// their subtrees are still searched. Returns null when nothing matches.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName)
            where T : DependencyObject
        {
            for (var i = 0; i <= VisualTreeHelper.GetChildrenCount(parent) - 1; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T && (child as FrameworkElement)?.Name == childName)
                {
                    return (T)child;
                }

                var grandChild = FindChild<T>(child, childName);
                if (grandChild != null)
                {
                    return grandChild;
                }
            }

            return null;
        }

        /// <summary>
        /// The alias members share values with the first three, so a switch on DataType treats
        /// MinSec and OtherDate as Original, Hour as CustomWithHourListValues and TT as
        /// CustomWithListValues.
        /// </summary>
        public enum DataTypeEnums
        {
            Original = 0,
            CustomWithListValues = 1,
            CustomWithHourListValues = 2,
            // The names the time pickers use: two-digit minutes/seconds, hours, and AM/PM.
            MinSec = Original,
            OtherDate = Original,
            Hour = CustomWithHourListValues,
            TT = CustomWithListValues
        }
    }
}
