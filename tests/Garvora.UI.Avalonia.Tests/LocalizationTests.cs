/*
 * Tests how the library chooses a language from Linux locale variables and how a language switch
 * updates shown controls and strings in place. The pure tests feed LinuxLanguage.Resolve a fake
 * environment. The headless test switches language through GarvoraTheme.Apply and checks bound
 * text, controls, automation names and UiStrings.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Garvora.UI.Controls;
using Garvora.UI.Localization;
using Garvora.UI.Preferences;
using Garvora.UI.Strings;
using Garvora.UI.Theme;
using Xunit;

namespace Garvora.UI.Tests;

public class LocalizationTests
{
    /// <summary>
    /// Looks each variable up in the given pairs. An unset name yields the default tuple, so the
    /// lookup returns null.
    /// </summary>
    private static string Resolve(params (string Name, string Value)[] env)
        => LinuxLanguage.Resolve(name => env.FirstOrDefault(e => e.Name == name).Value);

    [Fact]
    public void Os_language_comes_from_the_locale_and_the_language_list()
    {
        // A supported language in LANG wins, and an unsupported one falls back to "en". A
        // supported LANGUAGE list entry (the first one in "nb:ru") or LC_ALL overrides LANG.
        // Territory, codeset and modifier suffixes are ignored. An empty environment gives "en".
        Assert.Equal("ru", Resolve(("LANG", "ru_RU.UTF-8")));
        Assert.Equal("en", Resolve(("LANG", "nb_NO.UTF-8")));
        Assert.Equal("ru", Resolve(("LANG", "en_US.UTF-8"), ("LANGUAGE", "nb:ru")));
        Assert.Equal("ru", Resolve(("LANG", "en_US.UTF-8"), ("LANGUAGE", "ru_RU.UTF-8@euro")));
        Assert.Equal("ru", Resolve(("LANG", "en_US.UTF-8"), ("LC_ALL", "ru-RU")));
        Assert.Equal("en", Resolve());
    }

    [Fact]
    public void C_locale_means_english_whatever_the_language_list()
    {
        // A C or POSIX locale in LANG or LC_ALL forces English even when LANGUAGE lists ru. An
        // LC_ALL of only whitespace is ignored, so LANG decides.
        Assert.Equal("en", Resolve(("LANG", "C"), ("LANGUAGE", "ru")));
        Assert.Equal("en", Resolve(("LANG", "C.UTF-8"), ("LANGUAGE", "ru")));
        Assert.Equal("en", Resolve(("LC_ALL", "POSIX"), ("LANG", "ru_RU.UTF-8")));
        Assert.Equal("ru", Resolve(("LC_ALL", " "), ("LANG", "ru_RU.UTF-8")));
    }

    [AvaloniaFact]
    public void Language_switch_re_texts_bound_text_and_controls_in_place()
    {
        TestApp.Install();
        var bound = new TextBlock().Loc(TextBlock.TextProperty, "UiStrings.Loading");
        var banner = new StateBanner();
        var empty = new EmptyState();
        var stack = new PageStack();
        var window = TestApp.Show(new StackPanel { Children = { bound, banner, empty, stack } });
        stack.Push(new StackPage());
        Dispatcher.UIThread.RunJobs();
        var back = (Control)window.FocusManager!.GetFocusedElement()!;
        var changes = 0;
        EventHandler count = (_, _) => changes++;
        GarvoraLanguage.Changed += count;
        try
        {
            // A density-only Apply follows the language change, yet Changed fires once, so it
            // fires only when the language actually differs.
            GarvoraTheme.Apply(GarvoraTheme.Preferences with { Language = "ru" });
            GarvoraTheme.Apply(GarvoraTheme.Preferences with { Density = Density.Compact });
            Dispatcher.UIThread.RunJobs();

            Assert.Equal(1, changes);
            Assert.Equal("Загрузка…", bound.Text);
            Assert.Equal("Нет сети", banner.DisplayText);
            Assert.Equal("Ничего не найдено", Avalonia.Automation.AutomationProperties.GetName(empty));
            Assert.Equal("Назад", Avalonia.Automation.AutomationProperties.GetName(back));
            Assert.Equal("Назад", UiStrings.Back);
            Assert.Equal("Не отправлено: 3", UiStrings.NotSent(3));

            GarvoraTheme.Apply(GarvoraTheme.Preferences with { Language = "en" });
            Dispatcher.UIThread.RunJobs();
            Assert.Equal("Loading…", bound.Text);
            Assert.Equal("Offline", banner.DisplayText);
        }
        finally
        {
            GarvoraLanguage.Changed -= count;
        }
        // A key with no entry comes back unchanged as its own text.
        Assert.Equal("no.such.entry", LocBinding.Get("no.such.entry"));
    }
}
