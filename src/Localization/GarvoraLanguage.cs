namespace Garvora.UI.Localization;

/// <summary>
/// Язык каталога строк и шина смены языка: the current language is the user's override, else
/// the system source, else English.
/// </summary>
public sealed class GarvoraLanguage
{
    public static GarvoraLanguage English { get; } = new("en");
    public static GarvoraLanguage Russian { get; } = new("ru");

    private static readonly GarvoraLanguage[] All = [English, Russian];
    private static Func<string>? _system;
    private static string? _override;

    private GarvoraLanguage(string code) => Code = code;

    /// <summary>Код языка в каталоге: <c>en</c>, <c>ru</c>.</summary>
    public string Code { get; }

    /// <summary>Текущий язык интерфейса.</summary>
    public static GarvoraLanguage Current { get; private set; } = English;

    /// <summary>Raised when <see cref="Current"/> changes, and only then.</summary>
    public static event EventHandler? Changed;

    /// <summary>
    /// The catalogue language of a locale tag without encoding and modifier (<c>ru_RU</c>,
    /// <c>ru-RU</c>, <c>ru</c>); null for a language outside the catalogue.
    /// </summary>
    public static GarvoraLanguage? Of(string tag)
    {
        var primary = tag.Split('_', '-')[0];
        return Array.Find(All, l => string.Equals(l.Code, primary, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Источник языка ОС (его ставит <see cref="LinuxLanguage.Install"/>).</summary>
    public static void SetSystemSource(Func<string> source)
    {
        _system = source;
        Update();
    }

    /// <summary>Выбор пользователя; null — следовать системе.</summary>
    public static void SetOverride(string? code)
    {
        _override = code;
        Update();
    }

    private static void Update()
    {
        var next = (_override is null ? null : Of(_override))
            ?? (_system is null ? null : Of(_system()))
            ?? English;
        if (next == Current) return;
        Current = next;
        Changed?.Invoke(null, EventArgs.Empty);
    }
}
