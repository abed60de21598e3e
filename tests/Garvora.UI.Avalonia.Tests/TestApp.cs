using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Threading;
using Garvora.UI.Preferences;
using Garvora.UI.Theme;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(Garvora.UI.Tests.TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garvora.UI.Tests;

/// <summary>The headless application the tests run in, drawn with Skia so real fonts load.</summary>
public class TestApp : Application
{
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestApp>()
        .UseSkia()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });

    /// <summary>Installs the theme afresh on the test application, as an app does at start.</summary>
    public static Application Install(UiPreferences? preferences = null, GarvoraPalette palette = GarvoraPalette.Brand)
    {
        GarvoraTheme.Uninstall();
        GarvoraTheme.Install(Current!, preferences ?? UiPreferences.Default with { Theme = ThemeChoice.Light, Language = "en" }, palette);
        return Current!;
    }

    /// <summary>Shows <paramref name="content"/> in a window and lets the posted work run.</summary>
    public static Window Show(Control content)
    {
        var window = new Window { Width = 400, Height = 300, Content = content };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        return window;
    }

    /// <summary>The application resource for the current theme variant.</summary>
    public static object? Resource(string key) => Current!.FindResource(Current.ActualThemeVariant, key);
}
