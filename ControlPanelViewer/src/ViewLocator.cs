/*
 * Resolves the view for any ViewModelBase by the type name of the view model.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using ControlPanel.Common.ViewModels;

namespace ControlPanelViewer
{
    public class ViewLocator : IDataTemplate
    {
        public Control Build(object param)
        {
            if (param == null)
                return null;

            // Every "ViewModel" in the name is replaced, so
            // ControlPanelViewer.ViewModels.MainViewModel becomes
            // ControlPanelViewer.Views.MainView. An unresolved name gives a "Not Found" text
            // block.
            var name = param.GetType().FullName!.Replace("ViewModel", "View");
            var type = Type.GetType(name);

            if (type != null)
            {
                return (Control)Activator.CreateInstance(type);
            }

            return new TextBlock { Text = "Not Found: " + name };
        }

        public bool Match(object data)
        {
            return data is ViewModelBase;
        }
    }
}
