/*
 * Maps named UI concepts to one-character strings that show as pictograms only when rendered in
 * the icon font at FontFamily, which points into the app's Avalonia resources. Code either uses a
 * constant directly or passes a concept name to ForConcept, whose switch returns the matching
 * constant or null. Each constant has exactly one ForConcept entry, keyed by the constant's name
 * with a lowercase first letter, as in CallEnd and "callEnd". Adding an icon therefore means
 * adding both the constant and its switch arm.
 */
namespace Garvora.UI.Theme;

/// <summary>Пиктограммы. Это код символов в шрифте Fluent System Icons — путей в исходнике нет.</summary>
/// <remarks>
/// Each value is a single Private Use Area code point. It shows the intended shape only when
/// drawn with FontFamily.
/// </remarks>
public static class GarvoraIcons
{
    /// <summary>Файл шрифта относительно корня ресурсов приложения.</summary>
    public const string FontFamily = "avares://Garvora.UI.Avalonia/Assets/Fonts#FluentSystemIcons-Regular";

    /// <summary>Рабочие пиктограммы.</summary>
    public const string Orders = "\uF7A9";
    public const string Map = "\uF52E";
    public const string Earnings = "\uF5A5";
    public const string Settings = "\uF6AA";
    public const string Clients = "\uF4EE";
    public const string Pipeline = "\uF407";
    public const string Flyers = "\uF379";
    public const string More = "\uE825";
    public const string Tables = "\uF463";
    public const string Scan = "\uF04C";
    public const string Add = "\uF10A";
    public const string Menu = "\uF8FE";
    public const string Labels = "\uF77D";
    public const string Codes = "\uF635";
    public const string Locations = "\uE22F";
    /// <summary>
    /// DeviceDeskPhone below reuses this code point, so the phone and desk-phone concepts draw the
    /// same glyph.
    /// </summary>
    public const string Phone = "\uE271";
    public const string Account = "\uE929";

    public const string Home = "\uF481";
    public const string Dialpad = "\uF35F";
    public const string History = "\uF47F";
    public const string Contacts = "\uF5A9";
    public const string Search = "\uF690";
    public const string Back = "\uF15C";
    public const string Refresh = "\uF13E";
    public const string Share = "\uF6B0";

    public const string Mic = "\uE7FA";
    public const string MicOff = "\uF541";
    public const string Audio = "\uEB43";
    public const string Hold = "\uF5A2";
    public const string Resume = "\uF606";
    public const string Transfer = "\uF24A";
    public const string CallEnd = "\uF248";
    public const string Minimize = "\uF2A4";
    public const string DeviceEdit = "\uF3DE";

    public const string DeviceAndroid = "\uF5E1";
    /// <summary>
    /// Same code point as DeviceAndroid, so Android and iOS devices show identical icons; a view
    /// that must tell them apart cannot rely on the icon alone.
    /// </summary>
    public const string DeviceIos = "\uF5E1";
    public const string DeviceDesktop = "\uF35A";
    public const string DeviceBrowser = "\uF45B";
    public const string DeviceExtension = "\uE9EA";
    public const string DeviceDeskPhone = "\uE271";
    /// <summary>
    /// DeviceUnknown is an ordinary constant reached only through "deviceUnknown": ForConcept
    /// returns null, not this icon, for names it does not know, so callers that want a fallback
    /// glyph must substitute it themselves.
    /// </summary>
    public const string DeviceUnknown = "\uF5E6";

    /// <summary>Значок по имени понятия; <c>null</c> для неизвестного.</summary>
    /// <remarks>
    /// ForConcept matches names exactly and case-sensitively, as in "micOff". A null or unknown
    /// name falls through to null.
    /// </remarks>
    public static string? ForConcept(string concept) => concept switch {
        "orders" => Orders,
        "map" => Map,
        "earnings" => Earnings,
        "settings" => Settings,
        "clients" => Clients,
        "pipeline" => Pipeline,
        "flyers" => Flyers,
        "more" => More,
        "tables" => Tables,
        "scan" => Scan,
        "add" => Add,
        "menu" => Menu,
        "labels" => Labels,
        "codes" => Codes,
        "locations" => Locations,
        "phone" => Phone,
        "account" => Account,
        "home" => Home,
        "dialpad" => Dialpad,
        "history" => History,
        "contacts" => Contacts,
        "search" => Search,
        "back" => Back,
        "refresh" => Refresh,
        "share" => Share,
        "mic" => Mic,
        "micOff" => MicOff,
        "audio" => Audio,
        "hold" => Hold,
        "resume" => Resume,
        "transfer" => Transfer,
        "callEnd" => CallEnd,
        "minimize" => Minimize,
        "deviceEdit" => DeviceEdit,
        "deviceAndroid" => DeviceAndroid,
        "deviceIos" => DeviceIos,
        "deviceDesktop" => DeviceDesktop,
        "deviceBrowser" => DeviceBrowser,
        "deviceExtension" => DeviceExtension,
        "deviceDeskPhone" => DeviceDeskPhone,
        "deviceUnknown" => DeviceUnknown,
        _ => null
    };
}
