using Avalonia;
using Avalonia.Headless;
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
}
