/*
 * Builds an Avalonia style collection in code that resizes common input and list controls and
 * gives classed buttons, text blocks, borders, switches and radio buttons their Garvora look.
 * Build first adds implicit styles keyed only by control type, then styles keyed by a Garvora
 * class name such as those GarvoraStyleExtensions adds. Each filled button class gets four styles
 * from AddFilled: one for the resting state and one each for pointer-over, pressed and disabled.
 * Style turns a selector and property/value pairs into a Style, while Dyn and DynOrWhite defer
 * colors and sizes to resource lookups.
 */
namespace Garvora.UI.Theme;

using Avalonia;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Controls = Avalonia.Controls;
using Layout = Avalonia.Layout;
using Styling = Avalonia.Styling;

/// <summary>
/// Garvora's dynamic-resource-driven control restyling, built in code as a
/// <see cref="Styling.Styles"/> collection.
///
/// Sizes come from the <c>Garvora.Density.*</c> dynamic resources and colors from
/// the <c>Garvora.Brand.*</c>, <c>Garvora.Danger.*</c> and accent button resources,
/// so every control below follows whatever values the application resources
/// hold at runtime. Card and section geometry uses literal constants.
/// </summary>
public static class GarvoraStyles
{
    /// <summary>
    /// Builds the full Garvora style collection: implicit styles for the common
    /// input controls plus the <c>Garvora.*</c> style classes.
    /// </summary>
    public static Styling.Styles Build()
    {
        // A fresh collection is built on each call, so two calls give two independent sets of
        // Style objects.
        var styles = new Styling.Styles();

        // This implicit style matches every Button, classed or not, and is the only one here that
        // sets Padding from the density resources.
        styles.Add(Style(
            x => x.Is<Avalonia.Controls.Button>(),
            (Layout.Layoutable.MinHeightProperty, Dyn("Garvora.Density.ControlMinHeight")),
            (Controls.Primitives.TemplatedControl.FontSizeProperty, Dyn("Garvora.Density.FontSize")),
            (Controls.Primitives.TemplatedControl.PaddingProperty, Dyn("Garvora.Density.Padding"))
        ));

        // These controls get the same height and font size as buttons but keep their own padding.
        foreach (var selector in new Func<Styling.Selector, Styling.Selector>[]
        {
            x => x.Is<Avalonia.Controls.TextBox>(),
            x => x.Is<Avalonia.Controls.ComboBox>(),
            x => x.Is<Avalonia.Controls.CheckBox>(),
            x => x.Is<Avalonia.Controls.RadioButton>(),
            x => x.Is<Avalonia.Controls.DatePicker>(),
            x => x.Is<Avalonia.Controls.NumericUpDown>(),
            x => x.Is<Avalonia.Controls.AutoCompleteBox>()
        })
        {
            // The shared selector lambda is passed straight to Style, which creates a separate
            // Style for each control type.
            styles.Add(Style(selector,
                (Layout.Layoutable.MinHeightProperty, Dyn("Garvora.Density.ControlMinHeight")),
                (Controls.Primitives.TemplatedControl.FontSizeProperty, Dyn("Garvora.Density.FontSize"))
            ));
        }

        // Items inside lists, combo boxes and menus use a separate minimum-height key, so item
        // rows can be sized apart from standalone controls.
        foreach (var selector in new Func<Styling.Selector, Styling.Selector>[]
        {
            x => x.Is<Avalonia.Controls.ListBoxItem>(),
            x => x.Is<Avalonia.Controls.ComboBoxItem>(),
            x => x.Is<Avalonia.Controls.MenuItem>()
        })
        {
            styles.Add(Style(selector,
                (Layout.Layoutable.MinHeightProperty, Dyn("Garvora.Density.ListItemMinHeight")),
                (Controls.Primitives.TemplatedControl.FontSizeProperty, Dyn("Garvora.Density.FontSize"))
            ));
        }

        // The primary button reads the accent button keys rather than Garvora.* keys, so it
        // follows whatever values the loaded theme resources hold under those names.
        AddFilled(styles,
            "Garvora.Style.PrimaryButton",
            background: "AccentButtonBackground",
            pointerOver: "AccentButtonBackgroundPointerOver",
            pressed: "AccentButtonBackgroundPressed",
            disabled: "AccentButtonBackgroundDisabled",
            foreground: "AccentButtonForeground",
            fgPointerOver: "AccentButtonForegroundPointerOver",
            fgPressed: "AccentButtonForegroundPressed",
            fgDisabled: "AccentButtonForegroundDisabled");

        // The danger button passes null for three foregrounds, so its resting, pointer-over and
        // pressed text is white. Its disabled state reuses the accent disabled keys.
        AddFilled(styles,
            "Garvora.Style.DangerButton",
            background: "Garvora.Danger.Background",
            pointerOver: "Garvora.Danger.BackgroundPointerOver",
            pressed: "Garvora.Danger.BackgroundPressed",
            // No destructive-disabled key; reuse the primary button's.
            disabled: "AccentButtonBackgroundDisabled",
            foreground: null,
            fgPointerOver: null,
            fgPressed: null,
            fgDisabled: "AccentButtonForegroundDisabled");

        // This style comes after the implicit Button style, so its zero Padding wins over
        // Garvora.Density.Padding on icon buttons. MinWidth reads the same key as MinHeight, which
        // keeps an icon button at least as wide as it is tall.
        styles.Add(Style(
            x => x.Is<Avalonia.Controls.Button>().Class("Garvora.Style.IconButton"),
            (Layout.Layoutable.MinWidthProperty, Dyn("Garvora.Density.ControlMinHeight")),
            (Controls.Primitives.TemplatedControl.PaddingProperty, new Thickness(0)),
            (Controls.Primitives.TemplatedControl.BackgroundProperty, Brushes.Transparent),
            (Controls.Primitives.TemplatedControl.BorderBrushProperty, Brushes.Transparent),
            (Controls.ContentControl.HorizontalContentAlignmentProperty, Layout.HorizontalAlignment.Center),
            (Controls.ContentControl.VerticalContentAlignmentProperty, Layout.VerticalAlignment.Center)
        ));

        // The text roles differ only in size key, weight and brush key: Headline and Title use the
        // primary text brush, Muted and Caption use the muted one.
        styles.Add(Style(
            x => x.Is<Avalonia.Controls.TextBlock>().Class("Garvora.Text.Headline"),
            (Controls.TextBlock.FontSizeProperty, Dyn("Garvora.Density.TitleFontSize")),
            (Controls.TextBlock.FontWeightProperty, FontWeight.Bold),
            (Controls.TextBlock.ForegroundProperty, Dyn("Garvora.Brand.TextPrimary.Brush")),
            (Controls.TextBlock.TextWrappingProperty, TextWrapping.Wrap)
        ));
        styles.Add(Style(
            x => x.Is<Avalonia.Controls.TextBlock>().Class("Garvora.Text.Title"),
            (Controls.TextBlock.FontSizeProperty, Dyn("Garvora.Density.FontSize")),
            (Controls.TextBlock.FontWeightProperty, FontWeight.SemiBold),
            (Controls.TextBlock.ForegroundProperty, Dyn("Garvora.Brand.TextPrimary.Brush")),
            (Controls.TextBlock.TextWrappingProperty, TextWrapping.Wrap)
        ));
        styles.Add(Style(
            x => x.Is<Avalonia.Controls.TextBlock>().Class("Garvora.Text.Body"),
            (Controls.TextBlock.FontSizeProperty, Dyn("Garvora.Density.FontSize")),
            (Controls.TextBlock.ForegroundProperty, Dyn("Garvora.Brand.TextPrimary.Brush")),
            (Controls.TextBlock.TextWrappingProperty, TextWrapping.Wrap)
        ));
        styles.Add(Style(
            x => x.Is<Avalonia.Controls.TextBlock>().Class("Garvora.Text.Muted"),
            (Controls.TextBlock.FontSizeProperty, Dyn("Garvora.Density.FontSize")),
            (Controls.TextBlock.ForegroundProperty, Dyn("Garvora.Brand.TextMuted.Brush")),
            (Controls.TextBlock.TextWrappingProperty, TextWrapping.Wrap)
        ));
        styles.Add(Style(
            x => x.Is<Avalonia.Controls.TextBlock>().Class("Garvora.Text.Caption"),
            (Controls.TextBlock.FontSizeProperty, Dyn("Garvora.Density.CaptionFontSize")),
            (Controls.TextBlock.ForegroundProperty, Dyn("Garvora.Brand.TextMuted.Brush")),
            (Controls.TextBlock.TextWrappingProperty, TextWrapping.Wrap)
        ));
        // Unlike the other text roles, Section does not wrap. The Thickness order is left, top,
        // right, bottom, so the heading gets 12 above and 6 below and no side margin.
        styles.Add(Style(
            x => x.Is<Avalonia.Controls.TextBlock>().Class("Garvora.Text.Section"),
            (Controls.TextBlock.FontSizeProperty, Dyn("Garvora.Density.CaptionFontSize")),
            (Controls.TextBlock.FontWeightProperty, FontWeight.SemiBold),
            (Controls.TextBlock.ForegroundProperty, Dyn("Garvora.Brand.TextMuted.Brush")),
            (Layout.Layoutable.MarginProperty, new Thickness(0, 12, 0, 6))
        ));

        // Card geometry is fixed: a 1-unit border, 14 corner radius and 16 padding on every side.
        // Only its two brushes follow the resources.
        styles.Add(Style(
            x => x.Is<Avalonia.Controls.Border>().Class("Garvora.Card"),
            (Controls.Border.BackgroundProperty, Dyn("Garvora.Brand.Surface.Brush")),
            (Controls.Border.BorderBrushProperty, Dyn("Garvora.Brand.Border.Brush")),
            (Controls.Border.BorderThicknessProperty, new Thickness(1)),
            (Controls.Border.CornerRadiusProperty, new CornerRadius(14)),
            (Controls.Decorator.PaddingProperty, new Thickness(16))
        ));
        // A 1-high Border filled with the border brush draws a horizontal rule; it has no content,
        // so only the height and background matter.
        styles.Add(Style(
            x => x.Is<Avalonia.Controls.Border>().Class("Garvora.Divider"),
            (Layout.Layoutable.HeightProperty, 1d),
            (Controls.Border.BackgroundProperty, Dyn("Garvora.Brand.Border.Brush"))
        ));

        // Empty On and Off content blanks the text a ToggleSwitch would otherwise show beside the
        // switch.
        styles.Add(Style(
            x => x.Is<Avalonia.Controls.ToggleSwitch>().Class("Garvora.Switch"),
            (Controls.ToggleSwitch.OnContentProperty, ""),
            (Controls.ToggleSwitch.OffContentProperty, "")
        ));
        styles.Add(Style(
            x => x.Is<Avalonia.Controls.RadioButton>().Class("Garvora.Radio"),
            (Controls.ContentControl.VerticalContentAlignmentProperty, Layout.VerticalAlignment.Center)
        ));

        return styles;
    }

