/*
 * Headless Avalonia tests for the library's controls: the state banner, empty state, loading box,
 * spinner, page stack and the scaffold's dialog layer. Each test installs the theme through
 * TestApp, shows controls in a window and drives them with simulated mouse and key input. It pumps
 * the UI dispatcher so queued work such as focus moves finishes before asserting. Counter and Page
 * are test doubles that count command runs and page lifecycle calls. One test also proves that a
 * stack removed from its window can be garbage collected.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Garvora.UI.Controls;
using Garvora.UI.Preferences;
using Garvora.UI.Strings;
using Garvora.UI.Theme;
using Xunit;
using Spinner = Garvora.UI.Controls.Spinner;

namespace Garvora.UI.Tests;

public class ControlTests
{
    /// <summary>
    /// Enabled gates CanExecute and Runs counts executions. CanExecuteChanged never fires, so a
    /// control sees Enabled only when it asks CanExecute again.
    /// </summary>
    private sealed class Counter : ICommand
    {
        public int Runs;
        public bool Enabled = true;
        public event EventHandler? CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object? parameter) => Enabled;
        public void Execute(object? parameter) => Runs++;
    }

    /// <summary>
    /// Sends key down then key up, then runs pending dispatcher jobs so handlers and posted work
    /// finish before the caller asserts.
    /// </summary>
    private static void Press(Window window, Key key, RawInputModifiers modifiers = RawInputModifiers.None)
    {
        window.KeyPress(key, modifiers, PhysicalKey.None, null);
        window.KeyRelease(key, modifiers, PhysicalKey.None, null);
        Dispatcher.UIThread.RunJobs();
    }

    [AvaloniaFact]
    public void State_banner_shows_its_kind_and_runs_its_command()
    {
        TestApp.Install();
        var banner = new StateBanner();
        var window = TestApp.Show(banner);
        // The chevron is picked out as the only icon at font size 12, which is what separates it
        // from the kind glyph.
        var chevron = banner.GetVisualDescendants().OfType<GarvoraIcon>().Single(i => i.FontSize == 12);

        Assert.Equal(UiStrings.Offline, banner.DisplayText);
        Assert.Equal(StatusToneKeys.Glyph(StateBannerKind.Offline), banner.Glyph);
        // The chevron stays hidden until a Command is set further down.
        Assert.False(chevron.IsVisible);
        banner.Kind = StateBannerKind.Unfinished;
        banner.Count = 3;
        Assert.Equal(UiStrings.NotSent(3), banner.DisplayText);
        banner.Kind = StateBannerKind.Error;
        Assert.Equal(UiStrings.SomethingWentWrong, banner.DisplayText);
        Assert.Same(TestApp.Resource("Garvora.Brand.Danger.Brush"), banner.ToneBrush);
        Assert.Same(banner.ToneBrush, banner.Background);
        // An empty Text replaces the kind's default text instead of falling back to it.
        banner.Text = "";
        Assert.Equal("", banner.DisplayText);
        // An explicitly set ToneBrush survives later Kind changes, while Glyph still follows the
        // kind.
        banner.ToneBrush = Brushes.Black;
        banner.Kind = StateBannerKind.Waiting;
        Assert.Same(Brushes.Black, banner.ToneBrush);
        Assert.Equal(StatusToneKeys.Glyph(StateBannerKind.Waiting), banner.Glyph);

        var command = new Counter();
        banner.Command = command;
        Assert.True(chevron.IsVisible);
        // A point inside the banner, in banner coordinates, is translated to window coordinates so
        // the mouse events hit it.
        var centre = banner.TranslatePoint(new Point(20, 10), window)!.Value;
        window.MouseDown(centre, MouseButton.Left);
        window.MouseUp(centre, MouseButton.Left);
        banner.Focus();
        Press(window, Key.Enter);
        Press(window, Key.Space);
        // One click, one Enter and one Space make three runs.
        Assert.Equal(3, command.Runs);
        command.Enabled = false;
        // With CanExecute false, Enter no longer runs the command.
        Press(window, Key.Enter);
        Assert.Equal(3, command.Runs);
    }

    [AvaloniaFact]
    public void Empty_state_and_loading_box_show_defaults_and_the_action()
    {
        TestApp.Install();
        var command = new Counter();
        var empty = new EmptyState { Concept = "search", ActionCommand = command };
        var loading = new LoadingBox();
        var window = TestApp.Show(new StackPanel { Children = { empty, loading } });
        var action = empty.GetVisualDescendants().OfType<Button>().Single();
        // GarvoraIcon is itself a TextBlock, so icons are skipped to reach the title text.
        var title = empty.GetVisualDescendants().OfType<TextBlock>().First(t => t is not GarvoraIcon);

        Assert.Equal(UiStrings.NothingFound, title.Text);
        Assert.Same(TestApp.Resource("Garvora.Brand.TextPrimary.Brush"), title.Foreground);
        Assert.Equal(UiStrings.Loading, AutomationProperties.GetName(loading));
        // The action button stays hidden until ActionText is set. Title also becomes the control's
        // automation name.
        Assert.False(action.IsVisible);
        empty.ActionText = "Retry";
        empty.Title = "No orders";
        Assert.True(action.IsVisible);
        Assert.Equal("No orders", AutomationProperties.GetName(empty));
        action.Command!.Execute(null);
        Assert.Equal(1, command.Runs);

        // Switching to dark must re-resolve brushes on controls that are already shown.
        GarvoraTheme.Apply(GarvoraTheme.Preferences with { Theme = ThemeChoice.Dark });
        Assert.Equal(Color.Parse("#E5E7EB"), ((ISolidColorBrush)title.Foreground!).Color);
        Assert.Equal(Color.Parse("#10B981"), ((ISolidColorBrush)loading.GetVisualDescendants().OfType<Spinner>().Single().Stroke).Color);
    }

    [AvaloniaFact]
    public void Spinner_turns_while_attached_unless_motion_is_reduced()
    {
        TestApp.Install();
        var turning = new Spinner();
        TestApp.Show(turning);
        // ReduceMotion is static and takes effect when a spinner is shown, so it is set only
        // around showing `still` and reset in finally to keep later tests unaffected.
        Spinner.ReduceMotion = true;
        var still = new Spinner();
        try
        {
            TestApp.Show(still);
        }
        finally
        {
            Spinner.ReduceMotion = false;
        }
        // Sleeping, forcing a render tick and pumping jobs five times gives the animation a chance
        // to advance.
        for (var i = 0; i < 5; i++)
        {
            Thread.Sleep(30);
            AvaloniaHeadlessPlatform.ForceRenderTimerTick();
            Dispatcher.UIThread.RunJobs();
        }

        Assert.NotEqual(0, turning.Angle);
        Assert.Equal(0, still.Angle);
    }

    /// <summary>
    /// Leave drives CanGoBack, which the stack consults before any back navigation. Shown and
    /// Closed count the lifecycle hooks.
    /// </summary>
    private sealed class Page : StackPage
    {
        public bool Leave = true;
        public int Shown, Closed;
        public override bool CanGoBack => Leave;
        protected internal override void OnShown() => Shown++;
        protected internal override void OnClosed() => Closed++;
    }

    [AvaloniaFact]
    public void Page_stack_pushes_pops_and_goes_back_by_button_and_keys()
    {
        TestApp.Install();
        var start = new Button { Content = "start" };
        var stack = new PageStack { Root = start };
        var window = TestApp.Show(stack);
        var changes = 0;
        stack.Changed += (_, _) => changes++;
        start.Focus();
        Page first = new() { Title = "First" }, second = new() { Title = "Second" };

        stack.Push(first);
        // Pumping jobs after each push lets focus move onto the new page's back button.
        Dispatcher.UIThread.RunJobs();
        stack.Push(second);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal([first, second], stack.Pages);
        Assert.False(start.IsVisible);
        // Focus lands on the back button, recognised by its localised automation name.
        Assert.Equal(UiStrings.Back, AutomationProperties.GetName((Control)window.FocusManager!.GetFocusedElement()!));

        // With CanGoBack false, Escape leaves the top page in place.
        second.Leave = false;
        Press(window, Key.Escape);
        Assert.Same(second, stack.Top);
        second.Leave = true;
        Press(window, Key.Escape);
        Assert.Same(first, stack.Top);
        // first is shown twice, once on push and once on returning from second, and second has
        // closed once.
        Assert.Equal((2, 1), (first.Shown, second.Closed));

        // Alt+Left also goes back. At the root, focus returns to the element that was focused
        // before the first push.
        Press(window, Key.Left, RawInputModifiers.Alt);
        Assert.True(stack.AtRoot);
        Assert.Same(start, window.FocusManager!.GetFocusedElement());
        // Four changes: two pushes and two pops.
        Assert.Equal(4, changes);

        stack.Push(first);
        Dispatcher.UIThread.RunJobs();
        var back = (Button)window.FocusManager!.GetFocusedElement()!;
        back.RaiseEvent(new Avalonia.Interactivity.RoutedEventArgs(Button.ClickEvent));
        Assert.True(stack.AtRoot);

        stack.Push(first);
        stack.Push(second);
        // PopAll closes every page. That brings first to three closes (Alt+Left, the back click,
        // PopAll) and second to two.
        stack.PopAll();
        Assert.True(stack.AtRoot);
        Assert.Equal((3, 2), (first.Closed, second.Closed));

        // A stack taken out of its window is not held alive by the language bus.
        var discarded = ShownThenRemoved(window);
        // A render tick lets the compositor drop the removed visuals.
        AvaloniaHeadlessPlatform.ForceRenderTimerTick();
        Dispatcher.UIThread.RunJobs();
        // Collecting, waiting for finalizers and collecting again makes sure an unreachable stack
        // is really gone.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
        Assert.False(discarded.IsAlive);
    }

    /// <summary>
    /// NoInlining keeps the stack reference inside this frame, so only the weak reference outlives
    /// it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static WeakReference ShownThenRemoved(Window window)
    {
        var stack = new PageStack();
        window.Content = stack;
        stack.Push(new StackPage());
        Dispatcher.UIThread.RunJobs();
        // Removing the stack from the window must release its subscriptions for it to be
        // collectable.
        window.Content = null;
        Dispatcher.UIThread.RunJobs();
        return new WeakReference(stack);
    }

    [AvaloniaFact]
    public void Open_dialog_keeps_escape_from_popping_the_page()
    {
        TestApp.Install();
        var stack = new PageStack();
        var scaffold = new ScreenScaffold { Children = { stack } };
        var window = TestApp.Show(scaffold);
        stack.Push(new StackPage());
        Dispatcher.UIThread.RunJobs();

        // Any child in the Dialogs layer makes Escape leave the page alone. Clearing that layer
        // restores normal back navigation.
        scaffold.Dialogs.Children.Add(new Border());
        Press(window, Key.Escape);
        Assert.False(stack.AtRoot);
        scaffold.Dialogs.Children.Clear();
        Press(window, Key.Escape);
        Assert.True(stack.AtRoot);
    }
}
