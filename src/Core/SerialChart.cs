using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using AlvaTro.Windows.Primitives;
namespace AlvaTro.Windows.Core;

/// <summary>
/// A chart that shows graphs over a row of categories, against a left and a right value axis.
/// </summary>
[ContentProperty("Graphs")]
public class SerialChart : DeveloperPropertiesChart
{
	/// <summary>
	/// Identifies the <see cref="IncludeGuidesInMinMax" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty IncludeGuidesInMinMaxProperty =
		DependencyProperty.Register("IncludeGuidesInMinMax", typeof(bool), typeof(SerialChart), new FrameworkPropertyMetadata(false,
			FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

	/// <summary>
	/// Identifies the <see cref="ExcludeDisabledGraphsFromCalculations" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty ExcludeDisabledGraphsFromCalculationsProperty =
		DependencyProperty.Register("ExcludeDisabledGraphsFromCalculations", typeof(bool), typeof(SerialChart), new FrameworkPropertyMetadata(false,
			FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

	private ObservableCollection<SeriesItem> _visibleSeries = new ObservableCollection<SeriesItem>();
	private ObservableCollection<SerialGraph> _graphs = new ObservableCollection<SerialGraph>();
	private ObservableCollection<Guide> _guides = new ObservableCollection<Guide>();
	private CategoryAxis _categoryAxis;
	private ValueAxis _leftValueAxis;
	private ValueAxis _rightValueAxis;
	private CategoryGrid _categoryGrid;
	private ValueGrid _valueGrid;
	private Rect _plot;
	private SeriesItem _balloonSeries;
	private List<Balloon> _balloons = new List<Balloon>();

	public SerialChart()
	{
		_visibleSeries.CollectionChanged += delegate { SetDataRelatedObjects(); };
		_graphs.CollectionChanged += Graphs_CollectionChanged;
		_guides.CollectionChanged += delegate { InvalidateVisual(); };
		CategoryAxis = new CategoryAxis();
		LeftValueAxis = new ValueAxis();
		RightValueAxis = new ValueAxis();
		CategoryGrid = new CategoryGrid();
		ValueGrid = new ValueGrid();
		Loaded += delegate { SetDataRelatedObjects(); };
		ChartCanvas.MouseMove += ChartCanvas_MouseMove;
		ChartCanvas.MouseLeave += delegate { HideBalloons(); };
	}

	/// <summary>
	/// The categories of the chart, in order.
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public ObservableCollection<SeriesItem> VisibleSeries
	{
		get { return _visibleSeries; }
	}

	/// <summary>
	/// The graphs of the chart.
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public ObservableCollection<SerialGraph> Graphs
	{
		get { return _graphs; }
	}

	/// <summary>
	/// The guides drawn as bands behind the graphs.
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public ObservableCollection<Guide> Guides
	{
		get { return _guides; }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the guides widen the value axes' ranges.
	/// </summary>
	[System.ComponentModel.Category("Behavior")]
	public bool IncludeGuidesInMinMax
	{
		get { return (bool)GetValue(IncludeGuidesInMinMaxProperty); }
		set { SetValue(IncludeGuidesInMinMaxProperty, value); }
	}

	/// <summary>
	/// Gets or sets a value indicating whether disabled graphs are left out of the axes' ranges and the stacked values.
	/// </summary>
	[System.ComponentModel.Category("Behavior")]
	public bool ExcludeDisabledGraphsFromCalculations
	{
		get { return (bool)GetValue(ExcludeDisabledGraphsFromCalculationsProperty); }
		set { SetValue(ExcludeDisabledGraphsFromCalculationsProperty, value); }
	}

	/// <summary>
	/// The axis along the bottom of the chart.
	/// </summary>
	[System.ComponentModel.Category("Axes")]
	public CategoryAxis CategoryAxis
	{
		get { return _categoryAxis; }
		set
		{
			_categoryAxis = Replace(_categoryAxis, value, 0);
			value.Chart = this;
			if(_categoryGrid != null)
				_categoryGrid.Axis = value;
		}
	}

	/// <summary>
	/// The value axis on the left of the chart.
	/// </summary>
	[System.ComponentModel.Category("Axes")]
	public ValueAxis LeftValueAxis
	{
		get { return _leftValueAxis; }
		set
		{
			_leftValueAxis = Replace(_leftValueAxis, value, 0);
			value.Chart = this;
			value.Location = GraphValueAxes.Left;
			if(_valueGrid != null)
				_valueGrid.Axis = value;
		}
	}

	/// <summary>
	/// The value axis on the right of the chart.
	/// </summary>
	[System.ComponentModel.Category("Axes")]
	public ValueAxis RightValueAxis
	{
		get { return _rightValueAxis; }
		set
		{
			_rightValueAxis = Replace(_rightValueAxis, value, 0);
			value.Chart = this;
			value.Location = GraphValueAxes.Right;
		}
	}

	/// <summary>
	/// The grid of the categories.
	/// </summary>
	[System.ComponentModel.Category("Grid")]
	public CategoryGrid CategoryGrid
	{
		get { return _categoryGrid; }
		set
		{
			_categoryGrid = Replace(_categoryGrid, value, -1);
			value.Orientation = Orientation.Vertical;
			value.Axis = CategoryAxis;
		}
	}

	/// <summary>
	/// The grid of the values.
	/// </summary>
	[System.ComponentModel.Category("Grid")]
	public ValueGrid ValueGrid
	{
		get { return _valueGrid; }
		set
		{
			_valueGrid = Replace(_valueGrid, value, -1);
			value.Orientation = Orientation.Horizontal;
			value.Axis = LeftValueAxis;
		}
	}

	private T Replace<T>(T old, T value, int zIndex) where T : FrameworkElement
	{
		if(old != null)
		{
			ChartCanvas.Children.Remove(old);
		}
		Panel.SetZIndex(value, zIndex);
		ChartCanvas.Children.Add(value);
		InvalidateVisual();
		return value;
	}

	private void Graphs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
	{
		foreach(SerialGraph graph in ChartCanvas.Children.OfType<SerialGraph>().Where(g => !Graphs.Contains(g)).ToList())
		{
			ChartCanvas.Children.Remove(graph);
			graph.Chart = null;
		}
		foreach(SerialGraph graph in Graphs)
		{
			if(graph.Parent == null)
			{
				// Joining the canvas lets a graph whose source is already set build its items.
				graph.Chart = this;
				ChartCanvas.Children.Add(graph);
			}
		}
		SetDataRelatedObjects();
	}

	/// <summary>
	/// Hands the graphs' items their graph and chart, places them on the visible series and lays the chart out again.
	/// </summary>
	public void SetDataRelatedObjects()
	{
		foreach(SerialGraph graph in Graphs)
		{
			foreach(SerialDataItem item in graph.DataItems)
			{
				item.Graph = graph;
				item.Chart = this;
			}
			graph.SetVisibleDataItems();
		}
		foreach(ValueAxis axis in new ValueAxis[] { LeftValueAxis, RightValueAxis })
		{
			axis.Graphs = Graphs.Where(g => GetValueAxis(g.ValueAxis) == axis).ToList();
		}
		CategoryAxis.SeriesItems = VisibleSeries.ToList();
		SetLegendItems(Graphs.Where(g => g.IsVisibleInLegend));
		InvalidateVisual();
	}

	protected override Size ArrangeOverride(Size arrangeBounds)
	{
		// The chart is laid out before its children are arranged and drawn, from the canvas' size.
		double labelWidth = FontSize * 4;
		_plot = new Rect(labelWidth, FontSize, Math.Max(0, ChartCanvas.ActualWidth - 2 * labelWidth), Math.Max(0, ChartCanvas.ActualHeight - 3 * FontSize));
		Place(LeftValueAxis, new Rect(0, _plot.Top, labelWidth, _plot.Height));
		Place(RightValueAxis, new Rect(_plot.Right, _plot.Top, labelWidth, _plot.Height));
		Place(CategoryAxis, new Rect(_plot.Left, _plot.Bottom, _plot.Width, FontSize * 2));
		Place(CategoryGrid, _plot);
		Place(ValueGrid, _plot);

		LeftValueAxis.SetMinMax(null, ValueGrid.CountHint);
		RightValueAxis.SetMinMax(null, ValueGrid.CountHint);
		ValueGrid.Axis = LeftValueAxis.Graphs.Count == 0 && RightValueAxis.Graphs.Count > 0 ? RightValueAxis : LeftValueAxis;
		ValueGrid.CalculatedCount = ValueGrid.Axis.StepCount;

		// A column chart puts each item in the middle of its band; a line chart spreads the items from edge to edge.
		int count = VisibleSeries.Count;
		bool banded = this is ColumnChart || count < 2;
		CategoryAxis.StepWidth = banded ? _plot.Width / Math.Max(count, 1) : _plot.Width / (count - 1);
		CategoryAxis.StepOffset = banded ? CategoryAxis.StepWidth / 2 : 0;
		CategoryGrid.CalculatedCount = Math.Max(0, Math.Min(CategoryGrid.CountHint, count - 1));
		CategoryAxis.Step = CategoryGrid.CalculatedCount > 0 ? Math.Floor((double)(count - 1) / CategoryGrid.CalculatedCount) : 0;

		foreach(SerialGraph graph in Graphs)
		{
			Place(graph, _plot);
			graph.SetGraphGeometries();
		}
		foreach(UIElement element in new UIElement[] { CategoryGrid, ValueGrid, CategoryAxis, LeftValueAxis, RightValueAxis })
		{
			element.InvalidateVisual();
		}
		return base.ArrangeOverride(arrangeBounds);
	}

	private static void Place(FrameworkElement element, Rect rect)
	{
		Canvas.SetLeft(element, rect.Left);
		Canvas.SetTop(element, rect.Top);
		element.Width = rect.Width;
		element.Height = rect.Height;
	}

	protected override void OnRender(DrawingContext drawingContext)
	{
		base.OnRender(drawingContext);
		// Guides are bands across the plot area from MinValue to MaxValue on their axis.
		Rect plot = new Rect(ChartCanvas.TranslatePoint(_plot.TopLeft, this), _plot.Size);
		drawingContext.PushClip(new RectangleGeometry(plot));
		foreach(Guide guide in Guides)
		{
			ValueAxis axis = GetValueAxis(guide.ValueAxis);
			double top = axis.GetCoordinateByValue(guide.MinValue);
			double bottom = axis.GetCoordinateByValue(guide.MaxValue);
			drawingContext.DrawRectangle(guide.Brush, null, new Rect(plot.Left, plot.Top + Math.Min(top, bottom), plot.Width, Math.Abs(bottom - top)));
		}
		drawingContext.Pop();
	}

	private ValueAxis GetValueAxis(GraphValueAxes location)
	{
		return location == GraphValueAxes.Left ? LeftValueAxis : RightValueAxis;
	}

	/// <summary>
	/// The point of a graph's item on the plot area: on a stacked axis the sum at its series of the graphs up to it, on a 100% stacked
	/// axis that sum as a share of the total there.
	/// </summary>
	internal Point GetDataPointPosition(SerialGraph graph, int index)
	{
		ValueAxis axis = GetValueAxis(graph.ValueAxis);
		double value = graph.VisibleDataItems[index].Value;
		if(axis.AxisType != ValueAxisTypes.Line)
		{
			double sum = 0;
			double total = 0;
			bool reached = false;
			foreach(SerialGraph g in axis.Graphs)
			{
				if(ExcludeDisabledGraphsFromCalculations && !g.IsEnabled)
					continue;
				double v = g.GetValueAtPoint(VisibleSeries[index]);
				v = double.IsNaN(v) ? 0 : v;
				if(!reached)
					sum += v;
				reached = reached || g == graph;
				total += Math.Abs(v);
			}
			value = axis.AxisType == ValueAxisTypes.Stacked ? sum : (total == 0 ? 0 : sum / total * 100);
		}
		return new Point(CategoryAxis.StepOffset + index * CategoryAxis.StepWidth, axis.GetCoordinateByValue(value));
	}

	private void ChartCanvas_MouseMove(object sender, MouseEventArgs e)
	{
		Point point = e.GetPosition(ChartCanvas);
		if(!_plot.Contains(point) || VisibleSeries.Count == 0 || CategoryAxis.StepWidth <= 0)
		{
			HideBalloons();
			return;
		}
		// The series nearest the mouse.
		int index = (int)Math.Round((point.X - _plot.Left - CategoryAxis.StepOffset) / CategoryAxis.StepWidth);
		SeriesItem seriesItem = VisibleSeries[Math.Max(0, Math.Min(VisibleSeries.Count - 1, index))];
		if(seriesItem != _balloonSeries)
		{
			_balloonSeries = seriesItem;
			PositionBalloons(seriesItem);
		}
	}

	private void HideBalloons()
	{
		_balloonSeries = null;
		foreach(SerialGraph graph in Graphs)
		{
			graph.CurrentDataItem = null;
		}
		PositionBalloons(null);
	}

	/// <summary>
	/// Sets each graph's current item to the one at <paramref name="seriesItem" /> and shows a balloon for each enabled, selected
	/// graph with a current item. With null the graphs keep their current items.
	/// </summary>
	public void PositionBalloons(SeriesItem seriesItem)
	{
		foreach(Balloon old in _balloons)
		{
			ChartCanvas.Children.Remove(old);
		}
		_balloons.Clear();
		foreach(SerialGraph graph in Graphs)
		{
			if(seriesItem != null)
			{
				graph.SetCurrentDataItem(seriesItem);
			}
			SerialDataItem item = graph.CurrentDataItem;
			if(!BalloonsEnabled || !graph.IsEnabled || !graph.IsSelected || item == null)
				continue;
			int index = graph.VisibleDataItems.IndexOf(item);
			if(index < 0)
				continue;

			Balloon balloon = new Balloon();
			balloon.DataContext = item;
			ControlTemplate template = item.BalloonTemplate ?? graph.BalloonTemplate ?? BalloonTemplate;
			if(template != null)
			{
				balloon.Template = template;
			}
			balloon.Background = BalloonBackground ?? item.CalculatedBalloonBackground;
			balloon.BalloonBackgroundOpacity = double.IsNaN(graph.BalloonBackgroundOpacity) ? BalloonBackgroundOpacity : graph.BalloonBackgroundOpacity;
			balloon.Foreground = graph.BalloonForeground ?? BalloonForeground;
			if(!double.IsNaN(BalloonFontSize))
			{
				balloon.FontSize = BalloonFontSize;
			}
			balloon.MaxWidth = BalloonMaxWidth;
			balloon.CornerRadius = BalloonCornerRadius;
			balloon.BorderBrush = BalloonBorderBrush;
			balloon.BorderThickness = new Thickness(BalloonBorderThickness);
			balloon.Bounds = new Rect(ChartCanvas.RenderSize);
			Point point = GetDataPointPosition(graph, index);
			balloon.Position = new Point(point.X + _plot.Left, point.Y + _plot.Top);
			Panel.SetZIndex(balloon, int.MaxValue);
			ChartCanvas.Children.Add(balloon);
			_balloons.Add(balloon);
		}
	}

	/// <summary>
	/// The item's value as a percentage of the sum of the graph's item values.
	/// </summary>
	public double GetDataPointPercentValue(SerialGraph graph, SerialDataItem item)
	{
		return item.Value / graph.DataItems.Sum(d => d.Value) * 100;
	}

	/// <summary>
	/// The visible series whose ID equals <paramref name="id" />, or null.
	/// </summary>
	public SeriesItem GetSeriesItemById(object id)
	{
		return VisibleSeries.FirstOrDefault(s => object.Equals(s.ID, id));
	}

	/// <summary>
	/// The graph's brush, else the palette brush for its place among the graphs.
	/// </summary>
	public Brush GetGraphBrush(SerialGraph graph)
	{
		return graph.Brush ?? Palette[Math.Max(0, Graphs.IndexOf(graph)) % Palette.Count];
	}
}
