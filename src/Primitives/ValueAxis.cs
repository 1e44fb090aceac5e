/*
 * Works out the value range a value axis spans, from its graphs' data and, when the chart asks for
 * it, from the guides bound to this axis. SetMinMax seeds the range from the guides, widens it
 * according to AxisType, clamps it against the set Maximum, and passes the result to AdjustMinMax.
 */
using AlvaTro.Windows.Core;
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;

namespace AlvaTro.Windows.Primitives {
	public class ValueAxis : CoordinateAxis {

		public static readonly DependencyProperty AxisTypeProperty = DependencyProperty.Register(
			"AxisType", 
			typeof(ValueAxisTypes), 
			typeof(ValueAxis), 
			new FrameworkPropertyMetadata(ValueAxisTypes.Line, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender)
		);

		/// <summary>
		/// Makes SkipFirstValue default to true for value axes.
		/// </summary>
		static ValueAxis () {
			FrameworkPropertyMetadata skip_first_value_metadata = new FrameworkPropertyMetadata (true);
			Axis.SkipFirstValueProperty.OverrideMetadata (typeof (ValueAxis), skip_first_value_metadata);
		}

		[Category("Behavior")]
		public ValueAxisTypes AxisType {
			get { return (ValueAxisTypes)GetValue (AxisTypeProperty); }
			set { SetValue (AxisTypeProperty, value); }
		}

		/// <summary>
		/// Guides of the owning SerialChart whose ValueAxis equals this axis's Location; null if
		/// the chart is not a SerialChart or has no guide list.
		/// </summary>
		public List<Guide> Guides {
			get {
				SerialChart chart = Chart as SerialChart; 
				if(chart != null && chart.Guides!=null)
				{
					return chart.Guides.Where(g => g.ValueAxis == this.Location).ToList();
				}
				return null;
			}
		}

		double GetGuidesMinimum()
		{
			// Positive infinity is the neutral start for Math.Min, so without guides the seed
			// narrows nothing.
			double min = double.PositiveInfinity;
			var guides = this.Guides;
			if (guides != null && guides.Count>0)
			{
				min = guides.Min(g => g.MinValue);
			}
			return min;
		}

		double GetGuidesMaximum()
		{
			double max = double.NegativeInfinity;
			var guides = this.Guides;
			if (guides != null && guides.Count > 0)
			{
				max = guides.Max(g => g.MaxValue);
			}
			return max;
		}

		public void SetMinMax(List<SeriesItem> range, int grid_count) {
			double maximum = this.Maximum;
			double minimum = this.Minimum;
			var abs_min = double.PositiveInfinity;
			var abs_max = double.NegativeInfinity;

			// Chart must be a SerialChart here, as both casts require.
			if (((SerialChart)Chart).IncludeGuidesInMinMax)
			{
				abs_min = GetGuidesMinimum();
				abs_max = GetGuidesMaximum();
			}

			SerialChart chart = (SerialChart)Chart;

			switch (this.AxisType) {
				case ValueAxisTypes.Line:
					foreach (SerialGraph graph in this.Graphs) {
						if (!chart.ExcludeDisabledGraphsFromCalculations|| graph.IsEnabled)
						{
							abs_min = Math.Min(graph.GetMinimumValue(range), abs_min);
							abs_max = Math.Max(graph.GetMaximumValue(range), abs_max);
							// While the data stays below the set Maximum, or StrictMinMax holds,
							// the top is pinned to Maximum. Once a graph exceeds it, maximum
							// becomes negative infinity, so no later graph pins it back. With
							// Maximum 50 and graph maxima 30 then 80, abs_max goes to 50 and then
							// to 80.
							if (abs_max <= maximum || this.StrictMinMax)
							{
								abs_max = maximum;
							}
							else
							{
								maximum = double.NegativeInfinity;
							}
						}
					}
					break;

				case ValueAxisTypes.Stacked:

					// A null range means the chart's visible series.
					if (range == null) range = chart.VisibleSeries.ToList();
					foreach (SeriesItem sitem in range) {

						// The plain sums keep the sign of each value. The real sums take only
						// values of the matching sign, which column charts use since their
						// positive and negative parts stack apart. Every running partial sum
						// counts. Maxima 5, -2, 3 give pos_sum 5, 3, 6 (abs_max 6) but
						// real_pos_sum 5, 5, 8 (abs_max 8).
						double pos_sum = 0;
						double neg_sum = 0;

						double real_pos_sum = 0;
						double real_neg_sum = 0;

						foreach (SerialGraph graph in this.Graphs) {
							if (!chart.ExcludeDisabledGraphsFromCalculations || graph.IsEnabled)
							{
								var positive = graph.GetMaximumValueAtPoint(sitem);
								var negative = graph.GetMinimumValueAtPoint(sitem);

								if (!double.IsInfinity(positive))
								{
									pos_sum += positive;
									if (positive > 0)
									{
										real_pos_sum += positive;
									}

									if (this.Chart is ColumnChart)
									{
										abs_max = Math.Max(real_pos_sum, abs_max);
									}
									else
									{
										abs_max = Math.Max(pos_sum, abs_max);
									}
								}

								if (!double.IsInfinity(negative))
								{
									neg_sum += negative;
									if (negative < 0)
									{
										real_neg_sum += negative;
									}

									if (this.Chart is ColumnChart)
									{
										abs_min = Math.Min(real_neg_sum, abs_min);
									}
									else
									{
										abs_min = Math.Min(neg_sum, abs_min);
									}
								}
							}
						}

						if (abs_max <= maximum || this.StrictMinMax) {
							abs_max = maximum;
						} else {
							maximum = double.NegativeInfinity;
						}
					}
					break;

				case ValueAxisTypes.Stacked100Percent:

					foreach (SerialGraph graph in this.Graphs) {

						if (!chart.ExcludeDisabledGraphsFromCalculations || graph.IsEnabled)
						{
							// Only signs matter here: the range reaches -100 if any included graph
							// dips below zero and 100 if any rises above it, with no clamp to
							// Maximum.
							abs_min = Math.Min((graph.GetMinimumValue(range) < 0 ? -100 : 0), abs_min);
							abs_max = Math.Max((graph.GetMaximumValue(range) > 0 ? 100 : 0), abs_max);
						}
					}
					break;
			}

			this.AdjustMinMax(abs_min, abs_max, minimum, maximum, grid_count);
        }
	}
}
