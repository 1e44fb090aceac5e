using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Data;

namespace AlvaTro.Windows.Pie
{
    using Line = System.Windows.Shapes.Line;
    /// <summary>
    /// The DataLabel provides the means to present additional information in the chart, by applying static values or values bound to source data properties.
    /// </summary>
    /// <remarks>Add DataLabel or DataLabels to the PieChart.Labels collection to present additional information on slices. Information can be static text or the value of a property of the source data object, bound through the data context.</remarks>
    public class DataLabel : ContentControl
    {

        Slice _slice;
        TextBlock _textBlock = new TextBlock();

        internal Line labelLine = new Line();
        internal Line labelHandleLine = new Line();

        /// <summary>
        /// Constructs a new instance of the DataLabel class.
        /// </summary>
        /// <param name="slice">The slice for which to draw the label.</param>
        public DataLabel(Slice slice)
        {
            this.Slice = slice;
        }


        /// <summary>
        /// The text label.
        /// </summary>
        public TextBlock TextBlock
        {
            get
            {
                return _textBlock;
            }
        }


        /// <summary>
        /// The chart slice for which to produce a label
        /// </summary>
        public Slice Slice
        {
            get
            {
                return _slice;
            }
            set
            {
                _slice = value;
                // A binding on the slice's LabelText takes precedence: it is copied onto the text
                // block with the slice's data object as data context, so the label follows later
                // changes to the bound value. Without a binding the text is fixed at the time the
                // slice is assigned.
                var b = BindingOperations.GetBindingBase(_slice, Slice.LabelTextProperty);
                if (b != null)
                {
		            _textBlock.DataContext 	= _slice.DataContext;
		            _textBlock.SetBinding(TextBlock.TextProperty, b);
                }
                else
                {
                    // An empty or null LabelText falls back to the slice percentage with two
                    // decimals, e.g. 12.345 becomes "12.35%".
                    if (!String.IsNullOrEmpty(_slice.LabelText)) _textBlock.Text = _slice.LabelText; else
                    _textBlock.Text = value.PercentValue.ToString("F2") + "%"; 
                }

                // copy settings
                if (_slice.Chart.LabelTextForeground != null) _textBlock.Foreground = _slice.Chart.LabelTextForeground;
                // NaN in the chart settings means "not set", so the text block keeps its own
                // default size and width.
                if (!double.IsNaN(_slice.Chart.LabelTextFontSize)) _textBlock.FontSize = _slice.Chart.LabelTextFontSize;
                if (!double.IsNaN(_slice.Chart.LabelMaxWidth)) _textBlock.MaxWidth = _slice.Chart.LabelMaxWidth;
            }
        }

        Canvas canvas
        {
            get
            {
                return this.Content as Canvas;
            }
        }


        /// <summary>
        /// Raised when component is initialized.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (this.Content == null)
            {
                this.Content = new Canvas();
            }
            _textBlock.TextWrapping = TextWrapping.Wrap;
            // A positive label radius places the text outside the slice, beside the handle line,
            // so it reads left-aligned; otherwise it is centered.
            if (_slice.Chart.LabelRadiusInUnits > 0) _textBlock.TextAlignment = TextAlignment.Left; else _textBlock.TextAlignment = TextAlignment.Center;

            // The text block joins the canvas only when the label radius is positive; with a
            // radius of zero or less no text is shown on this canvas.
            if (_slice.Chart.LabelRadiusInUnits > 0)
            canvas.Children.Add(_textBlock);
            this.Loaded += DataLabel_Loaded;
        }

