namespace AlvaTro.Windows.Primitives {
	/// <summary>
	/// How the values of the graphs on a value axis are combined.
	/// </summary>
	public enum ValueAxisTypes {
		/// <summary>
		/// Each graph shows its own values.
		/// </summary>
		Line,
		/// <summary>
		/// Each graph is stacked on the graphs before it.
		/// </summary>
		Stacked,
		/// <summary>
		/// The stacked graphs fill 100 percent at each category.
		/// </summary>
		Stacked100Percent
	}
}
