extern alias Toolkit;

/// <summary>
/// The hidden-string decoder under the name this assembly's files call: it is Cyledex.Toolkit's
/// <c>ResourceStrings2.GetString</c>.
/// </summary>
internal static class StringDecoder
{
	internal static string DecodeString(int id)
	{
		return Toolkit::ResourceStrings2.GetString(id);
	}
}

/// <summary>
/// Named strings of this assembly's resources (<see cref="AssemblyResources"/>, whose resource name is a
/// hidden string).
/// </summary>
internal static class TextRes
{
	internal static string Get(string name)
	{
		return AssemblyResources.GetResourceManager().GetString(name, AssemblyResources.GetResourceCulture());
	}
}
