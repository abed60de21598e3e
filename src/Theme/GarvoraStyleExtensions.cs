namespace Garvora.UI.Theme;

using Avalonia;
using Controls = Avalonia.Controls;

/// <summary>
/// Fluent styling helpers for Garvora controls — equivalent to adding the
/// corresponding style class by hand, just chainable against an existing
/// <c>.axaml</c>-less construction site.
/// </summary>
public static class GarvoraStyleExtensions
{
    public static T Primary<T>(this T button) where T : Controls.Button =>
        With(button, "Garvora.Style.PrimaryButton");

    /// <summary>
    /// Primary and Danger can both be set on one button. Danger's styles are added later in Build,
    /// so its colors win.
    /// </summary>
    public static T Danger<T>(this T button) where T : Controls.Button =>
        With(button, "Garvora.Style.DangerButton");

    public static T IconButton<T>(this T button) where T : Controls.Button =>
        With(button, "Garvora.Style.IconButton");

    /// <summary>
    /// Pairs with the <c>Garvora.Text.Headline</c>, <c>Garvora.Text.Title</c>,
    /// <c>Garvora.Text.Body</c>, <c>Garvora.Text.Muted</c>, <c>Garvora.Text.Caption</c>
    /// and <c>Garvora.Text.Section</c> classes — pick the role whose
    /// size/foreground matches the text's intent rather than hardcoding
    /// a <c>FontSize</c>/<c>Foreground</c> per call site.
    /// </summary>
    public static T TextRole<T>(this T text, string role) where T : Controls.TextBlock =>
        With(text, role);

    public static T Card<T>(this T border) where T : Controls.Border =>
        With(border, "Garvora.Card");

    /// <summary>
    /// Any class name is accepted, and a name with no matching style has no effect. Checking first
    /// keeps the class listed only once across repeated calls.
    /// </summary>
    private static T With<T>(T control, string cls) where T : StyledElement
    {
        if (!control.Classes.Contains(cls))
        {
            control.Classes.Add(cls);
        }

        return control;
    }
}
