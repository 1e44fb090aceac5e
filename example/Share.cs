namespace Example
{
    /// <summary>
    /// One region's share, shown by both charts.
    /// </summary>
    public class Share
    {
        public string Title { get; set; }

        public double Value { get; set; }
    }
}
