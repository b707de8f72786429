/*
 * Holds three process-wide static request objects, for license plates, OCR and containers, which
 * any code can set and read.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest;

namespace DraroDex.Plugins.Logic.Common.Common.CSVHelper
{
    public class CSVExportRequest
    {
        public static GetLicensePlateRequest LicensePlateRequest;
        public static GetLicensePlateRequest OCRRequest;
        public static GetLicensePlateRequest ContainerRequest;
    }
}
