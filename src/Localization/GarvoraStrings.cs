namespace Garvora.UI.Localization;

/// <summary>Текст записи каталога на каждом языке.</summary>
public sealed record LocText(string En, string Ru)
{
    public string Get(GarvoraLanguage language) => language == GarvoraLanguage.Russian ? Ru : En;
}

/// <summary>
/// Каталог строк интерфейса. A reference is <c>UiStrings.&lt;Member&gt;</c>, e.g.
/// <c>UiStrings.Back</c>.
/// </summary>
public static class GarvoraStrings
{
    private static readonly Dictionary<string, LocText> Catalogue = new()
    {
        ["UiStrings.Offline"] = new("Offline", "Нет сети"),
        ["UiStrings.WaitingForConnection"] = new("Waiting for connection…", "Ожидание соединения…"),
        ["UiStrings.NotSent"] = new("Not sent: {0}", "Не отправлено: {0}"),
        ["UiStrings.SomethingWentWrong"] = new("Something went wrong", "Что-то пошло не так"),
        ["UiStrings.NothingFound"] = new("Nothing found", "Ничего не найдено"),
        ["UiStrings.Loading"] = new("Loading…", "Загрузка…"),
        ["UiStrings.Back"] = new("Back", "Назад"),
    };

    /// <summary>The entry and the current language for a catalogue reference; null for any other.</summary>
    public static (LocText Text, GarvoraLanguage Language)? Resolve(string reference)
        => Catalogue.TryGetValue(reference, out var text) ? (text, GarvoraLanguage.Current) : null;
}
