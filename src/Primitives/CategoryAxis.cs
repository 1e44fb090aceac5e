using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using AlvaTro.Windows.Core;

namespace AlvaTro.Windows.Primitives {
	/// <summary>
	/// The axis along which a serial chart places its categories.
	/// </summary>
	public class CategoryAxis : Axis {

		/// <summary>
		/// The categories, in order.
		/// </summary>
		[Browsable(false)]
		public List<SeriesItem> SeriesItems { get; internal set; }

		/// <summary>
		/// The number of items from one grid line to the next.
		/// </summary>
		[Browsable(false)]
		public double Step { get; internal set; }

		/// <summary>
		/// The length between neighbouring items.
		/// </summary>
		[Browsable(false)]
		public double StepWidth { get; internal set; }

		/// <summary>
		/// The length before the first item and after the last.
		/// </summary>
		[Browsable(false)]
		public double StepOffset { get; internal set; }

		protected override void OnRender(DrawingContext drawingContext) {
			if (Chart == null || SeriesItems == null)
				return;

			// Texts at the grid lines and at the items that are always on.
			for (int a = 0; a < SeriesItems.Count; a++) {
				if (Step == 0 || a % Step == 0 || SeriesItems[a].AlwaysOn) {
					FormattedText text = CreateText(SeriesItems[a].Text);
					drawingContext.DrawText(text, new Point(StepOffset + a * StepWidth - text.Width / 2, 3));
				}
			}
		}
	}
}
