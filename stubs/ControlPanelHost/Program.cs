// Stand-in for the host program that embeds the control-panel editor: it hands the editor its
// IExternalApp through App.Services, starts the editor's own BuildAvaloniaApp(), opens the panel it
// saved last time and saves the editor's result when the window closes.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using ControlPanelEditor;
using ControlPanelEditor.ViewModels;
using ControlPanelEditorIntegration.Data;
using ControlPanelEditorIntegration.Interface;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace ControlPanelHost
{
    public static class Program
    {
        /// <summary>
        /// Arguments: [--file PATH] [--drop ITEM_ID]... The file defaults to
        /// control-panel.json in the user's local application data; --drop leaves an item out of
        /// the host's items, as if it had been deleted since the panel was saved.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ControlPanelHost", "control-panel.json");
            var dropped = new HashSet<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--file") file = args[i + 1];
                else if (args[i] == "--drop") dropped.Add(args[i + 1]);
            }

            var host = new HostApp(dropped);
            App.Services = new ServiceCollection().AddSingleton<IExternalApp>(host).BuildServiceProvider();

            // The same steps as StartWithClassicDesktopLifetime, with the host's own part between
            // the editor's setup (App builds its window and view model) and the start of the loop.
            var lifetime = new ClassicDesktopStyleApplicationLifetime { Args = args };
            ControlPanelEditor.Program.BuildAvaloniaApp().SetupWithLifetime(lifetime);
            Window window = lifetime.MainWindow!;
            var editor = (MainViewModel)window.DataContext!;
            host.Owner = window;

            if (File.Exists(file))
            {
                Console.WriteLine($"Opening {file}");
                var saved = JsonConvert.DeserializeObject<ControlPanelData>(File.ReadAllText(file))!;
                editor.SetControlPanelDataAsync(saved).GetAwaiter().GetResult();
            }

            editor.DataChanged += (_, _) => window.Title = $"{window.Title?.TrimEnd('*')}*";
            window.Closing += (_, _) =>
            {
                editor.BeforeApply();
                foreach (ValidationError error in editor.GetValidationErrors())
                    Console.WriteLine($"Validation error{(error.Critical ? " (critical)" : string.Empty)}: {error.Message}");

                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file))!);
                File.WriteAllText(file, JsonConvert.SerializeObject(editor.GetControlPanelData(), Formatting.Indented));
                Console.WriteLine($"Saved {file}");
            };

            return lifetime.Start(args);
        }
    }
}
