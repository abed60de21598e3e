/*
 * Exposes shared interface strings, looking each key up through LocBinding.Get every time a
 * property is read. Because nothing is cached, values always match the current language.
 */
using Garvora.UI.Localization;

namespace Garvora.UI.Strings;

/// <summary>Общие строки интерфейса на текущем языке.</summary>
public static class UiStrings
{
    public static string Offline => LocBinding.Get("UiStrings.Offline");
    public static string WaitingForConnection => LocBinding.Get("UiStrings.WaitingForConnection");
    /// <summary>
    /// The looked-up pattern gets count in its {0} slot, so 3 gives "Not sent: 3"-style text in the
    /// active language.
    /// </summary>
    public static string NotSent(int count) => string.Format(LocBinding.Get("UiStrings.NotSent"), count);
    public static string SomethingWentWrong => LocBinding.Get("UiStrings.SomethingWentWrong");
    public static string NothingFound => LocBinding.Get("UiStrings.NothingFound");
    public static string Loading => LocBinding.Get("UiStrings.Loading");
    public static string Back => LocBinding.Get("UiStrings.Back");
}
