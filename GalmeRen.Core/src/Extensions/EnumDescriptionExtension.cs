/*
 * Finds an enum value's member by its ToString name and returns its DescriptionAttribute text; a
 * member without that attribute, or a value with no single member name such as an undefined
 * number, throws IndexOutOfRangeException.
 */
using System.ComponentModel;

namespace GalmeRen.Core.Extensions
{
    public static class EnumDescriptionExtension
    {
        public static string GetDescription(this Enum value)
        {
            var fi = value.GetType()
                .GetMember(value.ToString());

            var attributes =
                (DescriptionAttribute[])fi[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

            string description = attributes[0].Description;
            return description;
        }
    }
}
