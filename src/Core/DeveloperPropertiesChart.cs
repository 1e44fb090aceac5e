using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace AlvaTro.Windows.Core;

/// <summary>
/// A chart with the settings of its balloons.
/// </summary>
public abstract class DeveloperPropertiesChart : ChartBase
{
	/// <summary>
	/// Identifies the <see cref="BalloonsEnabled" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonsEnabledProperty =
		DependencyProperty.Register("BalloonsEnabled", typeof(bool), typeof(DeveloperPropertiesChart), new FrameworkPropertyMetadata(true));

	/// <summary>
	/// Identifies the <see cref="BalloonTemplate" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonTemplateProperty =
		DependencyProperty.Register("BalloonTemplate", typeof(ControlTemplate), typeof(DeveloperPropertiesChart), new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Identifies the <see cref="BalloonBackground" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonBackgroundProperty =
		DependencyProperty.Register("BalloonBackground", typeof(Brush), typeof(DeveloperPropertiesChart), new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Identifies the <see cref="BalloonBackgroundOpacity" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonBackgroundOpacityProperty =
		DependencyProperty.Register("BalloonBackgroundOpacity", typeof(double), typeof(DeveloperPropertiesChart), new FrameworkPropertyMetadata(0.8));

	/// <summary>
	/// Identifies the <see cref="BalloonForeground" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonForegroundProperty =
		DependencyProperty.Register("BalloonForeground", typeof(Brush), typeof(DeveloperPropertiesChart), new FrameworkPropertyMetadata(Brushes.Black));

	/// <summary>
	/// Identifies the <see cref="BalloonFontSize" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonFontSizeProperty =
		DependencyProperty.Register("BalloonFontSize", typeof(double), typeof(DeveloperPropertiesChart), new FrameworkPropertyMetadata(double.NaN));

	/// <summary>
	/// Identifies the <see cref="BalloonMaxWidth" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonMaxWidthProperty =
		DependencyProperty.Register("BalloonMaxWidth", typeof(double), typeof(DeveloperPropertiesChart), new FrameworkPropertyMetadata(double.PositiveInfinity));

	/// <summary>
	/// Identifies the <see cref="BalloonCornerRadius" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonCornerRadiusProperty =
		DependencyProperty.Register("BalloonCornerRadius", typeof(CornerRadius), typeof(DeveloperPropertiesChart), new FrameworkPropertyMetadata(new CornerRadius(4)));

	/// <summary>
	/// Identifies the <see cref="BalloonBorderBrush" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonBorderBrushProperty =
		DependencyProperty.Register("BalloonBorderBrush", typeof(Brush), typeof(DeveloperPropertiesChart), new FrameworkPropertyMetadata(Brushes.Black));

	/// <summary>
	/// Identifies the <see cref="BalloonBorderThickness" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonBorderThicknessProperty =
		DependencyProperty.Register("BalloonBorderThickness", typeof(double), typeof(DeveloperPropertiesChart), new FrameworkPropertyMetadata(1.0));

	/// <summary>
	/// Gets or sets a value indicating whether balloons are shown.
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public bool BalloonsEnabled
	{
		get { return (bool)GetValue(BalloonsEnabledProperty); }
		set { SetValue(BalloonsEnabledProperty, value); }
	}

	/// <summary>
	/// Gets or sets the template of the balloons. When it's null the default template is used.
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public ControlTemplate BalloonTemplate
	{
		get { return (ControlTemplate)GetValue(BalloonTemplateProperty); }
		set { SetValue(BalloonTemplateProperty, value); }
	}

	/// <summary>
	/// Gets or sets the background of the balloons. When it's null each item's brush is used.
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public Brush BalloonBackground
	{
		get { return (Brush)GetValue(BalloonBackgroundProperty); }
		set { SetValue(BalloonBackgroundProperty, value); }
	}

	/// <summary>
	/// Gets or sets the opacity of the balloons' background.
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public double BalloonBackgroundOpacity
	{
		get { return (double)GetValue(BalloonBackgroundOpacityProperty); }
		set { SetValue(BalloonBackgroundOpacityProperty, value); }
	}

	/// <summary>
	/// Gets or sets the foreground of the balloons' text.
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public Brush BalloonForeground
	{
		get { return (Brush)GetValue(BalloonForegroundProperty); }
		set { SetValue(BalloonForegroundProperty, value); }
	}

	/// <summary>
	/// Gets or sets the font size of the balloons' text. When it's <see cref="System.Double.NaN" /> the default size is used.
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public double BalloonFontSize
	{
		get { return (double)GetValue(BalloonFontSizeProperty); }
		set { SetValue(BalloonFontSizeProperty, value); }
	}

	/// <summary>
	/// Gets or sets the maximum width of the balloons.
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public double BalloonMaxWidth
	{
		get { return (double)GetValue(BalloonMaxWidthProperty); }
		set { SetValue(BalloonMaxWidthProperty, value); }
	}

	/// <summary>
	/// Gets or sets the corner radius of the balloons.
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public CornerRadius BalloonCornerRadius
	{
		get { return (CornerRadius)GetValue(BalloonCornerRadiusProperty); }
		set { SetValue(BalloonCornerRadiusProperty, value); }
	}

	/// <summary>
	/// Gets or sets the border brush of the balloons.
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public Brush BalloonBorderBrush
	{
		get { return (Brush)GetValue(BalloonBorderBrushProperty); }
		set { SetValue(BalloonBorderBrushProperty, value); }
	}

	/// <summary>
	/// Gets or sets the border thickness of the balloons.
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public double BalloonBorderThickness
	{
		get { return (double)GetValue(BalloonBorderThicknessProperty); }
		set { SetValue(BalloonBorderThicknessProperty, value); }
	}
}
