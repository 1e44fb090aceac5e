namespace AlvaTro.Windows.Pie
{

    /// <summary>
    /// The <b>AlvaTro.Windows.Pie</b> namespace contains classes used to create easily interactive and flash Pie charts.
    /// </summary>
    class NamespaceDoc
    {

    }
}
