using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.ReactiveUI;

[assembly: AvaloniaTestApplication(typeof(ControlPanelEditor.Tests.TestAppBuilder))]
// App.Services and the lifetime's window are shared by all tests.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ControlPanelEditor.Tests
{
	/// <summary>
	/// The editor's own App on the headless platform, drawn with Skia so the gauge chart renders.
	/// </summary>
	public class TestAppBuilder
	{
		public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<DesktopEditorApp>()
			.UseSkia()
			.UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false })
			.UseReactiveUI();
	}

	/// <summary>
	/// The headless platform gives no desktop lifetime, so the editor's App gets one the way a
	/// desktop start hands it over (before the app initializes; it is never run), and App builds its
	/// window and MainViewModel into it.
	/// </summary>
	public class DesktopEditorApp : App
	{
		public static ClassicDesktopStyleApplicationLifetime Lifetime { get; } = new ClassicDesktopStyleApplicationLifetime();

		public override void RegisterServices()
		{
			ApplicationLifetime = Lifetime;
			base.RegisterServices();
		}
	}
}
