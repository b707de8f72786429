using System;
using Avalonia;
using Avalonia.ReactiveUI;

namespace ControlPanelViewer
{
	internal sealed class Program
	{
		/// <summary>
		/// Starts the viewer in a desktop window; App fills it with the sample dashboard.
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
