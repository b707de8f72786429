// Stand-in for the Windows calls behind PolicyHelper (OpenProcess/OpenProcessToken, CloseHandle and
// the per-user group-policy value that shows or hides the lock-screen controls). This machine has no
// Windows tokens or policy store: a "token" is a handle to an existing process's user, and the
// policy value is kept in a per-user file under the user's application data folder
// (<LocalApplicationData>/PolicyStandIn/<user id>.policy), where a later run or a test reads it back.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace CentralServerMonitor.Utilities;

public static class PolicyHelper
{
  private const int ErrorInvalidParameter = 87;
  private const int ErrorInvalidHandle = 6;

  private static readonly Dictionary<IntPtr, string> _tokens = new Dictionary<IntPtr, string>();
  private static int _nextHandle = 4;

  private static string PolicyDirectory => Path.Combine(
    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
    "PolicyStandIn");

  /// <summary>Opens the token of a running process; fails as OpenProcess does for a missing one.</summary>
  public static IntPtr GetProcessToken(int processId)
  {
    try
    {
      using var process = Process.GetProcessById(processId);
    }
    catch (ArgumentException)
    {
      throw new Win32Exception(ErrorInvalidParameter, "The parameter is incorrect.");
    }

    lock (_tokens)
    {
      var handle = new IntPtr(_nextHandle += 4);
      _tokens.Add(handle, GetProcessUser(processId));
      return handle;
    }
  }

  public static void CloseProcessToken(IntPtr token)
  {
    lock (_tokens)
    {
      if (!_tokens.Remove(token))
        throw new Win32Exception(ErrorInvalidHandle, "The handle is invalid.");
    }
  }

  /// <summary>Sets the lock-screen-controls policy value for the user of the token.</summary>
  public static void EnableLockScreenControls(IntPtr token, bool value)
  {
    string user;
    lock (_tokens)
    {
      if (!_tokens.TryGetValue(token, out user))
        throw new Win32Exception(ErrorInvalidHandle, "The handle is invalid.");
    }

    Directory.CreateDirectory(PolicyDirectory);
    File.WriteAllText(Path.Combine(PolicyDirectory, user + ".policy"), $"EnableLockScreenControls={value}{Environment.NewLine}");
  }

  private static string GetProcessUser(int processId)
  {
    // The owner of a process is the "Uid:" line of /proc/<pid>/status (real uid first).
    var status = $"/proc/{processId}/status";
    if (File.Exists(status))
    {
      var uid = File.ReadLines(status).FirstOrDefault(l => l.StartsWith("Uid:", StringComparison.Ordinal));
      if (uid != null)
        return uid.Split(new[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries)[1];
    }
    return Environment.UserName;
  }
}
