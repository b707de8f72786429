using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Fluent;

[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(ControlPanel.Common.Tests.TestApp))]

namespace ControlPanel.Common.Tests;

/// <summary>
/// Brushes are Avalonia objects, so the brush tests run on a headless Avalonia dispatcher. The
/// gauge test draws its chart, so the app draws with Skia and gives the controls their templates.
/// </summary>
public class TestApp : Application
{
    public override void Initialize() => Styles.Add(new FluentTheme());

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestApp>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
}
