/*
 * Turns an editable ComboBox into a type-to-filter list. FilterItem, installed on the default view
 * of ItemsSource, keeps DataItem entries whose DisplayText contains the typed text, ignoring case.
 * OnPreviewKeyDown stores the text before each key in _OldFilter, and OnKeyUp compares against it
 * to decide whether to refresh the view, clear the selection and open the drop-down.
 * _CurrentFilter keeps the last typed filter for Escape to restore. _IsShowAll lets the toggle
 * button, or a focus loss with a selection, show all items until the next key press. Tab, Enter
 * and focus loss with nothing selected pick the first matching item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class FilteredComboBox : ComboBox
    {
        /// <summary>
        /// Both parts are looked up in the applied template on each access; either is null before
        /// the template is applied or when the template lacks that part.
        /// </summary>
        protected TextBox EditableTextBox => this.GetTemplateChild("PART_EditableTextBox") as TextBox;

        protected ToggleButton ToggeButton => this.GetTemplateChild("ToggleButton") as ToggleButton;

        private string _OldFilter = string.Empty;
        private string _CurrentFilter = string.Empty;
        private bool _IsShowAll = false;

        /// <summary>
        /// Every binding to the same collection shares its default view, so this filter affects
        /// those bindings too. The old source's filter is removed so it stops hiding items there.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (newValue != null)
            {
                var view = CollectionViewSource.GetDefaultView(newValue);
                view.Filter = FilterItem;
            }
            if (oldValue != null)
            {
                var view = CollectionViewSource.GetDefaultView(oldValue);
                if (view != null)
                    view.Filter = null;
            }

            base.OnItemsSourceChanged(oldValue, newValue);
        }

        /// <summary>
        /// Tab, Enter, Escape and LeftCtrl skip the base handler, and Down also opens the list. In
        /// every case _IsShowAll is reset, and the text before this key is saved as _OldFilter for
        /// OnKeyUp.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Tab, Enter to Hide control
            switch (e.Key)
            {
                case Key.Tab:
                case Key.Enter:
                    IsDropDownOpen = false;
                    break;

                case Key.Escape:
                    IsDropDownOpen = false;
                    SelectedIndex = -1;
                    // Escape drops the selection and puts back the last typed filter, so the box
                    // shows what the user typed rather than the chosen item.
                    Text = _CurrentFilter;
                    break;

                case Key.LeftCtrl:
                    IsDropDownOpen = true;
                    break;

                default:
                    if (e.Key == Key.Down)
                        IsDropDownOpen = true;

                    base.OnPreviewKeyDown(e);
                    break;
            }

            _IsShowAll = false;
            _OldFilter = Text;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    if (Items.CurrentPosition > 0)
                        Items.MoveCurrentToPrevious();
                    break;

                case Key.Down:
                    if (Items.CurrentPosition < Items.Count - 1)
                        Items.MoveCurrentToNext();
                    break;

                case Key.C:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    // A plain C without Ctrl is typed text and falls through to the default
                    // branch; Ctrl+C or a released Ctrl only re-runs the filter.
                    if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == 0)
                        goto default;
                    RefreshFilter();
                    break;

                case Key.Tab:
                case Key.Enter:
                    // With no selection, the first item in source order whose lower-cased
                    // DisplayText contains the trimmed, lower-cased text is selected; for example,
                    // " on " matches "Station". With no match, the text is cleared. ItemsSource
                    // must be a sequence of DataItem for the cast to succeed.
                    if (SelectedItem == null)
                    {
                        if (!string.IsNullOrWhiteSpace(Text.Trim()))
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                DataItem dataItem = new List<DataItem>((IEnumerable<DataItem>)ItemsSource).FirstOrDefault<DataItem>(p => (p as DataItem).DisplayText.ToLower().Contains(Text.Trim().ToLower()) == true);
                                if (dataItem != null)
                                    this.SelectedItem = dataItem;
                                else
                                    Text = string.Empty;
                            });
                        }
                    }
                    else
                        ClearFilter();
                    break;

                case Key.Back:
                case Key.Delete:
                    // When the whole text is selected, deleting it empties the box, clears the
                    // selection and opens the list. The filter is refreshed in every case so it
                    // matches what remains.
                    if (EditableTextBox.SelectionStart == 0 && EditableTextBox.SelectionLength == EditableTextBox.Text.Length)
                    {
                        IsDropDownOpen = true;
                        SelectedIndex = -1;
                        Text = string.Empty;
                    }
                    RefreshFilter();
                    break;

                default:
                    // Keys whose name is not purely letters and digits count as special, so Space,
                    // OemComma and similar keys skip filtering; Shift, caret movement keys and
                    // Ctrl+A count as special too.
                    if (!IsSpecialKey(e.Key))
                    {
                        if (EditableTextBox.SelectionStart == 0 && EditableTextBox.SelectionLength == EditableTextBox.Text.Length)
                            Text = string.Empty;

                        // The typed text is captured here and written back after base.OnKeyUp,
                        // with the caret at its end, so it survives the selection reset and the
                        // base handling.
                        var OldFilter = Text;
                        // Only a change triggers filtering: _OldFilter "ho" and Text "hon" refresh
                        // the view, drop the selection and open the list.
                        if (Text != _OldFilter)
                        {
                            RefreshFilter();
                            SelectedIndex = -1;
                            IsDropDownOpen = true;
                        }

                        base.OnKeyUp(e);

                        _CurrentFilter = OldFilter;
                        EditableTextBox.Text = OldFilter;
                        EditableTextBox.CaretIndex = OldFilter.Length;
                    }
                    break;
            }
        }

        private bool IsSpecialKey(Key key)
        {
            if (key == Key.LeftShift || key == Key.RightShift || key == Key.Left || key == Key.Right
                || key == Key.Home || key == Key.End
                || (key == Key.A && (Keyboard.Modifiers & ModifierKeys.Control) != 0))
                return true;

            Regex oRegEx = new Regex("^[a-zA-Z0-9]+$");
            return (!oRegEx.IsMatch(key.ToString()));
        }

        /// <summary>
        /// Refresh re-runs FilterItem over every item of the shared default view.
        /// </summary>
        private void RefreshFilter()
        {
            if (ItemsSource == null)
                return;

            var view = CollectionViewSource.GetDefaultView(ItemsSource);
            view.Refresh();
        }

        private void ClearFilter()
        {
            EditableTextBox.Text = string.Empty;
            Text = string.Empty;
            _CurrentFilter = string.Empty;
            RefreshFilter();
        }

        /// <summary>
        /// Items must be DataItem with a non-null DisplayText, or the cast or ToLower throws. For
        /// Text "on", "Station" is shown and "Harbor" is hidden.
        /// </summary>
        private bool FilterItem(object value)
        {
            // check value null
            if (value == null)
                return false;

            // check length text
            if (Text.Length == 0)
                return true;

            // check show all value
            if (_IsShowAll)
                return true;

            // check item with text 
            var o_dataItem = (DataItem)value;
            string strDisplayText = o_dataItem.DisplayText.ToLower();
            var startsWithText = strDisplayText.StartsWith(Text, StringComparison.OrdinalIgnoreCase);
            var containsText = strDisplayText.IndexOf(Text.ToLower(), StringComparison.OrdinalIgnoreCase) >= 0;
            return startsWithText || containsText;
        }

        /// <summary>
        /// The template must have PART_EditableTextBox, because its LostFocus is hooked without a
        /// null check; the toggle button is optional. Turning off IsTextSearchEnabled stops the
        /// built-in prefix search from selecting items while a filter is typed.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            EditableTextBox.LostFocus += EditableTextBox_LostFocus;
            if (ToggeButton != null)
                this.ToggeButton.Click += ToggleButton_Click;

            this.IsTextSearchEnabled = false;
        }

        /// <summary>
        /// When nothing is selected, this uses the same first-match rule as Tab and Enter. With a
        /// selection, it resets the filter and sets _IsShowAll so every item shows.
        /// </summary>
        private void EditableTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (SelectedItem == null)
            {
                if (!string.IsNullOrWhiteSpace(Text.Trim()))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        DataItem dataItem = new List<DataItem>((IEnumerable<DataItem>)ItemsSource).FirstOrDefault<DataItem>(p => (p as DataItem).DisplayText.ToLower().Contains(Text.Trim().ToLower()) == true);
                        if (dataItem != null)
                            this.SelectedItem = dataItem;
                        else
                            Text = string.Empty;
                    });
                }
            }
            else
            {
                _CurrentFilter = string.Empty;
                _IsShowAll = true;
                RefreshFilter();
            }
        }

        /// <summary>
        /// Clicking the toggle shows all items whatever the text says, until the next key press
        /// clears _IsShowAll.
        /// </summary>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            _IsShowAll = true;
            RefreshFilter();
        }

        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);

            if (this.SelectedItem != null)
            {
                // This is queued at Loaded priority so item containers exist before the selected
                // one is looked up; a null container is skipped.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {

                    var i = this.SelectedIndex;
                    if (i >= 0)
                    {
                        var item = this.ItemContainerGenerator.ContainerFromIndex(i) as ComboBoxItem;
                        if (item != null)
                            item.BringIntoView();
                    }
                }));
            }
        }
    }
}
