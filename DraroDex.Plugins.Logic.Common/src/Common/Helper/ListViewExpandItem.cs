/*
 * A list container that lets the user drag a thumbnail out of the list as an image file. Pressing
 * the left button records a start point unless the thumbnail's data says it cannot be saved.
 * Moving the mouse more than 5 units with the button down writes the thumbnail's base64 image to a
 * .bmp file and starts a move drag carrying both the file and the thumbnail object. The file is
 * deleted once the drag returns, and releasing the button clears the start point. OnApplyTemplate
 * places the main template and the item into the template parts.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DraroDex.Plugins.Logic.Common.Domain.Models;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    [TemplatePart(Name = "PART_Main", Type = typeof(ContentControl))]
    [TemplatePart(Name = "PART_Detail", Type = typeof(ContentControl))]
    public class ListViewExpandItem : ListViewItem
    {
        /// <summary>
        /// Filled in by ListViewExpand through a binding with no path, so it holds the item's data
        /// object.
        /// </summary>
        public object Item
        {
            get { return GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }
        public static readonly DependencyProperty ItemProperty =
            DependencyProperty.Register(
                nameof(Item),
                 typeof(object),
                typeof(ListViewExpand));

        public DataTemplate DetailTemplate
        {
            get { return (DataTemplate)GetValue(DetailTemplateProperty); }
            set { SetValue(DetailTemplateProperty, value); }
        }
        public static readonly DependencyProperty DetailTemplateProperty =
            DependencyProperty.Register(
                nameof(DetailTemplate),
                typeof(DataTemplate),
                typeof(ListViewExpandItem));

        public DataTemplate MainTemplate
        {
            get { return (DataTemplate)GetValue(MainTemplateProperty); }
            set { SetValue(MainTemplateProperty, value); }
        }
        public static readonly DependencyProperty MainTemplateProperty =
            DependencyProperty.Register(
                nameof(MainTemplate),
                typeof(DataTemplate),
                typeof(ListViewExpandItem));

        static ListViewExpandItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ListViewExpandItem),
                new FrameworkPropertyMetadata(typeof(ListViewExpandItem)));
        }

        /// <summary>
        /// Null means no drag is pending; otherwise it holds the press position relative to this
        /// item.
        /// </summary>
        private Point? potentialDragStartPoint;

        /// <summary>
        /// Does nothing until a press has recorded a start point.
        /// </summary>
        private void ListViewItem_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (potentialDragStartPoint == null)
                return;
            ListViewExpandItem item;
            item = (ListViewExpandItem)sender;
            var currentPoint = e.GetPosition(item);
            // Example: a move of (3, 4) has length 5, which is not more than 5, so no drag starts;
            // a move of (4, 4) has length about 5.66 and does start one.
            if ((currentPoint - potentialDragStartPoint.Value).Length > 5
                && sender is ListViewExpandItem
                && item.DataContext is BaseThumbnail thumbMailItem
                && thumbMailItem?.IsCanSaveThumbnail == true)
            {
                string ImgB64 = thumbMailItem.ThumbnailBase64;
                // The file name is the thumbnail's DateThumbnailItem formatted as year, month,
                // day, then hour, minute and second, with a .bmp extension.
                var src_img_filename = thumbMailItem.DateThumbnailItem.ToString("yyyyMMdd_HH_mm_ss") + ".bmp";
                // If there is no image data, nothing happens and the start point stays set, so
                // every later move tries again.
                if (!string.IsNullOrEmpty(ImgB64))
                {
                    string file_path = Utilities.WriteBase64ImgToFile(ImgB64, src_img_filename);

                    // If the file could not be written, the start point is also left set and later
                    // moves retry.
                    if (string.IsNullOrEmpty(file_path))
                    {
                        return;
                    }

                    DataObject FileData = new DataObject();
                    FileData.SetFileDropList(new StringCollection { file_path });

                    // The thumbnail object travels alongside the file list, so a drop target
                    // inside the application can read it by type.
                    FileData.SetData(typeof(BaseThumbnail), thumbMailItem);

                    // DoDragDrop blocks until the drop finishes or is cancelled, so the file
                    // exists for the whole drag and is deleted only afterwards.
                    DragDrop.DoDragDrop(item, FileData, DragDropEffects.Move);
                    // Cleared so that further moves do not start a second drag.
                    potentialDragStartPoint = null;

                    // Xóa bỏ file
                    if (File.Exists(file_path))
                    {
                        File.Delete(file_path);
                    }
                }
            }
        }

        /// <summary>
        /// The type checks use exact type equality, so subclasses of these three types skip the
        /// gate. For a matching item that cannot be saved, the method returns before clearing the
        /// start point.
        /// </summary>
        private void ListViewItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var control = (Control)sender;
            if (control.DataContext.GetType() == typeof(FaceThumbnail))
            {
                FaceThumbnail dataMD = control.DataContext as FaceThumbnail;
                if (dataMD?.IsCanSaveThumbnail == false)
                    return;
            }
            else if (control.DataContext.GetType() == typeof(PeopleThumbnail))
            {
                PeopleThumbnail dataMD = control.DataContext as PeopleThumbnail;
                if (dataMD?.IsCanSaveThumbnail == false)
                    return;
            }
            else if (control.DataContext.GetType() == typeof(VehicleThumbnail))
            {
                VehicleThumbnail dataMD = control.DataContext as VehicleThumbnail;
                if (dataMD?.IsCanSaveThumbnail == false)
                    return;
            }
            potentialDragStartPoint = null;
        }

        /// <summary>
        /// Uses the same gate as button up, so items that cannot be saved never record a start
        /// point and cannot be dragged.
        /// </summary>
        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var control = (Control)sender;
            if (control.DataContext.GetType() == typeof(FaceThumbnail))
            {
                FaceThumbnail dataMD = control.DataContext as FaceThumbnail;
                if(dataMD?.IsCanSaveThumbnail == false)
                    return;
            }
            else if (control.DataContext.GetType() == typeof(PeopleThumbnail))
            {
                PeopleThumbnail dataMD = control.DataContext as PeopleThumbnail;
                if (dataMD?.IsCanSaveThumbnail == false)
                    return;
            }
            else if (control.DataContext.GetType() == typeof(VehicleThumbnail))
            {
                VehicleThumbnail dataMD = control.DataContext as VehicleThumbnail;
                if (dataMD?.IsCanSaveThumbnail == false)
                    return;
            }

            // A point that is already pending is kept, so the first press position counts until it
            // is cleared.
            if(potentialDragStartPoint == null)
            {
                ListViewExpandItem item;
                item = (ListViewExpandItem)sender;
                potentialDragStartPoint = e.GetPosition(item);
            }
        }

        #region Implementation

        /// <summary>
        /// Fills the main part's template, and puts Item into the detail part only when a detail
        /// template has been given; the detail part's own template is not set here.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ContentControl mainHost = (ContentControl)Template.FindName("PART_Main", this);
            if (mainHost != null && MainTemplate != null)
            {
                mainHost.ContentTemplate = MainTemplate;
            }
            ContentControl detailHost = (ContentControl)Template
                .FindName("PART_Detail", this);
            if (detailHost != null && DetailTemplate != null)
            {
                detailHost.Content = Item;
            }
        }

        /// <summary>
        /// Each call adds another subscription of all three handlers; nothing here removes them.
        /// </summary>
        public void AddEventHandler()
        {
            PreviewMouseMove += ListViewItem_PreviewMouseMove;
            PreviewMouseLeftButtonUp += ListViewItem_PreviewMouseLeftButtonUp;
            PreviewMouseLeftButtonDown += ListViewItem_PreviewMouseLeftButtonDown;
        }

        #endregion
    }
}
