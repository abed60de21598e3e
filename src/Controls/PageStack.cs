using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Garvora.UI;
using Garvora.UI.Localization;
using Garvora.UI.Strings;
using Garvora.UI.Theme;

namespace Garvora.UI.Controls;

/// <summary>
/// Стек диалоговых страниц поверх корневого слоя: виден только верхний слой,
/// каждая страница — в рамке <see cref="StackPage"/> с заголовком и кнопкой «назад».
/// </summary>
public class PageStack : ContentControl
{
    private readonly Panel _layers = new();
    /// <summary>
    /// Focused is whatever had focus just before the page was pushed. It is restored when this page
    /// and everything above it come off.
    /// </summary>
    private readonly List<(StackPage Page, DockPanel Host, Button Back, IInputElement? Focused)> _pages = [];
    private Control? _root;

    public PageStack()
    {
        Focusable = false;
        Content = _layers;
        // Боковая кнопка мыши «назад» снимает верхнюю страницу.
        PointerPressed += (_, e) =>
        {
            if (_pages.Count == 0
                || e.GetCurrentPoint(this).Properties.PointerUpdateKind != PointerUpdateKind.XButton1Pressed)
                return;
            // Marked handled only when a page actually came off. A refusing CanGoBack lets the
            // press go on.
            e.Handled = Pop();
        };
        // Tunnel routing lets the stack see keys before the focused control does.
        AddHandler(InputElement.KeyDownEvent, OnPreviewKeyDown, RoutingStrategies.Tunnel);
    }

    protected override Type StyleKeyOverride => typeof(ContentControl);

    protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e)
    {
        base.OnAttachedToLogicalTree(e);
        // После смены языка обновить доступные имена кнопок «назад». Subscribed only while in the
        // logical tree, so the static event does not hold a discarded stack.
        GarvoraLanguage.Changed += OnLanguageChanged;
        // A language change while detached was not received.
        RefreshTexts();
    }

    protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e)
    {
        base.OnDetachedFromLogicalTree(e);
        GarvoraLanguage.Changed -= OnLanguageChanged;
    }

    private void OnLanguageChanged(object? sender, EventArgs e) => Dispatcher.UIThread.Post(RefreshTexts);

    /// <summary>Стек изменился: страница ушла или встала на экран.</summary>
    public event EventHandler? Changed;

    /// <summary>Корневой слой — самый нижний; виден, пока <see cref="AtRoot"/>.</summary>
    public Control? Root
    {
        get => _root;
        set
        {
            if (ReferenceEquals(_root, value))
                return;

            if (_root is not null)
                _ = _layers.Children.Remove(_root);

            _root = value;
            if (value is not null)
                _layers.Children.Insert(0, value);
            Arrange();
        }
    }

    /// <summary>Страницы снизу вверх: верхняя — последняя в списке.</summary>
    public IReadOnlyList<StackPage> Pages => [.. _pages.Select(p => p.Page)];

    /// <summary>Верхняя запущенная страница; <c>null</c>, пока стек пуст (показан корневой слой).</summary>
    public StackPage? Top => _pages.Count > 0 ? _pages[^1].Page : null;

    public bool AtRoot => _pages.Count == 0;

    public void Push(StackPage page)
    {
        ArgumentNullException.ThrowIfNull(page);
        if (page.Stack is not null)
            throw new InvalidOperationException("страница уже в стеке");

        Button back = new Button { Margin = new Thickness(0, 0, 4, 0), Content = new GarvoraIcon { Glyph = GarvoraIcons.Back } }
            .IconButton()
            .TestId("page_back")
            .A11yName(UiStrings.Back);
        back.Click += (_, _) => Pop(page);

        // Запомнить фокус, чтобы вернуть его при уходе со страницы.
        IInputElement? focused = TopLevel.GetTopLevel(this)?.FocusManager?.GetFocusedElement();
        DockPanel host = Frame(page, back);

        page.Stack = this;
        _pages.Add((page, host, back, focused));
        _layers.Children.Add(host);
        Arrange();
        Changed?.Invoke(this, EventArgs.Empty);
        page.OnShown();
        // Фокус — кнопке «назад», когда страница уже показана.
        Dispatcher.UIThread.Post(() =>
        {
            if (back.IsEffectivelyVisible)
                _ = back.Focus();
        }, DispatcherPriority.Input);
    }

    /// <summary>
    /// Стрелка «назад»: снимает верхнюю страницу; на корневом слое — no-op.
    /// Страница, не дающая уйти (<see cref="StackPage.CanGoBack"/>), остаётся.
    /// </summary>
    /// <returns><c>true</c>, если страница снята.</returns>
    public bool Pop()
    {
        var top = Top;
        return top is not null && Pop(top);
    }

    /// <summary>
    /// Снимает <paramref name="page"/> и все страницы над ней, возвращает фокус,
    /// запомненный при её добавлении.
    /// </summary>
    /// <returns><c>false</c>, если страница не в стеке или верхняя пока не дала уйти.</returns>
    public bool Pop(StackPage page)
    {
        var at = _pages.FindIndex(p => ReferenceEquals(p.Page, page));
        // Only the top page's CanGoBack is asked, even when a lower page is the one being popped.
        if (at < 0 || !_pages[^1].Page.CanGoBack)
            return false;

        var focus = Unstack(at);
        // The uncovered page is told it is shown again; nothing is called at root.
        Top?.OnShown();

        if (focus is Control receiving && receiving.IsEffectivelyVisible)
            Dispatcher.UIThread.Post(() => receiving.Focus(), DispatcherPriority.Input);
        return true;
    }

    /// <summary>Снимает все страницы, возвращаясь к корневому слою.</summary>
    public void PopAll()
    {
        // Takes no notice of CanGoBack, restores no focus and calls no OnShown.
        if (_pages.Count > 0)
            _ = Unstack(0);
    }

    /// <summary>
    /// Снимает страницы со <paramref name="at"/> до верхушки и возвращает фокус, запомненный
    /// при добавлении самой нижней из них. Сам фокус не ставит. Снятые страницы закрываются
    /// (<see cref="StackPage.OnClosed"/>).
    /// </summary>
    private IInputElement? Unstack(int at)
    {
        IInputElement? focus = null;
        // Removes from the top down, so OnClosed runs top page first. The focus kept at the end is
        // the one saved by the page at index at.
        while (_pages.Count > at)
        {
            var (p, host, _, f) = _pages[^1];
            _pages.RemoveAt(_pages.Count - 1);
            _ = _layers.Children.Remove(host);
            // Отвязать страницу от рамки.
            ((ContentPresenter)host.Children[1]).Content = null;
            p.Stack = null;
            p.OnClosed();
            focus = f;
        }
        Arrange();
        Changed?.Invoke(this, EventArgs.Empty);
        return focus;
    }

    /// <summary>Виден только верхний слой, остальные скрыты.</summary>
    private void Arrange()
    {
        // With no children top is -1 and the loop does nothing.
        var top = _layers.Children.Count - 1;
        for (var i = 0; i <= top; i++)
            _layers.Children[i].IsVisible = i == top;
    }

    /// <summary>Рамка страницы: строка навигации сверху, страница под ней — весь оставшийся размер.</summary>
    private static DockPanel Frame(StackPage page, Button back)
    {
        var title = new TextBlock
        {
            FontWeight = FontWeight.SemiBold,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(8, 0),
            TextTrimming = TextTrimming.CharacterEllipsis,
        }
            .Res(TextBlock.FontSizeProperty, "Garvora.Density.TitleFontSize")
            .Res(TextBlock.ForegroundProperty, "Garvora.Brand.TextPrimary.Brush")
            .TestId("page_title");
        title.Bind(TextBlock.TextProperty, page.GetObservable(StackPage.TitleProperty));

        var actions = new ContentPresenter { VerticalAlignment = VerticalAlignment.Center };
        actions.Bind(ContentPresenter.ContentProperty, page.GetObservable(StackPage.ActionsProperty));

        DockPanel.SetDock(back, Dock.Left);
        DockPanel.SetDock(actions, Dock.Right);
        // Back and actions are docked first. The title, as the last child, takes the remaining
        // width and trims with an ellipsis.
        var strip = new DockPanel
        {
            Children = { back, actions, title },
        }.Res(Layoutable.MinHeightProperty, "Garvora.Density.ControlMinHeight");

        var head = new Border
        {
            Padding = new Thickness(8, 6),
            BorderThickness = new Thickness(0, 0, 0, 1),
            Child = strip,
        }.Res(Border.BackgroundProperty, "Garvora.Brand.Surface.Brush")
         .Res(Border.BorderBrushProperty, "Garvora.Brand.Border.Brush");
        DockPanel.SetDock(head, Dock.Top);

        // The page presenter is the last child, so it fills everything below the head.
        return new DockPanel
        {
            Children = { head, new ContentPresenter { Content = page } },
        };
    }

    /// <summary>Тексты кнопок «назад» после смены языка.</summary>
    public void RefreshTexts()
    {
        foreach (var (_, _, back, _) in _pages)
            back.A11yName(UiStrings.Back);
    }

    private void OnPreviewKeyDown(object? sender, KeyEventArgs e)
    {
        // While the scaffold's dialogs are open, keys are left to them.
        if (e.Handled || _pages.Count == 0 || ScreenScaffold.Of(this)?.Dialogs?.IsOpen == true)
            return;

        // «Назад»: Esc, Alt+← или клавиша браузера «назад».
        if (!(e.Key == Key.Escape && e.KeyModifiers == KeyModifiers.None
              || e.Key == Key.Left && e.KeyModifiers == KeyModifiers.Alt
              || e.Key == Key.BrowserBack))
            return;

        // Esc в непустом поле ввода или в развёрнутом списке остаётся им.
        var focused = TopLevel.GetTopLevel(this)?.FocusManager?.GetFocusedElement();
        // Escape is left to a text box with text or to an open drop-down, so it clears or closes
        // them instead of leaving the page.
        if (e.Key is Key.Escape && (focused is TextBox { Text.Length: > 0 } || focused is ComboBox { IsDropDownOpen: true }))
            return;
        e.Handled = Pop();
    }
}
