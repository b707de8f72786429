/*
 * Maps a view model to its view by type name: Match accepts any ViewModelBase, and Build creates
 * the named view or shows a "Not Found" text.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using ControlPanel.Common.ViewModels;
using System;

namespace ControlPanelEditor
{
    public class ViewLocator : IDataTemplate
    {
        public Control? Build(object? param)
        {
            if (param is null)
                return null;

            // Every "ViewModel" is replaced, e.g. ControlPanelEditor.ViewModels.MainViewModel
            // becomes ControlPanelEditor.Views.MainView.
            var name = param.GetType().FullName!.Replace("ViewModel", "View");
            var type = Type.GetType(name);

            if (type != null)
                return (Control)Activator.CreateInstance(type)!;

            return new TextBlock { Text = "Not Found: " + name };
        }

        public bool Match(object? data)
        {
            return data is ViewModelBase;
        }
    }
}
