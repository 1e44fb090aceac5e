using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using AlvaTro.Windows.Core;

namespace AlvaTro.Windows.Primitives {
	/// <summary>
	/// Base class for the axes of a chart, which draw their own labels.
	/// </summary>
	public abstract class Axis : FrameworkElement {

		public static readonly DependencyProperty SkipFirstValueProperty = DependencyProperty.Register(
			"SkipFirstValue",
			typeof(bool),
			typeof(Axis),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender)
		);

		/// <summary>
		/// Gets or sets a value indicating whether the first label is left out.
		/// </summary>
		[Category("Behavior")]
		public bool SkipFirstValue {
			get { return (bool)GetValue(SkipFirstValueProperty); }
			set { SetValue(SkipFirstValueProperty, value); }
		}

		/// <summary>
		/// The chart the axis belongs to.
		/// </summary>
		public ChartBase Chart { get; internal set; }

		/// <summary>
		/// A label in the chart's font and foreground.
		/// </summary>
		protected FormattedText CreateText(string text) {
			return new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
				new Typeface(Chart.FontFamily, Chart.FontStyle, Chart.FontWeight, Chart.FontStretch), Chart.FontSize, Chart.Foreground,
				VisualTreeHelper.GetDpi(this).PixelsPerDip);
		}
	}
}
