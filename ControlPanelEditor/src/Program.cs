using Avalonia;
using Avalonia.ReactiveUI;
using System;

namespace ControlPanelEditor
{
    public class Program
    {
        /// <summary>
        /// Starts the editor on its own, without a host: App.Services stays null, so the jobs that
        /// need the host's pickers are unavailable. A host sets App.Services first and starts the
        /// same BuildAvaloniaApp.
        /// </summary>
        [STAThread]
        public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

        public static AppBuilder BuildAvaloniaApp()
            => AppBuilder.Configure<App>()
                .UsePlatformDetect()
                .LogToTrace()
                .UseReactiveUI();
    }
}
