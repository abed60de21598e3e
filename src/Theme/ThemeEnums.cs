namespace Garvora.UI.Theme;

/// <summary>Палитра приложения; выбирается при установке темы.</summary>
public enum GarvoraPalette
{
    Brand,
    /// <summary>The kitchen palette is always dark.</summary>
    Kitchen,
}

/// <summary>Смысловой тон статуса.</summary>
public enum StatusTone
{
    Neutral,
    Brand,
    Success,
    Warning,
    Danger,
    Info,
    Accent,
}

/// <summary>Вид полосы состояния.</summary>
public enum StateBannerKind
{
    Offline,
    Waiting,
    Unfinished,
    Error,
}

/// <summary>Ступень акцентной шкалы <see cref="AccentRamp"/>.</summary>
public enum AccentShade
{
    Accent,
    Light1,
    Light2,
    Light3,
    Dark1,
    Dark2,
    Dark3,
}
