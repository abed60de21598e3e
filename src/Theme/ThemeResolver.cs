namespace Garvora.UI.Theme;

/// <summary>
/// Decides which side of each theme pair applies and how the kitchen palette replaces the
/// aliases; free of Avalonia so it can be tested on its own.
/// </summary>
public static class ThemeResolver
{
    /// <summary>True when the DARK side of each pair should win.</summary>
    public static bool IsDark(Preferences.ThemeChoice choice, bool systemIsDark, GarvoraPalette palette = GarvoraPalette.Brand)
        => palette == GarvoraPalette.Kitchen || choice switch
        {
            Preferences.ThemeChoice.Light => false,
            Preferences.ThemeChoice.Dark => true,
            _ => systemIsDark,
        };

    /// <summary>One assignment per theme pair for the active palette. The kitchen palette
    /// points the mapped pairs at its own keys; every other pair follows the theme.</summary>
    public static IEnumerable<(string Key, string Family)> Aliases(bool dark, GarvoraPalette palette = GarvoraPalette.Brand)
    {
        // Every pair in ThemePairs yields exactly one entry, in ThemePairs order, whatever the
        // palette.
        foreach (var (key, light, brandDark) in GarvoraTokens.ThemePairs)
        {
            // For a mapped pair under the kitchen palette, the second value is the kitchen
            // resource key, not a colour, and dark is ignored. Unmapped pairs still choose by
            // dark. Key matching is exact and case-sensitive.
            if (palette == GarvoraPalette.Kitchen && KitchenMap.TryGetValue(key, out var kitchen))
                yield return (key, kitchen);
            else
                yield return (key, dark ? brandDark : light);
        }
    }

    /// <summary>Pair key → kitchen key it overrides to.</summary>
    private static readonly Dictionary<string, string> KitchenMap = new()
    {
        ["Garvora.Brand.Brand"] = "Garvora.Kitchen.Emerald",
        ["Garvora.Brand.Info"] = "Garvora.Kitchen.Sky",
        ["Garvora.Brand.Bg"] = "Garvora.Kitchen.Bg",
        ["Garvora.Brand.Surface"] = "Garvora.Kitchen.Surface",
        ["Garvora.Brand.SurfaceAlt"] = "Garvora.Kitchen.SurfaceAlt",
        ["Garvora.Brand.Border"] = "Garvora.Kitchen.Border",
        ["Garvora.Brand.TextPrimary"] = "Garvora.Kitchen.TextPrimary",
        ["Garvora.Brand.TextMuted"] = "Garvora.Kitchen.TextMuted",
        ["Garvora.Brand.TextFaint"] = "Garvora.Kitchen.TextFaint",
    };
}
