namespace Garvora.UI.Localization;

/// <summary>
/// The Linux OS-language source: first usable value in <c>LC_ALL</c> → <c>LC_MESSAGES</c>
/// → <c>LANG</c>, preceded by <c>LANGUAGE</c>'s priority list, mapped to THIS catalogue,
/// else <c>en</c>. NOT <c>CultureInfo.CurrentUICulture</c>.
///
/// <para>
/// The resolver is a pure function over an environment accessor, so it is deterministic
/// and unit-tested without touching the process environment.
/// </para>
/// </summary>
public static class LinuxLanguage
{
    /// <summary>Pure resolution over an environment variable accessor (<c>name → value</c>,
    /// null when unset).</summary>
    public static string Resolve(Func<string, string?> env)
    {
        // A null accessor throws before any variable is read.
        ArgumentNullException.ThrowIfNull(env);

        // The first non-blank locale value counts. LANGUAGE is only honoured when a real
        // locale is set; the bare C/POSIX locale means English.
        var lang = First(env("LC_ALL"), env("LC_MESSAGES"), env("LANG"));
        // lang is already trimmed. C, POSIX and C.* locales resolve to English even when LANGUAGE
        // is set.
        if (lang is null || IsC(lang))
        {
            return "en";
        }

        // LANGUAGE outranks the locale variables, but only once a non-C locale exists.
        var language = env("LANGUAGE");
        if (!string.IsNullOrWhiteSpace(language))
        {
            // LANGUAGE is a colon-separated PRIORITY LIST; take the first entry that names a
            // catalogue.
            foreach (var candidate in language.Split(':', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                // Entries lose their encoding and modifier suffixes just as the locale does.
                // Entries that name no catalogue language are skipped.
                var hit = GarvoraLanguage.Of(Strip(candidate));
                if (hit is not null)
                    return hit.Code;
            }
        }

        // A locale outside the catalogue falls back to English. So does a LANGUAGE list with no
        // match.
        return GarvoraLanguage.Of(Strip(lang))?.Code ?? "en";
    }

    /// <summary>The real process environment: <c>LANGUAGE</c>, then <c>LC_ALL</c> →
    /// <c>LC_MESSAGES</c> → <c>LANG</c>, then English.</summary>
    public static string FromEnvironment() => Resolve(Environment.GetEnvironmentVariable);

    /// <summary>Install the OS source on <c>GarvoraLanguage</c>.</summary>
    public static void Install() => GarvoraLanguage.SetSystemSource(FromEnvironment);

    /// <summary>
    /// Returns null when every value is null, empty or whitespace. The chosen value is trimmed.
    /// </summary>
    private static string? First(params string?[] values) =>
        Array.Find(values, v => !string.IsNullOrWhiteSpace(v))?.Trim();

    /// <summary>The bare <c>C</c> / <c>POSIX</c> placeholder a locale value may embed before
    /// the <c>.encoding</c>/<c>@modifier</c> suffix.</summary>
    private static bool IsC(string locale)
    {
        var bare = Strip(locale);
        return bare == "C" || bare == "POSIX" || locale.StartsWith("C.", StringComparison.Ordinal);
    }

    /// <summary>Strip <c>.encoding</c>/<c>@modifier</c> suffixes:
    /// <c>nb_NO.UTF-8@euro</c> → <c>nb_NO</c>.</summary>
    private static string Strip(string locale)
    {
        // Cuts at the first '.' or '@', whichever comes first.
        var cut = locale.IndexOfAny(['.', '@']);
        return cut < 0 ? locale : locale[..cut];
    }
}
