using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlvaTro.Windows.Primitives {
	/// <summary>
	/// Base class for the grids drawn behind the graphs of a chart.
	/// </summary>
	public abstract class PlotGrid : FrameworkElement {

		public static readonly DependencyProperty CalculatedCountProperty = DependencyProperty.Register(
			"CalculatedCount", typeof(int), typeof(PlotGrid), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty CountHintProperty = DependencyProperty.Register(
			"CountHint", typeof(int), typeof(PlotGrid), new FrameworkPropertyMetadata(5, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
			"Stroke", typeof(Brush), typeof(PlotGrid), new FrameworkPropertyMetadata(Brushes.LightGray, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
			"StrokeThickness", typeof(double), typeof(PlotGrid), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty DashStyleProperty = DependencyProperty.Register(
			"DashStyle", typeof(DashStyle), typeof(PlotGrid), new FrameworkPropertyMetadata(DashStyles.Solid, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
			"Orientation", typeof(Orientation), typeof(PlotGrid), new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty XOffsetProperty = DependencyProperty.Register(
			"XOffset", typeof(double), typeof(PlotGrid), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty YOffsetProperty = DependencyProperty.Register(
			"YOffset", typeof(double), typeof(PlotGrid), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty DepthProperty = DependencyProperty.Register(
			"Depth", typeof(double), typeof(PlotGrid), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty AngleProperty = DependencyProperty.Register(
			"Angle", typeof(double), typeof(PlotGrid), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty AlternateBackgroundProperty = DependencyProperty.Register(
			"AlternateBackground", typeof(Brush), typeof(PlotGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// The number of steps between grid lines, set by the chart.
		/// </summary>
		[Browsable(false)]
		public int CalculatedCount {
			get { return (int)GetValue(CalculatedCountProperty); }
			set { SetValue(CalculatedCountProperty, value); }
		}

		/// <summary>
		/// The number of steps the chart aims at.
		/// </summary>
		[Category("Behavior")]
		public int CountHint {
			get { return (int)GetValue(CountHintProperty); }
			set { SetValue(CountHintProperty, value); }
		}

		/// <summary>
		/// The brush of the grid lines.
		/// </summary>
		[Category("Brushes")]
		public Brush Stroke {
			get { return (Brush)GetValue(StrokeProperty); }
			set { SetValue(StrokeProperty, value); }
		}

		/// <summary>
		/// The thickness of the grid lines.
		/// </summary>
		[Category("Appearance")]
		public double StrokeThickness {
			get { return (double)GetValue(StrokeThicknessProperty); }
			set { SetValue(StrokeThicknessProperty, value); }
		}

		/// <summary>
		/// The dashes of the grid lines.
		/// </summary>
		[Category("Appearance")]
		public DashStyle DashStyle {
			get { return (DashStyle)GetValue(DashStyleProperty); }
			set { SetValue(DashStyleProperty, value); }
		}

		/// <summary>
		/// The direction of the grid lines.
		/// </summary>
		[Category("Appearance")]
		public Orientation Orientation {
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		/// <summary>
		/// The horizontal shift of the grid's back plane.
		/// </summary>
		[Category("Appearance")]
		public double XOffset {
			get { return (double)GetValue(XOffsetProperty); }
			set { SetValue(XOffsetProperty, value); }
		}

		/// <summary>
		/// The vertical shift of the grid's back plane.
		/// </summary>
		[Category("Appearance")]
		public double YOffset {
			get { return (double)GetValue(YOffsetProperty); }
			set { SetValue(YOffsetProperty, value); }
		}

		/// <summary>
		/// The depth of a 3D grid; with <see cref="Angle" /> it draws the side lines.
		/// </summary>
		[Category("Appearance")]
		public double Depth {
			get { return (double)GetValue(DepthProperty); }
			set { SetValue(DepthProperty, value); }
		}

		/// <summary>
		/// The angle of a 3D grid; with <see cref="Depth" /> it draws the side lines.
		/// </summary>
		[Category("Appearance")]
		public double Angle {
			get { return (double)GetValue(AngleProperty); }
			set { SetValue(AngleProperty, value); }
		}

		/// <summary>
		/// The brush of every second band between grid lines.
		/// </summary>
		[Category("Brushes")]
		public Brush AlternateBackground {
			get { return (Brush)GetValue(AlternateBackgroundProperty); }
			set { SetValue(AlternateBackgroundProperty, value); }
		}
	}
}
