using NLog.LayoutRenderers;

namespace Managed.Common.Logging
{
    /// <summary>
    /// "${stack}": the class and method that wrote the log entry, i.e. the top frame of the
    /// caller's stack.
    /// </summary>
    [LayoutRenderer("stack")]
    public class StackLayoutRenderer : CallSiteLayoutRenderer
    {
    }
}
