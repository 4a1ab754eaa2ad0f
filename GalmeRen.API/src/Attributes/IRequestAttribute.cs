namespace GalmeRen.API.Attributes;

/// <summary>
/// Common key-value definition for http request parameters
/// </summary>
public interface IRequestAttribute
{
	/// <summary>
	/// parameter key
	/// </summary>
	string Key { get; set; }

	/// <summary>
	/// parameter index
	/// </summary>
	int Index { get; set; }

	/// <summary>
	/// If true, the key-value pair may be skipped.
	/// </summary>
	bool IsSkippable { get; set; }

	/// <summary>
	/// If true, the value is a list.
	/// </summary>
	bool IsList { get; set; }
}
