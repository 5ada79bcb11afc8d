// Stand-in for the Android SDK's Android.Content.PM namespace (no Android workload here): the manifest's
// launch settings, and the package manager answering from the phone's installed packages
// (StandIn.Device.Phone.InstalledPackages).
using StandIn.Device;

namespace Android.Content.PM;

public enum LaunchMode
{
	Multiple = 0,
	SingleTask = 2
}

[Flags]
public enum ConfigChanges
{
	Orientation = 0x80,
	ScreenLayout = 0x100,
	UiMode = 0x200,
	ScreenSize = 0x400,
	SmallestScreenSize = 0x800
}

public enum ScreenOrientation
{
	UserPortrait = 12
}

public sealed class PackageManager
{
	internal static PackageManager Instance { get; } = new();

	PackageManager()
	{
	}

	/// <summary>The installed package's information; NameNotFoundException when it is not installed.</summary>
	public ApplicationInfo GetApplicationInfo(string packageName, int flags)
	{
		ArgumentNullException.ThrowIfNull(packageName);
		if (!Phone.InstalledPackages.TryGetValue(packageName, out var enabled))
			throw new NameNotFoundException(packageName);
		return new ApplicationInfo(packageName, enabled);
	}

	/// <summary>The API 33 form of GetApplicationInfo.</summary>
	public ApplicationInfo GetApplicationInfo(string packageName, ApplicationInfoFlags flags) =>
		GetApplicationInfo(packageName, (int)(flags ?? throw new ArgumentNullException(nameof(flags))).Value);

	public sealed class ApplicationInfoFlags
	{
		ApplicationInfoFlags(long value) => Value = value;

		public long Value { get; }

		public static ApplicationInfoFlags Of(long value) => new(value);
	}

	public sealed class NameNotFoundException(string name) : Exception(name);
}

public sealed class ApplicationInfo(string packageName, bool enabled)
{
	public string PackageName { get; } = packageName;

	public bool Enabled { get; } = enabled;
}
