namespace Garvora.UI.Preferences;

/// <summary>Выбор темы. Anything but Light and Dark follows the OS.</summary>
public enum ThemeChoice
{
    System,
    Light,
    Dark,
}

/// <summary>Плотность интерфейса.</summary>
public enum Density
{
    Comfortable,
    Compact,
}

/// <summary>Размеры одной плотности, которые тема пишет в ресурсы <c>Garvora.Density.*</c>.</summary>
public sealed record DensityMetrics(double ControlMinHeight, double FontSize, double TitleFontSize,
    double CaptionFontSize, double IconSize, double HorizontalPadding, double VerticalPadding,
    double ListItemMinHeight, double NavItemMinHeight, double Spacing)
{
    private static readonly DensityMetrics Comfortable = new(40, 14, 20, 12, 20, 12, 6, 44, 48, 12);
    private static readonly DensityMetrics Compact = new(32, 13, 17, 11, 16, 8, 4, 36, 40, 8);

    public static DensityMetrics For(Density density) => density == Density.Compact ? Compact : Comfortable;
}

/// <summary>Предпочтения оболочки. Language is a catalogue language code, or null to follow the OS.</summary>
public sealed record UiPreferences(ThemeChoice Theme, Density Density, string? Language)
{
    public static UiPreferences Default { get; } = new(ThemeChoice.System, Density.Comfortable, null);
}
