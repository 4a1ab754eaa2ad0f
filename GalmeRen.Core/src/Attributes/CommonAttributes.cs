/*
 * Attaches a display string to enum members; GetStringValue looks up the member's field by its
 * name and returns the first StringValueAttribute's text, or null when none is attached.
 */
using System;
using System.Data.Common;
using System.Reflection;

namespace GalmeRen.Core.Attributes;
public class StringValueAttribute : Attribute
{
    public string StringValue { get; protected set; }

    public StringValueAttribute(string value)
    {
        StringValue = value;
    }
}

public static class CommonAttribute
{
    public static string GetStringValue(this Enum value)
    {
        var type = value.GetType();
        // An undefined or combined value prints as a number, matches no field, and so ends in
        // null.
        var fieldInfo = type.GetField(value.ToString());
        var attribs = fieldInfo?.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];
        return attribs?.Length > 0 ? attribs[0].StringValue : null;
    }
}
