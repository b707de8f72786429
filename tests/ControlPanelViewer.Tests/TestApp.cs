using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.ReactiveUI;

[assembly: AvaloniaTestApplication(typeof(ControlPanelViewer.Tests.TestAppBuilder))]

namespace ControlPanelViewer.Tests
{
	/// <summary>
	/// The viewer's own App on the headless platform, drawn with Skia so the gauge chart renders.
	/// </summary>
	public class TestAppBuilder
	{
		public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<DesktopViewerApp>()
			.UseSkia()
			.UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false })
			.UseReactiveUI();
	}

	/// <summary>
	/// The headless platform gives no desktop lifetime, so the viewer's App gets one the way a
	/// desktop start hands it over (before the app initializes; it is never run), and App builds its
	/// sample window into it.
	/// </summary>
	public class DesktopViewerApp : App
	{
		public static ClassicDesktopStyleApplicationLifetime Lifetime { get; } = new ClassicDesktopStyleApplicationLifetime();

		public override void RegisterServices()
		{
			ApplicationLifetime = Lifetime;
			base.RegisterServices();
		}
	}
}
