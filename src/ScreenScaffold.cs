using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;

namespace Garvora.UI;

/// <summary>
/// Экран: содержимое (Children) и слой диалогов <see cref="Dialogs"/>, нарисованный над ним.
/// </summary>
public class ScreenScaffold : Panel
{
    public ScreenScaffold()
    {
        Dialogs.ZIndex = 1;
        Children.Add(Dialogs);
    }

    /// <summary>Слой диалогов: диалог кладут в его Children.</summary>
    public DialogLayer Dialogs { get; } = new();

    /// <summary>Ближайший ScreenScaffold вверх по дереву; null, если его нет.</summary>
    public static ScreenScaffold? Of(Visual visual) => visual.FindAncestorOfType<ScreenScaffold>();
}

/// <summary>Слой диалогов экрана.</summary>
public class DialogLayer : Panel
{
    /// <summary>Слой держит диалог.</summary>
    public bool IsOpen => Children.Count > 0;
}
