namespace SystemReports
{
    /// <summary>
    /// Base of the report formatters; SystemReportFormatterHelper derives from it and nothing
    /// calls a member of it.
    /// </summary>
    public abstract class FormatterHelper
    {
    }
}
