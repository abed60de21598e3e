using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Garvora.UI.Localization;
using Garvora.UI.Strings;
using Garvora.UI.Theme;

namespace Garvora.UI.Controls
{
	// The persistent state strip with four kinds: offline, waiting,
	// unfinished work and error. Without its own text it shows the default
	// text for its kind. With a command the strip can be clicked or invoked
	// with Enter or Space, and shows a chevron.
	//
	// The fill comes from a tone resource named after the kind, so a theme
	// change repaints the strip.
	public class StateBanner : Border
	{
		public static readonly StyledProperty<StateBannerKind> KindProperty =
			AvaloniaProperty.Register<StateBanner, StateBannerKind>(nameof(Kind), StateBannerKind.Offline);

		public static readonly StyledProperty<string> TextProperty =
			AvaloniaProperty.Register<StateBanner, string>(nameof(Text));

		public static readonly StyledProperty<int> CountProperty =
			AvaloniaProperty.Register<StateBanner, int>(nameof(Count), 1);

		public static readonly StyledProperty<ICommand> CommandProperty =
			AvaloniaProperty.Register<StateBanner, ICommand>(nameof(Command));

		public static readonly StyledProperty<IBrush> ToneBrushProperty =
			AvaloniaProperty.Register<StateBanner, IBrush>(nameof(ToneBrush));

		private readonly GarvoraIcon _glyph;
		private readonly GarvoraIcon _chevron;
		private readonly TextBlock _text;
		private IDisposable _tone;

		public StateBanner()
		{
			_glyph = new GarvoraIcon { Margin = new Thickness(0, 0, 10, 0), Foreground = Brushes.White };
			_chevron = new GarvoraIcon { FontSize = 12, Margin = new Thickness(10, 0, 0, 0),
				IsVisible = false, Foreground = Brushes.White };
			// A plain TextBlock, not SelectableTextBlock, so the text does not
			// take the pointer gestures the strip's own click relies on.
			_text = new TextBlock { FontWeight = FontWeight.SemiBold, TextWrapping = TextWrapping.Wrap,
				VerticalAlignment = VerticalAlignment.Center, Foreground = Brushes.White };
			Padding = new Thickness(12, 8);
			this.Res(MinHeightProperty, "Garvora.Density.ControlMinHeight");
			_text.Res(TextBlock.FontSizeProperty, "Garvora.Density.FontSize");
			DockPanel.SetDock(_glyph, Dock.Left);
			DockPanel.SetDock(_chevron, Dock.Right);
			Child = new DockPanel { Children = { _glyph, _chevron, _text } };
			AutomationProperties.SetLiveSetting(this, AutomationLiveSetting.Polite);
			GarvoraLanguage.Changed += OnLanguageChanged;
			PointerReleased += (_, e) =>
			{
				// Only a left-button release counts. The event is marked handled only when the
				// command actually ran, so otherwise it keeps routing.
				if (e.InitialPressMouseButton == MouseButton.Left && Invoke()) e.Handled = true;
			};
			KeyDown += (_, e) =>
			{
				// Keys reach the strip only while it has focus, and it can take focus only while a
				// command is set.
				if ((e.Key == Key.Enter || e.Key == Key.Space) && Invoke()) e.Handled = true;
			};
			Refresh();
		}

		public StateBannerKind Kind
		{
			get => GetValue(KindProperty);
			set => SetValue(KindProperty, value);
		}

		public string Text
		{
			get => GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		public int Count
		{
			get => GetValue(CountProperty);
			set => SetValue(CountProperty, value);
		}

		public ICommand Command
		{
			get => GetValue(CommandProperty);
			set => SetValue(CommandProperty, value);
		}

		// The fill for the current kind, resolved from the theme resources.
		public IBrush ToneBrush
		{
			get => GetValue(ToneBrushProperty);
			set => SetValue(ToneBrushProperty, value);
		}

		public string DisplayText => _text.Text ?? "";

		// The icon glyph shown for the current kind.
		public string Glyph => _glyph.Glyph ?? "";

		public bool IsActionable => Command != null;

		// The default texts per kind, exposed so hosts and tests share one
		// source.
		public static string DefaultText(StateBannerKind kind, int count) => kind switch
		{
			StateBannerKind.Offline => UiStrings.Offline,
			StateBannerKind.Waiting => UiStrings.WaitingForConnection,
			StateBannerKind.Unfinished => UiStrings.NotSent(count),
			StateBannerKind.Error => UiStrings.SomethingWentWrong,
			_ => ""
		};

		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			if (change.Property == KindProperty || change.Property == TextProperty
				|| change.Property == CountProperty || change.Property == CommandProperty)
				Refresh();
			else if (change.Property == ToneBrushProperty)
				Background = ToneBrush;
			else if (change.Property == FlowDirectionProperty)
				_chevron.Glyph = Chevron();
		}

		protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e)
		{
			base.OnDetachedFromLogicalTree(e);
			GarvoraLanguage.Changed -= OnLanguageChanged;
		}

		protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e)
		{
			base.OnAttachedToLogicalTree(e);
			// Unsubscribe first: the constructor already subscribed, so
			// subscribing alone would deliver every change twice.
			GarvoraLanguage.Changed -= OnLanguageChanged;
			GarvoraLanguage.Changed += OnLanguageChanged;
			Refresh();
		}

		/// <summary>
		/// Posting makes Refresh run on the UI thread whichever thread raises Changed, and after
		/// the current work there.
		/// </summary>
		private void OnLanguageChanged(object sender, EventArgs e) => Dispatcher.UIThread.Post(Refresh);

		private string Chevron() => FlowDirection == FlowDirection.RightToLeft ? "\uF2AB" : "\uF2B1";

		private void Refresh()
		{
			// Only null falls back to the default; an empty Text shows an empty strip. For
			// example, Unfinished with Count 3 shows UiStrings.NotSent(3).
			_text.Text = Text ?? DefaultText(Kind, Count);
			_glyph.Glyph = StatusToneKeys.Glyph(Kind);
			// The chevron follows the flow direction.
			_chevron.Glyph = Chevron();
			_chevron.IsVisible = Command != null;
			Focusable = Command != null;
			Cursor = Command != null ? new Cursor(StandardCursorType.Hand) : null;
			// The previous kind's resource link is released first, so only the current kind's
			// resource drives ToneBrush and the fill.
			_tone?.Dispose();
			_tone = this.ResDefault(ToneBrushProperty, StatusToneKeys.BannerFill(Kind) + ".Brush");
			// With the polite live setting, a changed name is announced without interrupting.
			AutomationProperties.SetName(this, _text.Text);
		}

		private bool Invoke()
		{
			var c = Command;
			// A command that cannot execute leaves the input unhandled, as if there were none.
			if (c == null || !c.CanExecute(null)) return false;
			c.Execute(null);
			return true;
		}
	}
}