        /// <summary>
        /// Builds the visual tree for the System.Windows.Controls.ContentControl when a new
        /// template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            AddChildrenToCanvas();
            ArrangeChildren();
        }

        private void AddChildrenToCanvas()
        {
            if (_slice.Chart.LabelShowLines)
            {
                // The Parent check keeps a line that already belongs to another panel from being
                // added twice, which WPF would reject.
                if (!canvas.Children.Contains(labelLine) && labelLine.Parent == null) canvas.Children.Add(labelLine);
                if (!canvas.Children.Contains(labelHandleLine) && labelHandleLine.Parent == null) canvas.Children.Add(labelHandleLine);
            }
        }

        private void ArrangeChildren()
        {
            // NaN points are reset to the origin so TranslatePoint and the line coordinates below
            // never receive NaN.
            if (double.IsNaN(Slice.LabelLine.StartPoint.X) || double.IsNaN(Slice.LabelLine.StartPoint.Y)) Slice.LabelLine.StartPoint = new Point(0, 0);
            if (double.IsNaN(Slice.LabelLine.EndPoint.X) || double.IsNaN(Slice.LabelLine.EndPoint.Y)) Slice.LabelLine.EndPoint = new Point(0, 0);

            labelLine.X1 = Slice.TranslatePoint(Slice.LabelLine.StartPoint, this).X;
            labelLine.Y1 = Slice.TranslatePoint(Slice.LabelLine.StartPoint, this).Y;
            labelLine.X2 = Slice.TranslatePoint(Slice.LabelLineEndPoint, this).X;
            labelLine.Y2 = Slice.TranslatePoint(Slice.LabelLineEndPoint, this).Y;
            labelLine.Stroke = _slice.Chart.LabelLineForeground;
            // With no label radius the lines are kept but drawn fully transparent, so nothing
            // points at an absent label.
            if (_slice.Chart.LabelRadiusInUnits > 0) labelLine.Opacity = _slice.Chart.LabelLineOpacity; else labelLine.Opacity = 0;
            labelHandleLine.X1 = labelLine.X2;
            labelHandleLine.Y1 = labelLine.Y2;
            // The handle runs 5 units further in the direction the leader line leans: left when
            // its end lies left of its start, right otherwise.
            labelHandleLine.X2 = Slice.LabelLine.EndPoint.X < Slice.LabelLine.StartPoint.X ? labelLine.X2 - 5 : labelLine.X2 + 5;
            labelHandleLine.Y2 = labelLine.Y2;
            labelHandleLine.Stroke = labelLine.Stroke;
            labelHandleLine.Opacity = labelLine.Opacity;

            if (_slice.Chart.LabelRadiusInUnits > 0)
            {
                // Text on the left side is shifted by its own width so its right edge sits 5 units
                // before the handle end; ActualWidth is zero before the first layout pass, which
                // is why arrangement is repeated on Loaded and in ArrangeOverride.
                if (Slice.LabelLine.EndPoint.X < Slice.LabelLine.StartPoint.X)
                {
                    _textBlock.SetValue(Canvas.LeftProperty, labelHandleLine.X2 - 5 - _textBlock.ActualWidth);
                }
                else
                {
                    _textBlock.SetValue(Canvas.LeftProperty, labelHandleLine.X2 + 5);
                }
                // Centers the text vertically on the handle line.
                _textBlock.SetValue(Canvas.TopProperty, labelHandleLine.Y2 - _textBlock.ActualHeight / 2);
            }
        }

        void DataLabel_Loaded(object sender, RoutedEventArgs e)
        {
            ArrangeChildren();
        }

        /// <summary>
        /// Called during measure for elements whith element.IsVisible true.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {

            // Positions the whole control on the chart canvas at the leader line start, shifted by
            // the text's desired size toward the side the line points to, so the label grows away
            // from the slice.
            if (Slice.LabelLine.EndPoint.X < Slice.LabelLine.StartPoint.X)
            {
                this.SetValue(
                    Canvas.LeftProperty, Slice.TranslatePoint(Slice.LabelLine.StartPoint, Slice.Chart.ChartCanvas).X - _textBlock.DesiredSize.Width);
            }
            else
            {
                this.SetValue(
                    Canvas.LeftProperty, Slice.TranslatePoint(Slice.LabelLine.StartPoint, Slice.Chart.ChartCanvas).X);
            }

            if (Slice.LabelLine.EndPoint.Y < Slice.LabelLine.StartPoint.Y)
            {
                this.SetValue(
                    Canvas.TopProperty, Slice.TranslatePoint(Slice.LabelLine.StartPoint, Slice.Chart.ChartCanvas).Y - _textBlock.DesiredSize.Height);
            }
            else
            {
                this.SetValue(
                   Canvas.TopProperty, Slice.TranslatePoint(Slice.LabelLine.StartPoint, Slice.Chart.ChartCanvas).Y);
            }
            // Children are measured explicitly so the text block and lines get a desired size and
            // can take part in hit testing.
            canvas.Measure(constraint);
            TextBlock.Measure(constraint);
            // to make them get hit
            foreach (UIElement uie in canvas.Children)
            {
                uie.Measure(constraint);
            }
            return (base.MeasureOverride(constraint));
        }

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a
        /// size for a System.Windows.FrameworkElement derived class.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // Children are repositioned after the base arrange, when the text block's actual size
            // is known.
            Size s = base.ArrangeOverride(arrangeBounds);
            ArrangeChildren();
            return s;
        }
    }
}
