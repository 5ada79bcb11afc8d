// Stand-in for the Android SDK's Android.OS namespace (no Android workload here): bundles of values
// and the phone's API level (StandIn.Device.Phone.SdkInt).
using StandIn.Device;

namespace Android.OS;

/// <summary>Named values carried by an intent.</summary>
public sealed class Bundle : Java.Lang.Object
{
	readonly Dictionary<string, object> values;

	internal Bundle() => values = [];

	internal Bundle(Bundle other) => values = new Dictionary<string, object>(other.values);

	/// <summary>The value under that key, or null.</summary>
	public object Get(string key) => values.TryGetValue(key, out var value) ? value : null;

	internal string GetString(string key) => Get(key) as string;

	internal void Put(string key, object value) => values[key] = value;

	internal bool ContainsKey(string key) => values.ContainsKey(key);

	internal IEnumerable<string> Keys => values.Keys;

	internal bool IsEmpty => values.Count == 0;
}

public enum BuildVersionCodes
{
	O = 26,
	Tiramisu = 33
}

public static class Build
{
	public static class VERSION
	{
		public static BuildVersionCodes SdkInt => (BuildVersionCodes)Phone.SdkInt;
	}
}
