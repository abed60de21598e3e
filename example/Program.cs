/*
 * Starts a desktop Avalonia app that installs the library's theme and opens one demo window built
 * from its controls. Main hands App to the classic desktop lifetime. Once the framework is
 * initialised, App installs the theme with default preferences, choosing the Kitchen palette when
 * `--kitchen` is among the arguments, and then builds the window. The window's buttons change
 * preferences by deriving a new record from the current one and passing it to GarvoraTheme.Apply.
 * The small Command class lets plain lambdas serve as ICommand.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using Garvora.UI;
using Garvora.UI.Controls;
using Garvora.UI.Localization;
using Garvora.UI.Preferences;
using Garvora.UI.Theme;

namespace Garvora.UI.Example;

/// <summary>The shortest app that sets the library going: `--kitchen` installs the Kitchen palette.</summary>
public static class Program
{
    /// <summary>
    /// Avalonia's Windows desktop backend expects the UI thread to run in a single-threaded
    /// apartment.
    /// </summary>
    [STAThread]
    public static void Main(string[] args)
        => AppBuilder.Configure<App>().UsePlatformDetect().StartWithClassicDesktopLifetime(args);
}

public class App : Application
{
    public override void OnFrameworkInitializationCompleted()
    {
        // The cast holds because Main always starts the classic desktop lifetime; under any other
        // lifetime it would throw.
        var desktop = (IClassicDesktopStyleApplicationLifetime)ApplicationLifetime!;
        // Args can be null, and `== true` turns that case into "no flag", so the Brand palette is
        // used.
        GarvoraTheme.Install(this, UiPreferences.Default,
            desktop.Args?.Contains("--kitchen") == true ? GarvoraPalette.Kitchen : GarvoraPalette.Brand);
        desktop.MainWindow = MainWindow();
        base.OnFrameworkInitializationCompleted();
    }

    private static Window MainWindow()
    {
        var stack = new PageStack();
        var banner = new StateBanner { Kind = StateBannerKind.Unfinished, Count = 3 };
        // The lambda captures banner, which is already assigned when it runs. It steps Kind
        // through the underlying values 0 to 3 and wraps around, for example 3 + 1 = 4 and 4 % 4 =
        // 0.
        banner.Command = new Command(() => banner.Kind = (StateBannerKind)(((int)banner.Kind + 1) % 4));

        // Each change reads the preferences in force at click time, so a toggle flips whatever is
        // current rather than a value captured when the window was built.
        void Apply(Func<UiPreferences, UiPreferences> change) => GarvoraTheme.Apply(change(GarvoraTheme.Preferences));
        Button Plain(string text, Action run) => new() { Content = text, Command = new Command(run) };

        // The page is created once and pushed again on every "Open page" click. Its Save action
        // only pops the stack.
        var page = new StackPage
        {
            Title = "Details",
            Actions = Plain("Save", () => stack.Pop()).Primary(),
            Content = new TextBlock { Text = "Escape or the back button returns.", Margin = new Thickness(16) }
                .TextRole(GarvoraTheme.Keys.TextBody),
        };
        // The toggles key off the live state: Density, GarvoraTheme.IsDark (what is actually
        // shown, even when the theme follows the system) and GarvoraLanguage.Current.
        var buttons = new WrapPanel
        {
            Children =
            {
                Plain("Open page", () => stack.Push(page)).Primary(),
                Plain("Error", () => banner.Kind = StateBannerKind.Error).Danger(),
                new Button { Content = new GarvoraIcon { Concept = "settings" }, Command = new Command(() => Apply(p => p with
                    { Density = p.Density == Density.Compact ? Density.Comfortable : Density.Compact })) }.IconButton(),
                Plain("Light / dark", () => Apply(p => p with { Theme = GarvoraTheme.IsDark ? ThemeChoice.Light : ThemeChoice.Dark })),
                Plain("EN / RU", () => Apply(p => p with { Language = GarvoraLanguage.Current == GarvoraLanguage.Russian ? "en" : "ru" })),
            },
        };
        // Shows one line for each text role, so every typography token can be seen at once under
        // each theme and density.
        var card = new Border
        {
            Child = new StackPanel
            {
                Children =
                {
                    new TextBlock { Text = "Headline" }.TextRole(GarvoraTheme.Keys.TextHeadline),
                    new TextBlock { Text = "Title" }.TextRole(GarvoraTheme.Keys.TextTitle),
                    new TextBlock { Text = "Body text" }.TextRole(GarvoraTheme.Keys.TextBody),
                    new TextBlock { Text = "Muted text" }.TextRole(GarvoraTheme.Keys.TextMuted),
                    new TextBlock { Text = "Caption" }.TextRole(GarvoraTheme.Keys.TextCaption),
                    new TextBlock { Text = "SECTION" }.TextRole(GarvoraTheme.Keys.TextSection),
                },
            },
        }.Card();
        // This scrollable column is the stack's root, and it is hidden while any page is pushed.
        stack.Root = new ScrollViewer
        {
            Content = new StackPanel
            {
                Spacing = 12,
                Margin = new Thickness(16),
                Children =
                {
                    banner, buttons, card,
                    new EmptyState { Concept = "search", Message = "Try another search.", ActionText = "Retry",
                        ActionCommand = new Command(() => banner.Kind = StateBannerKind.Waiting) },
                    new LoadingBox(),
                },
            },
        };
        // The window background is attached through Res to a resource key, so it follows theme
        // switches. The page stack sits inside a ScreenScaffold.
        return new Window { Title = "Garvora.UI example", Width = 720, Height = 900, Content = new ScreenScaffold { Children = { stack } } }
            .Res(TemplatedControl.BackgroundProperty, "Garvora.Brand.Bg.Brush");
    }
}

/// <summary>A command that runs an action.</summary>
public sealed class Command(Action run) : ICommand
{
    /// <summary>
    /// Handlers are discarded because CanExecute never changes, so there is nothing to announce.
    /// </summary>
    public event EventHandler? CanExecuteChanged { add { } remove { } }
    public bool CanExecute(object? parameter) => true;
    /// <summary>
    /// The command parameter is ignored.
    /// </summary>
    public void Execute(object? parameter) => run();
}
