namespace Garvora.UI.Theme;

/// <summary>
/// The semantic resource keys per tone and per state-banner kind, shared by every app.
/// </summary>
public static class StatusToneKeys
{
    /// <summary>
    /// Neutral, and any tone not listed, fall back to the muted text key. Offline banners take
    /// Neutral, so their tone resolves to this key even though their fill uses the lighter muted
    /// key.
    /// </summary>
    public static string Of(StatusTone tone) => tone switch
    {
        StatusTone.Brand => "Garvora.Brand.Brand",
        StatusTone.Success => "Garvora.Brand.Success",
        StatusTone.Warning => "Garvora.Brand.Warning",
        StatusTone.Danger => "Garvora.Brand.Danger",
        StatusTone.Info => "Garvora.Brand.Info",
        StatusTone.Accent => "Garvora.Brand.Accent",
        _ => "Garvora.Brand.TextMuted",
    };

    /// <summary>Tone per banner kind: Offline neutral, Waiting warning, Unfinished and Error
    /// danger, anything else info.</summary>
    public static StatusTone Of(StateBannerKind kind) => kind switch
    {
        StateBannerKind.Offline => StatusTone.Neutral,
        StateBannerKind.Waiting => StatusTone.Warning,
        StateBannerKind.Unfinished => StatusTone.Danger,
        StateBannerKind.Error => StatusTone.Danger,
        _ => StatusTone.Info,
    };

    /// <summary>The banner fill key per kind.</summary>
    public static string BannerFill(StateBannerKind kind) => kind switch
    {
        StateBannerKind.Offline => "Garvora.Brand.TextMutedLight",
        StateBannerKind.Waiting => "Garvora.Delivery.Warn",
        StateBannerKind.Unfinished => "Garvora.Brand.Danger",
        StateBannerKind.Error => "Garvora.Brand.Danger",
        _ => "Garvora.Brand.InfoLight",
    };

    /// <summary>
    /// Icon-font codepoint per banner kind.
    /// </summary>
    public static string Glyph(StateBannerKind kind) => kind switch
    {
        StateBannerKind.Offline => "\uE753",
        StateBannerKind.Waiting => "\uE895",
        StateBannerKind.Unfinished => "\uE783",
        StateBannerKind.Error => "\uE783",
        _ => "\uE946",
    };
}
