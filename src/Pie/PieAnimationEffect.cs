namespace AlvaTro.Windows.Pie
{
    /// <summary>
    /// The movement of a slice when it is pulled out or brought back.
    /// </summary>
    public enum PieAnimationEffect
    {
        /// <summary>
        /// The slice jumps to its place.
        /// </summary>
        None,
        /// <summary>
        /// The slice moves at an even speed.
        /// </summary>
        Regular,
        /// <summary>
        /// The slice speeds up on its way.
        /// </summary>
        Strong,
        /// <summary>
        /// The slice bounces at its end.
        /// </summary>
        Bounce
    }
}
