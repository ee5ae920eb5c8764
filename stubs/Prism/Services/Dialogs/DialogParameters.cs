// A stand-in for the unserved Prism library, written from this project's callers.
using System.Collections;

namespace Prism.Services.Dialogs;

/// <summary>
/// Values by key; Add and IEnumerable let callers fill it with a collection initializer.
/// </summary>
public class DialogParameters : IDialogParameters, IEnumerable<KeyValuePair<string, object>>
{
    private readonly Dictionary<string, object> _values = [];

    public DialogParameters()
    {
    }

    /// <summary>
    /// Reads "key=value&key2=value2" into string values, e.g. "Message=text".
    /// </summary>
    public DialogParameters(string query)
    {
        foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] keyValue = pair.Split('=', 2);
            Add(keyValue[0], keyValue.Length > 1 ? keyValue[1] : string.Empty);
        }
    }

    public void Add(string key, object value)
    {
        _values.Add(key, value);
    }

    /// <summary>
    /// The value stored under key, or default(T) when there is none.
    /// </summary>
    public T GetValue<T>(string key)
    {
        return _values.TryGetValue(key, out object? value) ? (T)value : default!;
    }

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
