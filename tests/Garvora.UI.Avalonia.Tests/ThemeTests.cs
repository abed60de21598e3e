/*
 * Tests theme installation and live switching: token resources, Fluent accent overrides, density
 * metrics, the Kitchen palette, style classes, icons and tone keys. Most tests install through
 * TestApp and read resources or styled values from shown controls. The plain Fact tests check the
 * pure helpers AccentRamp and ThemeResolver directly. Tests that swap global state (system theme
 * override, platform settings, event handlers) restore it in finally.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Styling;
using Garvora.UI.Controls;
using Garvora.UI.Localization;
using Garvora.UI.Preferences;
using Garvora.UI.Theme;
using Xunit;

namespace Garvora.UI.Tests;

public class ThemeTests
{
    /// <summary>
    /// Fails unless the brush is solid, then returns its colour.
    /// </summary>
    private static Color BrushColor(object? brush) => Assert.IsAssignableFrom<ISolidColorBrush>(brush).Color;

    [AvaloniaFact]
    public void Install_adds_tokens_styles_accent_and_density_and_refuses_a_second_install()
    {
        // TestApp.Install returns the application, which is reused to show that a second Install
        // throws.
        var app = TestApp.Install();

        Assert.True(GarvoraTheme.IsInstalled);
        Assert.Equal(Color.Parse("#059669"), GarvoraTheme.ColorOf("Garvora.Brand.Brand"));
        Assert.NotNull(TestApp.Resource("Garvora.Brand.Surface.Brush"));
        Assert.Equal(Color.Parse("#B45309"), BrushColor(TestApp.Resource("Garvora.Delivery.Warn.Brush")));
        Assert.Equal(Color.Parse("#10B981"), TestApp.Resource("SystemAccentColor"));
        Assert.Equal(14d, TestApp.Resource(GarvoraTheme.Keys.FontSize));
        var button = new Button();
        TestApp.Show(button);
        // Default comfortable density gives buttons a 40 minimum height, and compact density below
        // gives 32.
        Assert.Equal(40d, button.MinHeight);
        Assert.Throws<InvalidOperationException>(() => GarvoraTheme.Install(app, UiPreferences.Default));
    }

    [AvaloniaFact]
    public void Apply_switches_theme_density_and_language_live()
    {
        TestApp.Install();
        var button = new Button();
        TestApp.Show(button);
        var changed = 0;
        EventHandler count = (_, _) => changed++;
        GarvoraTheme.Changed += count;
        try
        {
            // One Apply switches theme, density and language together but raises Changed only
            // once.
            GarvoraTheme.Apply(new UiPreferences(ThemeChoice.Dark, Density.Compact, "ru"));

            Assert.True(GarvoraTheme.IsDark);
            Assert.Equal(Color.Parse("#10B981"), GarvoraTheme.ColorOf("Garvora.Brand.Brand"));
            Assert.Equal(13d, TestApp.Resource(GarvoraTheme.Keys.FontSize));
            Assert.Equal(32d, button.MinHeight);
            Assert.Same(GarvoraLanguage.Russian, GarvoraLanguage.Current);
            Assert.Equal(1, changed);

            GarvoraTheme.Apply(UiPreferences.Default with { Theme = ThemeChoice.Light, Language = "en" });
            Assert.False(GarvoraTheme.IsDark);
            Assert.Same(GarvoraLanguage.English, GarvoraLanguage.Current);
            // Default preferences follow the system theme, which SystemTheme.Override forces to
            // dark here. It is cleared in finally.
            SystemTheme.Override = () => true;
            GarvoraTheme.Apply(UiPreferences.Default);
            Assert.True(GarvoraTheme.IsDark);
        }
        finally
        {
            GarvoraTheme.Changed -= count;
            SystemTheme.Override = null;
        }
    }

    [AvaloniaFact]
    public void Kitchen_palette_is_dark_whatever_the_choice()
    {
        // Kitchen is installed with a Light choice, yet both the library and Avalonia report dark.
        // Its brand and accent colours differ from the Brand palette's dark ones.
        TestApp.Install(UiPreferences.Default with { Theme = ThemeChoice.Light }, GarvoraPalette.Kitchen);

        Assert.True(GarvoraTheme.IsDark);
        Assert.Equal(ThemeVariant.Dark, Application.Current!.ActualThemeVariant);
        Assert.Equal(Color.Parse("#09090B"), GarvoraTheme.ColorOf("Garvora.Brand.Bg"));
        Assert.Equal(Color.Parse("#059669"), GarvoraTheme.ColorOf("Garvora.Brand.Brand"));
        Assert.Equal(Color.Parse("#059669"), TestApp.Resource("SystemAccentColor"));
    }

    /// <summary>
    /// Reports fixed platform colour values, used here to simulate a high-contrast preference.
    /// </summary>
    private sealed class FixedPlatform(PlatformColorValues values) : DefaultPlatformSettings
    {
        public override PlatformColorValues GetColorValues() => values;
    }

    [AvaloniaFact]
    public void Palette_accent_replaces_the_os_accent_but_not_in_high_contrast()
    {
        TestApp.Install();
        var primary = new Button().Primary();
        TestApp.Show(primary);
        Assert.Equal(Color.Parse("#047857"), BrushColor(primary.Background));
        Assert.Equal(Color.Parse("#047857"), BrushColor(TestApp.Resource("CheckBoxCheckBackgroundFillChecked")));

        var platform = AvaloniaLocator.Current.GetRequiredService<IPlatformSettings>();
        AvaloniaLocator.CurrentMutable.Bind<IPlatformSettings>()
            .ToConstant(new FixedPlatform(new PlatformColorValues { ContrastPreference = ColorContrastPreference.High }));
        try
        {
            // Re-applying the unchanged preferences rereads the platform. Under high contrast the
            // palette accent is no longer pushed into the Fluent accent resources.
            GarvoraTheme.Apply(GarvoraTheme.Preferences);
            Assert.NotEqual(Color.Parse("#10B981"), TestApp.Resource("SystemAccentColor"));
            Assert.NotEqual(Color.Parse("#047857"), BrushColor(primary.Background));
        }
        finally
        {
            AvaloniaLocator.CurrentMutable.Bind<IPlatformSettings>().ToConstant(platform);
        }
    }

    [AvaloniaFact]
    public void Style_classes_take_their_styles()
    {
        TestApp.Install();
        // Danger is added after Primary, and the test expects its background to win.
        var danger = new Button().Primary().Danger();
        var icon = new Button().IconButton();
        var headline = new TextBlock().TextRole(GarvoraTheme.Keys.TextHeadline);
        var muted = new TextBlock().TextRole(GarvoraTheme.Keys.TextMuted);
        var card = new Border().Card();
        TestApp.Show(new StackPanel { Children = { danger, icon, headline, muted, card } });

        Assert.Equal(Color.Parse("#DC2626"), BrushColor(danger.Background));
        Assert.Equal(new Thickness(0), icon.Padding);
        Assert.Equal(40d, icon.MinWidth);
        Assert.Equal(20d, headline.FontSize);
        Assert.Equal(FontWeight.Bold, headline.FontWeight);
        Assert.Equal(Color.Parse("#64748B"), BrushColor(muted.Foreground));
        Assert.Equal(new CornerRadius(14), card.CornerRadius);
        Assert.Equal(Color.Parse("#FFFFFF"), BrushColor(card.Background));
    }

    [AvaloniaFact]
    public void Icons_by_concept_draw_in_the_icon_font_and_tones_map_per_kind()
    {
        TestApp.Install();
        var icon = new GarvoraIcon { Concept = "search" };
        TestApp.Show(icon);
        // Inspects the shaped run to prove the icon font really maps the codepoint: glyph index 0
        // would be the font's missing-glyph slot.
        var run = Assert.IsType<Avalonia.Media.TextFormatting.ShapedTextRun>(icon.TextLayout.TextLines[0].TextRuns[0]);
        Assert.Equal(GarvoraIcons.Search, icon.Text);
        Assert.Equal("FluentSystemIcons-Regular", run.GlyphRun.GlyphTypeface.FamilyName);
        Assert.NotEqual(0, run.GlyphRun.GlyphInfos[0].GlyphIndex);
        Assert.Equal(20d, icon.FontSize);
        // An explicit Glyph overrides Concept. ForConcept is case-sensitive, so "Search" finds
        // nothing.
        Assert.Equal(GarvoraIcons.Back, new GarvoraIcon { Concept = "search", Glyph = GarvoraIcons.Back }.Text);
        Assert.Null(GarvoraIcons.ForConcept("Search"));

        // The inner Of maps a banner kind to its tone, and the outer Of maps that tone to a colour
        // resource key.
        Assert.Equal("Garvora.Brand.TextMuted", StatusToneKeys.Of(StatusToneKeys.Of(StateBannerKind.Offline)));
        Assert.Equal("Garvora.Brand.Danger", StatusToneKeys.Of(StatusToneKeys.Of(StateBannerKind.Unfinished)));
        Assert.Equal("Garvora.Brand.Warning", StatusToneKeys.Of(StatusToneKeys.Of(StateBannerKind.Waiting)));
        foreach (var kind in Enum.GetValues<StateBannerKind>())
            Assert.NotNull(TestApp.Resource(StatusToneKeys.BannerFill(kind) + ".Brush"));
    }

    [AvaloniaFact]
    public void Token_dictionary_equals_the_token_constants()
    {
        TestApp.Install();
        var app = Application.Current!;
        // Base keys of theme pairs are aliases with no constant of their own, so the first loop
        // skips them.
        var families = GarvoraTokens.ThemePairs.Select(p => p.Base).ToHashSet();
        foreach (var type in new[] { typeof(GarvoraTokens.Brand), typeof(GarvoraTokens.Delivery), typeof(GarvoraTokens.Kitchen) })
        foreach (var field in type.GetFields().Where(f => f.FieldType == typeof(uint)))
        {
            // Each uint constant must appear as both a .Color and a .Brush resource, under a key
            // built from the nested type and field names, with the colour given by ToColor.
            var key = $"Garvora.{type.Name}.{field.Name}";
            if (families.Contains(key)) continue;
            var expected = GarvoraTheme.ToColor((uint)field.GetValue(null)!);
            Assert.True(app.TryGetResource(key + ".Color", null, out var color), key);
            Assert.Equal(expected, color);
            Assert.True(app.TryGetResource(key + ".Brush", null, out var brush), key);
            Assert.Equal(expected, BrushColor(brush));
        }

        // A family key resolves to its light key's colour under the Light variant and to its dark
        // key's brush under Dark.
        foreach (var (family, light, dark) in GarvoraTokens.ThemePairs)
        {
            Assert.True(app.TryGetResource(light + ".Color", null, out var lightColor), light);
            Assert.True(app.TryGetResource(dark + ".Color", null, out var darkColor), dark);
            Assert.True(app.TryGetResource(family + ".Color", ThemeVariant.Light, out var onLight), family);
            Assert.True(app.TryGetResource(family + ".Brush", ThemeVariant.Dark, out var onDark), family);
            Assert.Equal(lightColor, onLight);
            Assert.Equal(darkColor, BrushColor(onDark));
        }
    }

    [Fact]
    public void Accent_ramp_mixes_and_contrasts()
    {
        // Mix interpolates each channel and rounds: 0x00 and 0xFF at 0.5 give 127.5, which becomes
        // 0x80. Weights 0 and 1 return the ends unchanged.
        Assert.Equal(0x808080u, AccentRamp.Mix(0x000000, 0xFFFFFF, 0.5));
        Assert.Equal(0x123456u, AccentRamp.Mix(0x123456, 0xFFFFFF, 0));
        Assert.Equal(0xFFFFFFu, AccentRamp.Mix(0x123456, 0xFFFFFF, 1));
        // The Light3 shade is the brand colour mixed 70% of the way toward white.
        Assert.Equal(AccentRamp.Mix(0x10B981, 0xFFFFFF, 0.7), FluentAccentMap.Shade(AccentRamp.Brand, AccentShade.Light3));
        // Contrast is the standard luminance contrast ratio: 21 for black on white, 1 for equal
        // colours, and independent of argument order.
        Assert.Equal(21, AccentRamp.Contrast(0x000000, 0xFFFFFF), 6);
        Assert.Equal(AccentRamp.Contrast(0x059669, 0xF9FAFB), AccentRamp.Contrast(0xF9FAFB, 0x059669));
        Assert.Equal(1, AccentRamp.Contrast(0x059669, 0x059669), 6);
    }

    [Fact]
    public void Aliases_follow_the_theme_and_the_kitchen_map()
    {
        // Aliases pairs each base key with its dark or light key, in ThemePairs order. With
        // Kitchen the flag is ignored, Brand.Brand maps to Kitchen.Emerald, and IsDark holds even
        // for a Light choice with the second argument false.
        Assert.Equal(GarvoraTokens.ThemePairs.Select(p => (p.Base, p.Dark)), ThemeResolver.Aliases(true));
        Assert.Equal(GarvoraTokens.ThemePairs.Select(p => (p.Base, p.Light)), ThemeResolver.Aliases(false));
        var kitchen = ThemeResolver.Aliases(false, GarvoraPalette.Kitchen).ToList();
        Assert.Equal(ThemeResolver.Aliases(true, GarvoraPalette.Kitchen), kitchen);
        Assert.Contains(("Garvora.Brand.Brand", "Garvora.Kitchen.Emerald"), kitchen);
        Assert.True(ThemeResolver.IsDark(ThemeChoice.Light, false, GarvoraPalette.Kitchen));
    }
}
