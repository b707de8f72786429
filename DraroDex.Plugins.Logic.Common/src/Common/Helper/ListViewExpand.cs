/*
 * A ListView that creates ListViewExpandItem containers and passes each one its item together with
 * the list's main and detail templates. WPF calls GetContainerForItemOverride to create a
 * container and then PrepareContainerForItemOverride to fill it, and both call AddEventHandler on
 * the new item.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    public class ListViewExpand : ListView
    {
        public DataTemplate ItemMainTemplate
        {
            get { return (DataTemplate)GetValue(ItemMainTemplateProperty); }
            set { SetValue(ItemMainTemplateProperty, value); }
        }
        public static readonly DependencyProperty ItemMainTemplateProperty =
            DependencyProperty.Register(
                nameof(ItemMainTemplate),
                typeof(DataTemplate),
                typeof(ListViewExpand));

        public DataTemplate ItemDetailTemplate
        {
            get { return (DataTemplate)GetValue(ItemDetailTemplateProperty); }
            set { SetValue(ItemDetailTemplateProperty, value); }
        }
        public static readonly DependencyProperty ItemDetailTemplateProperty =
            DependencyProperty.Register(
                nameof(ItemDetailTemplate),
                typeof(DataTemplate),
                typeof(ListViewExpand));

        /// <summary>
        /// Makes the control look up a style keyed by its own type instead of the inherited
        /// ListView style.
        /// </summary>
        static ListViewExpand()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ListViewExpand),
                new FrameworkPropertyMetadata(typeof(ListViewExpand)));
        }

        /// <summary>
        /// Runs once for each item as its container is prepared, after the base class has set the
        /// container's DataContext to the item.
        /// </summary>
        protected override void PrepareContainerForItemOverride(
            DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            var listViewExpandItem = element as ListViewExpandItem;
            listViewExpandItem.AddEventHandler();
            // A binding with no path binds to the DataContext itself, so the container's Item
            // property mirrors the data item.
            var binding = new Binding();

            listViewExpandItem.SetBinding(ListViewExpandItem.ItemProperty, binding);

            // The templates are copied at preparation time; changing ItemDetailTemplate or
            // ItemMainTemplate later does not update containers that already exist.
            listViewExpandItem.DetailTemplate = ItemDetailTemplate;
            listViewExpandItem.MainTemplate = ItemMainTemplate;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            var listViewExpandItem = new ListViewExpandItem();
            listViewExpandItem.AddEventHandler();
            return listViewExpandItem;
        }
    }
}
