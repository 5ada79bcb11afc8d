// Stand-in for the Android binding's Java.Interop namespace (no Android workload here): the name under
// which a method is seen from Java, e.g. by a web page's JavaScript bridge.
namespace Java.Interop;

[AttributeUsage(AttributeTargets.Method)]
public sealed class ExportAttribute : Attribute
{
	public ExportAttribute(string name)
	{
		Name = name;
	}

	public string Name { get; }
}
