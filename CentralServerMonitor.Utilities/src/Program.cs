/*
 * Relaunches the current executable elevated through the shell "runas" verb unless an "h" key is
 * present, passing the original arguments plus "/h" and its own process id, then waits for the
 * child to exit. The elevated instance parses that id, asks PolicyHelper for that process's token,
 * and turns lock screen controls off or on according to the key given. A declined elevation prompt
 * ends the run quietly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;

using CSM.Common;

using Clt = CentralServerMonitor.Utilities;

namespace CentralServerMonitor.Utilities;

internal static class Program
{
 class ProcessToken : IDisposable
 {
    private readonly IntPtr _token;
   
    public ProcessToken()
    {
    
    }
    
    /// <summary>
    /// Gives the handle's numeric value as decimal text.
    /// </summary>
    public override string ToString()
    {
      return _token.ToInt64().ToString();
    }
 
    public void Dispose()
    {
      if (_token == IntPtr.Zero) return;
      Clt.PolicyHelper.CloseProcessToken(_token);
    }
   }

    // ERROR_CANCELLED, which Process.Start gives when the user declines the elevation prompt.
    private const int ErrorCancelled = 1223;

    private static string QuoteArgument(string s)
    {
      // Only arguments with a space, tab or quote are wrapped, e.g. say "hi" becomes "say \"hi\"".
      if (string.IsNullOrEmpty(s) || s.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
      {
        return s;
      }

      return "\"" + s.Replace("\"", "\\\"") + "\"";
    }

    private static void OpenNewProcessWithToken(string[] args)
    {
     using var token = new ProcessToken();
      
     StringBuilder stringBuilder = new StringBuilder();
     foreach (var s in args)
     {
       stringBuilder
         .Append(QuoteArgument(s))
         .Append(' ');
     }
     
     // Appended last, e.g. pid 4120 gives "... /h 4120".
     stringBuilder.AppendFormat("/h {0}", Process.GetCurrentProcess().Id );
     
     Process process = new Process
     {
        StartInfo =
        {
      FileName = Process.GetCurrentProcess()
            .MainModule
            .FileName,
           Arguments = stringBuilder.ToString(),
           UseShellExecute = true,
           Verb = "runas"
        }
     };
 
     if (process.Start())
     {
         // The launcher stays alive until the child exits, so the id passed with /h still names a
         // running process.
         process.WaitForExit();
     }
 }
 

 [STAThread]
 private static void Main(string[] args)
 {
    try
    {
      CommandLineArguments cliArgs = new CommandLineArguments(args);

      if (!cliArgs.HasKey("h"))
      {
        OpenNewProcessWithToken(args);
        return;
      }

      IntPtr token;
      List<string> tokenValues = cliArgs.GetValues("h");
      // Anything but exactly one integer value for "h" ends the run without action.
      if (tokenValues == null || tokenValues.Count != 1 || !int.TryParse(tokenValues[0], out int hd))
      {
       return;
      }

      token = Clt.PolicyHelper.GetProcessToken(hd);
      // Checked first and returns, so when both keys are given, disabling wins.
      if (cliArgs.HasKey("DisableLoginScreenControls"))
      {
       Clt.PolicyHelper.EnableLockScreenControls(token, false);
       return;
      }

      if (cliArgs.HasKey("EnableLoginScreenControls"))
      {
       Clt.PolicyHelper.EnableLockScreenControls(token, true);
      }

    }
    catch (Win32Exception e) when (e.NativeErrorCode == ErrorCancelled)
    {
      // The user declined the elevation prompt of the relaunch: nothing is changed.
    }
    catch (Exception)
    {
      throw;
    }
  }
}
