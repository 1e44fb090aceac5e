/*
 * Draws a value axis's grid as one stroked line per step, with every other band between
 * consecutive lines filled. When the plot has depth and angle, it also draws a face joining each
 * line to the unshifted edge. Linear axes place lines at CalculatedMinimum plus multiples of Step.
 * Logarithmic axes spanning more than two decades switch to one line per power of ten, thinned to
 * about CountHint.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace AlvaTro.Windows.Primitives {

	public class ValueGrid : PlotGrid {

		internal CoordinateAxis Axis {
			get;
			set;
		}

		protected override void OnRender (DrawingContext drawingContext) {

			int count = this.CalculatedCount;

            double step = this.Axis.Step;

            // jump thins the lines, and start_coord is the first loop index (a decade exponent in
            // log mode). prev and real_prev hold the coordinates of the current and previous
            // lines; real_prev is valid only from the second pass on.
            int jump = 1;
            int start_coord = 0;
            bool is_log = false;
            double prev = 0;
            double real_prev = double.NaN;

			if (this.Axis != null && this.Axis.IsLogarithmic) {
                double logdiff = Math.Log10(this.Axis.CalculatedMaximum) - Math.Log10(this.Axis.MinReal);

                // MinReal 1 and maximum 100000 give decades 0 to 5. With CountHint 2, jump is
                // ceil(5/2) = 3, so lines land at 1 and 1000. The int cast truncates toward zero,
                // so MinReal 0.05 starts the lines at 0.1.
                if (logdiff > 2) {
                    is_log = true;
                    count = (int)logdiff;
                    start_coord = (int)Math.Log10(this.Axis.MinReal);

                    if (count > this.CountHint)
                        jump = (int)Math.Ceiling((double)count / this.CountHint);

                    // The loop then runs up to the top decade of the axis.
                    count = (int)Math.Floor(Math.Log10(this.Axis.CalculatedMaximum));
                }
			}

			Pen pen = new Pen ();
			pen.Brush = this.Stroke;
			pen.Thickness = this.StrokeThickness;
			pen.DashStyle = this.DashStyle;

            for (int i = start_coord; i <= count; i += jump) {
                if (i > start_coord)
                    real_prev = prev;

                double val;

                // A reversed axis walks the values downward, so index i maps to count - i steps
                // above the minimum.
                if (this.Axis.IsReverse)
                    val = this.Axis.CalculatedMinimum + (count - i) * step;
                else
                    val = this.Axis.CalculatedMinimum + i * step;

                if(this.Axis.IsLogarithmic) {
                    // Zero has no logarithm, so it becomes MinReal; in decade mode the value is
                    // simply ten to the power i.
                    if (val == 0) val = this.Axis.MinReal;

                    if (is_log) 
                        val = Math.Pow(10, i);
                }

                prev = this.Axis.GetCoordinateByValue(val);

                PathGeometry geo = new PathGeometry ();
                PathFigure fig = new PathFigure ();
                
                geo.Figures.Add (fig);

                // The stroked segment crosses the plot at prev, spanning the width for horizontal
                // lines or the height for vertical ones, shifted by the offsets.
                fig.StartPoint = new Point (
                    (this.Orientation == Orientation.Horizontal ? 0 : prev) + this.XOffset,
                    (this.Orientation == Orientation.Vertical ? 0 : prev) + this.YOffset
                );

				fig.Segments.Add (new LineSegment (
                    new Point (
                        this.Orientation == Orientation.Horizontal ? this.Width + this.XOffset : fig.StartPoint.X,
                        this.Orientation == Orientation.Vertical ? this.Height + this.YOffset : fig.StartPoint.Y
                    ),
                    true
                ));

                // From the second line on, two unstroked segments return along the previous line,
                // closing a band that the fill paints without drawing extra edges.
                if (i > start_coord) {
                    fig.Segments.Add (new LineSegment (
                        new Point (
                            this.Orientation == Orientation.Horizontal ? this.Width + this.XOffset : real_prev + this.XOffset,
                            (this.Orientation == Orientation.Vertical ? this.Height : real_prev) + this.YOffset
                        ),
                        false
                    ));

                    fig.Segments.Add (new LineSegment (
                        new Point (
                            this.Orientation == Orientation.Horizontal ? 0 + this.XOffset : real_prev + this.XOffset,
                            (this.Orientation == Orientation.Vertical ? 0 : real_prev) + this.YOffset
						),
                        false
                    ));
                }

                // Every second band is filled, counted in drawn lines from the first, so thinned
                // log decades alternate too; a null AlternateBackground means no fill.
                drawingContext.DrawGeometry ((i - start_coord) / jump % 2 != 0 ? Brushes.Transparent : this.AlternateBackground ?? Brushes.Transparent, pen, geo);

                // With depth, a second figure joins the line's point on the unshifted edge (x 0
                // for horizontal lines, y Height for vertical ones) to its shifted point. It then
                // closes the matching face back to the previous line.
                if (this.Depth != 0 && this.Angle != 0) {
                    geo = new PathGeometry ();
                    fig = new PathFigure ();

                    geo.Figures.Add (fig);

                    fig.StartPoint = new Point (
                        (this.Orientation == Orientation.Horizontal ? 0 : prev),
                        this.Orientation == Orientation.Vertical ? this.Height : prev
                    );

                    fig.Segments.Add (new LineSegment (
                        new Point (
                            (this.Orientation == Orientation.Horizontal ? 0 : fig.StartPoint.X) + this.XOffset,
                            (this.Orientation == Orientation.Vertical ? this.Height : fig.StartPoint.Y) + this.YOffset
                        ),
                        true
                    ));

                    if (i > start_coord) {
                        fig.Segments.Add (new LineSegment (
                            new Point (
                                this.Orientation == Orientation.Horizontal ? 0 + this.XOffset : real_prev + this.XOffset,
                                (this.Orientation == Orientation.Vertical ? this.Height : real_prev) + this.YOffset
                            ),
                            false
                        ));

                        fig.Segments.Add (new LineSegment (
                            new Point (
                                this.Orientation == Orientation.Horizontal ? 0 : real_prev,
                                this.Orientation == Orientation.Vertical ? this.Height : real_prev
                            ),
                            false
                        ));
                    }
                    
                    // Odd bands pass a null brush here, which leaves them unfilled.
                    drawingContext.DrawGeometry ((i - start_coord) / jump % 2 != 0 ? null : this.AlternateBackground, pen, geo);
                }
            }
        }
    }   
}
