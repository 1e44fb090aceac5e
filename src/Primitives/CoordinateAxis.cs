using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using AlvaTro.Windows.Core;

namespace AlvaTro.Windows.Primitives {
	/// <summary>
	/// Base class for the axes that place values along their length.
	/// </summary>
	public abstract class CoordinateAxis : Axis {

		public static readonly DependencyProperty LocationProperty = DependencyProperty.Register(
			"Location", typeof(GraphValueAxes), typeof(CoordinateAxis), new FrameworkPropertyMetadata(GraphValueAxes.Left, ScaleProperty_Changed));

		public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
			"Minimum", typeof(double), typeof(CoordinateAxis), new FrameworkPropertyMetadata(double.NaN, ScaleProperty_Changed));

		public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
			"Maximum", typeof(double), typeof(CoordinateAxis), new FrameworkPropertyMetadata(double.NaN, ScaleProperty_Changed));

		public static readonly DependencyProperty StrictMinMaxProperty = DependencyProperty.Register(
			"StrictMinMax", typeof(bool), typeof(CoordinateAxis), new FrameworkPropertyMetadata(false, ScaleProperty_Changed));

		public static readonly DependencyProperty IsLogarithmicProperty = DependencyProperty.Register(
			"IsLogarithmic", typeof(bool), typeof(CoordinateAxis), new FrameworkPropertyMetadata(false, ScaleProperty_Changed));

		public static readonly DependencyProperty IsReverseProperty = DependencyProperty.Register(
			"IsReverse", typeof(bool), typeof(CoordinateAxis), new FrameworkPropertyMetadata(false, ScaleProperty_Changed));

		List<SerialGraph> _graphs = new List<SerialGraph>();

		/// <summary>
		/// A changed scale lays the chart out again.
		/// </summary>
		static void ScaleProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			CoordinateAxis axis = (CoordinateAxis)d;
			if (axis.Chart != null)
				axis.Chart.InvalidateVisual();
		}

		/// <summary>
		/// The graphs drawn against this axis.
		/// </summary>
		[Browsable(false)]
		public List<SerialGraph> Graphs {
			get { return _graphs; }
			internal set { _graphs = value; }
		}

		/// <summary>
		/// The side of the chart the axis is on.
		/// </summary>
		[Category("Layout")]
		public GraphValueAxes Location {
			get { return (GraphValueAxes)GetValue(LocationProperty); }
			set { SetValue(LocationProperty, value); }
		}

		/// <summary>
		/// The lowest value of the axis; <see cref="System.Double.NaN" /> takes it from the data.
		/// </summary>
		[Category("Behavior")]
		public double Minimum {
			get { return (double)GetValue(MinimumProperty); }
			set { SetValue(MinimumProperty, value); }
		}

		/// <summary>
		/// The highest value of the axis; <see cref="System.Double.NaN" /> takes it from the data.
		/// </summary>
		[Category("Behavior")]
		public double Maximum {
			get { return (double)GetValue(MaximumProperty); }
			set { SetValue(MaximumProperty, value); }
		}

		/// <summary>
		/// Keeps a set <see cref="Maximum" /> even where the data pass it.
		/// </summary>
		[Category("Behavior")]
		public bool StrictMinMax {
			get { return (bool)GetValue(StrictMinMaxProperty); }
			set { SetValue(StrictMinMaxProperty, value); }
		}

		/// <summary>
		/// Places the values on a logarithmic scale.
		/// </summary>
		[Category("Behavior")]
		public bool IsLogarithmic {
			get { return (bool)GetValue(IsLogarithmicProperty); }
			set { SetValue(IsLogarithmicProperty, value); }
		}

		/// <summary>
		/// Puts the highest value at the bottom.
		/// </summary>
		[Category("Behavior")]
		public bool IsReverse {
			get { return (bool)GetValue(IsReverseProperty); }
			set { SetValue(IsReverseProperty, value); }
		}

		/// <summary>
		/// The lowest value the axis shows.
		/// </summary>
		[Browsable(false)]
		public double CalculatedMinimum { get; private set; }

		/// <summary>
		/// The highest value the axis shows.
		/// </summary>
		[Browsable(false)]
		public double CalculatedMaximum { get; private set; }

		/// <summary>
		/// The distance between two grid values.
		/// </summary>
		[Browsable(false)]
		public double Step { get; private set; }

		/// <summary>
		/// The number of whole steps from <see cref="CalculatedMinimum" /> to <see cref="CalculatedMaximum" />.
		/// </summary>
		internal int StepCount {
			get { return (int)Math.Floor((CalculatedMaximum - CalculatedMinimum) / Step + 1e-9); }
		}

		/// <summary>
		/// The lowest value above zero the axis shows: <see cref="CalculatedMinimum" /> where above zero, else the smallest
		/// positive value of its graphs.
		/// </summary>
		[Browsable(false)]
		public double MinReal {
			get {
				if (CalculatedMinimum > 0)
					return CalculatedMinimum;
				double min = double.PositiveInfinity;
				foreach (SerialGraph graph in Graphs) {
					foreach (SerialDataItem item in graph.VisibleDataItems) {
						if (item != null && item.Value > 0)
							min = Math.Min(min, item.Value);
					}
				}
				return double.IsInfinity(min) ? 1 : min;
			}
		}

		/// <summary>
		/// Sets round bounds around min..max, keeping a set minimum and a finite maximum, with a round step for about
		/// gridCount steps.
		/// </summary>
		public void AdjustMinMax(double min, double max, double minimum, double maximum, int gridCount) {
			bool minSet = !double.IsNaN(minimum);
			bool maxSet = !double.IsNaN(maximum) && !double.IsInfinity(maximum);
			double low = minSet ? minimum : min;
			double high = maxSet ? maximum : max;

			if (!(low <= high) || double.IsInfinity(low) || double.IsInfinity(high)) {
				// No data: a default range from the set minimum, or from zero.
				low = minSet ? minimum : 0;
				high = maxSet && maximum > low ? maximum : low + 10;
			} else if (low == high) {
				double delta = low == 0 ? 1 : Math.Abs(low) / 10;
				if (!minSet)
					low -= delta;
				if (!maxSet || low == high)
					high += delta;
			}

			double rawStep = (high - low) / Math.Max(gridCount, 1);
			double magnitude = Math.Pow(10, Math.Floor(Math.Log10(rawStep)));
			double normal = rawStep / magnitude;
			Step = (normal <= 1 ? 1 : normal <= 2 ? 2 : normal <= 5 ? 5 : 10) * magnitude;

			CalculatedMinimum = minSet ? low : Math.Floor(low / Step) * Step;
			CalculatedMaximum = maxSet ? high : Math.Ceiling(high / Step) * Step;
		}

		/// <summary>
		/// The position of a value along the axis, from the top: the top is <see cref="CalculatedMaximum" /> unless
		/// <see cref="IsReverse" />.
		/// </summary>
		public double GetCoordinateByValue(double value) {
			double share;
			if (IsLogarithmic) {
				double low = MinReal;
				share = (Math.Log10(Math.Max(value, low)) - Math.Log10(low)) / (Math.Log10(CalculatedMaximum) - Math.Log10(low));
			} else {
				share = (value - CalculatedMinimum) / (CalculatedMaximum - CalculatedMinimum);
			}
			if (IsReverse)
				share = 1 - share;
			return Height - share * Height;
		}

		protected override void OnRender(DrawingContext drawingContext) {
			if (Chart == null || Graphs.Count == 0 || Step <= 0)
				return;

			// The values of the grid lines: decades on a logarithmic axis of more than two decades, else the steps.
			List<double> values = new List<double>();
			double low = Math.Log10(MinReal);
			double high = Math.Log10(CalculatedMaximum);
			if (IsLogarithmic && high - low > 2) {
				for (int i = (int)Math.Ceiling(low); i <= high; i++)
					values.Add(Math.Pow(10, i));
			} else {
				int count = StepCount;
				for (int i = 0; i <= count; i++)
					values.Add(CalculatedMinimum + i * Step);
			}

			Pen pen = new Pen(Chart.Foreground, 1);
			double edge = Location == GraphValueAxes.Left ? Width : 0;
			drawingContext.DrawLine(pen, new Point(edge, 0), new Point(edge, Height));

			foreach (double value in values.Skip(SkipFirstValue ? 1 : 0)) {
				FormattedText text = CreateText(value.ToString("G10"));
				double x = Location == GraphValueAxes.Left ? Width - text.Width - 3 : 3;
				drawingContext.DrawText(text, new Point(x, GetCoordinateByValue(value) - text.Height / 2));
			}
		}
	}
}
