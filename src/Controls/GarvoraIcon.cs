using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Garvora.UI.Theme;

namespace Garvora.UI.Controls
{
	// One glyph of the icon font, given directly or by concept name; the
	// glyph wins when both are set. The size follows the density unless
	// the caller sets a FontSize.
	public class GarvoraIcon : TextBlock
	{
		public static readonly StyledProperty<string> GlyphProperty =
			AvaloniaProperty.Register<GarvoraIcon, string>(nameof(Glyph));

		public static readonly StyledProperty<string> ConceptProperty =
			AvaloniaProperty.Register<GarvoraIcon, string>(nameof(Concept));

		public GarvoraIcon()
		{
			FontFamily = new FontFamily(GarvoraIcons.FontFamily);
			this.ResDefault(FontSizeProperty, GarvoraTheme.Keys.IconSize);
		}

		protected override Type StyleKeyOverride => typeof(TextBlock);

		public string Glyph
		{
			get => GetValue(GlyphProperty);
			set => SetValue(GlyphProperty, value);
		}

		public string Concept
		{
			get => GetValue(ConceptProperty);
			set => SetValue(ConceptProperty, value);
		}

		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			if (change.Property == GlyphProperty || change.Property == ConceptProperty)
				Text = Glyph ?? (Concept is null ? null : GarvoraIcons.ForConcept(Concept));
		}
	}
}
