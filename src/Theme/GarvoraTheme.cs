/*
 * Installs the app theme into one Avalonia Application and keeps it in step with user preferences
 * and OS changes. Install must come first: it records the app and palette, ensures a FluentTheme
 * is present, merges the token dictionary and the built styles, subscribes to theme-variant and
 * platform-color events, then calls Apply. Apply resolves the variant and IsDark, rewrites every
 * resource key it owns, rebuilds the merged accent dictionary and the density values, sets the
 * requested variant and language override, then raises Changed. All state is static, so only one
 * Application is themed at a time, and Uninstall reverses the additions and resets preferences and
 * palette.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;
using Garvora.UI.Preferences;
using Garvora.UI.Localization;

namespace Garvora.UI.Theme;

/// <summary>Установка темы приложения и её смена без пересборки окон.</summary>
public static class GarvoraTheme
{
    /// <summary>URI словаря с токенами.</summary>
    public const string TokensUri = "avares://Garvora.UI.Avalonia/Theme/GarvoraTokens.g.axaml";

    /// <summary>
    /// Non-null exactly while installed; Apply throws, while ColorOf and both event handlers return
    /// early, when it is null.
    /// </summary>
    private static Application? _app;
    /// <summary>
    /// The loaded token and style instances are kept so Uninstall removes exactly the objects
    /// Install added.
    /// </summary>
    private static ResourceDictionary? _tokens;
    private static Styles? _styles;
    /// <summary>
    /// The currently merged accent dictionary; ApplyAccent detaches the old one before merging a
    /// new one, so this code keeps at most one merged.
    /// </summary>
    private static ResourceDictionary? _accent;
    /// <summary>
    /// Every key written through Set lands here; Apply removes and clears them before rewriting,
    /// and Uninstall removes them, so no value from an earlier pass survives.
    /// </summary>
    private static readonly HashSet<object> Owned = new();

    /// <summary>Текущие предпочтения оболочки.</summary>
    public static UiPreferences Preferences { get; private set; } = UiPreferences.Default;

    /// <summary>Палитра, выбранная при установке. Фиксируется на время жизни темы.</summary>
    public static GarvoraPalette Palette { get; private set; }

    /// <summary>Оболочка в тёмной теме.</summary>
    public static bool IsDark { get; private set; }

    /// <summary>Метрики плотности текущих предпочтений.</summary>
    public static DensityMetrics Metrics => DensityMetrics.For(Preferences.Density);

    /// <summary>Тема активна.</summary>
    public static bool IsInstalled => _app is not null;

    /// <summary>Тема или предпочтения изменились.</summary>
    public static event EventHandler? Changed;

    /// <summary>
    /// Установить тему: подключить Fluent, токены и стили, затем применить предпочтения.
    /// </summary>
    public static void Install(Application app, UiPreferences preferences,
        GarvoraPalette palette = GarvoraPalette.Brand)
    {
        // Installing twice on the same app throws, while a different app first has the previous
        // one uninstalled, because the static fields can describe only one app.
        ArgumentNullException.ThrowIfNull(app);
        if (ReferenceEquals(_app, app)) throw new InvalidOperationException("GarvoraTheme уже установлена");
        if (_app is not null) Uninstall();

        _app = app;
        Palette = palette;
        LinuxLanguage.Install();
        // FluentTheme is added only when none is present, so an app that already declares one
        // keeps its own instance; Uninstall leaves it in place.
        if (!app.Styles.OfType<FluentTheme>().Any())
            app.Styles.Add(new FluentTheme());

        // The cast throws if the resource at TokensUri does not load as a ResourceDictionary,
        // before any further change is made to the app.
        _tokens = (ResourceDictionary)AvaloniaXamlLoader.Load(new Uri(TokensUri));
        app.Resources.MergedDictionaries.Add(_tokens);
        _styles = GarvoraStyles.Build();
        app.Styles.Add(_styles);

        // Both handlers are attached before Apply and detached by Uninstall with the same method
        // references.
        app.ActualThemeVariantChanged += OnThemeVariantChanged;
        if (app.PlatformSettings is { } platform)
            platform.ColorValuesChanged += OnPlatformColorsChanged;

        // Apply runs last so it sees the palette, token dictionary and subscriptions just set up;
        // it also raises the first Changed.
        Apply(preferences);
    }

    /// <summary>Убрать тему и её связки.</summary>
    internal static void Uninstall()
    {
        // Resources are removed only from an installed app; the static fields below are reset
        // either way, so a call with nothing installed just resets state.
        if (_app is { } app)
        {
            app.ActualThemeVariantChanged -= OnThemeVariantChanged;
            if (app.PlatformSettings is { } platform)
                platform.ColorValuesChanged -= OnPlatformColorsChanged;
            foreach (var key in Owned) app.Resources.Remove(key);
            if (_tokens is not null) app.Resources.MergedDictionaries.Remove(_tokens);
            if (_styles is not null) app.Styles.Remove(_styles);
            RemoveAccent(app);
        }

        _app = null;
        _tokens = null;
        _styles = null;
        Owned.Clear();
        Preferences = UiPreferences.Default;
        Palette = GarvoraPalette.Brand;
    }

    /// <summary>Применить предпочтения без пересборки масштаба и палитры.</summary>
    public static void Apply(UiPreferences preferences)
    {
        // Preferences is stored before anything else because OnPlatformColorsChanged reapplies
        // Preferences and so always uses the latest value.
        var app = _app ?? throw new InvalidOperationException("Сначала GarvoraTheme.Install");
        Preferences = preferences;

        // The Kitchen palette forces Dark whatever the preference; otherwise Light and Dark map
        // directly and any other choice becomes ThemeVariant.Default, which lets the OS decide.
        var variant = Palette is GarvoraPalette.Kitchen
            ? ThemeVariant.Dark
            :  preferences.Theme switch {
                ThemeChoice.Light => ThemeVariant.Light,
                ThemeChoice.Dark => ThemeVariant.Dark,
                _ => ThemeVariant.Default
            };
        // IsDark comes from ThemeResolver rather than ActualThemeVariant, which still reflects the
        // old request at this point because RequestedThemeVariant is assigned further down.
        IsDark = ThemeResolver.IsDark(preferences.Theme, SystemTheme.IsDark(app), Palette);

        // The old owned keys are removed and the set cleared before new values are written, so a
        // key not rewritten in this pass does not linger.
        foreach (var key in Owned) app.Resources.Remove(key);
        Owned.Clear();
        // Kitchen aliases and density values both go through Set, so they are part of the owned
        // keys removed on the next Apply.
        if (Palette is GarvoraPalette.Kitchen) ApplyKitchenAliases(app);
        // Собственный акцент вместо системных ресурсов «SystemAccent*». Высококонтрастную тему пользователь
        // задал под собой — её не трогаем, ей и нужны системные цвета.
        if (!SystemTheme.IsHighContrast(app)) ApplyAccent(app); else RemoveAccent(app);
        ApplyDensity(app, DensityMetrics.For(preferences.Density));
        // Assigned only when it differs. OnThemeVariantChanged compares against the IsDark just
        // computed, so it raises a second Changed only if the actual variant ends up disagreeing
        // with it.
        if (app.RequestedThemeVariant != variant)
            app.RequestedThemeVariant = variant;
        GarvoraLanguage.SetOverride(preferences.Language);
        // The sender is null because the class is static; subscribers read the new state from the
        // static properties.
        Changed?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>Цвет семейства палитры для активной темы.</summary>
    public static Color? ColorOf(string key)
    {
        if (_app is null) return null;
        // The lookup is "<key>.Color" against the actual variant. For example,
        // "Garvora.Brand.Brand" reads "Garvora.Brand.Brand.Color". The result is null before
        // Install, when the key is missing, or when the value is not a Color.
        if (_app.TryGetResource(key + ".Color", _app.ActualThemeVariant, out var value)
            && value is Color color) return color;
        return null;
    }

    /// <summary>
    /// Writes straight into app.Resources, not into a merged dictionary, overwriting any entry with
    /// the same key, and records the key so Apply and Uninstall can remove it.
    /// </summary>
    private static void Set(Application app, object key, object value)
    {
        app.Resources[key] = value;
        Owned.Add(key);
    }

    /// <summary>
    /// Takes bits 16–23 as red, 8–15 as green and 0–7 as blue, ignoring the top byte; alpha comes
    /// from a. For example, 0x123456 gives R 0x12, G 0x34, B 0x56 at alpha 255.
    /// </summary>
    internal static Color ToColor(uint rgb, byte a = 255)
        => Color.FromArgb(a, (byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb);

    /// <summary>Привязки семейств к тёмному крылу набора.</summary>
    private static void ApplyKitchenAliases(Application app)
    {
        // Each alias name is bound to a family's color read from the token dictionary's Dark
        // entry, whatever the current variant.
        foreach (var (name, family) in ThemeResolver.Aliases(true, Palette))
        {
            // A family that is missing or not a Color is skipped, leaving that alias unset rather
            // than failing the whole Apply.
            if (!_tokens!.TryGetResource(family + ".Color", ThemeVariant.Dark, out var color)
                || color is not Color c) continue;
            // Each alias gets both a .Color and a .Brush key, the .Color form being what ColorOf
            // looks up.
            Set(app, name + ".Color", c);
            Set(app, name + ".Brush", new SolidColorBrush(c));
        }
    }

    /// <summary>
    /// Акцент палитры — по схеме Fluent (<c>FluentAccentMap</c>).
    /// Точечные фоны строятся из акцента с прозрачностью; глифы переключателей, галочки и ползунки — самим
    /// акцентом; заливки кнопок — полупрозрачным белым или чёрным.
    /// </summary>
    private static void ApplyAccent(Application app)
    {
        var ramp = AccentRamp.For(Palette);
        var root = new ResourceDictionary();

        // These seven keys sit at the root of the accent dictionary and replace the system accent
        // colors Fluent derives its accent brushes from; each is one shade of the palette's ramp
        // at full alpha.
        var levels = new[] {
            ("SystemAccentColor", AccentShade.Accent),
            ("SystemAccentColorLight1", AccentShade.Light1),
            ("SystemAccentColorLight2", AccentShade.Light2),
            ("SystemAccentColorLight3", AccentShade.Light3),
            ("SystemAccentColorDark1", AccentShade.Dark1),
            ("SystemAccentColorDark2", AccentShade.Dark2),
            ("SystemAccentColorDark3", AccentShade.Dark3),
        };
        foreach (var (key, shade)
            in levels) root[key] = ToColor(FluentAccentMap.Shade(ramp, shade));

        // Brushes go into per-variant ThemeDictionaries, so Avalonia switches between them on a
        // variant change without another Apply; both variants are built on every call.
        foreach (var (variant, dark) in new[] {
            (ThemeVariant.Light, false), (ThemeVariant.Dark, true) })
        {
            var set = new ResourceDictionary();
            // FluentAccentMap supplies key, rgb and opacity triples; the opacity is set on the
            // brush, and the color itself is opaque.
            foreach (var (key, rgb, alpha) in FluentAccentMap.For(ramp, dark))
                set[key] = new SolidColorBrush(ToColor(rgb), alpha);
            // The extras are written second, so for a key both sources yield, the extras value
            // wins. Their values carry alpha in the top byte, hence Color.FromUInt32 rather than
            // ToColor, which would drop it.
            foreach (var (key, rgb)
                in AvaloniaFluentExtras(ramp, dark)) set[key] = new SolidColorBrush(Color.FromUInt32(rgb));
            root.ThemeDictionaries[variant] = set;
        }

        // Danger brushes are not split by variant: the same brand Danger color at full, 0.9 and
        // 0.8 opacity for normal, pointer-over and pressed.
        var danger = ToColor(GarvoraTokens.Brand.Danger);
        root[Keys.DangerBackground]
            = new SolidColorBrush(danger);
        root[Keys.DangerBackgroundPointerOver]
            = new SolidColorBrush(danger, 0.9);
        root[Keys.DangerBackgroundPressed]
            = new SolidColorBrush(danger, 0.8);

        // Detaching the previous dictionary first keeps repeated Apply calls from stacking accent
        // dictionaries.
        RemoveAccent(app);
        _accent = root;
        app.Resources.MergedDictionaries.Add(root);
    }

    /// <summary>
    /// Ключи Avalonia.Fluent, которыми каркас красит акцентные поверхности.
    /// </summary>
    internal static IEnumerable<(string Key, uint Rgb)>
        AvaloniaFluentExtras(AccentRamp ramp, bool dark)
    {
        // Content drawn on accent surfaces is opaque black in dark mode and opaque white in light
        // mode.
        var onAccent = dark ? 0xFF000000 : 0xFFFFFFFF;
        // The accent tone is the Light3 shade in dark mode and Dark2 in light; OR-ing with
        // 0xFF000000 gives it full alpha for Color.FromUInt32.
        var accent = 0xFF000000u | FluentAccentMap.Shade(
            ramp, dark ? AccentShade.Light3 : AccentShade.Dark2);

        foreach (var key in new[] {
            "AccentButtonForeground", "AccentButtonForegroundPointerOver", "AccentButtonForegroundPressed",
            "ToggleButtonForegroundChecked", "ToggleButtonForegroundCheckedPointerOver", "ToggleButtonForegroundCheckedPressed",
            "CheckBoxCheckGlyphForegroundChecked", "CheckBoxCheckGlyphForegroundCheckedPointerOver",
            "CheckBoxCheckGlyphForegroundCheckedPressed", "CheckBoxCheckGlyphForegroundIndeterminate",
            "RadioButtonCheckGlyphFill", "RadioButtonCheckGlyphFillPointerOver", "RadioButtonCheckGlyphFillPressed",
            "ToggleSwitchKnobFillOn", "ToggleSwitchKnobFillOnPointerOver", "ToggleSwitchKnobFillOnPressed" })
            yield return (key, onAccent);

        foreach (var key in new[] {
            "SliderTrackValueFill", "SliderTrackValueFillPointerOver", "SliderTrackValueFillPressed",
            "SystemControlHighlightAccentBrush" })
            yield return (key, accent);

        // These are ARGB values with alpha in the top byte: in dark mode they are white at low
        // alpha, for example 0x0F for the fill, and in light mode white or near-white at higher
        // alpha, for example 0xB3.
        var fill = (uint)(dark ? 0x0FFF_FFFF : 0xB3FF_FFFF);
        var fillOver = (uint)(dark ? 0x15FF_FFFF : 0x80F9_F9F9);
        var fillPressed = (uint)(dark ? 0x08FFFFFF : 0x4DF9F9F9);
        // The border is translucent white in dark mode and translucent black in light mode.
        var stroke = (uint)(dark ? 0x24FFFFFF : 0x29000000);

        // Button, toggle-button, text-box and combo-box keys share these four variables, so
        // changing one variable restyles all of those controls together.
        yield return ("ButtonBackground", fill);
        yield return ("ButtonBackgroundPointerOver", fillOver);
        yield return ("ButtonBackgroundPressed", fillPressed);
        yield return ("ButtonBackgroundDisabled", (uint)(dark ? 0x0BFFFFFF : 0x4DF9F9F9));
        yield return ("ButtonBorderBrush", stroke);
        yield return ("ButtonBorderBrushPointerOver", stroke);
        yield return ("ButtonBorderBrushPressed", stroke);
        yield return ("ToggleButtonBackground", fill);
        yield return ("ToggleButtonBackgroundPointerOver", fillOver);
        yield return ("ToggleButtonBackgroundPressed", fillPressed);
        yield return ("ToggleButtonBorderBrush", stroke);
        yield return ("TextControlBackground", fill);
        yield return ("TextControlBackgroundPointerOver", fillOver);
        yield return ("TextControlBorderBrush", stroke);
        yield return ("TextControlBorderBrushPointerOver", stroke);
        yield return ("ComboBoxBackground", fill);
        yield return ("ComboBoxBackgroundPointerOver", fillOver);
        yield return ("ComboBoxBorderBrush", stroke);
        yield return ("ComboBoxBorderBrushPointerOver", stroke);
    }

    /// <summary>
    /// Also called from Uninstall and from Apply in high-contrast mode; with no accent merged it
    /// only leaves the field null.
    /// </summary>
    private static void RemoveAccent(Application app)
    {
        if (_accent is not null) app.Resources.MergedDictionaries.Remove(_accent);
        _accent = null;
    }

    /// <summary>
    /// Every value goes through Set, so Apply's removal pass clears them before they are rewritten.
    /// Padding uses the horizontal value for left and right and the vertical value for top and
    /// bottom.
    /// </summary>
    private static void ApplyDensity(Application app, DensityMetrics m)
    {
        Set(app, Keys.ControlMinHeight, m.ControlMinHeight);
        Set(app, Keys.FontSize, m.FontSize);
        Set(app, Keys.TitleFontSize, m.TitleFontSize);
        Set(app, Keys.CaptionFontSize, m.CaptionFontSize);
        Set(app, Keys.IconSize, m.IconSize);
        Set(app, Keys.Padding, new Thickness(
            m.HorizontalPadding, m.VerticalPadding, m.HorizontalPadding, m.VerticalPadding));
        Set(app, Keys.ListItemMinHeight, m.ListItemMinHeight);
        Set(app, Keys.NavItemMinHeight, m.NavItemMinHeight);
        Set(app, Keys.Spacing, m.Spacing);
        // Базовый шрифт контролов Fluent берётся из этого ресурса.
        Set(app, "ControlContentThemeFontSize", m.FontSize);
    }

    /// <summary>Фаза тёмная/светлая при смене темы ОС, пока пользователь ждёт системную.</summary>
    private static void OnThemeVariantChanged(object? sender, EventArgs e)
    {
        if (_app is null) return;
        // Repeats Apply's rule that the Kitchen palette always counts as dark. Changed fires only
        // when the phase actually flips, for example when the OS switches while the preference
        // follows the system.
        var dark = Palette is GarvoraPalette.Kitchen || _app.ActualThemeVariant == ThemeVariant.Dark;
        if (dark == IsDark) return;
        IsDark = dark;
        Changed?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// Акцент или оформление ОС изменились. Повторное применение предпочтений —
    /// только на UI-потоке.
    /// </summary>
    private static void OnPlatformColorsChanged(object? sender, PlatformColorValues e)
    {
        if (_app is null) return;
        // The work is posted rather than run inline, and _app is checked again inside because
        // Uninstall may run before the posted action executes.
        Avalonia.Threading.Dispatcher.UIThread.Post(() =>
        {
            if (_app is not null) Apply(Preferences);
        });
    }

    /// <summary>Имена ключей — общий контракт с xaml-стилями.</summary>
    public static class Keys
    {
        /// <summary>
        /// These strings are the resource keys themselves; ApplyDensity writes the Density ones
        /// through Set, so changing a value here changes the key every consumer must look up.
        /// </summary>
        public const string ControlMinHeight = "Garvora.Density.ControlMinHeight";
        public const string FontSize = "Garvora.Density.FontSize";
        public const string TitleFontSize = "Garvora.Density.TitleFontSize";
        public const string CaptionFontSize = "Garvora.Density.CaptionFontSize";
        public const string IconSize = "Garvora.Density.IconSize";
        public const string Padding = "Garvora.Density.Padding";
        public const string ListItemMinHeight = "Garvora.Density.ListItemMinHeight";
        public const string NavItemMinHeight = "Garvora.Density.NavItemMinHeight";
        public const string Spacing = "Garvora.Density.Spacing";

        /// <summary>
        /// Nothing in this class writes the style, text, card and divider keys; they only give
        /// consumers shared names.
        /// </summary>
        public const string PrimaryButton = "Garvora.Style.PrimaryButton";
        public const string DangerButton = "Garvora.Style.DangerButton";
        public const string IconButton = "Garvora.Style.IconButton";
        public const string Switch = "Garvora.Switch";
        public const string Radio = "Garvora.Radio";

        public const string TextHeadline = "Garvora.Text.Headline";
        public const string TextTitle = "Garvora.Text.Title";
        public const string TextBody = "Garvora.Text.Body";
        public const string TextMuted = "Garvora.Text.Muted";
        public const string TextCaption = "Garvora.Text.Caption";
        public const string TextSection = "Garvora.Text.Section";

        public const string Card = "Garvora.Card";
        public const string Divider = "Garvora.Divider";

        /// <summary>
        /// ApplyAccent writes these three keys into the accent dictionary, so they are absent
        /// whenever the accent is removed, as in high-contrast mode.
        /// </summary>
        internal const string DangerBackground = "Garvora.Danger.Background";
        internal const string DangerBackgroundPointerOver = "Garvora.Danger.BackgroundPointerOver";
        internal const string DangerBackgroundPressed = "Garvora.Danger.BackgroundPressed";
    }
}
