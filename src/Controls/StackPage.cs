using Avalonia;
using Avalonia.Controls;

namespace Garvora.UI.Controls;

/// <summary>
/// Страница диалогового стека <see cref="PageStack"/>: заголовок — <see cref="Title"/>,
/// действия справа на полосе заголовка — <see cref="Actions"/>;
/// рамку со стрелкой «назад» рисует <see cref="PageStack"/>.
/// </summary>
public class StackPage : ContentControl
{
    /// <summary>
    /// The page itself never takes focus; Push hands it to the back button instead.
    /// </summary>
    public StackPage() => Focusable = false;
    /// <summary>
    /// Uses the ContentControl style key, so the page gets the ContentControl template and styles.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(ContentControl);

    /// <summary>Заголовок страницы — полоса, под которой сразу лежит её содержимое.</summary>
    public static readonly StyledProperty<string> TitleProperty =
        AvaloniaProperty.Register<StackPage, string>(nameof(Title), "");

    public string Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>Действия страницы — справа на полосе заголовка (например, «конструктор/код»).</summary>
    public static readonly StyledProperty<object?> ActionsProperty =
        AvaloniaProperty.Register<StackPage, object?>(nameof(Actions));

    /// <summary>
    /// Bound live into the frame's title strip, so replacing it after Push updates the strip in
    /// place.
    /// </summary>
    public object? Actions
    {
        get => GetValue(ActionsProperty);
        set => SetValue(ActionsProperty, value);
    }

    /// <summary>Стек, которому принадлежит страница, — <c>null</c>, пока она в него не запушена.</summary>
    public PageStack? Stack { get; internal set; }

    /// <summary>
    /// Можно ли уйти со страницы «назад» — кнопкой, Esc, <c>Alt+←</c> или боковой кнопкой мыши.
    /// Стек проверяет это у верхней страницы.
    /// </summary>
    public virtual bool CanGoBack => true;

    /// <summary>Попали наверх стека — когда страница запушена или с неё снялась вышележащая.</summary>
    protected internal virtual void OnShown()
    {
    }

    /// <summary>Страница снялась со стека.</summary>
    protected internal virtual void OnClosed()
    {
    }
}
