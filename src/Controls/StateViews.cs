using System;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Garvora.UI.Localization;
using Garvora.UI.Strings;
using Garvora.UI.Theme;
using System.Windows.Input;

namespace Garvora.UI.Controls
{
	// Empty and loading states as one contract instead of hand-made grids
	// per screen. Each view rebuilds its content when one of its own
	// properties changes and when the interface language changes.
	public abstract class StateView : UserControl
	{
		protected abstract void Refresh();

		protected StateView()
		{
			// Stretching hands the whole area to the content, so the centred panel sits in the
			// middle of the host rather than at its top-left.
			HorizontalContentAlignment = HorizontalAlignment.Stretch;
			VerticalContentAlignment = VerticalAlignment.Stretch;
			// A state view takes no focus itself.
			Focusable = false;
		}

		// Derived views are styled as a plain UserControl.
		protected override Type StyleKeyOverride => typeof(UserControl);

		protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e)
		{
			base.OnAttachedToLogicalTree(e);
			// Subscribed only while in the logical tree, so a view taken out of the tree stops
			// receiving language changes.
			GarvoraLanguage.Changed += OnLanguageChanged;
			// Refreshes on attach because a language change while detached was not received.
			Refresh();
		}
		protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e)
		{
			base.OnDetachedFromLogicalTree(e);
			GarvoraLanguage.Changed -= OnLanguageChanged;
		}
		private void OnLanguageChanged(object sender, EventArgs e) => Dispatcher.UIThread.Post(Refresh);

		// Any property declared by a derived state view rebuilds the view.
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			// Properties registered on EmptyState or LoadingBox have that type as owner and
			// rebuild the view. Properties inherited from UserControl, such as size or alignment,
			// do not.
			if (typeof(StateView).IsAssignableFrom(change.Property.OwnerType) && change.Property.OwnerType != typeof(StateView))
				Refresh();
		}

		protected static TextBlock Centered(string brushKey)
		{
			// A plain TextBlock, not a SelectableTextBlock, so the text does
			// not take the pointer gestures meant for the action below it.
			var text = new TextBlock { TextAlignment = TextAlignment.Center, TextWrapping = TextWrapping.Wrap, HorizontalAlignment = HorizontalAlignment.Center };
			return text.Res(TextBlock.ForegroundProperty, brushKey);
		}
	}

	// An empty result: an optional icon, a title, an optional message and an
	// optional action button.
	public class EmptyState : StateView
	{
		public static readonly StyledProperty<string> ConceptProperty =
			AvaloniaProperty.Register<EmptyState, string>(nameof(Concept));
		public static readonly StyledProperty<string> GlyphProperty =
			AvaloniaProperty.Register<EmptyState, string>(nameof(Glyph));
		public static readonly StyledProperty<string> TitleProperty =
			AvaloniaProperty.Register<EmptyState, string>(nameof(Title));
		public static readonly StyledProperty<string> MessageProperty =
			AvaloniaProperty.Register<EmptyState, string>(nameof(Message));
		public static readonly StyledProperty<string> ActionTextProperty =
			AvaloniaProperty.Register<EmptyState, string>(nameof(ActionText));
		public static readonly StyledProperty<ICommand> ActionCommandProperty =
			AvaloniaProperty.Register<EmptyState, ICommand>(nameof(ActionCommand));

		private readonly GarvoraIcon _icon = new GarvoraIcon
		{
			FontSize = 40,
			Margin = new Thickness(0, 0, 0, 12),
			HorizontalAlignment = HorizontalAlignment.Center
		};
		private readonly TextBlock _title = Centered("Garvora.Brand.TextPrimary.Brush");
		private readonly TextBlock _message = Centered("Garvora.Brand.TextMuted.Brush");
		private readonly Button _action = new Button { Margin = new Thickness(0, 16, 0, 0), HorizontalAlignment = HorizontalAlignment.Center }.TestId("empty-action");

		public EmptyState()
		{
			_icon.Res(TextBlock.ForegroundProperty, "Garvora.Brand.TextFaint.Brush");
			_title.FontWeight = FontWeight.SemiBold;
			_message.Margin = new Thickness(0, 6, 0, 0);
			Content = new StackPanel
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center,
				Margin = new Thickness(24),
				MaxWidth = 420,
				Children = { _icon, _title, _message, _action }
			};
			Refresh();
		}

		// The icon is chosen by concept, or given directly as a glyph.
		public string Concept
		{
			get => GetValue(ConceptProperty);
			set => SetValue(ConceptProperty, value);
		}
		public string Glyph
		{
			get => GetValue(GlyphProperty);
			set => SetValue(GlyphProperty, value);
		}
		public string Title
		{
			get => GetValue(TitleProperty);
			set => SetValue(TitleProperty, value);
		}
		public string Message
		{
			get => GetValue(MessageProperty);
			set => SetValue(MessageProperty, value);
		}
		public string ActionText
		{
			get => GetValue(ActionTextProperty);
			set => SetValue(ActionTextProperty, value);
		}
		public ICommand ActionCommand
		{
			get => GetValue(ActionCommandProperty);
			set => SetValue(ActionCommandProperty, value);
		}

		protected override void Refresh()
		{
			if (_title == null) return;
			_icon.Concept = Concept;
			_icon.Glyph = Glyph;
			// Null hides the icon, but an empty Concept or Glyph still counts as set and keeps it
			// visible.
			_icon.IsVisible = Concept != null || Glyph != null;
			// Only a null Title falls back to the default; an empty one leaves the title blank.
			_title.Text = Title ?? UiStrings.NothingFound;
			_message.Text = Message;
			_message.IsVisible = !string.IsNullOrEmpty(Message);
			_action.Content = ActionText;
			_action.Command = ActionCommand;
			// The button is shown only with text. An ActionCommand without ActionText is assigned
			// but cannot be reached.
			_action.IsVisible = !string.IsNullOrEmpty(ActionText);
			// The title, including the fallback, names the whole view for assistive technology.
			AutomationProperties.SetName(this, _title.Text);
		}
	}

	// A spinner with a label saying what is being loaded; the label also
	// names the control for assistive technology.
	public class LoadingBox : StateView
	{
		public static readonly StyledProperty<string> TextProperty =
			AvaloniaProperty.Register<LoadingBox, string>(nameof(Text));

		private readonly TextBlock _text = Centered("Garvora.Brand.TextMuted.Brush");

		public LoadingBox()
		{
			_text.Margin = new Thickness(0, 12, 0, 0);
			Content = new StackPanel
			{
				HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(24),
				Children =
			{
				new Spinner { Width = 32, Height = 32, Thickness = 3, HorizontalAlignment = HorizontalAlignment.Center },
				_text
			}
			};
			Refresh();
		}

		public string Text
		{
			get => GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		protected override void Refresh()
		{
			if (_text == null) return;
			// Only null falls back to the default loading text, and the text shown also becomes
			// the automation name.
			_text.Text = Text ?? UiStrings.Loading;
			AutomationProperties.SetName(this, _text.Text);
		}
	}
}
