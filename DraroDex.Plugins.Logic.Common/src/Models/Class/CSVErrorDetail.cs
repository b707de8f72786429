/*
 * Records one CSV error: file name, line number, column name and detail text.
 */
namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class CSVErrorDetail
    {        
        public string CSVFileName { get; set; }

        public int LineNumber { get; set; }

        public string ColumnName { get; set; }

        public string ErrorDetail { get; set; }
    }
}
