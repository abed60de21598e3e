/*
 * Draws a 270-degree arc with round caps and rotates it by copying an animated Angle property into
 * a RotateTransform centred on the control. Attaching to the visual tree starts an endless
 * 0.9-second sweep from 0 to 360 degrees unless ReduceMotion is set, and detaching cancels it
 * through the shared token source. Render rebuilds the arc geometry on each call from the current
 * bounds, stroke and thickness.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Styling;
using System;
using System.Threading;

namespace Garvora.UI.Controls
{
	// Vector spinner: a three-quarter ring with round caps that turns
	// continuously while the control is in the visual tree.
	// Reduced motion leaves the ring standing still; the shape itself still
	// carries the meaning.
	public class Spinner : Control
	{
		public static readonly StyledProperty<IBrush> StrokeProperty =
			AvaloniaProperty.Register<Spinner, IBrush>(nameof(Stroke));

		public static readonly StyledProperty<double> ThicknessProperty =
			AvaloniaProperty.Register<Spinner, double>(nameof(Thickness), 2.5);

		// Rotation in degrees, driven by the spin animation.
		public static readonly StyledProperty<double> AngleProperty =
			AvaloniaProperty.Register<Spinner, double>(nameof(Angle));

		static Spinner()
		{
			// Angle is left out here because rotation reaches the screen through the render
			// transform, not through a redraw.
			AffectsRender<Spinner>(StrokeProperty, ThicknessProperty);
		}

		/// <summary>
		/// Read only on attach, so changing it leaves spinners that are already running or still
		/// untouched.
		/// </summary>
		public static bool ReduceMotion { get; set; }

		private readonly RotateTransform _rotate = new RotateTransform();
		private CancellationTokenSource _spin;

		public Spinner()
		{
			Width = Height = 20;
			RenderTransformOrigin = RelativePoint.Center;
			RenderTransform = _rotate;
			this.Res(StrokeProperty, "Garvora.Brand.Brand.Brush");
		}

		public IBrush Stroke
		{
			get => GetValue(StrokeProperty);
			set => SetValue(StrokeProperty, value);
		}

		public double Angle
		{
			get => GetValue(AngleProperty);
			set => SetValue(AngleProperty, value);
		}

		public double Thickness
		{
			get => GetValue(ThicknessProperty);
			set => SetValue(ThicknessProperty, value);
		}

		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
		{
			base.OnAttachedToVisualTree(e);
			if (ReduceMotion) return;
			_spin = new CancellationTokenSource();
			var animation = new Animation
			{
				Duration = TimeSpan.FromSeconds(0.9),
				IterationCount = IterationCount.Infinite,
				Children =
				{
					new KeyFrame { Cue = new Cue(0), Setters = { new Setter(AngleProperty, 0.0) } },
					new KeyFrame { Cue = new Cue(1), Setters = { new Setter(AngleProperty, 360.0) } }
				}
			};
			// The task is not awaited, and the infinite iteration count means only cancelling
			// _spin ends it.
			animation.RunAsync(this, _spin.Token);
		}

		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			if (change.Property == AngleProperty) _rotate.Angle = Angle;
		}

		protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
		{
			base.OnDetachedFromVisualTree(e);
			_spin?.Cancel();
			_spin = null;
		}

		public override void Render(DrawingContext dc)
		{
			// The stroke straddles the path, so the radius is inset by the full thickness. With
			// the default 20x20 size and a thickness of 2.5, the radius is 10 - 2.5 = 7.5.
			double radius = Math.Max(0, Math.Min(Bounds.Width, Bounds.Height) / 2 - Thickness);
			if (radius <= 0 || Stroke == null) return;
			var centre = new Point(Bounds.Width / 2, Bounds.Height / 2);
			var start = new Point(centre.X, centre.Y - radius);
			// sin 270° = -1 and cos 270° ≈ 0, so the end point is (centre.X - radius, centre.Y),
			// the nine o'clock point.
			double radians = 270 * Math.PI / 180;
			var end = new Point(centre.X + radius * Math.Sin(radians),
				centre.Y - radius * Math.Cos(radians));
			var figure = new StreamGeometry();
			using (var g = figure.Open())
			{
				g.BeginFigure(start, false);
				// isLargeArc must be true: the same two points joined by the short clockwise way
				// would give only a quarter ring.
				g.ArcTo(end, new Size(radius, radius), 0, true, SweepDirection.Clockwise);
				g.EndFigure(false);
			}
			dc.DrawGeometry(null,
				new Pen(Stroke, Thickness, null, PenLineCap.Round, PenLineJoin.Miter),
				figure);
		}
	}
}
