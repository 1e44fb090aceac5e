/*
 * Draws the background grid of a category axis in WPF: evenly spaced gridlines with alternating
 * filled bands, depth edges when depth and angle are set, and extra lines for always-on series
 * items that fall between regular lines. OnRender takes spacing and items from the attached
 * CategoryAxis, and sizes, offsets, brushes and orientation from PlotGrid. One Pen is shared by
 * every geometry.
 */
namespace AlvaTro.Windows.Primitives {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class CategoryGrid : PlotGrid {
        /// <summary>
        /// Supplies the step, step offset, step width and series items that OnRender reads. It must
        /// be assigned before rendering, because OnRender dereferences it without a null check.
        /// </summary>
        internal CategoryAxis Axis { get; set; }

        protected override void OnRender(DrawingContext drawingContext) {
            // Nothing is drawn unless the step is positive and at least one line is calculated.
            // This also keeps the CalculatedCount divisions below from dividing by zero.
            if (Axis.Step > 0 && CalculatedCount > 0) {
                // i is the index of the last gridline, so the loop draws i + 1 lines with i bands
                // between them.
                int i = (int)Math.Floor((Axis.SeriesItems.Count - 1) / Axis.Step);

                // With a nonzero step offset and an item count that is a multiple of
                // CalculatedCount + 1, one more line is added. For example, 12 items with 5
                // calculated lines gives 12 % 6 == 0.
                if (Axis.StepOffset != 0 && Axis.SeriesItems.Count % (CalculatedCount + 1) == 0) {
                    i++;
                }

                // Gridline spacing is the floored number of item intervals per calculated line,
                // times StepWidth. For 11 items and 5 lines, floor(10 / 5) = 2, so lines are 2 *
                // StepWidth apart.
                double partSize = Axis.StepWidth * Math.Floor((double)(Axis.SeriesItems.Count - 1) / CalculatedCount);
                Pen pen = new Pen();
                pen.Brush = Stroke;
                pen.Thickness = StrokeThickness;
                pen.DashStyle = DashStyle;

                for (int a = 0; a <= i; a++) {
                    System.Windows.Media.PathGeometry pathGeometry = new PathGeometry();
                    System.Windows.Media.PathFigure pathFigure = new PathFigure();
                    pathGeometry.Figures.Add(pathFigure);
                    pathFigure.StartPoint = new Point((Orientation == System.Windows.Controls.Orientation.Horizontal ? 0 : partSize * a) + XOffset, (Orientation == System.Windows.Controls.Orientation.Vertical ? 0 : partSize * a) + YOffset);
                    pathFigure.Segments.Add(new LineSegment(new Point((Orientation == System.Windows.Controls.Orientation.Horizontal ? Width + XOffset : pathFigure.StartPoint.X), (Orientation == System.Windows.Controls.Orientation.Vertical ? Height + YOffset : pathFigure.StartPoint.Y)), true));

                    // Except after the last line, two unstroked segments run along the next
                    // gridline and back. This closes a band that can be filled without stroking
                    // its sides.
                    if (a < i) {
                        pathFigure.Segments.Add(new LineSegment(new Point((Orientation == System.Windows.Controls.Orientation.Horizontal ? Width : partSize * (a + 1)) + XOffset, (Orientation == System.Windows.Controls.Orientation.Vertical ? Height : partSize * (a + 1)) + YOffset), false));
                        pathFigure.Segments.Add(new LineSegment(new Point((Orientation == System.Windows.Controls.Orientation.Horizontal ? 0 : partSize * (a + 1)) + XOffset, (Orientation == System.Windows.Controls.Orientation.Vertical ? 0 : partSize * (a + 1)) + YOffset), false));
                    }

                    // Odd bands get AlternateBackground and even bands stay unfilled, which gives
                    // alternating stripes.
                    drawingContext.DrawGeometry((a % 2 == 0 ? null : AlternateBackground), pen, pathGeometry);

                    // A stroked edge joins each gridline's unshifted position to its
                    // XOffset/YOffset position. For vertical orientation the edge starts at the
                    // bottom, at Height. Consecutive edges enclose a band that is filled like the
                    // front bands.
                    if (Depth != 0 && Angle != 0) {
                        System.Windows.Media.PathGeometry pathGeometry3D = new PathGeometry();
                        System.Windows.Media.PathFigure pathFigure3D = new PathFigure();
                        pathGeometry3D.Figures.Add(pathFigure3D);
                        pathFigure3D.StartPoint = new Point((Orientation == System.Windows.Controls.Orientation.Horizontal ? 0 : partSize * a), (Orientation == System.Windows.Controls.Orientation.Vertical ? Height : partSize * a));
                        pathFigure3D.Segments.Add(new LineSegment(new Point((Orientation == System.Windows.Controls.Orientation.Horizontal ? 0 : pathFigure3D.StartPoint.X) + XOffset, (Orientation == System.Windows.Controls.Orientation.Vertical ? Height : pathFigure3D.StartPoint.Y) + YOffset), true));

                        if (a < i) {
                            pathFigure3D.Segments.Add(new LineSegment(new Point((Orientation == System.Windows.Controls.Orientation.Horizontal ? 0 : partSize * (a + 1)) + XOffset, (Orientation == System.Windows.Controls.Orientation.Vertical ? Height : partSize * (a + 1)) + YOffset), false));
                            pathFigure3D.Segments.Add(new LineSegment(new Point((Orientation == System.Windows.Controls.Orientation.Horizontal ? 0 : partSize * (a + 1)), (Orientation == System.Windows.Controls.Orientation.Vertical ? Height : partSize * (a + 1))), false));
                        }
                        drawingContext.DrawGeometry((a % 2 == 0 ? null : AlternateBackground), pen, pathGeometry3D);
                    }
                }

                // Per-item spacing is the extent across the lines, minus the step offset on both
                // sides, split into Count - 1 intervals.
                double stepLength = Orientation == System.Windows.Controls.Orientation.Vertical ? (Width - Axis.StepOffset * 2) / (Axis.SeriesItems.Count - 1) : (Height - Axis.StepOffset * 2) / (Axis.SeriesItems.Count - 1);

                for (int a = 0; a < Axis.SeriesItems.Count; a++) {
                    // The item's position in calculated-line units. With 11 items and 5 lines,
                    // item 3 gives 1.5 and item 2 gives 1.0.
                    double step = (double)CalculatedCount / (Axis.SeriesItems.Count - 1) * a;

                    // Only always-on items at a fractional position get their own line, so item 3
                    // above is drawn and item 2 is not. The front line is stroked with no fill.
                    if (Axis.SeriesItems[a].AlwaysOn && step != Math.Round(step)) {
                        System.Windows.Media.PathGeometry pathGeometry = new PathGeometry();
                        System.Windows.Media.PathFigure pathFigure = new PathFigure();
                        pathGeometry.Figures.Add(pathFigure);
                        pathFigure.StartPoint = new Point((Orientation == System.Windows.Controls.Orientation.Horizontal ? 0 : stepLength * a) + XOffset, (Orientation == System.Windows.Controls.Orientation.Vertical ? 0 : stepLength * a) + YOffset);
                        pathFigure.Segments.Add(new LineSegment(new Point((Orientation == System.Windows.Controls.Orientation.Horizontal ? Width + XOffset : pathFigure.StartPoint.X), (Orientation == System.Windows.Controls.Orientation.Vertical ? Height + YOffset : pathFigure.StartPoint.Y)), true));
                        drawingContext.DrawGeometry(null, pen, pathGeometry);


                        if (Depth != 0 && Angle != 0) {
                            System.Windows.Media.PathGeometry pathGeometry3D = new PathGeometry();
                            System.Windows.Media.PathFigure pathFigure3D = new PathFigure();
                            pathGeometry3D.Figures.Add(pathFigure3D);
                            pathFigure3D.StartPoint = new Point((Orientation == System.Windows.Controls.Orientation.Horizontal ? 0 : stepLength * a), (Orientation == System.Windows.Controls.Orientation.Vertical ? Height : stepLength * a));
                            pathFigure3D.Segments.Add(new LineSegment(new Point((Orientation == System.Windows.Controls.Orientation.Horizontal ? 0 : pathFigure3D.StartPoint.X) + XOffset, (Orientation == System.Windows.Controls.Orientation.Vertical ? Height : pathFigure3D.StartPoint.Y) + YOffset), true));
                            drawingContext.DrawGeometry((a % 2 == 0 ? null : AlternateBackground), pen, pathGeometry3D);
                        }
                    }
                }

            }
        }
    }
}
