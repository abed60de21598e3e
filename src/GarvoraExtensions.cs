using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Data;

namespace Garvora.UI;

/// <summary>Цепочечные помощники контролов: ресурсы темы и автоматизация.</summary>
public static class GarvoraExtensions
{
    /// <summary>Binds <paramref name="property"/> to the resource <paramref name="key"/>, following
    /// its changes (a theme switch).</summary>
    public static T Res<T>(this T control, AvaloniaProperty property, string key) where T : StyledElement
    {
        control.Bind(property, control.GetResourceObservable(key));
        return control;
    }

    /// <summary>The same below a local value, so a value the caller sets wins; disposing the result
    /// releases the resource.</summary>
    public static IDisposable ResDefault<T>(this T control, AvaloniaProperty property, string key) where T : StyledElement
        => control.Bind(property, control.GetResourceObservable(key), BindingPriority.Style);

    public static T TestId<T>(this T control, string id) where T : StyledElement
    {
        AutomationProperties.SetAutomationId(control, id);
        return control;
    }

    public static T A11yName<T>(this T control, string name) where T : StyledElement
    {
        AutomationProperties.SetName(control, name);
        return control;
    }
}
