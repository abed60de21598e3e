/*
 * Reads the OS dark/light phase and contrast preference from an application's platform settings,
 * using Application.Current when no app is given. Each check returns false when there is no
 * application or no platform settings, or when the query throws InvalidOperationException or
 * NotSupportedException.
 */
using System;
using Avalonia;
using Avalonia.Platform;

namespace Garvora.UI.Theme;

/// <summary>
/// Системная тема ОС. Avalonia сообщает её в PlatformSettings.GetColorValues().
/// </summary>
public static class SystemTheme
{
    /// <summary>Подмена для тестов — без платформы.</summary>
    internal static Func<bool>? Override { get; set; }

    /// <summary>Тёмная фаза.</summary>
    public static bool IsDark(Application? app = null)
    {
        // A set Override short-circuits IsDark only; IsHighContrast always queries the platform.
        if (Override is { } test) return test();
        try
        {
            var settings = (app ?? Application.Current)?.PlatformSettings;
            return settings?.GetColorValues().ThemeVariant == PlatformThemeVariant.Dark;
        }
        catch (Exception e) when (e is InvalidOperationException or NotSupportedException) { return false; }
    }

    /// <summary>Пользователь попросил высококонтрастную тему.</summary>
    public static bool IsHighContrast(Application? app = null)
    {
        try
        {
            var settings = (app ?? Application.Current)?.PlatformSettings;
            return settings?.GetColorValues().ContrastPreference == ColorContrastPreference.High;
        }
        catch (Exception e) when (e is InvalidOperationException or NotSupportedException) { return false; }
    }
}
