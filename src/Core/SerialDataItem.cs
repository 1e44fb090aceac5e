using System;
using System.Linq;
using System.Windows;
namespace AlvaTro.Windows.Core;


/// <summary>
/// Generic version of a data item used by serial charts
/// </summary>
public abstract class SerialDataItem : DataItem
{
	/// <summary>
	/// Identifies the <see cref="SeriesID" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty SeriesIDProperty =
		DependencyProperty.Register("SeriesID", typeof(object), typeof(SerialDataItem));

	/// <summary>
	/// The ID of the series this data point belongs to. The value must match the ID of a <see cref="SeriesItem" /> of the chart.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.StringConverter))]
	[System.ComponentModel.Category("Data")]
	public object SeriesID
	{
		get
		{
			return GetValue(SeriesIDProperty);
		}
		set
		{
			SetValue(SeriesIDProperty, value);
		}
	}

	/// <summary>
	/// The <see cref="SerialGraph" /> this item belongs to.
	/// </summary>
	public SerialGraph Graph
	{
		get;
		internal set;
	}

	/// <summary>
	/// The percentage value.
	/// </summary>
	public override double PercentValue
	{
		get
		{
			// Falls back to the base percentage only while the item is detached; once attached,
			// the chart computes the share from the whole graph.
			if(Graph != null && Graph.Chart != null)
				return (Graph.Chart as SerialChart).GetDataPointPercentValue(Graph, this);
			else
				return base.PercentValue;
		}
	}

	/// <summary>
	/// Gets the corresponding text of the <see cref="SeriesID"/>. The value belongs to the series's <see cref="SeriesItem.Text"/> property. 
	/// </summary>
	public string SeriesText
	{
		get
		{
			// An item not attached to a graph of a SerialChart has no series text.
			if(Graph == null || !(Graph.Chart is SerialChart))
				return String.Empty;
			SeriesItem si = (Graph.Chart as SerialChart).GetSeriesItemById(SeriesID);
			if(si != null)
				return si.Text;
			else
				return String.Empty;
		}
	}

	/// <summary>
	///  <para>Gets the minimum value from properties of this dataItem that are relevant when it is being placed in a range.</para>
	///  <para>By default it is equal to the <see cref="P:AlvaTro.Windows.Core.DataItem.Value" /> but in case of the candlestick and OHLC charts it takes into account the smallest value of the low, open or close properties.</para>
	/// </summary>
	public virtual double MinimumValue
	{
		// Range calculations call this rather than Value, so an override can widen the span an
		// item covers without changing the plotted value.
		get { return Value; }
	}

	/// <summary>
	///  <para>Gets the maximum value from properties of this dataItem that are relevant when it is being placed in a range.</para>
	///  <para>By default it is equal to the <see cref="P:AlvaTro.Windows.Core.DataItem.Value" /> but in case of the candlestick and OHLC charts it takes into account the highest value of the high, open or close properties.</para>
	/// </summary>
	public virtual double MaximumValue
	{
		get { return Value; }
	}
}
