/*
 * Starts the Avalonia application: once the framework is ready, a MainViewModel is built around an
 * external-app service taken from the static Services provider. The view model gets fixed color
 * strings and becomes the DataContext of either a desktop main window or a single-view root. It is
 * disposed when the desktop app exits or the single view leaves the visual tree, so Services has
 * to be assigned before initialization completes.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using ControlPanel.Common.ViewModels;
using ControlPanelEditor.ViewModels;
using ControlPanelEditor.Views;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace ControlPanelEditor
{
    public partial class App : Application
    {
        public override void Initialize()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public static IServiceProvider? Services { get; set; }

        public override void OnFrameworkInitializationCompleted()
        {
            // A null Services makes extApp null, and MainViewModel receives null; a provider
            // lacking the registration makes GetRequiredService throw instead.
            var extApp = Services?.GetRequiredService<ControlPanelEditorIntegration.Interface.IExternalApp>();

            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                var vm = new MainViewModel(extApp);
                ApplyColors(vm);

                desktop.MainWindow = new MainWindow
                {
                    DataContext = vm
                };
                
                desktop.Exit += (_, _) => vm.Dispose();
            }
            else if (ApplicationLifetime is ISingleViewApplicationLifetime singleViewPlatform)
            {
                var vm = new MainViewModel(extApp);
                ApplyColors(vm);

                var view = new MainView
                {
                    DataContext = vm
                };

                // Here disposal follows the view leaving the visual tree rather than an
                // application exit.
                view.DetachedFromVisualTree += (_, _) => vm.Dispose();
                
                singleViewPlatform.MainView = view;
            }

            base.OnFrameworkInitializationCompleted();
        }

        /// <summary>
        /// Sets one fixed palette of hex color strings; both lifetime branches call it, so desktop
        /// and single view get the same colors.
        /// </summary>
        private static void ApplyColors(MainViewModel vm)
        {
            vm.ViewItemsBackground = "#FFFFFF";
            vm.ViewItemsForeground = "#000000";
            vm.ViewItemsTimeStampForeground = "#6E7172";

            vm.ToggleItemBrush = "#4A4D4F";
            vm.ToggleItemCheckedBrush = "#008395";
            vm.ToggleItemThumbBrush = "#CCCCCC";
            vm.ToggleItemCheckedThumbBrush = "#FFFFFF";
            vm.ToggleItemDisabledBrush = "#CCCCCC";
            vm.ToggleItemDisabledThumbBrush = "#303030";

            vm.ButtonBrush = "#4A4D4F";
            vm.ButtonTextBrush = "#CCCCCC";
            vm.ButtonDisabledBrush = "#3E4143";
            vm.ButtonDisabledTextBrush = "#6E7172";
            vm.ButtonMouseOverBrush = "#626566";
            vm.ButtonPressedBrush = "#1A628C";

            vm.ProgressBarBackgroundBrush = "#1A1E20";
        }
    }
}
