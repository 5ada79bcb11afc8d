// Stand-in for the Android SDK's Android.Content.Res namespace (no Android workload here): the app's
// resources looked up by id. Ids come from the app's `Resource` class (what aapt generates); values from
// the app's values files (Platforms/Android/Resources/values/*.xml next to the app's binaries).
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Android.Content.Res;

public sealed class Resources
{
	static readonly object Gate = new();
	static Dictionary<int, (string Type, string Name)> ids;
	static Dictionary<(string Type, string Name), string> values;
	static bool indexing;

	internal static Resources App { get; } = new();

	Resources()
	{
	}

	/// <summary>The string (or colour, as its text) with that id; NotFoundException when there is none.</summary>
	public string GetString(int id)
	{
		if (!Find(id, out var resource))
		{
			// Assemblies loaded since the last look may hold the id.
			IndexIds();
			Find(id, out resource);
		}
		if (resource.Type is "string" or "color" && Values().TryGetValue(resource, out var value))
			return value;
		throw new NotFoundException($"String resource ID #0x{id:x}");
	}

	static bool Find(int id, out (string Type, string Name) resource)
	{
		lock (Gate)
		{
			if (ids == null)
			{
				resource = default;
				return false;
			}
			return ids.TryGetValue(id, out resource);
		}
	}

	/// <summary>Reads the ids from the nested classes (String, Color, Drawable...) of every loaded `Resource` class.</summary>
	internal static void IndexIds()
	{
		lock (Gate)
		{
			// Reading a non-constant id runs its class's static constructor, which calls back here.
			if (indexing)
				return;
			indexing = true;
			try
			{
				var found = new Dictionary<int, (string, string)>();
				foreach (var resourceClass in ResourceClasses())
					foreach (var nested in resourceClass.GetNestedTypes())
					{
						var type = nested.Name == "Attribute" ? "attr" : nested.Name.ToLowerInvariant();
						foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
							if (field.FieldType == typeof(int))
								found[(int)(field.IsLiteral ? field.GetRawConstantValue() : field.GetValue(null))] = (type, field.Name);
					}
				ids = found;
			}
			finally
			{
				indexing = false;
			}
		}
	}

	static IEnumerable<Type> ResourceClasses() => StandIn.Device.Phone.AppTypes().Where(t => t.Name == "Resource" && !t.IsNested);

	static Dictionary<(string, string), string> Values()
	{
		lock (Gate)
		{
			if (values != null)
				return values;
			values = [];
			var folder = Path.Combine(AppContext.BaseDirectory, "Platforms", "Android", "Resources", "values");
			if (Directory.Exists(folder))
				foreach (var file in Directory.GetFiles(folder, "*.xml"))
					foreach (var element in XDocument.Load(file).Root?.Elements() ?? [])
						if (element.Name.LocalName is "string" or "color" && element.Attribute("name") is { } name)
							values[(element.Name.LocalName, name.Value)] = Unescape(element.Value);
			return values;
		}
	}

	/// <summary>Android's reading of a value's text: quoted as is, otherwise blanks collapsed; \n, \t, \', \" and \\ escapes.</summary>
	static string Unescape(string raw)
	{
		var text = raw.Trim();
		if (text.Length >= 2 && text[0] == '"' && text[^1] == '"')
			text = text[1..^1];
		else
			text = string.Join(' ', text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
		var result = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '\\' && i + 1 < text.Length)
			{
				char next = text[++i];
				result.Append(next switch { 'n' => '\n', 't' => '\t', _ => next });
			}
			else
				result.Append(text[i]);
		}
		return result.ToString();
	}

	public sealed class NotFoundException(string message) : Exception(message);
}
