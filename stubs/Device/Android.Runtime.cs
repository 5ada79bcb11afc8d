// Stand-in for the Android SDK's Android.Runtime namespace (no Android workload here): the marker the
// binding generator puts on enum parameters, and the resource id table refresh that Resource.Designer calls.
namespace Android.Runtime;

/// <summary>Marks a parameter or return value whose Java int was bound as a C# enum.</summary>
[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
public sealed class GeneratedEnumAttribute : Attribute;

public static class ResourceIdManager
{
	/// <summary>Reads the app's resource ids anew (the Resource classes of the loaded assemblies).</summary>
	public static void UpdateIdValues() => Android.Content.Res.Resources.IndexIds();
}
