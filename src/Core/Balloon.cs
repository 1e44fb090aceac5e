using System;
using System.Windows;
using System.Windows.Controls;
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
namespace AlvaTro.Windows.Core;

/// <summary>
/// A box that shows the title and value of the item in its DataContext beside a point of the chart's canvas.
/// </summary>
public class Balloon : Control
{
	/// <summary>
	/// Identifies the <see cref="BalloonBackgroundOpacity" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonBackgroundOpacityProperty =
		DependencyProperty.Register("BalloonBackgroundOpacity", typeof(double), typeof(Balloon), new FrameworkPropertyMetadata(1.0));

	/// <summary>
	/// Identifies the <see cref="CornerRadius" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty CornerRadiusProperty =
		DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(Balloon), new FrameworkPropertyMetadata(new CornerRadius()));

	/// <summary>
	/// Identifies the <see cref="Bounds" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BoundsProperty =
		DependencyProperty.Register("Bounds", typeof(Rect), typeof(Balloon), new FrameworkPropertyMetadata(Rect.Empty, PlacementProperty_Changed));

	/// <summary>
	/// Identifies the <see cref="Position" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty PositionProperty =
		DependencyProperty.Register("Position", typeof(Point), typeof(Balloon), new FrameworkPropertyMetadata(new Point(), PlacementProperty_Changed));

	static Balloon()
	{
		DefaultStyleKeyProperty.OverrideMetadata(typeof(Balloon), new FrameworkPropertyMetadata(typeof(Balloon)));
	}

	public Balloon()
	{
		SizeChanged += delegate { Place(); };
	}

	private static void PlacementProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		(d as Balloon).Place();
	}

	/// <summary>
	/// Gets or sets the opacity of the background only.
	/// </summary>
	[System.ComponentModel.Category("Brushes")]
	public double BalloonBackgroundOpacity
	{
		get { return (double)GetValue(BalloonBackgroundOpacityProperty); }
		set { SetValue(BalloonBackgroundOpacityProperty, value); }
	}

	/// <summary>
	/// Gets or sets the radius of the corners.
	/// </summary>
	[System.ComponentModel.Category("Appearance")]
	public CornerRadius CornerRadius
	{
		get { return (CornerRadius)GetValue(CornerRadiusProperty); }
		set { SetValue(CornerRadiusProperty, value); }
	}

	/// <summary>
	/// Gets or sets the area, in the canvas' coordinates, the balloon stays inside.
	/// </summary>
	[System.ComponentModel.Category("Layout")]
	public Rect Bounds
	{
		get { return (Rect)GetValue(BoundsProperty); }
		set { SetValue(BoundsProperty, value); }
	}

	/// <summary>
	/// Gets or sets the point, in the canvas' coordinates, the balloon points at.
	/// </summary>
	[System.ComponentModel.Category("Layout")]
	public Point Position
	{
		get { return (Point)GetValue(PositionProperty); }
		set { SetValue(PositionProperty, value); }
	}

	private void Place()
	{
		// Centred above the point, or below it where there is no room above, and kept inside Bounds.
		double left = Position.X - ActualWidth / 2;
		double top = Position.Y - ActualHeight - 10;
		if(!Bounds.IsEmpty)
		{
			if(top < Bounds.Top)
			{
				top = Position.Y + 10;
			}
			left = Math.Max(Bounds.Left, Math.Min(left, Bounds.Right - ActualWidth));
			top = Math.Max(Bounds.Top, Math.Min(top, Bounds.Bottom - ActualHeight));
		}
		Canvas.SetLeft(this, left);
		Canvas.SetTop(this, top);
	}
}
