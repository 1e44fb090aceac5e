/*
 * Builds and draws a line graph from its visible items. SetGraphGeometries asks the serial chart
 * for each item's position and records two things: the line geometry, and the items paired with
 * their points. OnRender reads both of these. It strokes the line and centres each non-empty label
 * above its point.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using AlvaTro.Windows.Core;
namespace AlvaTro.Windows.Line;

/// <summary>
/// A graph that joins its points with a line.
/// </summary>
[ContentProperty("DataItems")]
public class LineGraph : SerialGraph
{
	private PathGeometry _geometry;
	/// <summary>
	/// Filled alongside the figures so that labels reuse the positions instead of computing them
	/// again.
	/// </summary>
	private List<KeyValuePair<SerialDataItem, Point>> _points = new List<KeyValuePair<SerialDataItem, Point>>();

	protected override void OnVisualParentChanged(DependencyObject oldParent)
	{
		base.OnVisualParentChanged(oldParent);
		// A graph whose source was set before it joined the chart gets its items now.
		if(Chart != null && VisualParent != null)
		{
			ProcessDataItems();
		}
	}

	/// <summary>
	/// Builds the line through the visible items, broken where a series has no item.
	/// </summary>
	public override void SetGraphGeometries()
	{
		SerialChart chart = Chart as SerialChart;
		_geometry = new PathGeometry();
		_points.Clear();
		PathFigure figure = null;
		for(int i = 0; i < VisibleDataItems.Count; i++)
		{
			if(VisibleDataItems[i] == null)
			{
				// A null item ends the current figure. For example, items A, null, B, C give two
				// figures: A alone, and B joined to C.
				figure = null;
				continue;
			}
			Point point = chart.GetDataPointPosition(this, i);
			if(figure == null)
			{
				figure = new PathFigure();
				figure.StartPoint = point;
				_geometry.Figures.Add(figure);
			}
			else
			{
				figure.Segments.Add(new LineSegment(point, true));
			}
			_points.Add(new KeyValuePair<SerialDataItem, Point>(VisibleDataItems[i], point));
		}
		InvalidateVisual();
	}

	protected override void OnRender(DrawingContext drawingContext)
	{
		// Nothing is drawn until SetGraphGeometries has built a geometry.
		if(_geometry == null || Chart == null || !IsEnabled)
			return;

		drawingContext.DrawGeometry(null, new Pen(GetBrush(), 2), _geometry);
		foreach(KeyValuePair<SerialDataItem, Point> point in _points)
		{
			if(String.IsNullOrEmpty(point.Key.LabelText))
				continue;
			// A NaN font size falls back to the chart's size, and a null foreground falls back to
			// the chart's brush.
			FormattedText text = new FormattedText(point.Key.LabelText, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
				new Typeface(Chart.FontFamily, Chart.FontStyle, Chart.FontWeight, Chart.FontStretch),
				double.IsNaN(LabelTextFontSize) ? Chart.FontSize : LabelTextFontSize,
				LabelTextForeground ?? Chart.Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
			// The label's bottom edge sits 3 units above the point.
			drawingContext.DrawText(text, new Point(point.Value.X - text.Width / 2, point.Value.Y - text.Height - 3));
		}
	}
}
