using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
namespace AlvaTro.Windows.Core;

/// <summary>
/// Base class for the charts: a canvas the chart draws on and a legend beside it.
/// </summary>
public abstract class ChartBase : ContentControl
{
	/// <summary>
	/// Identifies the <see cref="SelectionChanged" /> routed event.
	/// </summary>
	public static readonly RoutedEvent SelectionChangedEvent =
		EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(SelectionChangedEventHandler), typeof(ChartBase));

	/// <summary>
	/// Identifies the <see cref="IsSelectionTogglingEnabled" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty IsSelectionTogglingEnabledProperty =
		DependencyProperty.Register("IsSelectionTogglingEnabled", typeof(bool), typeof(ChartBase), new FrameworkPropertyMetadata(true));

	/// <summary>
	/// Identifies the <see cref="SelectionMode" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty SelectionModeProperty =
		DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(ChartBase), new FrameworkPropertyMetadata(SelectionMode.Single));

	private Canvas _chartCanvas = new Canvas();
	private StackPanel _legend = new StackPanel();
	private List<DataItem> _selectedItems = new List<DataItem>();
	private List<Brush> _palette = new List<Brush>
	{
		Brushes.SteelBlue, Brushes.Orange, Brushes.ForestGreen, Brushes.Firebrick, Brushes.MediumPurple,
		Brushes.SaddleBrown, Brushes.HotPink, Brushes.Gray, Brushes.Olive, Brushes.DarkCyan
	};

	protected ChartBase()
	{
		_chartCanvas.Background = Brushes.Transparent;
		_legend.Margin = new Thickness(5);
		DockPanel panel = new DockPanel();
		DockPanel.SetDock(_legend, Dock.Right);
		panel.Children.Add(_legend);
		panel.Children.Add(_chartCanvas);
		Content = panel;
		// The chart lays itself out from the canvas' size, so a new size lays it out again.
		_chartCanvas.SizeChanged += delegate { InvalidateArrange(); };
	}

	/// <summary>
	/// Occurs when an item of the chart is selected or deselected.
	/// </summary>
	public event SelectionChangedEventHandler SelectionChanged
	{
		add { AddHandler(SelectionChangedEvent, value); }
		remove { RemoveHandler(SelectionChangedEvent, value); }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the items' selection may be changed.
	/// </summary>
	[System.ComponentModel.Category("Behavior")]
	public bool IsSelectionTogglingEnabled
	{
		get { return (bool)GetValue(IsSelectionTogglingEnabledProperty); }
		set { SetValue(IsSelectionTogglingEnabledProperty, value); }
	}

	/// <summary>
	/// Gets or sets whether one or more items may be selected at a time.
	/// </summary>
	[System.ComponentModel.Category("Behavior")]
	public SelectionMode SelectionMode
	{
		get { return (SelectionMode)GetValue(SelectionModeProperty); }
		set { SetValue(SelectionModeProperty, value); }
	}

	/// <summary>
	/// Gets the selected items, in the order they were selected.
	/// </summary>
	public List<DataItem> SelectedItems
	{
		get { return _selectedItems; }
	}

	/// <summary>
	/// Gets the first selected item, or null.
	/// </summary>
	public DataItem SelectedItem
	{
		get;
		internal set;
	}

	/// <summary>
	/// Gets the canvas the chart's items, labels and balloons are put on.
	/// </summary>
	public Canvas ChartCanvas
	{
		get { return _chartCanvas; }
	}

	/// <summary>
	/// Gets the brushes given in turn to items that have no brush of their own.
	/// </summary>
	public List<Brush> Palette
	{
		get { return _palette; }
	}

	/// <summary>
	/// Fills the legend with one entry per item: a square in its brush, its title and its legend value text.
	/// </summary>
	protected void SetLegendItems(IEnumerable<DataItem> items)
	{
		_legend.Children.Clear();
		foreach(DataItem item in items)
		{
			StackPanel entry = new StackPanel();
			entry.Orientation = Orientation.Horizontal;
			entry.Background = Brushes.Transparent;
			entry.Margin = new Thickness(0, 2, 0, 2);

			Rectangle marker = new Rectangle();
			marker.Width = 10;
			marker.Height = 10;
			marker.Margin = new Thickness(0, 0, 5, 0);
			marker.Fill = item.GetBrush();
			entry.Children.Add(marker);

			TextBlock title = new TextBlock();
			title.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = item });
			entry.Children.Add(title);

			TextBlock valueText = new TextBlock();
			valueText.Margin = new Thickness(5, 0, 0, 0);
			valueText.SetBinding(TextBlock.TextProperty, new Binding("LegendValueText") { Source = item });
			entry.Children.Add(valueText);

			entry.MouseEnter += delegate { item.IsHighlighted = true; };
			entry.MouseLeave += delegate { item.IsHighlighted = false; };
			entry.MouseLeftButtonDown += delegate { item.IsSelected = !item.IsSelected; };
			_legend.Children.Add(entry);
		}
	}

	internal void SetNameScope()
	{
		if(NameScope.GetNameScope(this) == null)
		{
			NameScope.SetNameScope(this, new NameScope());
		}
	}
}
