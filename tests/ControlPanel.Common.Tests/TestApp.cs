using Avalonia;
using Avalonia.Headless;

[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(ControlPanel.Common.Tests.TestApp))]

namespace ControlPanel.Common.Tests;

/// <summary>
/// Brushes are Avalonia objects, so the brush tests run on a headless Avalonia dispatcher.
/// </summary>
public class TestApp : Application
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