    /// <summary>
    /// Fill-background button states per class × state. A null
    /// <paramref name="foreground"/> (or state foreground) sets a plain white
    /// foreground for that state instead of a dynamic resource.
    /// </summary>
    private static void AddFilled(Styling.Styles s, string cls,
        string background, string pointerOver, string pressed, string disabled,
        string? foreground, string? fgPointerOver, string? fgPressed, string? fgDisabled)
    {
        // The resting-state colors go on the Button itself, where the template can pick them up
        // when no state style applies.
        s.Add(Style(
            x => x.Is<Avalonia.Controls.Button>().Class(cls),
            (Controls.Primitives.TemplatedControl.BackgroundProperty, Dyn(background)),
            (Controls.Primitives.TemplatedControl.ForegroundProperty, DynOrWhite(foreground)),
            (Controls.Primitives.TemplatedControl.BorderBrushProperty, Brushes.Transparent)
        ));
        // State colors target the template's ContentPresenter named PART_ContentPresenter, not the
        // Button. They apply only while the pseudo-class is set and only if the control template
        // has a presenter with that name; otherwise these state styles match nothing.
        s.Add(Style(
            x => x.Is<Avalonia.Controls.Button>().Class(cls).Class(":pointerover").Template().OfType<Avalonia.Controls.Presenters.ContentPresenter>().Name("PART_ContentPresenter"),
            (Controls.Presenters.ContentPresenter.BackgroundProperty, Dyn(pointerOver)),
            (Controls.Presenters.ContentPresenter.ForegroundProperty, DynOrWhite(fgPointerOver)),
            (Controls.Presenters.ContentPresenter.BorderBrushProperty, Brushes.Transparent)
        ));
        // The pressed style is added after pointer-over. When both pseudo-classes hold, the later
        // style in the collection takes precedence, so the pressed colors show.
        s.Add(Style(
            x => x.Is<Avalonia.Controls.Button>().Class(cls).Class(":pressed").Template().OfType<Avalonia.Controls.Presenters.ContentPresenter>().Name("PART_ContentPresenter"),
            (Controls.Presenters.ContentPresenter.BackgroundProperty, Dyn(pressed)),
            (Controls.Presenters.ContentPresenter.ForegroundProperty, DynOrWhite(fgPressed)),
            (Controls.Presenters.ContentPresenter.BorderBrushProperty, Brushes.Transparent)
        ));
        // Unlike the other states, the disabled foreground always goes through Dyn with no white
        // fallback, so callers must pass a key here; both calls in Build do.
        s.Add(Style(
            x => x.Is<Avalonia.Controls.Button>().Class(cls).Class(":disabled").Template().OfType<Avalonia.Controls.Presenters.ContentPresenter>().Name("PART_ContentPresenter"),
            (Controls.Presenters.ContentPresenter.BackgroundProperty, Dyn(disabled)),
            (Controls.Presenters.ContentPresenter.ForegroundProperty, Dyn(fgDisabled!)),
            (Controls.Presenters.ContentPresenter.BorderBrushProperty, Brushes.Transparent)
        ));
    }

    /// <summary>
    /// The extension holds only the key. Lookup is deferred until a styled control is in a tree,
    /// and it follows later changes to that resource.
    /// </summary>
    internal static DynamicResourceExtension Dyn(string key) => new(key);

    /// <summary>
    /// The params tuples let each call list property/value pairs inline. The values are typed
    /// object so literals, brushes, enums and resource extensions can share one array.
    /// </summary>
    private static Styling.Style Style(Func<Styling.Selector, Styling.Selector> selector, params (AvaloniaProperty Property, object Value)[] setters)
    {
        // The selector function is applied to an empty selector, so each lambda's
        // Is/Class/Template chain becomes the Style's whole selector.
        var style = new Styling.Style(selector);
        foreach (var (property, value) in setters)
        {
            // Setters are added in argument order. Each property appears only once per call here,
            // so the order does not decide any value.
            style.Setters.Add(new Styling.Setter(property, value));
        }

        return style;
    }

    /// <summary>
    /// Wraps a resource KEY as a <see cref="DynamicResourceExtension"/>, or returns
    /// the plain <see cref="Brushes.White"/> constant when the key is null.
    /// </summary>
    internal static object DynOrWhite(string? key) => key is null ? Brushes.White : Dyn(key);
}
