using System;
using System.Collections.Generic;

namespace CSM.Common;

/// <summary>
/// Command line of the form "/key value value /other": each "/key" switch owns the values that
/// follow it up to the next switch. Keys match without regard to case.
/// </summary>
public class CommandLineArguments
{
  private readonly Dictionary<string, List<string>> _values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

  public CommandLineArguments(string[] args)
  {
    List<string> current = null;
    foreach (var arg in args ?? Array.Empty<string>())
    {
      if (arg.Length > 1 && arg[0] == '/')
      {
        var key = arg.Substring(1);
        if (!_values.TryGetValue(key, out current))
        {
          current = new List<string>();
          _values.Add(key, current);
        }
      }
      else
      {
        // Values before the first switch belong to no key.
        current?.Add(arg);
      }
    }
  }

  public bool HasKey(string key)
  {
    return _values.ContainsKey(key);
  }

  /// <summary>The values after "/key", or null when the key is absent.</summary>
  public List<string> GetValues(string key)
  {
    return _values.TryGetValue(key, out var values) ? values : null;
  }
}
