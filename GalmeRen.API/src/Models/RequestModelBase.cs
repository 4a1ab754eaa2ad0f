/*
 * Turns the attribute-tagged public properties of a request record into either a form-style body
 * string or a key/value map by reflection. Both paths use the same filter: a property counts only
 * if it carries the chosen attribute, its value becomes ToString() or empty when null, and
 * skippable blank values are dropped. The kept entries are then sorted by the attribute's Index.
 */
using System.Reflection;
using System.Text;
using GalmeRen.API.Attributes;

namespace GalmeRen.API.Models;

/// <summary>
/// リクエストボディの基底クラスです。
/// </summary>
/// <typeparam name="T">継承先のクラス</typeparam>
public record RequestModelBase<T>
{
    /// <summary>
    /// Reflects over T but reads values from this, so the instance must be a T (the derived record
    /// naming itself); two properties with the same Index make Add throw.
    /// </summary>
    internal string GetRequestBody<U>() where U : Attribute, IRequestAttribute
    {
        StringBuilder s = new StringBuilder();

        IEnumerable<PropertyInfo> props = typeof(T).GetProperties();
        Dictionary<int, string> parameters = new Dictionary<int, string>();

        foreach (PropertyInfo prop in props)
        {
            U? attribute = prop.GetCustomAttribute<U>();
            if (attribute is not null)
            {
                string value = prop.GetValue(this)?.ToString() ?? string.Empty;

                if (attribute.IsSkippable && string.IsNullOrWhiteSpace(value))
                {
                    continue;
                }

                parameters.Add(attribute.Index, $"{attribute.Key}={value}");
            }
        }

        var orderedParameters = parameters.OrderBy(x => x.Key);
        foreach (var parameter in orderedParameters)
        {
            s.Append($"{parameter.Value}&");
        }

        // Removes the separator after the last pair, e.g. Index 1 "b=2" and Index 0 "a=1" become
        // "a=1&b=2"; with nothing kept the body is empty.
        string requestBody = s.ToString().TrimEnd('&');
        return requestBody;
    }

    public string GetRequestBody()
    {
        return GetRequestBody<RequestBodyParameterKeyAttribute>();
    }

    internal IDictionary<string, string> GetDictionary<U>() where U : Attribute, IRequestAttribute
    {
        IEnumerable<PropertyInfo> props = typeof(T).GetProperties();
        Dictionary<int, KeyValuePair<string, string>> parameters = new();

        foreach (PropertyInfo prop in props)
        {
            U? attribute = prop.GetCustomAttribute<U>();
            if (attribute is not null)
            {
                string value = prop.GetValue(this)?.ToString() ?? string.Empty;

                if (attribute.IsSkippable && string.IsNullOrWhiteSpace(value))
                {
                    continue;
                }

                parameters.Add(attribute.Index, KeyValuePair.Create(attribute.Key, value));
            }
        }

        var orderedParameters = parameters.OrderBy(x => x.Key);
        Dictionary<string, string> requestParameters = new();
        foreach (var parameter in orderedParameters)
        {
            // Two properties sharing one Key throw here even when their Index values differ.
            requestParameters.Add(parameter.Value.Key, parameter.Value.Value);
        }

        return requestParameters;
    }

    public IDictionary<string, string> GetQueryParameter()
    {
        return GetDictionary<QueryStringKeyAttribute>();
    }
}
