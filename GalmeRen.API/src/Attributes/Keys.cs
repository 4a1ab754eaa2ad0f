using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System;

namespace GalmeRen.API.Attributes;

/// <summary>
/// For httpquery, key-value header
/// </summary>
public class QueryStringKeyAttribute : Attribute, IRequestAttribute
{
	/// <summary>
	/// <inheritdoc cref="IRequestAttribute.Key"/>
	/// <para>
	/// default: <c>string:Empty</c></para>
	/// </summary>
	public string Key { get; set; } = string.Empty;

	/// <summary>
	/// <inheritdoc cref="IRequestAttribute.Index"/>
	/// <para>
	/// default: <c>int: 0</c></para>
	/// </summary>
	public int Index { get; set; } = 0;

	/// <summary>
	/// <inheritdoc cref="IRequestAttribute.IsSkippable"/>
	/// </summary>
	public bool IsSkippable { get; set; }

	/// <summary>
	/// <inheritdoc cref="IRequestAttribute.IsList"/>
	/// </summary>
	public bool IsList { get; set; }

	/// <param name="index">API index</param>
	/// <param name="key">header key</param>
	/// <param name="isSkippable">If NotNull, use null</param>
	/// <param name="isList">If header key-value pair is list, you can make this flag true.</param>
	public QueryStringKeyAttribute(int index, string key, bool isSkippable = false, bool isList = false)
	{
		// Every value is set from the constructor, so the property defaults above only matter if a
		// setter later writes the default again.
		Index = index;
		Key = key;
		// When isSkippable is left out it is false, so the pair is treated as required unless the
		// attribute says otherwise.
		IsSkippable = isSkippable;
		IsList = isList;
	}
}

/// <summary>
/// For JSON formatted http body key-value header
/// </summary>
public class RequestBodyParameterKeyAttribute : Attribute, IRequestAttribute
{
	/// <summary>
	/// <inheritdoc cref="IRequestAttribute.Key"/>
	/// <para>
	/// default: <c>string:Empty</c></para>
	/// </summary>
	public string Key { get; set; } = string.Empty;

	/// <summary>
	/// <inheritdoc cref="IRequestAttribute.Index"/>
	/// <para>
	/// default: <c>int: 0</c></para>
	/// </summary>
	public int Index { get; set; } = 0;

	/// <summary>
	/// <inheritdoc cref="IRequestAttribute.IsSkippable"/>
	/// </summary>
	public bool IsSkippable { get; set; }

	/// <summary>
	/// <inheritdoc cref="IRequestAttribute.IsList"/>
	/// </summary>
	public bool IsList { get; set; }

	/// <param name="index"><inheritdoc cref="Index"/></param>
	/// <param name="key"><inheritdoc cref="Key"/></param>
	/// <param name="isSkippable">If NotNull, skip the key-value <c>Set</c> method.</param>
	/// <param name="isList">If header key-value pair is list, you can make this flag true.</param>
	public RequestBodyParameterKeyAttribute(int index, string key, bool isSkippable = false, bool isList = false)
	{
		// Same layout as QueryStringKeyAttribute; the two differ only in the attribute type, which
		// tells the request builder where the pair is placed.
		Index = index;
		Key = key;
		// The isSkippable and isList parameters are optional and default to false, so a plain
		// [RequestBodyParameterKey(0, "key")] marks a required single value.
		IsSkippable = isSkippable;
		IsList = isList;
	}
}
