// Stand-in for Prism.Core (Prism.Common.ParametersBase), not served by any registry here: the keyed
// values that NavigationParameters and DialogParameters carry.
using System.Collections;

namespace Prism.Common;

public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
{
    private readonly Dictionary<string, object> _values = new();

    public void Add(string key, object value) => _values.Add(key, value);

    /// <summary>Null when the key is missing.</summary>
    public object this[string key] => _values.GetValueOrDefault(key);

    /// <summary>default(T) when the key is missing or null.</summary>
    public T GetValue<T>(string key) => this[key] is { } value ? (T)value : default;

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
