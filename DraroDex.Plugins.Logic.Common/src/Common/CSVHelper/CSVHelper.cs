/*
 * Imports and exports watchlist CSV data for three app types: license plates, OCR codes and
 * containers. ReadCSVmportFile splits each line of a local file with StandardizedLineData and
 * checks each data row against column length limits and lookup lists. It also normalizes some
 * fields and returns the accepted rows as Base64-encoded UTF-8 CSV, with error details and counts
 * passed back through ref parameters. ExportCSVFile first calls GetCSVColumnHeader, which asks the
 * server for the header line and localizes it through GetColumnName, then requests the file body
 * and joins the two. Both server calls use the network communication mode to choose between a
 * shared message list with a wait and the RequestApi singleton.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.LicensePlateResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace DraroDex.Plugins.Logic.Common.Common.CSVHelper
{
    /// <summary>
    /// Holds no state of its own: every member is a constant or a static method, and the shared
    /// state it touches lives elsewhere (the factory message list and the lookup collections).
    /// </summary>
    public static class CSVHelper
    {
        /// <summary>
        /// App type keys are compared with == against the caller's appType, so matching is exact
        /// and case-sensitive. Any other value skips all per-type validation after the row count
        /// checks.
        /// </summary>
        private const string LPR = "lpr";
        private const string OCR = "genesis";
        private const string CONTAINER = "container";
        /// <summary>
        /// Raw header strings as returned by the server; GetColumnName matches these exactly to
        /// substitute localized titles.
        /// </summary>
        private const string OCR_COLUMN_HEADER = "ocr_code";
        private const string CONTAINER_COLUMN_HEADER = "container_code,size_code,country,owner_city,owner_company";
        private const string LPR_COLUMN_HEADER = "license_plate_number,country,issuing_entity,owner_first_name,owner_last_name";
        /// <summary>
        /// Sent as GetCSVFile by GetCSVColumnHeader; the decoded content of that reply is treated
        /// as the header line.
        /// </summary>
        private const string COLUMN_ONLY = "column-only";

        //container csv export file column order 
        //container_code,size_code,country,owner_city,owner_company
        private const int Code = 0;
        /// <summary>
        /// Zero-based field positions for container rows, in the order of the header above. Records
        /// are indexed with these without a length check, so each data row needs at least five
        /// fields.
        /// </summary>
        private const int Size = 1;
        private const int Country = 2;
        private const int City = 3;
        private const int Company = 4;

        //lpr file export column order 
        //license_plate_number,country,issuing_entity,owner_first_name,owner_last_name
        private const int CSV_LicensePlateNumber = 0;
        /// <summary>
        /// Zero-based positions for license plate rows. A 5-column file uses positions 0 to 4
        /// directly. A 9-column file length-checks positions 3 and 4 but writes out the names from
        /// positions 6 and 7.
        /// </summary>
        private const int CSV_Country = 1;
        private const int CSV_State = 2;
        private const int CSV_FirstName = 3;
        private const int CSV_LastName = 4;
        private const int CSV_VI_FirstName = 6;
        private const int CSV_VI_LastName = 7;

        /// <summary>
        /// Names for exported CSV files; the error file name is a format string with one
        /// placeholder.
        /// </summary>
        public const string CSV_OCR_EXPORT_FILE_NAME = "ocr_info.csv";
        public const string CSV_CONTAINER_EXPORT_FILE_NAME = "container_info.csv";
        public const string CSV_LPR_EXPORT_FILE_NAME = "license_plate_info.csv";
        public const string CSV_ERROR_FILE_NAME = "data_error_{0}";
        /// <summary>
        /// Splits one CSV line on commas that lie outside double-quoted sections, keeping the quote
        /// characters in the returned fields.
        /// </summary>
        public static string[] StandardizedLineData(string line)
        {
            // A comma matches only when the text after it holds an even number of double quotes,
            // which is the case when it is not inside a quoted field.
            string strPattern = @",(?=(?:[^""]*""[^""]*"")*[^""]*$)";

            // Matched commas become newlines and the string is split on them. Example: ABC,"Hong
            // Kong, HK",x gives ABC, "Hong Kong, HK" and x, because the middle comma is followed
            // by one quote (odd) and is left alone.
            return Regex.Replace(line, strPattern, "\n").Split('\n');
        }
        /// <summary>
        /// Validates a CSV file for the given app type and reports results through the ref
        /// parameters. errors receives one entry per failed check, and itemCount receives the data
        /// row count. itemErrCount grows by one per failing row, and isFileHasError marks a
        /// rejected file layout. base64CSV receives the accepted rows without a header.
        /// </summary>
        public static void ReadCSVmportFile(string appType, string csvFile,
            ref List<Models.Class.CSVErrorDetail> errors, ref string base64CSV,
            ref int itemErrCount, ref int itemCount, ref bool isFileHasError)
        {
            // A missing file returns with every ref argument untouched, including isFileHasError.
            if(!File.Exists(csvFile))
                return;
            var csvBuilder = new StringBuilder();
            var CSVContent = new List<string[]>();
            
            using (TextFieldParser parser = new TextFieldParser(csvFile))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(",");
                while (!parser.EndOfData)
                {
                    //Processing row  
                    string Original = parser.ReadLine();
                    // ReadLine returns the raw line text, so the delimiter settings above do not
                    // split it; splitting is done by StandardizedLineData.
                    string[] fields = StandardizedLineData(Original);
                    

                    CSVContent.Add(fields);
                }
            }

            // The first row is the header, so 1001 rows means 1000 items. With 1002 or more rows
            // the whole file is rejected before any validation.
            if (CSVContent.Count > 1001)
            {
                MessageBoxHub.ShowBasicDialog(Resources.Over1000ItemsMessage, "", MessageLayoutType.OKLayout, null, true);
                isFileHasError = true;
                return;
            }
            else
            {
                // itemCount excludes the header and is set before the layout checks, so it holds
                // the data row count even when the layout is rejected. An empty file gives 0 - 1 =
                // -1.
                itemCount = CSVContent.Count - 1;

                // Zero rows or a header alone leaves nothing to import.
                if (CSVContent.Count <= 1)
                {                    
                    // Dispatcher.Invoke is synchronous: it runs the dialog call on the
                    // application's UI thread and waits for it to return.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        MessageBoxHub.ShowBasicDialog(Resources.NoDataImportMessage, Resources.LicensePlateTitle, MessageLayoutType.OKLayout, null, true);
                    }));

                    isFileHasError = true;
                    return;
                }
                // The header row alone decides the layout; data rows are not compared against its
                // width.
                var FirstRow = CSVContent[0];

                int LineNumber = 1;

                int colNumber = FirstRow.Length;

                // Reused as a variable only; each entry added to errors is a new instance.
                Models.Class.CSVErrorDetail error = null;
                //data input file is invallid
                if (appType == LPR)
                {
                    // License plate files come in two layouts, 5 or 9 columns; any other width is
                    // rejected with isFileHasError set.
                    if (FirstRow.Length != 5 && FirstRow.Length != 9)
                    {                     
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MessageBoxHub.ShowBasicDialog(Resources.DataInputFileInvalid, Resources.LicensePlateTitle, MessageLayoutType.OKLayout, null, true);
                        }));
                        isFileHasError = true;
                        return;
                    }
                    // Per-row flag, so itemErrCount counts rows with any error rather than
                    // individual errors. A row with an empty plate and a 300-character first name
                    // adds two entries to errors but only one to itemErrCount.
                    bool isError = false;

                    // 9-column layout: the plate and positions 3 and 4 are validated, but the
                    // written row keeps only the plate and the names at positions 6 and 7.
                    if (colNumber == 9)
                    {              
                        //license plate import
                        foreach (string[] record in CSVContent)
                        {
                            isError = false;

                            // Skips the header row. The empty check uses the raw field, so a field
                            // of two double quotes is not empty here and then passes the length
                            // check with length 0.
                            if (LineNumber > 1)
                            {
                                //check valid
                                if (string.IsNullOrEmpty(record[CSV_LicensePlateNumber]))
                                {
                                    error = new Models.Class.CSVErrorDetail()
                                    {
                                        CSVFileName = Path.GetFileName(csvFile),
                                        LineNumber = LineNumber,
                                        ColumnName = Resources.LicensePlateTitle,
                                        ErrorDetail = Resources.DataColumEmty
                                    };

                                    errors.Add(error);
                                    isError = true;
                                }
                                else
                                {
                                    // Length is measured after stripping outer quotes, so a quoted
                                    // 32-character plate still passes.
                                    if(RemoveQuotes(record[CSV_LicensePlateNumber]).Length > 32)
                                    {
                                        error = new Models.Class.CSVErrorDetail()
                                        {
                                            CSVFileName = Path.GetFileName(csvFile),
                                            LineNumber = LineNumber,
                                            ColumnName = Resources.LicensePlateTitle,
                                            ErrorDetail = string.Format(Resources.DataColumnExceeds,32)                   
                                        };
                                        errors.Add(error);
                                        isError = true;                                       
                                    }
                                }
                                // First and last names are limited to 256 characters each and are
                                // checked even when the plate already failed, so one row can add
                                // up to three errors.
                                if (RemoveQuotes(record[CSV_FirstName]).Length > 256)
                                {
                                    error = new Models.Class.CSVErrorDetail()
                                    {
                                        CSVFileName = Path.GetFileName(csvFile),
                                        LineNumber = LineNumber,
                                        ColumnName = Resources.FirstName,
                                        ErrorDetail = string.Format(Resources.DataColumnExceeds, 256)                                        
                                    };
                                    errors.Add(error);
                                    isError = true;
                                }
                                if (RemoveQuotes(record[CSV_LastName]).Length > 256)
                                {
                                    error = new Models.Class.CSVErrorDetail()
                                    {
                                        CSVFileName = Path.GetFileName(csvFile),
                                        LineNumber = LineNumber,
                                        ColumnName = Resources.LastName,
                                        ErrorDetail = string.Format(Resources.DataColumnExceeds, 256)                                        
                                    };
                                    errors.Add(error);
                                    isError = true;
                                }

                                // errors is the caller's list and is never cleared here. Once any
                                // entry exists, from this file or from the caller, no later row is
                                // appended, though later rows are still validated and reported.
                                if (errors.Count == 0)
                                {
                                    // Country and state are written empty in this layout.
                                    string license = record[0] + "," + string.Empty + "," + string.Empty + "," + record[CSV_VI_FirstName] + "," + record[CSV_VI_LastName];
                                    csvBuilder.AppendLine(license);
                                }
                            }
                            if(isError)
                                itemErrCount++;
                            LineNumber++;
                        }
                        // The Base64 text holds data rows only, each ending with
                        // Environment.NewLine.
                        byte[] fileContentByteArray = Encoding.UTF8.GetBytes(csvBuilder.ToString());
                        base64CSV = System.Convert.ToBase64String(fileContentByteArray);
                    }
                    // A separate if, but exclusive with the 9-column case, since colNumber holds
                    // only one value.
                    if (colNumber == 5)
                    {
                        //license plate import
                        foreach (string[] record in CSVContent)
                        {
                            isError = false;
                            if (LineNumber > 1)
                            {
                                //check valid
                                if (string.IsNullOrEmpty(record[CSV_LicensePlateNumber]))
                                {
                                    error = new Models.Class.CSVErrorDetail()
                                    {
                                        CSVFileName = Path.GetFileName(csvFile),
                                        LineNumber = LineNumber,
                                        ColumnName = Resources.LicensePlateTitle,
                                        ErrorDetail = Resources.DataColumEmty
                                    };

                                    errors.Add(error);
                                    isError = true;
                                }
                                else
                                {
                                    if (RemoveQuotes(record[CSV_LicensePlateNumber]).Length > 32)
                                    {
                                        error = new Models.Class.CSVErrorDetail()
                                        {
                                            CSVFileName = Path.GetFileName(csvFile),
                                            LineNumber = LineNumber,
                                            ColumnName = Resources.LicensePlateTitle,
                                            ErrorDetail = string.Format(Resources.DataColumnExceeds, 32)
                                        };
                                        errors.Add(error);
                                        isError = true;
                                    }
                                }
                                if (RemoveQuotes(record[CSV_FirstName]).Length > 256)
                                {
                                    error = new Models.Class.CSVErrorDetail()
                                    {
                                        CSVFileName = Path.GetFileName(csvFile),
                                        LineNumber = LineNumber,
                                        ColumnName = Resources.FirstName,
                                        ErrorDetail = string.Format(Resources.DataColumnExceeds, 256)
                                    };
                                    errors.Add(error);
                                    isError = true;
                                }
                                if (RemoveQuotes(record[CSV_LastName]).Length > 256)
                                {
                                    error = new Models.Class.CSVErrorDetail()
                                    {
                                        CSVFileName = Path.GetFileName(csvFile),
                                        LineNumber = LineNumber,
                                        ColumnName = Resources.LastName,
                                        ErrorDetail = string.Format(Resources.DataColumnExceeds, 256)
                                    };
                                    errors.Add(error);
                                    isError = true;
                                }

                                if (errors.Count == 0)
                                {
                                    // Country and state are normalized only for rows that are
                                    // written out. An empty country also clears the state.
                                    // Otherwise the country is matched case-insensitively against
                                    // the ValueText of the loaded countries, and any quote
                                    // characters kept from parsing are part of the compared text.
                                    if (string.IsNullOrEmpty(record[CSV_Country]))
                                    {
                                        record[CSV_State] = string.Empty;
                                    }
                                    else
                                    {
                                        //check country name
                                        int count = AIPluginViewModel.Countries.Where(x => x.ValueText.ToLower() == record[CSV_Country].ToLower()).Count();
                                        if(count > 0)
                                        {
                                            // The state survives only if it equals, ignoring case,
                                            // the DisplayText of one of that country's states;
                                            // otherwise only the state is blanked.
                                            List<DataItem> dataStates = Utilities.GetStates(record[CSV_Country]);

                                            bool existState = dataStates.Where(x => x.DisplayText.ToLower() == record[CSV_State].ToLower()).Count() > 0;
                                            if (!existState)
                                                record[CSV_State] = string.Empty;
                                        }
                                        else
                                        {
                                            // An unknown country clears both fields, so a state is
                                            // never written without a recognized country.
                                            record[CSV_Country] = string.Empty;
                                            record[CSV_State] = string.Empty;
                                        }
                                    }
                                    // Fields are written as read, quotes included, so a quoted
                                    // plate stays quoted in the output.
                                    string license = record[CSV_LicensePlateNumber] + "," + record[CSV_Country] + "," + record[CSV_State] + "," + record[CSV_FirstName] + "," + record[CSV_LastName];
                                    csvBuilder.AppendLine(license);
                                }                               
                            }
                            if (isError)
                                itemErrCount++;
                            LineNumber++;
                        }
                        // new UTF8Encoding() with no arguments does not emit a byte order mark,
                        // and GetBytes never adds one, so the bytes match what Encoding.UTF8 gives
                        // in the other branches.
                        UTF8Encoding encodingWithBOM = new UTF8Encoding();
                        byte[] fileContentByteArray = encodingWithBOM.GetBytes(csvBuilder.ToString());
                        base64CSV = System.Convert.ToBase64String(fileContentByteArray);
                    }
                }

                // OCR files have exactly one column, and index 0 holds the code. A wrong width
                // sets isFileHasError and returns.
                if (appType == OCR)
                {
                    //data input file is invallid
                    if (FirstRow.Length != 1)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MessageBoxHub.ShowBasicDialog(Resources.DataInputFileInvalid, Resources.LicensePlateTitle, MessageLayoutType.OKLayout, null, true);
                        }));
                        isFileHasError = true;
                        return;
                    }
                    //ocr code import
                    foreach (string[] record in CSVContent)
                    {
                        // The else-if below allows at most one error per row, so incrementing
                        // itemErrCount at each error still counts rows.
                        if (LineNumber > 1)
                        {
                            //check valid
                            if (string.IsNullOrEmpty(record[CSV_LicensePlateNumber]))
                            {
                                error = new Models.Class.CSVErrorDetail()
                                {
                                    CSVFileName = Path.GetFileName(csvFile),
                                    LineNumber = LineNumber,
                                    ColumnName = Resources.OCRCodeTitle,
                                    ErrorDetail = Resources.DataColumEmty
                                };

                                errors.Add(error);
                                itemErrCount++;
                            }
                            else if (RemoveQuotes(record[CSV_LicensePlateNumber]).Length > 32)
                            {
                                error = new Models.Class.CSVErrorDetail()
                                {
                                    CSVFileName = Path.GetFileName(csvFile),
                                    LineNumber = LineNumber,
                                    ColumnName = Resources.OCRCodeTitle,
                                    ErrorDetail = string.Format(Resources.DataColumnExceeds, 32)                                   
                                };
                                errors.Add(error);
                                itemErrCount++;
                            }

                            // Same rule as the license plate branches: rows are written only while
                            // errors is empty, and only field 0 is written.
                            if (errors.Count == 0)
                            {
                                csvBuilder.AppendLine(record[0]);
                            }
                        }
                        LineNumber++;
                    }
                    byte[] fileContentByteArray = Encoding.UTF8.GetBytes(csvBuilder.ToString());
                    base64CSV = System.Convert.ToBase64String(fileContentByteArray);
                }
                // Container files need exactly 5 columns. A wrong width sets isFileHasError, and
                // the else below skips the import instead of returning.
                if (appType == CONTAINER)
                {
                    //data input file is invallid
                    if (FirstRow.Length != 5)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MessageBoxHub.ShowBasicDialog(Resources.DataInputFileInvalid, Resources.LicensePlateTitle, MessageLayoutType.OKLayout, null, true);
                        }));
                        isFileHasError = true;
                    }
                    else
                    {
                        //container import
                        string city = string.Empty;
                        
                        // These locals live across rows and are reset at the bottom of the loop.
                        // Without the reset, a comma flag from one row would wrap the next row's
                        // city or company in quotes.
                        bool cityHasSpecialChar = false;
                        string company = string.Empty;
                        bool companyHasSpecialChar = false;
                        string newCity = string.Empty;
                        string newCompany = string.Empty;
                        bool isError = false;
                       
                        foreach (string[] record in CSVContent)
                        {
                            isError = false;
                            if (LineNumber > 1)
                            {
                                //check validate
                                if (string.IsNullOrEmpty(record[Code]))
                                {
                                    error = new Models.Class.CSVErrorDetail()
                                    {
                                        CSVFileName = Path.GetFileName(csvFile),
                                        LineNumber = LineNumber,
                                        ColumnName = Resources.ContainerCodeTitle,
                                        ErrorDetail = Resources.DataColumEmty
                                    };

                                    errors.Add(error);
                                    isError = true;
                                }
                                else if (RemoveQuotes(record[Code]).Length > 11)
                                {
                                    error = new Models.Class.CSVErrorDetail()
                                    {
                                        CSVFileName = Path.GetFileName(csvFile),
                                        LineNumber = LineNumber,
                                        ColumnName = Resources.ContainerCodeTitle,
                                        ErrorDetail = string.Format(Resources.DataColumnExceeds, 11)
                                    }; errors.Add(error);
                                    isError = true;
                                }

                                // Size is optional; only a non-empty value is limited to 4
                                // characters after stripping quotes.
                                if (!string.IsNullOrEmpty(record[Size]) && RemoveQuotes(record[Size]).Length > 4)
                                {
                                    error = new Models.Class.CSVErrorDetail()
                                    {
                                        CSVFileName = Path.GetFileName(csvFile),
                                        LineNumber = LineNumber,
                                        ColumnName = Resources.ConainerSizeCodeTitle,
                                        ErrorDetail = string.Format(Resources.DataColumnExceeds, 4)
                                    };
                                    errors.Add(error);
                                    isError = true;
                                }

                                // Country is matched, ignoring case, against trimmed ValueText
                                // entries; the field itself is not trimmed. An unknown country is
                                // blanked rather than reported as an error.
                                if (!string.IsNullOrEmpty(record[Country]))
                                {
                                    int count = ContainerMapHelper.Countries.Where(x => x.ValueText.ToLower().Trim() == record[Country].ToLower()).Count();
                                    if (count <= 0)
                                    {
                                        record[Country] = string.Empty;                                                                               
                                    }
                                }



                                // A comma survives splitting only inside a quoted field, so a
                                // comma here marks a quoted value. Its quote characters are turned
                                // into spaces and trimmed off for the lookup, and it is re-quoted
                                // on output.
                                if (!string.IsNullOrEmpty(record[City]))
                                {
                                    // Capitalization is normalized before the lookup; for example
                                    // "hong kong, china" becomes "Hong Kong, China".
                                    record[City] = MakeStandardCityName(record[City]);
                                    if (record[City].Trim().Contains(","))
                                    {
                                        cityHasSpecialChar = true;
                                        city = record[City].Trim().Replace('"', ' ').Trim();
                                    }
                                    else
                                    {
                                        city = record[City].Trim();
                                    }

                                    // An unknown city is blanked, not reported. Blanking changes
                                    // only record[City]; when the comma flag is set, the output
                                    // below is built from the local city value instead.
                                    int count = ContainerMapHelper.Cities.Where(x => x.DisplayText.ToLower().Trim() == city.ToLower()).Count();
                                    if (count <= 0)
                                    {
                                        record[City] = string.Empty;                                        
                                    }
                                }

                                // Company follows the same comma and lookup handling as city, but
                                // without capitalization changes.
                                if (!string.IsNullOrEmpty(record[Company]))
                                {
                                    if (record[Company].Trim().Contains(","))
                                    {
                                        companyHasSpecialChar = true;
                                        company = record[Company].Trim().Replace('"', ' ').Trim();
                                    }
                                    else
                                    {
                                        company = record[Company].Trim();

                                    }

                                    int count = ContainerMapHelper.Companies.Where(x => x.DisplayText.ToLower().Trim() == company.ToLower()).Count();
                                    if (count <= 0)
                                    {
                                        record[Company] = string.Empty;
                                    }
                                }
                                
                                // For containers the row error count is updated here, inside the
                                // data-row branch, with the same one-per-row rule.
                                if (isError)
                                    itemErrCount++;
                                //Output csv col data
                                if (errors.Count == 0)
                                {
                                    // Output takes the record fields, possibly blanked by the
                                    // lookups. Comma-flagged values are rebuilt from the unquoted
                                    // local copies and wrapped in double quotes so the comma stays
                                    // inside one field, for example "Hong Kong, China".
                                    newCity = record[City];
                                    newCompany = record[Company];

                                    if (cityHasSpecialChar)
                                        newCity = "\"" + city + "\"";
                                    if (companyHasSpecialChar)
                                        newCompany = "\"" + company + "\"";
                                    // The code is written as read; size, country, city and company
                                    // are trimmed.
                                    string container = record[Code] + "," + record[Size].Trim() + "," + record[Country].Trim() + "," + newCity.Trim() + "," + newCompany.Trim();
                                    csvBuilder.AppendLine(container);
                                }                                
                            }
                            cityHasSpecialChar = false;
                            city = string.Empty;
                            companyHasSpecialChar = false;
                            company = string.Empty;
                            newCity = string.Empty;
                            newCompany = string.Empty;
                            LineNumber++;
                        }

                        byte[] fileContentByteArray = Encoding.UTF8.GetBytes(csvBuilder.ToString());
                        base64CSV = System.Convert.ToBase64String(fileContentByteArray);
                    }
                }

            }                
        }

        /// <summary>
        /// Maps a raw server header to a comma-joined localized header. The match is exact and
        /// case-sensitive, so any other text, including the same names with extra spaces or line
        /// breaks, is returned unchanged.
        /// </summary>
        public static string GetColumnName(string columnHeader)
        {
            switch (columnHeader)
            {
                case OCR_COLUMN_HEADER:
                    return Resources.OCRCodeTitle;
                case CONTAINER_COLUMN_HEADER:
                    return string.Format("{0},{1},{2},{3},{4}"
                        , Resources.ContainerCodeTitle
                        , Resources.ConainerSizeCodeTitle
                        , Resources.ContainerOwnerCountryTitle
                        , Resources.ContainerOwnerCityTitle
                        , Resources.ContainerOwnerCompanyTitle);
                case LPR_COLUMN_HEADER:
                    return string.Format("{0},{1},{2},{3},{4}"
                        , Resources.LicensePlateTitle
                        , Resources.LPRCountryTitle
                        , Resources.StateLabel
                        , Resources.FirstName
                        , Resources.LastName);
                default:
                    return columnHeader;
            }
        }

        /// <summary>
        /// Asks the server for the header line of the export for appType on the selected server and
        /// returns it localized, or an empty string when no usable response arrives.
        /// </summary>
        public static string GetCSVColumnHeader(string appType,string AIServerSelectedItem)
        {
            string header = string.Empty;
            GetLicensePlateResponse response = null;

            GetLicensePlateRequest request = new GetLicensePlateRequest()
            {
                AppType = appType,
                GetCSVFile = COLUMN_ONLY
            };

            try
            {
                Guid messageId = Guid.NewGuid();
                // WCF mode goes through the shared message list: the message is registered under a
                // fresh id and sent, then the code waits for it and looks up the response by that
                // id.
                if (Utilities.GetNetworkCommunicationMode() == (int)NetworkCommunicationModeEnum.WCF)
                {
                    iAGMessage message = new iAGMessage
                    {
                        MessageId = messageId,
                        ApiName = "ExportCSVWatchlistFile",
                        Request = request,
                        ServerName = AIServerSelectedItem
                    };
                    DraroDexFactory.DraroDexMessage.Add(message);
                    DraroDexFactory.SendRequestTo3rdServerCB(message);
                    Utilities.WaitForReceiveRespone(message, 1800); //30'

                    iAGMessage responseMessage = Utilities.GetProgressingMessage(messageId);
                    // The message is removed from the shared list only when a response arrived.
                    // Otherwise it stays registered and response stays null.
                    if (responseMessage != null && responseMessage.Response != null)
                    {
                        response = JsonConvert.DeserializeObject<GetLicensePlateResponse>(responseMessage.Response.ToString());
                        DraroDexFactory.DraroDexMessage.Remove(message);
                    }
                }
                else
                {
                    // Other modes call the RequestApi singleton directly with the same request.
                    response = RequestApi.GetInstance().ExportCSVWatchlistFile(request, AIServerSelectedItem);
                }

                if (response != null && response.ResultBody != null)
                {
                    byte[] fileContentByteArray = null;
                    // The app type picks which Base64 field of ResultBody holds the file, and any
                    // type other than lpr or genesis reads the container field. A null field makes
                    // Convert.FromBase64String throw, and the catch below logs it.
                    if (appType == LPR)
                    {
                        fileContentByteArray = Convert.FromBase64String(response.ResultBody.LicensePlateCSVFile);
                    }
                    else if (appType == OCR)
                    {
                        fileContentByteArray = Convert.FromBase64String(response.ResultBody.OCRCSVFile);
                    }
                    else
                    {
                        fileContentByteArray = Convert.FromBase64String(response.ResultBody.ContainerCSVFile);
                    }
                    // The false argument only concerns emitting a byte order mark when encoding;
                    // decoding here reads the bytes as UTF-8.
                    UTF8Encoding encodingWithBOM = new UTF8Encoding(false);
                    string content = encodingWithBOM.GetString(fileContentByteArray);

                    // header starts empty, so the result is either the localized header or empty
                    // after a missing response or any exception.
                    header += GetColumnName(content);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the method name and not rethrown.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Runs on every path, including timeouts and exceptions.
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }
            return header;
        }

        /// <summary>
        /// Builds the full export text: a localized header line from one round trip, then the
        /// decoded body returned for itemRequest from a second. The first call builds its own
        /// column-only request from itemRequest.AppType; the second sends itemRequest unchanged.
        /// </summary>
        public static string ExportCSVFile(GetLicensePlateRequest itemRequest, string AIServerSelectedItem)
        {
            GetLicensePlateResponse response = null;

            string columnHeader = GetCSVColumnHeader(itemRequest.AppType,AIServerSelectedItem);
            
            // If the header call failed, content starts as just a newline.
            string content = columnHeader + Environment.NewLine;
            try
            {
                Guid messageId = Guid.NewGuid();
                if (Utilities.GetNetworkCommunicationMode() == (int)NetworkCommunicationModeEnum.WCF)
                {
                    iAGMessage message = new iAGMessage
                    {
                        MessageId = messageId,
                        ApiName = "ExportCSVWatchlistFile",
                        Request = itemRequest,
                        ServerName = AIServerSelectedItem
                    };
                    
                    DraroDexFactory.DraroDexMessage.Add(message);
                    DraroDexFactory.SendRequestTo3rdServerCB(message);
                    Utilities.WaitForReceiveRespone(message, 1800); //30'

                    iAGMessage responseMessage = Utilities.GetProgressingMessage(messageId);
                    if (responseMessage != null && responseMessage.Response != null  )
                    {

                        response = JsonConvert.DeserializeObject<GetLicensePlateResponse>(responseMessage.Response.ToString());
                        DraroDexFactory.DraroDexMessage.Remove(message);
                    }
                }
                else
                {
                    response = RequestApi.GetInstance().ExportCSVWatchlistFile(itemRequest, AIServerSelectedItem);
                }

                // A missing response or ResultBody returns an empty string, dropping the header as
                // well.
                if(response != null && response.ResultBody != null)
                {                   
                    byte[] fileContentByteArray = null;
                    if (itemRequest.AppType == LPR)
                    {
                        fileContentByteArray = Convert.FromBase64String(response.ResultBody.LicensePlateCSVFile);
                    }
                    else if (itemRequest.AppType == OCR)
                    {
                        fileContentByteArray = Convert.FromBase64String(response.ResultBody.OCRCSVFile);
                    }
                    else
                    {
                        fileContentByteArray = Convert.FromBase64String(response.ResultBody.ContainerCSVFile);
                    }
                    UTF8Encoding encodingWithBOM = new UTF8Encoding(false);
                    // The body is appended directly after the header line.
                    content = content + encodingWithBOM.GetString(fileContentByteArray);
                }
                else
                {
                    content = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // After an exception content keeps what it held before, which is the header line
                // alone when the failure came during the request or decoding.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
            }

            return content;            
        }

        /// <summary>
        /// Trims the name and capitalizes the first letter of each space-separated word, lowering
        /// the rest.
        /// </summary>
        public static string MakeStandardCityName(string cityName)
        {
            string standardName = string.Empty;
            cityName = cityName.Trim();
            string[] arrName = cityName.Split(' ');

            // The exact spellings hongkong and hong-kong, in any case, map to Hong Kong. "hong
            // kong" with a space reaches the same result through the normal path.
            if (cityName.ToLower().Equals("hongkong") || cityName.ToLower().Equals("hong-kong"))
            {
                standardName = "Hong Kong";
            }
            else
            {

                // Splitting on single spaces leaves empty entries for runs of spaces, and these
                // are skipped. For example, " new   YORK " becomes "New York".
                for (int i = 0; i < arrName.Length; i++)
                {
                    if (string.IsNullOrEmpty(arrName[i].Trim()))
                        continue;
                    var s = arrName[i].Substring(0, 1);
                    var s2 = string.Empty;
                    var l = arrName[i].Substring(1);//Take all chars from the rest of the string
                    // When the name contains a comma, the first character of the first word is
                    // kept as is and the second is capitalized, which suits a value opening with a
                    // quote. For example, "hong kong, china" (quotes included) becomes "Hong Kong,
                    // China" with the quotes kept. This path needs the first word to be at least
                    // two characters long.
                    if (cityName.Contains(",") && i == 0)
                    {
                        s = arrName[i].Substring(0, 1);
                        s2 = arrName[i].Substring(1, 1);
                        l = arrName[i].Substring(2);

                        arrName[i] = s + s2.ToUpper() + l.ToLower();
                    }
                    else
                    {
                        arrName[i] = s.ToUpper() + l.ToLower();
                    }
                    // Words are rejoined with single spaces, and the final Trim removes the
                    // trailing one.
                    standardName += arrName[i] + " ";
                }
            }

            return standardName.Trim();
        }

        /// <summary>
        /// Strips every leading and then every trailing double quote, leaving inner quotes alone;
        /// null or empty input is returned unchanged. For example, ""abc"" gives abc, and a lone "
        /// gives an empty string. Callers use it only for length checks, so stored fields keep
        /// their quotes.
        /// </summary>
        public static string RemoveQuotes(string input)
        {
            if (string.IsNullOrEmpty(input)) return input;

            string result = input;

            while (result.StartsWith("\"")) result = result.Substring(1);
            while (result.EndsWith("\"")) result = result.Substring(0, result.Length - 1);

            return result;
        }
    }
}
