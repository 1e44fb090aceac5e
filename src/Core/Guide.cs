using System.Windows;
using System.Windows.Media;
namespace AlvaTro.Windows.Core;

/// <summary>
/// A band drawn across a serial chart between two values of a value axis.
/// </summary>
public class Guide : DependencyObject
{
	/// <summary>
	/// Identifies the <see cref="ValueAxis" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty ValueAxisProperty =
		DependencyProperty.Register("ValueAxis", typeof(GraphValueAxes), typeof(Guide), new FrameworkPropertyMetadata(GraphValueAxes.Left));

	/// <summary>
	/// Identifies the <see cref="MinValue" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty MinValueProperty =
		DependencyProperty.Register("MinValue", typeof(double), typeof(Guide), new FrameworkPropertyMetadata(0.0));

	/// <summary>
	/// Identifies the <see cref="MaxValue" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty MaxValueProperty =
		DependencyProperty.Register("MaxValue", typeof(double), typeof(Guide), new FrameworkPropertyMetadata(0.0));

	/// <summary>
	/// Identifies the <see cref="Brush" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BrushProperty =
		DependencyProperty.Register("Brush", typeof(Brush), typeof(Guide), new FrameworkPropertyMetadata(Brushes.LightYellow));

	/// <summary>
	/// The value axis the guide is drawn on.
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public GraphValueAxes ValueAxis
	{
		get { return (GraphValueAxes)GetValue(ValueAxisProperty); }
		set { SetValue(ValueAxisProperty, value); }
	}

	/// <summary>
	/// The value the band starts at.
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public double MinValue
	{
		get { return (double)GetValue(MinValueProperty); }
		set { SetValue(MinValueProperty, value); }
	}

	/// <summary>
	/// The value the band ends at.
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public double MaxValue
	{
		get { return (double)GetValue(MaxValueProperty); }
		set { SetValue(MaxValueProperty, value); }
	}

	/// <summary>
	/// The brush the band is filled with.
	/// </summary>
	[System.ComponentModel.Category("Brushes")]
	public Brush Brush
	{
		get { return (Brush)GetValue(BrushProperty); }
		set { SetValue(BrushProperty, value); }
	}
}
