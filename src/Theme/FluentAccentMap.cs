namespace Garvora.UI.Theme;

/// <summary>
/// Акцент палитры на ключах Avalonia Fluent, которыми каркас красит акцентные заливки, чтобы они
/// брали акцент палитры, а не акцент ОС.
/// </summary>
public static class FluentAccentMap
{
    /// <summary>0xRRGGBB одной ступени шкалы.</summary>
    public static uint Shade(AccentRamp ramp, AccentShade shade) => shade switch
    {
        AccentShade.Light1 => ramp.Light1,
        AccentShade.Light2 => ramp.Light2,
        AccentShade.Light3 => ramp.Light3,
        AccentShade.Dark1 => ramp.Dark1,
        AccentShade.Dark2 => ramp.Dark2,
        AccentShade.Dark3 => ramp.Dark3,
        _ => ramp.Accent,
    };

    /// <summary>
    /// Fills take a darker step in light and a lighter one in dark, at full opacity at rest, 0.9
    /// on hover and 0.8 pressed; selection backgrounds are the accent with transparency.
    /// </summary>
    public static IEnumerable<(string Key, uint Rgb, double Alpha)> For(AccentRamp ramp, bool dark)
    {
        var fill = Shade(ramp, dark ? AccentShade.Light3 : AccentShade.Dark2);
        foreach (var key in new[] {
            "AccentButtonBackground", "ToggleButtonBackgroundChecked",
            "CheckBoxCheckBackgroundFillChecked", "RadioButtonOuterEllipseCheckedFill", "RadioButtonOuterEllipseCheckedStroke",
            "ToggleSwitchFillOn" })
        {
            yield return (key, fill, 1);
            yield return (key + "PointerOver", fill, 0.9);
            yield return (key + "Pressed", fill, 0.8);
        }

        yield return ("SystemControlHighlightListAccentLowBrush", ramp.Accent, 0.4);
        yield return ("SystemControlHighlightListAccentMediumBrush", ramp.Accent, 0.5);
        yield return ("SystemControlHighlightListAccentHighBrush", ramp.Accent, 0.6);
    }
}
