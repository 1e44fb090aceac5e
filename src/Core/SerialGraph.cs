using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
namespace AlvaTro.Windows.Core;


/// <summary>
/// Defines the loaction of the value axis used for the graph.
/// </summary>
public enum GraphValueAxes
{
	/// <summary>
	/// The axis is on the left side of the chart.
	/// </summary>
	Left,
	/// <summary>
	/// The axis is on the right side of the chart.
	/// </summary>
	Right
}

/// <summary>
/// Base class for series used in serial charts.
/// </summary>
public abstract class SerialGraph : DataItem
{
	/// <summary>
	/// Identifies the <see cref="ValueAxis" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty ValueAxisProperty =
		DependencyProperty.Register("ValueAxis", typeof(GraphValueAxes), typeof(SerialGraph), new FrameworkPropertyMetadata(GraphValueAxes.Left,
			FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange |
			FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange |
			FrameworkPropertyMetadataOptions.AffectsRender));

	/// <summary>
	/// Identifies the <see cref="CurrentDataItem" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty CurrentDataItemProperty =
		DependencyProperty.Register("CurrentDataItem", typeof(SerialDataItem), typeof(SerialGraph), new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Identifies the <see cref="IsVisibleInLegend" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty IsVisibleInLegendProperty =
		DependencyProperty.Register("IsVisibleInLegend", typeof(bool), typeof(SerialGraph), new FrameworkPropertyMetadata(true));

	/// <summary>
	/// Identifies the <see cref="BalloonBackgroundOpacity" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonBackgroundOpacityProperty =
		DependencyProperty.Register("BalloonBackgroundOpacity", typeof(double), typeof(SerialGraph), new FrameworkPropertyMetadata(double.NaN));

	/// <summary>
	/// Identifies the <see cref="BalloonForeground" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty BalloonForegroundProperty =
		DependencyProperty.Register("BalloonForeground", typeof(Brush), typeof(SerialGraph), new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Identifies the <see cref="LabelTextForeground" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty LabelTextForegroundProperty =
		DependencyProperty.Register("LabelTextForeground", typeof(Brush), typeof(SerialGraph),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

	/// <summary>
	/// Identifies the <see cref="LabelTextFontSize" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty LabelTextFontSizeProperty =
		DependencyProperty.Register("LabelTextFontSize", typeof(double), typeof(SerialGraph),
			new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

	/// <summary>
	/// Identifies the <see cref="DataItemsSource" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty DataItemsSourceProperty =
		DependencyProperty.Register("DataItemsSource", typeof(IEnumerable), typeof(SerialGraph), new FrameworkPropertyMetadata(null,
			FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange |
			FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange |
			FrameworkPropertyMetadataOptions.AffectsRender, DataSourceProperty_Changed));

	/// <summary>
	/// Identifies the <see cref="SeriesIDMemberPath" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty SeriesIDMemberPathProperty =
		DependencyProperty.Register("SeriesIDMemberPath", typeof(string), typeof(SerialGraph), new FrameworkPropertyMetadata(string.Empty, BindingRelated_PropertyChanged));

	/// <summary>
	/// Identifies the <see cref="ValueMemberPath" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty ValueMemberPathProperty =
		DependencyProperty.Register("ValueMemberPath", typeof(string), typeof(SerialGraph), new FrameworkPropertyMetadata(string.Empty, BindingRelated_PropertyChanged));

	/// <summary>
	/// Identifies the<see cref="TitleMemberPath" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty TitleMemberPathProperty =
		DependencyProperty.Register("TitleMemberPath", typeof(string), typeof(SerialGraph), new FrameworkPropertyMetadata(string.Empty, BindingRelated_PropertyChanged));

	/// <summary>
	/// Builds the geometries used to draw the graph.
	/// </summary>
	public abstract void SetGraphGeometries();

	static SerialGraph()
	{
		// IsEnabled has no metadata of its own here, so the override only adds a callback that
		// repaints the chart when a series is enabled or disabled.
		FrameworkPropertyMetadata isEnabledPropertyMetadata = new FrameworkPropertyMetadata(IsEnabledProperty_Changed);

		UIElement.IsEnabledProperty.OverrideMetadata(typeof(SerialGraph), isEnabledPropertyMetadata);

		// Series start out selected: the overridden default for IsSelected is true.
		FrameworkPropertyMetadata isSelectedPropertyMetadata = new FrameworkPropertyMetadata(true);
		isSelectedPropertyMetadata.PropertyChangedCallback = IsSelectedProperty_Changed;
		// Coercion runs before the changed callback, so when toggling is off the new value
		// collapses to the current one and IsSelectedProperty_Changed never fires.
		isSelectedPropertyMetadata.CoerceValueCallback = CoerceIsSelected;

		IsSelectedProperty.OverrideMetadata(typeof(SerialGraph), isSelectedPropertyMetadata);
	}

	private static void IsEnabledProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		SerialGraph graph = d as SerialGraph;
		// A graph not yet attached to a chart has nothing to repaint.
		if(graph.Chart != null)
		{
			graph.Chart.InvalidateVisual();
		}
	}

	/// <summary>
	/// The optimal value axis that will be used to display the graph.
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public GraphValueAxes ValueAxis
	{
		get
		{
			return (GraphValueAxes)GetValue(ValueAxisProperty);
		}
		set
		{
			SetValue(ValueAxisProperty, value);
		}
	}

	/// <summary>
	/// Gets a reference to the object currently displayed as balloon.
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public SerialDataItem CurrentDataItem
	{
		get
		{
			return (SerialDataItem)GetValue(CurrentDataItemProperty);
		}
		set
		{
			SetValue(CurrentDataItemProperty, value);
		}
	}

	/// <summary>
	/// Gets or sets a value indicating if the series is visible in the legend panel of needed.
	/// </summary>
	[System.ComponentModel.Category("Behavior")]
	public bool IsVisibleInLegend
	{
		get
		{
			return (bool)GetValue(IsVisibleInLegendProperty);
		}
		set
		{
			SetValue(IsVisibleInLegendProperty, value);
		}
	}

	/// <summary>
	/// <para>Gets or sets a specific opacity for the balloons corresponding to this series. When <see cref="System.Double.NaN" /> the chart's
	/// <see cref="DeveloperPropertiesChart.BalloonBackgroundOpacity" /> is used.</para>
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public double BalloonBackgroundOpacity
	{
		get
		{
			return (double)GetValue(BalloonBackgroundOpacityProperty);
		}
		set
		{
			SetValue(BalloonBackgroundOpacityProperty, value);
		}
	}

	/// <summary>
	/// <para>Gets or sets the foreground for the balloons corresponding to this series. When it's null the chart's setting is used.</para>
	/// </summary>
	[System.ComponentModel.Category("Balloons")]
	public Brush BalloonForeground
	{
		get
		{
			return (Brush)GetValue(BalloonForegroundProperty);
		}
		set
		{
			SetValue(BalloonForegroundProperty, value);
		}
	}

	/// <summary>
	/// <para>Gets or sets the color of the text if labels are used.</para>
	/// </summary>
	[System.ComponentModel.Category("Data labels")]
	public Brush LabelTextForeground
	{
		get { return (Brush)GetValue(LabelTextForegroundProperty); }
		set { SetValue(LabelTextForegroundProperty, value); }
	}

	/// <summary>
	/// <para>Gets or sets the size of the text if labels are used. When it's <see cref="System.Double.NaN" /> it is replaced by the chart's value <see cref="DeveloperPropertiesChart.FontSize" />.</para>
	/// </summary>
	[System.ComponentModel.Category("Data labels")]
	public double LabelTextFontSize
	{
		get { return (double)GetValue(LabelTextFontSizeProperty); }
		set { SetValue(LabelTextFontSizeProperty, value); }
	}

	protected bool IsItemInRange(List<SeriesItem> range, SerialDataItem item)
	{
		// Matching is by SeriesItem.ID against the item's SeriesID using Equals, so the two must
		// be the same type: boxed 1 and 1L do not match.
		SeriesItem sitem = range.Find(delegate(SeriesItem si)
		{
			return si.ID.Equals(item.SeriesID);
		});
		return sitem != null;
	}

	/// <summary>
	/// Finds and object in <see cref="DataItems" /> identified by the spcified id.
	/// </summary>
	/// <param name="id">The id of the object that needs to be found. Usually a <see cref="SeriesItem" />'s <see cref="SeriesItem.ID" />.
	/// </param>
	/// <returns>The object having its <see cref="SerialDataItem.SeriesID" /> equal to the sent id. If no object matches the sent id it returns null.</returns>
	public SerialDataItem FindItemById(object id)
	{
		// Every entry of DataItems must be a SerialDataItem or the cast throws; an item whose
		// SeriesID is null throws on Equals.
		List<SerialDataItem> seriesItems = DataItems.Cast<SerialDataItem>().ToList();
		return seriesItems.Find(delegate(SerialDataItem sdi) { return sdi.SeriesID.Equals(id); });
	}

	/// <summary>
	/// Gets the maximum value for this series based on the <paramref name="range" /> sent.
	/// </summary>
	/// <param name="range">A list of <see cref="SeriesItem" /> that's passed by the calling method.  </param>
	/// <returns>The maximum value.</returns>
	public virtual double GetMaximumValue(List<SeriesItem> range)
	{
		// With no matching items the result stays negative infinity, so callers get an empty range
		// as max below min.
		double max = Double.NegativeInfinity;
		// A null range means the items placed against the visible series, which may hold null
		// slots; a non-null range scans all items and filters them by series ID.
		List<DataItem> list = (range == null) ? VisibleDataItems.Cast<DataItem>().ToList() : DataItems.ToList();

		foreach(DataItem item in list)
		{
			// VisibleDataItems holds null where a visible series has no data item, so those slots
			// are skipped.
			if(item != null)
			{
				SerialDataItem extendedItem = item as SerialDataItem;
				if(range == null)
				{
					if(extendedItem.MaximumValue > max)
						max = extendedItem.MaximumValue;
				}
				else
				{
					// look for a serie item
					if(IsItemInRange(range, extendedItem))
					{
						if(extendedItem.MaximumValue > max)
							max = extendedItem.MaximumValue;
					}
				}
			}
		}
		return max;
	}

	/// <summary>
	/// Gets the minimum value for this series based on the <paramref name="range" /> sent.
	/// </summary>
	/// <param name="range">A list of <see cref="SeriesItem" /> that's passed by the calling method.  </param>
	/// <returns>The minimum value.</returns>
	public virtual double GetMinimumValue(List<SeriesItem> range)
	{
		// Mirrors GetMaximumValue: with nothing to compare the result stays positive infinity.
		double min = Double.PositiveInfinity;
		List<DataItem> list = (range == null) ? VisibleDataItems.Cast<DataItem>().ToList() : DataItems.ToList();

		foreach(DataItem item in list)
		{
			if(item != null)
			{
				SerialDataItem extendedItem = item as SerialDataItem;
				if(range == null)
				{
					if(extendedItem.MinimumValue < min)
						min = extendedItem.MinimumValue;
				}
				else
				{
					// look for a serie item
					if(IsItemInRange(range, extendedItem))
					{
						if(extendedItem.MinimumValue < min)
							min = extendedItem.MinimumValue;
					}
				}
			}
		}
		return min;
	}

	/// <summary>
	/// Gets either the max or min value of the chart's graph <see cref="Core.DataItem.Value" /> property, if there are more items for the given <paramref name="seriesItem"/>.
	/// </summary>
	/// <param name="seriesItem">The <see cref="Core.SeriesItem" /> that needs to be searched by.</param>
	/// <returns>The value or <see cref="Double.NaN"/> if not found or there are no items.</returns>
	public virtual double GetValueAtPoint(SeriesItem seriesItem)
	{
		// SingleOrDefault throws if two items share the same SeriesID, so each series ID may
		// appear at most once in this graph.
		SerialDataItem item = (from SerialDataItem r in DataItems where r.SeriesID.Equals(seriesItem.ID) select r).SingleOrDefault();
		if(item != null)
			return item.Value;
		return Double.NaN;
	}
	/// <summary>
	/// Gets either the max value of the chart's graph <see cref="Core.DataItem.Value" /> property, if there are more items for the given <paramref name="seriesItem"/>.
	/// </summary>
	/// <param name="seriesItem">The <see cref="Core.SeriesItem" /> that needs to be searched by.</param>
	/// <returns>The value or <see cref="Double.NegativeInfinity"/> if not found or there are no items.</returns>
	public virtual double GetMaximumValueAtPoint(SeriesItem seriesItem)
	{
		// Returns Value rather than MaximumValue, so subclasses that need the high value must
		// override this.
		SerialDataItem item = (from SerialDataItem r in DataItems where r.SeriesID.Equals(seriesItem.ID) select r).SingleOrDefault();
		if(item != null)
			return item.Value;
		return Double.NegativeInfinity;
	}
	/// <summary>
	/// Gets either the min value of the chart's graph <see cref="Core.DataItem.Value" /> property, if there are more items for the given <paramref name="seriesItem"/>.
	/// </summary>
	/// <param name="seriesItem">The <see cref="Core.SeriesItem" /> that needs to be searched by.</param>
	/// <returns>The value or <see cref="Double.PositiveInfinity"/> if not found or there are no items.</returns>
	public virtual double GetMinimumValueAtPoint(SeriesItem seriesItem)
	{
		// Reuses the maximum lookup because with a single Value per item the min and max agree;
		// negative infinity from a failed lookup is turned into positive infinity.
		double value = GetMaximumValueAtPoint(seriesItem);
		if(!Double.IsInfinity(value))
			return value;

		return Double.PositiveInfinity;
	}

	/// <summary>
	/// Sets the current data item for this series based on the sent <see cref="SeriesItem"/>. This <see cref="SeriesItem"/> is taken from the <see cref="SerialChart.VisibleSeries"/> list.
	/// </summary>
	/// <param name="seriesItem">The <see cref="SeriesItem"/> based on which to get the corresponding <see cref="DataItem"/>.</param>
	public virtual void SetCurrentDataItem(SeriesItem seriesItem)
	{
		// The index in VisibleSeries lines up with VisibleDataItems because SetVisibleDataItems
		// fills one slot per visible series in the same order.
		int index = (Chart as SerialChart).VisibleSeries.IndexOf(seriesItem);
		// An index beyond the list, for example 5 when only 3 slots exist, clears the current item
		// instead of reading out of range; a series not found, index -1, falls back to a lookup by
		// ID.
		if(VisibleDataItems.Count > 0 && VisibleDataItems.Count - 1 >= index)
		{
			if(index != -1)
			{
				CurrentDataItem = VisibleDataItems[index];
			}
			else
			{
				CurrentDataItem = FindItemById(seriesItem.ID);
			}
		}
		else
		{
			CurrentDataItem = null;
		}
	}

	static object CoerceIsSelected(DependencyObject d, object value)
	{
		SerialGraph graph = d as SerialGraph;
		// When the chart does not allow toggling, the value is forced back to what it is now, so
		// user changes to IsSelected are ignored.
		if(graph.Chart == null || graph.Chart.IsSelectionTogglingEnabled)
			return value;

		return graph.IsSelected;
	}
	static void IsSelectedProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		SerialGraph graph = d as SerialGraph;

		if(graph.Chart != null && graph.Chart.IsSelectionTogglingEnabled)
		{
			// In single selection mode, selecting one graph first clears the chart's list and
			// deselects every other graph. Those nested changes run this callback again, but they
			// only remove items, so selecting this graph afterwards still adds it last.
			if((bool)e.NewValue && graph.Chart.SelectionMode == SelectionMode.Single)
			{
				graph.Chart.SelectedItems.Clear();
				foreach(SerialGraph g in (graph.Chart as SerialChart).Graphs)
				{
					if(g != graph && g.IsSelected)
					{
						g.IsSelected = false;
					}
				}
			}
			List<SerialGraph> removedItems = new List<SerialGraph>();
			List<SerialGraph> addedItems = new List<SerialGraph>();
			if((bool)e.NewValue)
			{
				addedItems.Add(graph);
				graph.Chart.SelectedItems.Add(graph);
			}
			else
			{
				removedItems.Add(graph);
				graph.Chart.SelectedItems.Remove(graph);
			}
			// SelectedItem always tracks the first entry of SelectedItems, or null once the list
			// is empty.
			if(graph.Chart.SelectedItems.Count > 0)
			{
				graph.Chart.SelectedItem = graph.Chart.SelectedItems[0];
			}
			else
			{
				graph.Chart.SelectedItem = null;
			}
			// The event is raised from the graph with the chart's routed event, so it bubbles to
			// handlers on the chart.
			SelectionChangedEventArgs newEv = new SelectionChangedEventArgs(ChartBase.SelectionChangedEvent, removedItems, addedItems);
			graph.RaiseEvent(newEv);

			(graph.Chart as SerialChart).PositionBalloons(null);
		}
	}

	protected static void BindingRelated_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		(d as SerialGraph).ProcessDataItems();
	}

	/// <summary>
	/// <para>An <see cref="System.Collections.IEnumerable"/> that's the source collection of data for the graph. It is usually a collection of business related 
	///  objects such as <see cref="System.Collections.ObjectModel.ObservableCollection{T}"/> or <see cref="System.Collections.Generic.List{T}"/>.</para>
	/// <para>The chart will use this collection to generate the data used by the graph.</para>
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public IEnumerable DataItemsSource
	{
		get
		{
			return (IEnumerable)GetValue(DataItemsSourceProperty);
		}
		set
		{
			SetValue(DataItemsSourceProperty, value);
		}
	}
	private static void DataSourceProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		SerialGraph sg = d as SerialGraph;
		// The handler is unhooked from the old collection so a replaced source stops rebuilding
		// this graph and is not kept alive by the subscription.
		if(e.OldValue is INotifyCollectionChanged)
		{
			INotifyCollectionChanged notifyCollArg = e.OldValue as INotifyCollectionChanged;
			if(notifyCollArg != null)
			{
				notifyCollArg.CollectionChanged -= new NotifyCollectionChangedEventHandler(sg.DataItemsSourceCollection_CollectionChanged);
			}
		}
		if(e.NewValue is INotifyCollectionChanged)
		{
			INotifyCollectionChanged notifyCollArg = e.NewValue as INotifyCollectionChanged;
			if(notifyCollArg != null)
			{
				notifyCollArg.CollectionChanged += new NotifyCollectionChangedEventHandler(sg.DataItemsSourceCollection_CollectionChanged);
			}
		}
		// The graph is rebuilt from the new source at once, even when it does not notify changes.
		sg.ProcessDataItems();
	}
	private void DataItemsSourceCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		// Any change to the collection, whatever its kind, rebuilds all data items from scratch.
		ProcessDataItems();
	}

	/// <summary>
	/// <para>Gets or sets the path to the property that is used to set the <see cref="SerialDataItem.SeriesID"/> value.
	/// It is used only when <see cref="DataItemsSource"/> is set and a value is set to the <see cref="ValueMemberPath"/> .
	/// </para>
	/// <para>If an invalid value is set, no exception is thrown.</para>
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public string SeriesIDMemberPath
	{
		get
		{
			return (string)GetValue(SeriesIDMemberPathProperty);
		}
		set
		{
			SetValue(SeriesIDMemberPathProperty, value);
		}
	}

	/// <summary>
	/// <para>Gets or sets the path to the property that is used to set the <see cref="DataItem.Value"/> value.
	/// It is used only when <see cref="DataItemsSource"/> is set and a value is set to the <see cref="ValueMemberPath"/> .
	/// </para>
	/// <para>If an invalid value is set, no exception is thrown.</para>
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public string ValueMemberPath
	{
		get
		{
			return (string)GetValue(ValueMemberPathProperty);
		}
		set
		{
			SetValue(ValueMemberPathProperty, value);
		}
	}
	/// <summary>
	/// <para>Gets or sets the path to the property that is used to set the <see cref="DataItem.Title"/> value.
	/// It is used only when <see cref="DataItemsSource"/> is set and a value is set to the <see cref="ValueMemberPath"/> .
	/// </para>
	/// <para>If an invalid value is set, no exception is thrown.</para>
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public string TitleMemberPath
	{
		get
		{
			return (string)GetValue(TitleMemberPathProperty);
		}
		set
		{
			SetValue(TitleMemberPathProperty, value);
		}
	}

	/// <summary>
	/// Processes the <see cref="DataItemsSource"/> and fills this series with the resulting objects. 
	/// </summary>
	protected virtual void ProcessDataItems()
	{
		// Nothing is built before the graph joins a chart, and nothing happens without both a
		// source and a value path; existing items are then kept as they are.
		if(Chart != null)
		{
			if(DataItemsSource != null && !String.IsNullOrEmpty(ValueMemberPath))
			{
				DataItems.Clear();
				foreach(object item in DataItemsSource)
				{
					// Every generated point is a line data point, whatever the concrete graph
					// type.
					SerialDataItem extendedItem = new Windows.Line.LineDataPoint();

					extendedItem.Graph = this;
					// set the datacontext so sub properties of the item might be used if needed.
					extendedItem.DataContext = item;

					// Add a new binding on ValueMemberPath for the object and the data item
					Binding binding = new Binding();
					// Binding to the source object itself means a property change on it updates
					// the point without rebuilding the collection.
					binding.Source = item;
					binding.Path = new PropertyPath(ValueMemberPath);
					extendedItem.SetBinding(SerialDataItem.ValueProperty, binding);

					// do the same for SeriesID and Title
					if(!String.IsNullOrEmpty(SeriesIDMemberPath))
					{
						Binding seriesIdBinding = new Binding();
						seriesIdBinding.Source = item;
						seriesIdBinding.Path = new PropertyPath(SeriesIDMemberPath);
						extendedItem.SetBinding(SerialDataItem.SeriesIDProperty, seriesIdBinding);
					}

					if(!String.IsNullOrEmpty(TitleMemberPath))
					{
						Binding titleBinding = new Binding();
						titleBinding.Source = item;
						titleBinding.Path = new PropertyPath(TitleMemberPath);
						extendedItem.SetBinding(DataItem.TitleProperty, titleBinding);
					}

					DataItems.Add(extendedItem);
				}

				// Visible items must be recomputed before the chart updates its data-related
				// objects, since those read the per-series slots.
				SetVisibleDataItems();
				(Chart as SerialChart).SetDataRelatedObjects();
				InvalidateVisual();
			}
		}
	}

	private List<SerialDataItem> _visibleDataItems = new List<SerialDataItem>();
	internal List<SerialDataItem> VisibleDataItems
	{
		get { return _visibleDataItems; }
	}
	protected internal virtual void SetVisibleDataItems()
	{
		if(Chart != null)
		{
			VisibleDataItems.Clear();
			// should be preserved the same order as in chart's series VisibleSeries 
			SerialChart chart = (Chart as SerialChart);
			// A snapshot is taken so positions stay stable while VisibleSeries is walked.
			List<SerialDataItem> orderedSource = DataItems.Cast<SerialDataItem>().ToList();

			//Algorithm:
			//1. Look for a dataItem that matches the series's id
			//2. if found add it to VisibleDataItems
			//3. else add a null value to VisibleDataItems and move on to the next seriesItem.  
			//4. check the next visible series ID and next ordered DataItem SeriesID if the are the same step back to 2.  

			int orderedDataCounter = 0;
			// Produces exactly one entry per visible series, null where no item matches. For
			// example, with series A, B, C and items with IDs A and C, the result is [A, null, C].
			for(int sCounter = 0; sCounter < chart.VisibleSeries.Count; sCounter++)
			{
				if(orderedSource.Count > 0)
				{
					// Fast path for data in the same order as the series: the next item is
					// compared directly, and the counter is clamped to the last index so it never
					// runs off the list.
					if(orderedSource[orderedDataCounter] != null && chart.VisibleSeries[sCounter].ID.Equals(orderedSource[orderedDataCounter].SeriesID))
					{
						VisibleDataItems.Add(orderedSource[orderedDataCounter]);
						//stop at the end of the list
						orderedDataCounter = Math.Min(orderedSource.Count - 1, orderedDataCounter + 1);
					}
					else
					{
						// Falls back to a search by ID, then continues from just after the found
						// item so later series can use the fast path again.
						SerialDataItem item = FindItemById(chart.VisibleSeries[sCounter].ID);
						if(item != null)
						{
							orderedDataCounter = Math.Min(orderedSource.Count - 1, orderedSource.IndexOf(item) + 1);
						}
						VisibleDataItems.Add(item);
					}
				}
				else
				{
					// With no data items at all, every visible series gets a null slot.
					VisibleDataItems.Add(null);
				}
			}
		}
	}

	/// <summary>
	/// Gets the brush used by the graph.
	/// </summary>
	/// <returns>A <see cref="Brush" /> made from the color that was given to the chart or graph itself through properties; 
	/// if the chart has more series with multiple colors defined, the next unused one is returned.</returns>
	public override Brush GetBrush()
	{
		// Chart must be a SerialChart by now; the chart chooses the brush, including the next
		// unused color from a palette.
		return (Chart as SerialChart).GetGraphBrush(this);
	}
}
