// Stand-in for the Android binding's Java.Lang namespace (no Android workload here): the base of the
// Java objects passed around, e.g. the value an IValueCallback receives.
namespace Java.Lang;

public class Object
{
	/// <summary>What a wrapper made by a conversion (e.g. from an array) holds.</summary>
	internal object Value { get; }

	public Object()
	{
	}

	Object(object value) => Value = value;

	/// <summary>An array of Java objects passed where one object is expected.</summary>
	public static implicit operator Object(Object[] values) => values == null ? null : new Object(values);

	public override string ToString() => Value switch
	{
		Object[] items => "[" + string.Join(", ", items.Select(i => i?.ToString() ?? "null")) + "]",
		null => base.ToString(),
		var value => value.ToString()
	};
}
