using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace AlvaTro.Windows.Core;

/// <summary>
/// Base class for the items a chart shows: slices, graphs and their data points.
/// </summary>
public abstract class DataItem : ContentControl
{
	/// <summary>
	/// Identifies the <see cref="IsSelected" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty IsSelectedProperty =
		DependencyProperty.Register("IsSelected", typeof(bool), typeof(DataItem), new FrameworkPropertyMetadata(false));

	/// <summary>
	/// Identifies the <see cref="IsHighlighted" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty IsHighlightedProperty =
		DependencyProperty.Register("IsHighlighted", typeof(bool), typeof(DataItem), new FrameworkPropertyMetadata(false));

	/// <summary>
	/// Identifies the <see cref="Value" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty ValueProperty =
		DependencyProperty.Register("Value", typeof(double), typeof(DataItem), new FrameworkPropertyMetadata(0.0, ValueProperty_Changed));

	/// <summary>
	/// Identifies the <see cref="Title" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty TitleProperty =
		DependencyProperty.Register("Title", typeof(string), typeof(DataItem), new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Identifies the <see cref="Brush" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BrushProperty =
		DependencyProperty.Register("Brush", typeof(Brush), typeof(DataItem), new FrameworkPropertyMetadata(null,
			FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

	/// <summary>
	/// Identifies the <see cref="LabelText" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty LabelTextProperty =
		DependencyProperty.Register("LabelText", typeof(string), typeof(DataItem), new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Identifies the <see cref="LegendValueText" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty LegendValueTextProperty =
		DependencyProperty.Register("LegendValueText", typeof(string), typeof(DataItem), new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Identifies the <see cref="BalloonTemplate" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonTemplateProperty =
		DependencyProperty.Register("BalloonTemplate", typeof(ControlTemplate), typeof(DataItem), new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Identifies the <see cref="BalloonBackground" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonBackgroundProperty =
		DependencyProperty.Register("BalloonBackground", typeof(Brush), typeof(DataItem), new FrameworkPropertyMetadata(null));

	private ObservableCollection<DataItem> _dataItems = new ObservableCollection<DataItem>();

	private static void ValueProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		DataItem item = d as DataItem;
		// A changed value lays the whole chart out again, so bound values redraw.
		if(item.Chart != null)
		{
			item.Chart.InvalidateVisual();
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the item is selected.
	/// </summary>
	[System.ComponentModel.Category("Behavior")]
	public bool IsSelected
	{
		get { return (bool)GetValue(IsSelectedProperty); }
		set { SetValue(IsSelectedProperty, value); }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the item is highlighted.
	/// </summary>
	[System.ComponentModel.Category("Behavior")]
	public bool IsHighlighted
	{
		get { return (bool)GetValue(IsHighlightedProperty); }
		set { SetValue(IsHighlightedProperty, value); }
	}

	/// <summary>
	/// Gets or sets the value of the item.
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public double Value
	{
		get { return (double)GetValue(ValueProperty); }
		set { SetValue(ValueProperty, value); }
	}

	/// <summary>
	/// Gets or sets the title of the item.
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public string Title
	{
		get { return (string)GetValue(TitleProperty); }
		set { SetValue(TitleProperty, value); }
	}

	/// <summary>
	/// Gets or sets the brush of the item. When it's null the chart chooses one.
	/// </summary>
	[System.ComponentModel.Category("Brushes")]
	public Brush Brush
	{
		get { return (Brush)GetValue(BrushProperty); }
		set { SetValue(BrushProperty, value); }
	}

	/// <summary>
	/// Gets or sets the text of the item's label.
	/// </summary>
	[System.ComponentModel.Category("Data labels")]
	public string LabelText
	{
		get { return (string)GetValue(LabelTextProperty); }
		set { SetValue(LabelTextProperty, value); }
	}

	/// <summary>
	/// Gets or sets the text shown beside the item's title in the legend.
	/// </summary>
	[System.ComponentModel.Category("Legend")]
	public string LegendValueText
	{
		get { return (string)GetValue(LegendValueTextProperty); }
		set { SetValue(LegendValueTextProperty, value); }
	}

	/// <summary>
	/// Gets or sets the template of the item's balloon. When it's null the chart's is used.
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public ControlTemplate BalloonTemplate
	{
		get { return (ControlTemplate)GetValue(BalloonTemplateProperty); }
		set { SetValue(BalloonTemplateProperty, value); }
	}

	/// <summary>
	/// Gets or sets the background of the item's balloon.
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public Brush BalloonBackground
	{
		get { return (Brush)GetValue(BalloonBackgroundProperty); }
		set { SetValue(BalloonBackgroundProperty, value); }
	}

	/// <summary>
	/// Gets the balloon background: <see cref="BalloonBackground" />, else the item's brush.
	/// </summary>
	public Brush CalculatedBalloonBackground
	{
		get { return BalloonBackground ?? GetBrush(); }
	}

	/// <summary>
	/// Gets the item's share of the whole, in percent.
	/// </summary>
	public virtual double PercentValue
	{
		get { return double.NaN; }
	}

	/// <summary>
	/// Gets the chart the item belongs to.
	/// </summary>
	public ChartBase Chart
	{
		get;
		internal set;
	}

	/// <summary>
	/// Gets the item's child items.
	/// </summary>
	public ObservableCollection<DataItem> DataItems
	{
		get { return _dataItems; }
	}

	/// <summary>
	/// Gets the brush used to draw the item.
	/// </summary>
	public virtual Brush GetBrush()
	{
		return Brush;
	}
}
