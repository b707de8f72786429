/*
 * A templated text box that shows a popup list of earlier entries matching what is typed. Each
 * change to InputText runs Filter. Filter rebuilds FilteredItems from ItemsSource with a
 * case-insensitive substring match, then opens the popup only if there are matches and the control
 * has keyboard focus. In default mode the strings are loaded, saved and deleted through
 * InputHistoryService for CurrentUserID. Otherwise ItemsSource holds objects whose UserID and
 * Histories properties are read by reflection, and saving and deleting go to SaveCommand and
 * DeleteCommand. The template must supply PART_TextBox, PART_ListBox and PART_Popup, and a remove
 * button named PART_RemoveButton inside each item.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Commands;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.UI.Common.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace DraroDex.Plugins.UI.Common.Common.Classes
{
    public class AutocompleteTextBox : Control
    {
        /// <summary>
        /// Used only in default mode. Every call is keyed by CurrentUserID.
        /// </summary>
        private InputHistoryService _historyService;

        static AutocompleteTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(AutocompleteTextBox),
                new FrameworkPropertyMetadata(typeof(AutocompleteTextBox)));
        }

        /// <summary>
        /// Rebuilt from scratch on each Filter call and kept free of duplicates. SelectedIndex and
        /// Move refer to positions in this list.
        /// </summary>
        public ObservableCollection<object> FilteredItems { get; } = new ObservableCollection<object>();

        /// <summary>
        /// Until Loaded has run, Filter treats the control as not being typed in, so text set
        /// during start-up never opens the popup.
        /// </summary>
        private bool _isLoaded = false;
        public AutocompleteTextBox()
        {
            _historyService = new InputHistoryService();

            Loaded += (s, e) =>
            {
                // History is loaded here only if a user ID is already set. If it is not,
                // OnUserIDChanged loads it when the ID arrives.
                if (IsDefaultMode && !string.IsNullOrEmpty(CurrentUserID))
                {
                    LoadDefaultHistory();
                }

                _isLoaded = true;
            };
        }

        /// <summary>
        /// Runs whenever CurrentUserID changes. In default mode it reloads that user's history
        /// before filtering, so the list never shows the previous user's entries.
        /// </summary>
        private void OnUserIDChanged()
        {
            if (IsDefaultMode) LoadDefaultHistory();
            Filter(InputText);
        }

        private void LoadDefaultHistory()
        {
            var list = _historyService.Load(CurrentUserID);
            ItemsSource = new ObservableCollection<object>(list);
        }

        private void UpdateHistoryVisibility(bool isOpen)
        {
            IsPopupOpen = isOpen;
        }

        private TextBox _textBox;
        private ListBox _listBox;
        private Popup _popup;

        /// <summary>
        /// Cap on stored entries. It is passed to the history service and also applied to the
        /// in-memory collection in SaveToHistory.
        /// </summary>
        const int MaxItems = 20;

        public static readonly DependencyProperty CurrentUserIDProperty =
    DependencyProperty.Register(
        nameof(CurrentUserID),
        typeof(string),
        typeof(AutocompleteTextBox),
        new PropertyMetadata(string.Empty, (d, e) => ((AutocompleteTextBox)d).OnUserIDChanged()));
        public string CurrentUserID
        {
            get => (string)GetValue(CurrentUserIDProperty);
            set => SetValue(CurrentUserIDProperty, value);
        }

        public static readonly DependencyProperty InputTextProperty =
            DependencyProperty.Register(
                nameof(InputText),
                typeof(string),
                typeof(AutocompleteTextBox),
                new FrameworkPropertyMetadata("",
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnTextChanged));

        public string InputText
        {
            get => (string)GetValue(InputTextProperty);
            set => SetValue(InputTextProperty, value);
        }

        public static readonly DependencyProperty EnableHistoryProperty =
            DependencyProperty.Register(
                nameof(EnableHistory),
                typeof(bool),
                typeof(AutocompleteTextBox),
                new FrameworkPropertyMetadata(
                    true,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnEnableHistoryChanged));

        public bool EnableHistory
        {
            get => (bool)GetValue(EnableHistoryProperty);
            set => SetValue(EnableHistoryProperty, value);
        }

        /// <summary>
        /// Copies the new value into IsPopupOpen, so true opens the popup and false closes it.
        /// Filter assigns EnableHistory on every call, so this runs whenever that setting changes.
        /// </summary>
        private static void OnEnableHistoryChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var control = d as AutocompleteTextBox;
            if (control != null)
            {
                bool isOpen = (bool)e.NewValue;
                control.UpdateHistoryVisibility(isOpen);
            }
        }
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(AutocompleteTextBox),
                new PropertyMetadata(null));

        /// <summary>從外部取得或設定候選清單資料來源（IEnumerable）。</summary>
        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register("IsPopupOpen", typeof(bool), typeof(AutocompleteTextBox),
                new PropertyMetadata(false, OnIsPopupOpenChanged));

        public bool IsPopupOpen
        {
            get => (bool)GetValue(IsPopupOpenProperty);
            set => SetValue(IsPopupOpenProperty, value);
        }

        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(AutocompleteTextBox),
                new PropertyMetadata(-1));

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public static readonly DependencyProperty ItemSelectedCommandProperty =
            DependencyProperty.Register("ItemSelectedCommand", typeof(ICommand), typeof(AutocompleteTextBox),
                new PropertyMetadata(null));

        public ICommand ItemSelectedCommand
        {
            get => (ICommand)GetValue(ItemSelectedCommandProperty);
            set => SetValue(ItemSelectedCommandProperty, value);
        }

        // --- MaxLength 相依性屬性 ---
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register(
                nameof(MaxLength),
                typeof(int),
                typeof(AutocompleteTextBox),
                new PropertyMetadata(0, OnMaxLengthChanged));

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        /// <summary>
        /// If the template is not applied yet, _textBox is null and OnApplyTemplate copies the
        /// value later, but only when it is above zero.
        /// </summary>
        private static void OnMaxLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AutocompleteTextBox control = (AutocompleteTextBox)d;
            if (control._textBox != null)
            {
                control._textBox.MaxLength = (int)e.NewValue;
            }
        }
        // ---------------------------------

        private ICommand _removeItemCommand;

        /// <summary>
        /// Created on first use around RemoveItem, so a template can bind a remove button to it.
        /// </summary>
        public ICommand RemoveItemCommand
        {
            get
            {
                if (_removeItemCommand == null)
                    _removeItemCommand = new RelayCommand(RemoveItem);
                return _removeItemCommand;
            }
        }

        public static readonly DependencyProperty DeleteCommandProperty =
            DependencyProperty.Register(
                nameof(DeleteCommand),
                typeof(ICommand),
                typeof(AutocompleteTextBox),
                new PropertyMetadata(null));

        public ICommand DeleteCommand
        {
            get => (ICommand)GetValue(DeleteCommandProperty);
            set => SetValue(DeleteCommandProperty, value);
        }

        /// <summary>
        /// True selects InputHistoryService storage with plain strings. False selects reflection
        /// over per-user objects and the external Save and Delete commands.
        /// </summary>
        public static readonly DependencyProperty IsDefaultModeProperty =
            DependencyProperty.Register(
                nameof(IsDefaultMode),
                typeof(bool),
                typeof(AutocompleteTextBox),
                new PropertyMetadata(true));

        public bool IsDefaultMode
        {
            get => (bool)GetValue(IsDefaultModeProperty);
            set => SetValue(IsDefaultModeProperty, value);
        }

        public static readonly DependencyProperty SaveCommandProperty =
            DependencyProperty.Register(
                nameof(SaveCommand),
                typeof(ICommand),
                typeof(AutocompleteTextBox),
                new PropertyMetadata(null));

        public ICommand SaveCommand
        {
            get => (ICommand)GetValue(SaveCommandProperty);
            set => SetValue(SaveCommandProperty, value);
        }

        public static readonly DependencyProperty ReloadCommandProperty =
            DependencyProperty.Register(
                nameof(ReloadCommand),
                typeof(ICommand),
                typeof(AutocompleteTextBox),
                new PropertyMetadata(null));

        public ICommand ReloadCommand
        {
            get => (ICommand)GetValue(ReloadCommandProperty);
            set => SetValue(ReloadCommandProperty, value);
        }


        /// <summary>
        /// Handlers on the previous template's parts are removed before the parts are looked up
        /// again. This stops a reapplied template from leaving handlers on old elements. A missing
        /// part is skipped.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // 解除舊綁定
            if (_popup != null)
            {
                _popup.Opened -= OnPopupOpened;
            }

            // 解除舊 TextBox 綁定
            if (_textBox != null)
            {
                _textBox.PreviewKeyDown -= OnPreviewKeyDown;
                _textBox.GotFocus -= OnGotFocus;
                _textBox.LostFocus -= OnLostFocus;
            }

            // 重新取得模板元件
            _textBox = GetTemplateChild("PART_TextBox") as TextBox;
            _listBox = GetTemplateChild("PART_ListBox") as ListBox;
            _popup = GetTemplateChild("PART_Popup") as Popup;

            // 套用 MaxLength (如果模板剛好在此時重建)
            if (_textBox != null)
            {
                _textBox.PreviewKeyDown += OnPreviewKeyDown;
                _textBox.GotFocus += OnGotFocus;
                _textBox.LostFocus += OnLostFocus;

                if (MaxLength > 0)
                {
                    _textBox.MaxLength = MaxLength; // 相依性屬性在這裡覆蓋
                }
            }

            if (_listBox != null)
            {
                // Removing before adding keeps a single subscription when the same ListBox comes
                // back.
                _listBox.PreviewMouseLeftButtonDown -= OnItemClick;
                _listBox.PreviewMouseLeftButtonDown += OnItemClick;
                // handledEventsToo is true so OnRemoveClick still runs after the ListBox has
                // marked the mouse-down as handled.
                _listBox.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnRemoveClick), true); // 添加handledEventsToo = true
            }

            if (_popup != null)
            {
                _popup.Opened += OnPopupOpened;
            }

            // The nearest enclosing ScrollViewer is watched so the open popup follows the text box
            // while the page scrolls.
            var scrollViewer = FindParent<ScrollViewer>(this);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollChanged += (s, e) => OnRepositionPopup(s, EventArgs.Empty);
            }
        }

        private static void OnIsPopupOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var txtbox = d as AutocompleteTextBox;
            txtbox?.ScrollListBoxToTopOnPopupOpen((bool)e.NewValue);
        }

        private void OnPopupOpened(object sender, EventArgs e)
        {
            ScrollListBoxToTopOnPopupOpen(true);
        }

        private void ScrollListBoxToTopOnPopupOpen(bool isOpen)
        {
            if (isOpen && _popup != null && _listBox != null)
            {
                // Queued at Loaded priority so the list's items exist before scrolling. The popup
                // and list are checked again because the popup may have closed in the meantime.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (_popup == null || !_popup.IsOpen || _listBox == null || _listBox.Items.Count == 0)
                        return;

                    // Clears the list's highlight so a reopened popup starts with nothing
                    // selected.
                    _listBox.SelectedIndex = -1;
                    _listBox.UpdateLayout();
                    _listBox.ScrollIntoView(_listBox.Items[0]);

                    // 只滾動到頂（避免 Up/Down）
                    var sv = FindVisualChild<ScrollViewer>(_listBox);
                    sv?.ScrollToTop();

                    // The key is found in the resources of the box's default style (Themes/Generic.xaml).
                    var styleObj = FindResource("ScrollVerticalCommonStyle") as Style;
                    if (styleObj != null)
                    {
                        sv.Style = styleObj;
                    }
                }), System.Windows.Threading.DispatcherPriority.Loaded);
            }
        }


        /// <summary>
        /// Nudging HorizontalOffset and setting it back makes the Popup work out its position
        /// again, without leaving it moved.
        /// </summary>
        private void OnRepositionPopup(object sender, EventArgs e)
        {
            if (_popup != null && _popup.IsOpen)
            {
                var offset = _popup.HorizontalOffset;
                _popup.HorizontalOffset = offset + 0.1;
                _popup.HorizontalOffset = offset;
            }
        }

        /// <summary>
        /// Every InputText change refilters, including changes from two-way binding and from
        /// CommitSelection.
        /// </summary>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (AutocompleteTextBox)d;
            ctrl.Filter((string)e.NewValue);
        }
        /// <summary>
        /// ReloadCommand runs first so an external source can refresh. Filtering is then queued at
        /// Background priority so it runs after focus has settled and IsKeyboardFocusWithin is
        /// true.
        /// </summary>
        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            if (ReloadCommand != null && ReloadCommand.CanExecute(null))
            {
                ReloadCommand.Execute(null);
            }

            Dispatcher.BeginInvoke(new Action(() =>
            {
                Filter(InputText);
            }),
            System.Windows.Threading.DispatcherPriority.Background);
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // The check runs after the focus change finishes, so the popup closes only when focus
            // has left the control altogether.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!IsKeyboardFocusWithin)
                {
                    IsPopupOpen = false;
                }
            }),
            System.Windows.Threading.DispatcherPriority.Background);
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Without a source there is nothing to navigate, so every key passes through.
            if (ItemsSource == null) return;

            switch (e.Key)
            {
                // Tab is not marked handled, so focus moves on normally.
                case Key.Tab:
                    break;

                case Key.Down:
                    // The first Down refilters and opens the list with nothing selected. Later
                    // Downs move the selection.
                    if (!IsPopupOpen)
                    {
                        Filter(InputText);
                        IsPopupOpen = true;
                        SelectedIndex = -1;
                    }
                    else
                    {
                        Move(1);
                    }
                    e.Handled = true;
                    break;

                case Key.Up:
                    if (IsPopupOpen)
                    {
                        Move(-1);
                        e.Handled = true;
                    }
                    break;

                // Return is swallowed so the inner TextBox does not act on it. This handler does
                // not commit the highlighted item.
                case Key.Return:
                    e.Handled = true;
                    break;

                // Escape is marked handled only when it closed the popup. Otherwise it reaches
                // parent elements as usual.
                case Key.Escape:
                    if (IsPopupOpen)
                    {
                        IsPopupOpen = false;
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// 處理 ListBoxItem 移除按鈕的點擊事件。
        /// </summary>
        private void OnRemoveClick(object sender, MouseButtonEventArgs e)
        {
            // 檢查點擊的來源是否為 X 按鈕
            if (e.OriginalSource is FrameworkElement src)
            {
                // Only the remove button counts. Its DataContext is the entry shown in that row.
                if (src.Name == "PART_RemoveButton") // **必須是刪除按鈕**
                {
                    // 取得 DataContext，即 ListBoxItem 要綁定的項目
                    object itemToRemove = src.DataContext;

                    if (itemToRemove != null)
                    {
                        RemoveItem(itemToRemove);
                    }

                    // 關鍵：阻斷事件冒泡，阻止選中 ListBoxItem
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// 處理 ListBoxItem 的 MouseLeftButtonDown 事件，用於選中項目。
        /// </summary>
        private void OnItemClick(object sender, MouseButtonEventArgs e)
        {
            // 檢查點擊來源是否是刪除按鈕 (這是冗餘檢查，但可以確保只在正確時啟用選中)
            if (e.OriginalSource is DependencyObject originalSource)
            {
                // 嘗試將原始來源轉換為 FrameworkElement，以獲取名稱
                if (originalSource is FrameworkElement frameworkElement && frameworkElement.Name == "PART_RemoveButton")
                {
                    // Clicks on the remove button are left to OnRemoveClick, so removing an entry
                    // does not also select it.
                    return; // 如果是刪除按鈕，則跳過選中邏輯
                }
            }

            // 尋找來源是否在 ListBoxItem 中
            if (FindParent<ListBoxItem>((DependencyObject)e.OriginalSource) is ListBoxItem lbi)
            {
                // Marked handled so the ListBox's own selection does not run. The tunnelling event
                // reaches this handler first.
                CommitSelection(lbi.DataContext);
                e.Handled = true;
            }
        }
        
        /// <summary>
        /// Filter reads the user's setting on every call, closes the popup when not typing or when
        /// history is off, matches the source, resets the selection and then queues the open/close
        /// decision.
        /// </summary>
        private void Filter(string text)
        {
            FilteredItems.Clear();

            // --- 關鍵邏輯：即時同步當前使用者的設定 ---
            // 確保當使用者在設定視窗把開關點開或關上時，這裡能立刻反應
            this.EnableHistory = DraroDexFactory.CurrentUser.SaveSearchHistory;

            // 輸入狀態檢查
            bool isTyping = _isLoaded && this.IsKeyboardFocusWithin;

            // 綜合判斷：只要禁用了歷史記錄，或是不在編輯中，就強制關閉
            if (!isTyping || !EnableHistory)
            {
                // Returns before ItemsSource is read, so FilteredItems stays empty.
                IsPopupOpen = false;
                return;
            }
            // --- 邏輯結束 ---

            var source = ItemsSource;
            if (source == null) return;

            // Each item's ToString is matched. With no user ID this returns before the popup
            // decision, so IsPopupOpen keeps its current value.
            if (IsDefaultMode)
            {
                if (string.IsNullOrEmpty(CurrentUserID)) return;

                foreach (var it in source)
                {
                    AddIfMatch(it?.ToString(), text);
                }
            }
            else
            {
                // Finds the first item whose UserID string equals CurrentUserID and matches its
                // Histories. Example: text "ab" keeps "Tab" and "ABC" but not "bca". The loop
                // stops after the first matching user even if that item has no Histories.
                foreach (var item in source)
                {
                    var userID = item.GetType().GetProperty("UserID")?.GetValue(item, null)?.ToString();
                    if (userID == CurrentUserID)
                    {
                        if (item.GetType().GetProperty("Histories")?.GetValue(item, null) is IEnumerable hist)
                        {
                            foreach (var h in hist)
                            {
                                var hs = h?.ToString();
                                if (string.IsNullOrWhiteSpace(text) ||
                                    (hs != null && hs.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                                {
                                    if (!FilteredItems.Contains(hs)) FilteredItems.Add(hs);
                                }
                            }
                        }
                        break;
                    }
                }
            }

            // With -1, the first Down gives (-1 + 1 + n) % n = 0, the first row.
            SelectedIndex = -1;

            // 使用 Dispatcher 判斷是否開啟 Popup
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Decided at Input priority so the focus state is current. The popup opens only if
                // there are matches and focus is still inside the control.
                IsPopupOpen = (FilteredItems.Count > 0) && this.IsKeyboardFocusWithin;
            }),
            System.Windows.Threading.DispatcherPriority.Input);
        }

        /// <summary>
        /// Null entries are skipped and blank search text matches everything. The match is a
        /// case-insensitive substring, and only the first copy of an entry is kept.
        /// </summary>
        private void AddIfMatch(string itemStr, string searchText)
        {
            if (itemStr == null) return;

            if (string.IsNullOrWhiteSpace(searchText) ||
                itemStr.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                if (!FilteredItems.Contains(itemStr)) FilteredItems.Add(itemStr);
            }
        }

        /// <summary>
        /// In default mode the entry's text is deleted from storage and from ItemsSource when that
        /// is an IList. Otherwise DeleteCommand is checked with the raw item but executed with an
        /// object carrying UserID and Text. In both modes the entry then leaves FilteredItems, and
        /// the popup closes if nothing remains.
        /// </summary>
        private void RemoveItem(object item)
        {
            if (item == null || string.IsNullOrEmpty(CurrentUserID)) return;

            if (IsDefaultMode)
            {
                _historyService.Delete(CurrentUserID, item.ToString());

                if (ItemsSource is IList listSource)
                {
                    if (listSource.Contains(item))
                        listSource.Remove(item);
                }
            }
            else
            {
                // 透過外部 Command 刪除（純 UI 不做任何 API）
                if (DeleteCommand != null && DeleteCommand.CanExecute(item))
                {
                    DeleteCommand.Execute(new
                    {
                        UserID = CurrentUserID,
                        Text = item
                    });
                }
            }

            if (FilteredItems.Contains(item))
                FilteredItems.Remove(item);

            IsPopupOpen = FilteredItems.Count > 0;
        }

        /// <summary>
        /// InputText is set first because SaveToHistory reads it. ItemSelectedCommand runs last
        /// with the original item.
        /// </summary>
        private void CommitSelection(object item)
        {
            if (item == null) return;
            InputText = item.ToString();
            IsPopupOpen = false;
            // InputText is set first, and its change callback re-filters and may queue a reopen of
            // the popup. The close is queued again at the same priority so it runs after that.
            Dispatcher.BeginInvoke(new Action(() => IsPopupOpen = false),
                System.Windows.Threading.DispatcherPriority.Input);
            // Saving happens only while EnableHistory is true, which Filter keeps in step with the
            // user's setting.
            if (EnableHistory) SaveToHistory(InputText);
            if (ItemSelectedCommand?.CanExecute(item) == true) ItemSelectedCommand.Execute(item);
        }

        /// <summary>
        /// Blank input or no user ID saves nothing. In default mode an entry moves to the front:
        /// saving "b" into [a, b, c] gives [b, a, c]. A 21st entry drops the last one. The
        /// in-memory list is updated only when ItemsSource is an
        /// ObservableCollection&lt;object&gt;, the type LoadDefaultHistory creates.
        /// </summary>
        private void SaveToHistory(string input)
        {
            if (string.IsNullOrWhiteSpace(input) || string.IsNullOrEmpty(CurrentUserID)) return;

            // 1. 預設模式：先將新紀錄寫入歷史紀錄
            if (IsDefaultMode)
            {
                _historyService.Save(CurrentUserID, input, MaxItems);

                // 2. 更新記憶體中的列表
                if (ItemsSource is ObservableCollection<object> collection)
                {
                    // 先移除相同的內容（如果有的话），再插到最上面
                    if (collection.Contains(input)) collection.Remove(input);
                    collection.Insert(0, input);

                    // 3. 超過上限則移除最舊的
                    while (collection.Count > MaxItems)
                        collection.RemoveAt(collection.Count - 1);
                }
            }
            else
            {
                // 4. 外部來源（Non-default mode）
                if (SaveCommand != null && SaveCommand.CanExecute(input))
                {
                    SaveCommand.Execute(new
                    {
                        UserID = CurrentUserID,
                        Text = input
                    });
                }
            }
        }

        /// <summary>
        /// Starts at the child's parent, not the child itself, and walks up the visual tree.
        /// Returns null when it reaches the root without a match.
        /// </summary>
        private T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(child);
            if (parent == null) return default(T);
            if (parent is T correct) return correct;
            return FindParent<T>(parent);
        }

        /// <summary>
        /// Depth-first search in child order that returns the first match, which may be nested
        /// deeply.
        /// </summary>
        private T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T t)
                    return t;
                var result = FindVisualChild<T>(child);
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// The index wraps around through the modulo. With 5 items, Down at index 4 gives (4 + 1 +
        /// 5) % 5 = 0, and Up at index 0 gives (0 - 1 + 5) % 5 = 4.
        /// </summary>
        private void Move(int delta)
        {
            if (FilteredItems.Count == 0) return;
            SelectedIndex = (SelectedIndex + delta + FilteredItems.Count) % FilteredItems.Count;
            if (_listBox != null)
            {
                // Copies the index to the ListBox so the highlight and scroll position follow
                // keyboard movement.
                _listBox.SelectedIndex = SelectedIndex;
                _listBox.ScrollIntoView(_listBox.SelectedItem);
            }
        }
    }
}
