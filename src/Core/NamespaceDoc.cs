namespace AlvaTro.Windows.Core;

/// <summary>
/// <para>Namespace <strong>AlvaTro.Windows.Core</strong>: base&#160;elements&#160;from&#160;which&#160;you&#160;construct&#160;a&#160;stock&#160;chart</para>
/// </summary>
internal class NamespaceDoc
{
}
