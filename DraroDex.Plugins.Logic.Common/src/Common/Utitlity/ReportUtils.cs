/*
 * Builds export files from search and event results: HTML reports with images embedded as base64
 * data URIs, and comma-joined CSV. Each public Write method opens a StreamWriter over the target
 * file and writes the document shell. It then passes the same writer to private helpers that
 * append a key/value header table and the item rows, so the helpers must run between the opening
 * and closing tags. Markup comes from string constants whose @-placeholders are filled by string
 * Replace calls, and data text is HTML-encoded before insertion. Errors are logged and swallowed,
 * and the writer is flushed and closed whenever it was opened; CreateHtmlImageColor and
 * CreateFaceFilterImage return img tag strings instead of writing files.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    /// <summary>
    /// Holds only constants, static readonly strings and static methods, so calls share no mutable
    /// state and each Write call owns the writer it creates.
    /// </summary>
    public static class ReportUtils
    {
        /// <summary>
        /// WriteCSV places this between cells and applies no quoting or escaping to the cell text
        /// itself.
        /// </summary>
        public const string CSVSeparator = ",";
        public const string SingleQuoteSeparator = "\"";
        /// <summary>
        /// Together with ImageMaxHeight this forms the box that report images are fitted into:
        /// width is capped first, then height, keeping the aspect ratio.
        /// </summary>
        public const int ImageMaxWidth = 200;
        public const int ImageMaxHeight = 100;
        /// <summary>
        /// Placeholder tokens swapped by string.Replace in the markup templates; Replace changes
        /// every occurrence, so the tokens must stay distinct from each other and from ordinary
        /// markup text.
        /// </summary>
        public const string CameraNameParam = "@CameraName";
        public const string PlateParam = "@PlateParam";
        public const string ImgWidthParam = "@ImgWidth";
        public const string ImgHeightParam = "@ImgHeight";
        #region HTML Content

        /// <summary>
        /// The plain-named constants serve mainly the recorded-thumbnail report and the shared
        /// header table, and the underscore-prefixed set below serves mainly the event report;
        /// StartHtml and EndHtml are used by both.
        /// </summary>
        private const string StartHtml = "<html>";
        private const string EndHtml = "</html>";
        private const string StartBody = "<body>";
        private const string EndBody = "</body>";
        private const string StartTable = "<table>";
        private const string EndTable = "</table>";
        private const string StartTr = "<tr>";
        /// <summary>
        /// Fixed-height row variant that holds the thumbnail image in WriteHtmlContent.
        /// </summary>
        private const string StartTrImage = "<tr height=\"120\">";
        private const string EndTr = "</tr>";

        private const string StartTd = "<td>";
        /// <summary>
        /// Smaller-font cell used for the date, camera and plate rows of each thumbnail card.
        /// </summary>
        private const string StartTdDateTime = "<td style=\"font-size:12px\">";
        /// <summary>
        /// Key column of the header table written by WriteHtmlHeader.
        /// </summary>
        private const string StartTdHeader = "<td width=\"200\">";
        private const string EndTd = "</td>";

        private const string StartDiv = "<div>";

        private const string StartDivRow = "<div class=\"row\">";
        private const string StartDivColumn = "<div class=\"column\">";
        /// <summary>
        /// Receives the HTML-encoded camera name in the title attribute, so the full name shows on
        /// hover even when the visible text is clipped by the cameraName class ellipsis.
        /// </summary>
        private const string StartDivCamera = "<div title=\"@CameraName\" class=\"cameraName\">";
        private const string EndDiv = "</div>";
        /// <summary>
        /// WriteHtmlContent writes this instead of StartTd for LPR thumbnails.
        /// </summary>
        private const string StartTdLRP = "<td class='container'>";
        private const string StartDivLRP = "<div class='bottom-right'>";
        private const string EndDivLRP = "</div>";
        private const string DevItem = "<div style=\"width:100%; float:left\">";
        /// <summary>
        /// Fixed-width label block that precedes the plate or code value.
        /// </summary>
        private const string DevItemLabel = "<div style=\"width:40px; float:left; text-align:left\">";
        /// <summary>
        /// The full encoded plate goes into the title attribute, and the visible copy is clipped
        /// with an ellipsis at the fixed width.
        /// </summary>
        private const string DevItemContent = "<div title=\"@PlateParam\" style=\"float:left; text-align:left;width:135px;overflow: hidden;text-overflow: ellipsis;margin-left:3px\">";

        /// <summary>
        /// Opens an img tag whose src is a base64 PNG data URI. Callers write the payload next and
        /// then EndImgBase64, which closes the attribute and the tag, so these three writes must
        /// stay in that order.
        /// </summary>
        private const string StartImgBase64 = "<img height=\"@ImgHeight\" width=\"@ImgWidth\" src=\"data:image/png;base64,";
        /// <summary>
        /// Bordered variant used by CreateHtmlImageColor for small colour swatches.
        /// </summary>
        private const string StartImgColorBase64 = "<img style= \"border: 1px solid #555\" height=\"@ImgHeight\" width=\"@ImgWidth\" src=\"data:image/png;base64,";
        private const string EndImgBase64 = "\"/>";

        private const string Br = "</br>";

        /// <summary>
        /// Style block for the recorded-thumbnail report: a float layout of rows and columns for
        /// the thumbnail cards, a clipped cameraName class, and bordered table cells.
        /// </summary>
        private const string Header = "<head>\r\n    <style>\r\n\t\r\n\t\t.row {\r\n\t\t  margin-left:-5px;\r\n\t\t  margin-right:-5px;\r\n\t\t}\r\n\t\t  \r\n\t\t.column {\r\n\t\t  float: left;\r\n\t\t  padding: 5px;\r\n          height: 200px;\r\n\t\t}\r\n\r\n        .cameraName {\r\n\t\t  width: 200px;\r\n\t\t  white-space: nowrap;\r\n\t\t  overflow: hidden;\r\n\t\t  text-overflow: ellipsis;\r\n\t\t}\r\n        .eventMonitor_cameraName{\r\n\t\t  text-align: left;\r\n\t\t  padding: 8px;\r\n\t\t  word-wrap:break-word;\r\n          width: 400px;\r\n         }\r\n        .details {\r\n\t\t  text-align: left;\r\n\t\t  padding: 8px;\r\n\t\t  word-wrap:break-word;\r\n          width: 800px;\r\n\t\t}\r\n\t\ttable {\r\n\t\t  font-family: arial, sans-serif;\r\n\t\t  border-collapse: collapse;\r\n\t\t}\r\n\r\n\t\ttd, th {\r\n\t\t  border: 1px solid #dddddd;\r\n\t\t  text-align: left;\r\n\t\t  padding: 8px;\r\n\t\t  word-wrap:break-word;\r\n\t\t}\r\n    </style>\r\n</head>";

        /// <summary>
        /// Style block for the event report. Compared with Header it has tighter column padding and
        /// a smaller cameraName class, and it adds the container and bottom-right classes.
        /// </summary>
        private const string _Header = "<head>\r\n    <style>\r\n\t\t.row {\r\n\t\t  margin-left:-5px;\r\n\t\t  margin-right:-5px;\r\n\t\t}\r\n\t\t.column {\r\n\t\t  float: left;\r\n\t\t  padding: 3px;\r\n          height: 180px;\r\n\t\t}\r\n\r\n        .cameraName {\r\n\t\t  width: 200px;\r\n\t\t  height:55px;\t\t \r\n\t\t  font-size:11px;\t  \r\n\t\t  vertical-align: middle;\r\n\t\t  white-space: nowrap;\r\n\t\t  overflow: hidden;\r\n\t\t  text-overflow: ellipsis;\r\n\t\t}\r\n\r\n        .eventMonitor_cameraName{\r\n\t\t  text-align: left;\r\n\t\t  padding: 8px;\r\n\t\t  word-wrap:break-word;\r\n          width: 400px;\r\n         }\r\n        .details {\r\n\t\t  text-align: left;\r\n\t\t  padding: 8px;\r\n\t\t  word-wrap:break-word;\r\n          width: 800px;\r\n\t\t}\r\n        .container {\r\n\t\t  position: relative;\r\n\t\t  text-align: center;\r\n\t\t  color: white;\r\n\t\t}\r\n\t\t.bottom-right {\r\n\t\t  position: absolute;\r\n\t\t  bottom: 1px;\r\n\t\t  right: 1px;\r\n\t\t  background:#fff;\r\n\t\t  color:#000;\r\n\t\t  padding:3px;\r\n\t\t  border:1px solid #000\r\n\t\t}\r\n\t\ttable {\r\n\t\t  font-family: arial, sans-serif;\r\n\t\t  border-collapse: collapse;\r\n\t\t}\r\n\r\n\t\ttd, th {\r\n\t\t  border: 1px solid #dddddd;\r\n\t\t  text-align: left;\r\n\t\t  padding: 8px;\r\n\t\t  word-wrap:break-word;\r\n\t\t}\r\n    </style>\r\n</head>";

        private const string _StartBody = "<body>";
        private const string _EndBody = "</body>";

        private const string _StartDiv = "<div>";
        private const string _EndDiv = "</div>";
        /// <summary>
        /// In the event report this replaces newlines inside the details text.
        /// </summary>
        private const string _Br = "</br>";
        private const string _StartTable = "<table>";
        private const string _EndTable = "</table>";
        private const string _StartTr = "<tr>";
        private const string _EndTr = "</tr>";

        private const string _StartTh = "<th>";
        private const string _EndTh = "</th>";
        private const string _StartTd = "<td>";
        private const string _EndTd = "</td>";
        /// <summary>
        /// Wider, wrapping camera cell for the event report; the encoded name also fills the title
        /// attribute.
        /// </summary>
        private const string _StartDivCameraEvenMonitor = "<div title=\"@CameraName\" class=\"eventMonitor_cameraName\">";

        private const string _StartImgBase64 = "<img height=\"@ImgHeight\" width=\"@ImgWidth\" src=\"data:image/png;base64,";
        private const string _EndImgBase64 = "\"/>";

        /// <summary>
        /// Fixed-width wrapper for the details column of the event report.
        /// </summary>
        private const string _StartDivDetails = "<div class=\"details\">";
        private const string _EndDivDetails = "</div>";

        #endregion
        #region Event monitor

        /// <summary>
        /// Writes a complete event report to fileName, replacing any existing file. The order is:
        /// html and style head, body and outer div, the headers key/value table, a break, the alarm
        /// table, then the closing tags. The writer uses StreamWriter's default UTF-8 encoding
        /// without a byte order mark, whereas the other two writers pass Encoding.UTF8 and so emit
        /// one.
        /// </summary>
        public static void WriteEventAsHtml(string fileName, Dictionary<string, string> headers, ObservableCollection<AlarmItemViewModel> contents)
        {
            StreamWriter stream = null;
            try
            {
                stream = new StreamWriter(fileName, false);
                stream.Write(StartHtml);
                stream.Write(stream.NewLine);
                stream.Write(_Header);

                stream.Write(stream.NewLine);
                stream.Write(_StartBody);
                stream.Write(_StartDiv);
                stream.Write(stream.NewLine);
                // The header table and the item table are written by separate helpers onto this
                // same writer, inside the outer div opened above and closed after them.
                WriteHtmlHeader(headers, stream);
                stream.Write(stream.NewLine);
                stream.Write(_Br);

                WriteEventHtmlContent(contents, stream);
                stream.Write(stream.NewLine);
                stream.Write(_EndDiv);
                stream.Write(_EndBody);
                stream.Write(stream.NewLine);
                stream.Write(EndHtml);
            }
            catch (Exception ex)
            {
                // Any failure, including a null argument reaching a foreach in a helper, is logged
                // under this method's name and swallowed. The caller gets no signal, and a partly
                // written file can remain.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // The stream is null only when the constructor itself threw; otherwise buffered
                // text is flushed and the file released even after an exception.
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }
        /// <summary>
        /// Appends a six-column table with one header row of localized titles, then one row per
        /// item in collection order. Each row holds the formatted time, the encoded camera name,
        /// the encoded event name, the detection image or a placeholder, the registered image or
        /// text, and the details text.
        /// </summary>
        private static void WriteEventHtmlContent(ObservableCollection<AlarmItemViewModel> contents, StreamWriter streamWriter)
        {
            var dateFormat = CultureInfo.CurrentCulture.DateTimeFormat;
            // Combines the current culture's short date and long time patterns, e.g. M/d/yyyy
            // h:mm:ss tt under en-US. It is computed once per report, not per row.
            var dateTimeFormat = string.Intern(dateFormat.ShortDatePattern + " " + dateFormat.LongTimePattern);
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(_StartDiv);
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(_StartTable);
            streamWriter.Write(streamWriter.NewLine);

            // Header table
            streamWriter.Write(_StartTr);
            streamWriter.Write(streamWriter.NewLine);
            // Resource titles are written unencoded, and their order must match the order of the
            // cells written for each item below.
            streamWriter.Write(_StartTh);
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(Resources.DateTime);
            streamWriter.Write(_EndTh);

            streamWriter.Write(_StartTh);
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(Resources.Camera);
            streamWriter.Write(_EndTh);

            streamWriter.Write(_StartTh);
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(Resources.EventName);
            streamWriter.Write(_EndTh);

            streamWriter.Write(_StartTh);
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(Resources.Detected);
            streamWriter.Write(_EndTh);

            streamWriter.Write(_StartTh);
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(Resources.Registered);
            streamWriter.Write(_EndTh);

            streamWriter.Write(_StartTh);
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(Resources.Details);
            streamWriter.Write(_EndTh);
            streamWriter.Write(_EndTr);

            // Content
            foreach (var content in contents)
            {
                streamWriter.Write(_StartTr);

                streamWriter.Write(streamWriter.NewLine);
                streamWriter.Write(_StartTd);
                streamWriter.Write(content.DateItem.ToString(dateTimeFormat));
                streamWriter.Write(streamWriter.NewLine);
                streamWriter.Write(_EndTd);

                streamWriter.Write(_StartTd);
                // Encoded once and reused for the title attribute and the visible text. HtmlEncode
                // also escapes double quotes, so the name cannot end the attribute early.
                var eventCameraName = WebUtility.HtmlEncode(content.CameraInfo.CameraName);
                streamWriter.Write(_StartDivCameraEvenMonitor.Replace(CameraNameParam, eventCameraName));
                streamWriter.Write(eventCameraName);
                streamWriter.Write(_EndDiv);

                streamWriter.Write(_EndTd);

                streamWriter.Write(_StartTd);
                streamWriter.Write(WebUtility.HtmlEncode(content.EventName));
                streamWriter.Write(_EndTd);

                streamWriter.Write(streamWriter.NewLine);
                streamWriter.Write(_StartTd);

                // The size starts at zero and is taken from the detection bitmap only when one
                // exists.
                int detectionWidth = 0;
                int detectionHeight = 0;
                if (content.BitmapDetection != null)
                {
                    detectionWidth = (int)content.BitmapDetection.Width;
                    detectionHeight = (int)content.BitmapDetection.Height;
                }
                // Fits the image within 200 by 100. For 640 by 480, height becomes
                // round(480*200/640)=150 and width 200; 150 still exceeds 100, so width becomes
                // round(200*100/150)=133 and height 100. The product is cast to double before
                // dividing, so the result is rounded rather than truncated.
                if (detectionWidth > ImageMaxWidth)
                {
                    detectionHeight = (int)Math.Round((double)(detectionHeight * ImageMaxWidth) / detectionWidth);
                    detectionWidth = ImageMaxWidth;
                }
                if (detectionHeight > ImageMaxHeight)
                {
                    detectionWidth = (int)Math.Round((double)(detectionWidth * ImageMaxHeight) / detectionHeight);
                    detectionHeight = ImageMaxHeight;
                }
                // The computed size is used only when detection data is present. Otherwise a
                // resource placeholder image is embedded at a fixed 100 by 100.
                if (!string.IsNullOrEmpty(content.Base64Detection))
                {
                    streamWriter.Write(_StartImgBase64.Replace(ImgWidthParam, detectionWidth.ToString()).Replace(ImgHeightParam, detectionHeight.ToString()));
                    streamWriter.Write(content.Base64Detection);
                }
                else
                {
                    streamWriter.Write(_StartImgBase64.Replace(ImgWidthParam, "100").Replace(ImgHeightParam, "100"));
                    streamWriter.Write(BaseViewModel.ConvertBitmapToBase64(Resources.noimage_light_60x60_transparent));
                }
                
                streamWriter.Write(_EndImgBase64);
                streamWriter.Write(streamWriter.NewLine);
                streamWriter.Write(_EndTd);

                streamWriter.Write(streamWriter.NewLine);
                streamWriter.Write(_StartTd);
                streamWriter.Write(streamWriter.NewLine);

                // When a registered bitmap exists, this column shows its image scaled with the
                // same 200 by 100 rule; otherwise it shows the encoded registered text. Each
                // branch closes the td opened above itself, so changes must keep exactly one EndTd
                // per branch.
                int registeredWidth, registeredHeight;
                if (content.BitmapRegistered != null)
                {
                    registeredWidth = (int)content.BitmapRegistered.Width;
                    registeredHeight = (int)content.BitmapRegistered.Height;
                    if (registeredWidth > ImageMaxWidth)
                    {
                        registeredHeight = (int)Math.Round((double)(registeredHeight * ImageMaxWidth) / registeredWidth);
                        registeredWidth = ImageMaxWidth;
                    }
                    if (registeredHeight > ImageMaxHeight)
                    {
                        registeredWidth = (int)Math.Round((double)(registeredWidth * ImageMaxHeight) / registeredHeight);
                        registeredHeight = ImageMaxHeight;
                    }
                    streamWriter.Write(_StartImgBase64.Replace(ImgWidthParam, registeredWidth.ToString()).Replace(ImgHeightParam, registeredHeight.ToString()));
                    streamWriter.Write(content.Base64Registered);
                    // Writes the same literal as _EndImgBase64, closing the src attribute and the
                    // tag.
                    streamWriter.Write("\"/>");
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(_EndTd);                   
                }
                else
                {
                    streamWriter.Write(WebUtility.HtmlEncode(content.RegisteredText));
                    streamWriter.Write(_EndTd);
                    streamWriter.Write(streamWriter.NewLine);
                }

                streamWriter.Write(_StartTd);
                streamWriter.Write(_StartDivDetails);
                // Encoding runs before newlines become break tags; reversing the two would escape
                // the tags into visible text. Null details leave the details div empty.
                if (content.Details != null) streamWriter.Write(WebUtility.HtmlEncode(content.Details).Replace(Environment.NewLine, _Br));
                streamWriter.Write(_EndDiv);
                streamWriter.Write(_EndTd);

                streamWriter.Write(streamWriter.NewLine);
                streamWriter.Write(_EndTr);
            }
            streamWriter.Write(_EndTable);
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(_EndDiv);
        }
        #endregion
        #region CSV helper

        /// <summary>
        /// Writes an optional header line, then each inner list as one comma-joined line, to a
        /// UTF-8 file with a byte order mark, replacing any existing file. Cells are written
        /// verbatim, with no quoting applied here.
        /// </summary>
        public static void WriteCSV(string fileName, List<string> headers, List<List<string>> contents)
        {
            StreamWriter stream = null;
            try
            {
                stream = new StreamWriter(fileName, false, Encoding.UTF8);
                // A null headers list only skips the header line. A null contents list throws at
                // Count and ends in the catch below.
                if (headers != null)
                {
                    stream.Write(string.Join(CSVSeparator, headers));
                    stream.Write(stream.NewLine);
                }
                var count = contents.Count;
                foreach (var item in contents)
                {
                    stream.Write(string.Join(CSVSeparator, item));
                    if (contents.IndexOf(item) < count)
                    {
                        stream.Write(stream.NewLine);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged under this method's name and swallowed; lines already
                // written stay in the file once it is flushed in finally.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        #endregion
        #region HTML Recorded Thumbnail helper

        /// <summary>
        /// Writes the recorded-thumbnail report to fileName as UTF-8 with a byte order mark. The
        /// order is: head with the Header styles, a break, the headers key/value table, another
        /// break, the card grid from WriteHtmlContent, then the closing tags. Exceptions are logged
        /// and swallowed, as in the other writers.
        /// </summary>
        public static void WriteRecordedThumbnailAsHtml(string fileName, Dictionary<string, string> headers, 
            ObservableCollection<ThumbnailSearchItem> contents)
        {
            StreamWriter stream = null;
            try
            {
                stream = new StreamWriter(fileName, false, Encoding.UTF8);
                stream.Write(StartHtml);
                stream.Write(stream.NewLine);
                stream.Write(Header);

                stream.Write(stream.NewLine);
                stream.Write(StartBody);
                stream.Write(stream.NewLine);
                stream.Write(Br);
                // This is the same header-table helper the event report uses, so a change there
                // affects both reports.
                WriteHtmlHeader(headers, stream);
                stream.Write(stream.NewLine);
                stream.Write(Br);

                WriteHtmlContent(contents, stream);
                stream.Write(stream.NewLine);
                stream.Write(EndBody);
                stream.Write(stream.NewLine);
                stream.Write(EndHtml);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Emits a two-column table with one row per dictionary entry, in the dictionary's
        /// enumeration order. The encoded key goes in the fixed-width cell and the value goes
        /// beside it, one div per line. A null headers dictionary throws at the foreach and is
        /// handled by the caller's catch.
        /// </summary>
        private static void WriteHtmlHeader(Dictionary<string, string> headers, StreamWriter streamWriter)
        {
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(StartTable);
            foreach (var kv in headers)
            {
                streamWriter.Write(streamWriter.NewLine);
                streamWriter.Write(StartTr);
                streamWriter.Write(streamWriter.NewLine);
                streamWriter.Write(StartTdHeader);
                streamWriter.Write(WebUtility.HtmlEncode(kv.Key));
                streamWriter.Write(EndTd);
                streamWriter.Write(streamWriter.NewLine);
                streamWriter.Write(StartTd);
                // Split receives the newline's characters one by one. With a two-character newline
                // such as CR LF, the text "a\r\nb" yields "a", "" and "b", so an empty div is
                // written between the lines. A null value leaves the cell empty.
                var values = kv.Value?.Split(Environment.NewLine.ToCharArray());
                if (values != null)
                {
                    foreach (var item in values)
                    {
                        streamWriter.Write(StartDiv);
                        streamWriter.Write(WebUtility.HtmlEncode(item));
                        streamWriter.Write(EndDiv);
                        streamWriter.Write(streamWriter.NewLine);
                    }
                }
                streamWriter.Write(EndTd);
                streamWriter.Write(streamWriter.NewLine);
                streamWriter.Write(EndTr);
            }
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(EndTable);
            streamWriter.Write(streamWriter.NewLine);
        }

        /// <summary>
        /// Flattens the search results: every thumbnail in each item's ListThumbnail becomes a
        /// floating card. Each card is a small table with a date row, a camera row, an optional
        /// plate or code row and an image row. All cards sit inside one row div and wrap through
        /// the float layout defined in Header.
        /// </summary>
        private static void WriteHtmlContent(ObservableCollection<ThumbnailSearchItem> contents, StreamWriter streamWriter)
        {
            var dateFormat = CultureInfo.CurrentCulture.DateTimeFormat;
            // Same culture-based pattern as in the event report, computed once for the whole grid.
            var dateTimeFormat = string.Intern(dateFormat.ShortDatePattern + " " + dateFormat.LongTimePattern);
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(StartDivRow);
            foreach (var item in contents)
            {
                foreach (var content in item.ListThumbnail)
                {
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(StartDivColumn);

                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(StartTable);
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(StartTr);
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(StartTdDateTime);

                    // The resource label is written unencoded; the camera name and the plate below
                    // come from data and are encoded.
                    streamWriter.Write(Resources.DateLabel + ": " + content.DateThumbnailItem.ToString(dateTimeFormat));
                    streamWriter.Write(EndTd);
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(EndTr);

                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(StartTr);
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(StartTdDateTime);

                    var thumbnailCameraName = WebUtility.HtmlEncode(content.CameraInfo.CameraName);
                    streamWriter.Write(StartDivCamera.Replace(CameraNameParam, thumbnailCameraName));
                    streamWriter.Write(Resources.CameraTitle + ": " + thumbnailCameraName);
                    streamWriter.Write(EndDiv);
                    streamWriter.Write(EndTd);
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(EndTr);

                    // The row appears only when a plate number is present. Its label reads as a
                    // code for Genesis and Container sources and as a plate otherwise, by
                    // comparison with the lower-cased enum names.
                    if (!string.IsNullOrEmpty(content.PlateNumber))
                    {
                        streamWriter.Write(streamWriter.NewLine);
                        streamWriter.Write(StartTr);
                        streamWriter.Write(streamWriter.NewLine);
                        streamWriter.Write(StartTdDateTime);
                        if (content.SourceType == Constants.SystemType.Genesis.ToString().ToLower() ||
                    content.SourceType == Constants.SystemType.Container.ToString().ToLower())
                        {
                            streamWriter.Write(DevItemLabel + " " + Resources.CodeTitle + ":" + EndDiv);
                        }
                        else
                        {
                            streamWriter.Write(DevItemLabel + " " + Resources.PlateLabel + ":" + EndDiv);
                        }

                        var plateNumber = WebUtility.HtmlEncode(content.PlateNumber);
                        streamWriter.Write(DevItemContent.Replace(PlateParam, plateNumber) + " " + plateNumber + EndDiv);

                        streamWriter.Write(EndTd);
                        streamWriter.Write(streamWriter.NewLine);
                        streamWriter.Write(EndTr);
                    }
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(StartTrImage);

                    // A case-insensitive match on the LPR source type selects the container-class
                    // cell; other sources use a plain cell.
                    var isLpr = content.SourceType.ToString().ToLower().Equals(Constants.SystemType.LPR.ToString().ToLower());
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(isLpr ? StartTdLRP : StartTd);
                    streamWriter.Write(streamWriter.NewLine);
                    // Uses the same width-first, then height fit as the event report. For example,
                    // 300 by 80 becomes 200 by round(80*200/300)=53, and the height check is then
                    // skipped.
                    var width = (int)content.ThumbnailImage.Width;
                    var height = (int)content.ThumbnailImage.Height;
                    if (width > ImageMaxWidth)
                    {
                        height = (int)Math.Round((double)(height * ImageMaxWidth) / width);
                        width = ImageMaxWidth;
                    }
                    if (height > ImageMaxHeight)
                    {
                        width = (int)Math.Round((double)(width * ImageMaxHeight) / height);
                        height = ImageMaxHeight;
                    }
                    streamWriter.Write(StartImgBase64.Replace(ImgWidthParam, width.ToString())
                        .Replace(ImgHeightParam, height.ToString()));
                    streamWriter.Write(content.ThumbnailBase64);
                    streamWriter.Write(EndImgBase64);
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(EndTd);

                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(EndTr);
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(EndTable);
                    streamWriter.Write(streamWriter.NewLine);
                    streamWriter.Write(EndDiv);
                }
            }
            streamWriter.Write(streamWriter.NewLine);
            streamWriter.Write(EndDiv);
        }
        #endregion

        #region HTML Content

        /// <summary>
        /// Base64 PNG payloads written after the data:image/png;base64, prefix by
        /// CreateHtmlImageColor. The Excluded variants are chosen when a swatch is requested with
        /// isExcluded set.
        /// </summary>
        public static readonly string Base64Black = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAYAAAAfSC3RAAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOwgAADsIBFShKgAAAACFJREFUOE9jZGBg+A/EJAMmKE0yGNWIB4xqxAPorZGBAQBF1QEbe1a8pgAAAABJRU5ErkJggg==";
        public static readonly string Base64BlackExcluded = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAYAAAAfSC3RAAAABGdBTUEAALGPC/xhBQAAAAlwSFlzAAAOwgAADsIBFShKgAAAAGFJREFUOE+d0sENgDAIQFHcw6P7b+YM2F9jFIFaNHmxhfxbFxHRpvTt69b/hNNadJ39MvOIYJeZVwRzCQUR3MBIIoTDbhAhHH5F8MOJCHYwGeG+FCKch2KEX5HyYOPFkOgBOO3GwZTs/e8AAAAASUVORK5CYII=";
        public static readonly string Base64Gray = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAUSURBVChTY2ggGowqHVVKtNKGBgDEkSYQ8DEzSAAAAABJRU5ErkJggg==";
        public static readonly string Base64GrayExcluded = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAABfSURBVChTjcq7EYAwDMBQhzkoGYuSlh28Ay0l67ED4sjxCY4dVSpeUlVpaF63Lq8bbpnGmF6OCejtyKNvR1VaOLLp35FBTUclrTn6UMfRQ31HmYaOTtriKO390OJE5ADduynIxtNi3wAAAABJRU5ErkJggg==";
        public static readonly string Base64White = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAaSURBVChTY/z//z8DcYAJShMBRpWOdKUMDAAkpwMZoYUIUwAAAABJRU5ErkJggg==";
        public static readonly string Base64WhiteExcluded = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAABUSURBVChTjcq5EYBADMVQ0wdk0H9l0MJHDAzH4rWtQNEbJFmhbVoMmraOM8/p6Siht6OIvh11aePIp39HDnUdtbTn6EMDRw+NHV00dXTQiiMrOkk7unoMm3xT9akAAAAASUVORK5CYII=";
        public static readonly string Base64SaddleBrown = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAWSURBVChTY+h2FSYSjSodVUq0UldhAMMKrc0kVKYxAAAAAElFTkSuQmCC";
        public static readonly string Base64SaddleBrownExcluded = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAABiSURBVChTjcq7DYAwDABRhw0QLSUNg7AI67ADazEFYoUcIuITEttXXfHCMnXiaN7aJq0abh0Pm16OMejtSKNvR1WaOSrTv6MCLTrKac3RhyqOHqo7StR0dFKPo7D3g8eJSASV8CkrN5JxAwAAAABJRU5ErkJggg==";
        public static readonly string Base64Orange = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAuSURBVChTjcfBCQAgDACx7r9H59R/wEPIJ3P2lw8++OCDDz744IMPPvjgg3/aufIMQaDIOOT+AAAAAElFTkSuQmCC";
        public static readonly string Base64OrangeExcluded = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAABdSURBVChTjcq7EYAwDMBQhxGoKdmRGRiErVgBVgDlyPEJjm1VKl46Fom0T2NX1gzXz6tPL8c49HZk0bejJq0c6fTvSKGqo5q2HH2o4eihtqNCXUeZRhylbQg5ETkB5H4p7AdLztEAAAAASUVORK5CYII=";
        public static readonly string Base64Yellow = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAtSURBVChTjcexCQAwDMCw/P90ugtiClo0u7988MEHH3zwwQcffPDBBx/8aecB+5OGiKRqzOUAAAAASUVORK5CYII=";
        public static readonly string Base64YellowExcluded = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAABZSURBVChTjcrRDYAwCABR3EP/uv9mugKe0RQBbWletZBbVKVyjq0J6dS+Nr5xm90d3DbrHWybvTvYKwgd3NDlDnHGZ4c4/3Vww6CDvcYdnt+0w3UrHaqdqpxJkWM1GrSHIwAAAABJRU5ErkJggg==";
        public static readonly string Base64Green = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAtSURBVChTjcexCQAwDMCwnJ7TuwtiClo0s9988MEHH3zwwQcffPDBBx/8ZecBQxdiATMjfyQAAAAASUVORK5CYII=";
        public static readonly string Base64GreenExcluded = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAABbSURBVChTjcoxFYAwDADRFAusjEhDCEKQhoV64Hj00VLSJDfd8JPsEikf61TWDDdvp08fxzj0dWTR1tGQdo50+nekUNVRT0eOPtRwVKntqFDX0U0jjlJeQk5ELoWdKMisva5LAAAAAElFTkSuQmCC";
        public static readonly string Base64Blue = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAtSURBVChTjcexCQAgAASx339p7QMeQppsO9988MEHH3zwwQcffPDBBx/8w84F2gbDPf8y+6oAAAAASUVORK5CYII=";
        public static readonly string Base64BlueExcluded = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAABcSURBVChTjdJLDoAgDADReg+Wev+TcQYYSQj9iJS8YEtm6SXSJHFqebhJD2q5x2Bfo9lBvUaqw5o828EsS+jg99dXB7/vOth930Etvx3mdOowPokO2a7xH+Q6aR3cdrnPWeBThgAAAABJRU5ErkJggg==";
        public static readonly string Base64DarkViolet = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAXSURBVChTY5jCcJlINKp0VCnRShkuAwARtxLsY2CuywAAAABJRU5ErkJggg==";
        public static readonly string Base64DarkVioletExcluded = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAABfSURBVChTjcq7EYAwDMBQhzlSshAle7EDJcOwAi07II4cn+DYVqXipUlWCTTmoStrhpu3xaeXYxx6O7Lo21GTVo50+nekUNVRTVuOPtRw9FDbUaGuo5NGHKU99xEnIgeqXSmvaH3buwAAAABJRU5ErkJggg==";
        public static readonly string Base64HotPink = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAaSURBVChTY/yfuYWBOMAEpYkAo0pHulIGBgAVfAI4uWJNzQAAAABJRU5ErkJggg==";
        public static readonly string Base64HotPinkExcluded = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAABgSURBVChTjcrNFUAwEADhjRKcHbWjEDel6IW2aEHGk+cnkt2d0xy+cIyrONqXqUmrhmuH2aaXYwx6O9Lo21GVZo7K9O+oQIuOclpz9KGKo4fqjhI1HZ3U4yhsXe9xIhIBJi8qZKNJ2o4AAAAASUVORK5CYII=";
        public static readonly string Base64OrangeRed = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAuSURBVChTjcfBCQAgDACxLtf9R9J/wEPIJ3P2lw8++OCDDz744IMPPvjgg3/auYGC+BE5ntYhAAAAAElFTkSuQmCC";
        public static readonly string Base64OrangeRedExcluded = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAABcSURBVChTjcq7EYAwDMBQhxGoKWkYhP1LGlaAFUA5cnyCY1uVipeOWSLty9iVNcP10+rTyzEOvR1Z9O2oSStHOv07UqjqqKYtRx9qOHqo7ahQ11GmEUdpG0JORE7VHimM9O6epwAAAABJRU5ErkJggg==";
        public static readonly string Base64Gold = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAAuSURBVChTjcfBCQAgDACx7r9gx9F/wEPIJ3P2lw8++OCDDz744IMPPvjgg3/aufdXZ+jDJvqgAAAAAElFTkSuQmCC";
        public static readonly string Base64GoldExcluded = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAIAAACQKrqGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAABcSURBVChTjcq7EYAwDMBQhxGoKVmFqRmEhhVgBVCOHJ/g2Fal4qVjkUj7NHZlzXD9vPr0coxDb0cWfTtq0sqRTv+OFKo6qmnL0Ycajh5qOyrUdZRpxFHahpATkRPsgCoe4VzfVQAAAABJRU5ErkJggg==";

        /// <summary>
        /// Larger swatch payloads. CreateHtmlImageColor maps the orange, red and gold keys to
        /// these, and in excluded mode isLPR selects between the plain and Excluded orange.
        /// </summary>
        public static readonly string Base64OrangeLPR = "iVBORw0KGgoAAAANSUhEUgAAABoAAAAaCAIAAAAmKNuZAAAACXBIWXMAAA7EAAAOxAGVKw4bAAAAB3RJTUUH5wcRBwkYWvFY6gAAAAd0RVh0QXV0aG9yAKmuzEgAAAAMdEVYdERlc2NyaXB0aW9uABMJISMAAAAKdEVYdENvcHlyaWdodACsD8w6AAAADnRFWHRDcmVhdGlvbiB0aW1lADX3DwkAAAAJdEVYdFNvZnR3YXJlAF1w/zoAAAALdEVYdERpc2NsYWltZXIAt8C0jwAAAAh0RVh0V2FybmluZwDAG+aHAAAAB3RFWHRTb3VyY2UA9f+D6wAAAAh0RVh0Q29tbWVudAD2zJa/AAAABnRFWHRUaXRsZQCo7tInAAAAJUlEQVRIiWN8FaLBQD3AREWzRo0bNW7UuFHjRo0bNW7UOJoaBwAPsAGaF8LJSAAAAABJRU5ErkJggg==";
        public static readonly string Base64OrangeLPRExcluded = "iVBORw0KGgoAAAANSUhEUgAAABoAAAAaCAYAAACpSkzOAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAAHdElNRQfnBxEHCRha8VjqAAAAB3RFWHRBdXRob3IAqa7MSAAAAAx0RVh0RGVzY3JpcHRpb24AEwkhIwAAAAp0RVh0Q29weXJpZ2h0AKwPzDoAAAAOdEVYdENyZWF0aW9uIHRpbWUANfcPCQAAAAl0RVh0U29mdHdhcmUAXXD/OgAAAAt0RVh0RGlzY2xhaW1lcgC3wLSPAAAACHRFWHRXYXJuaW5nAMAb5ocAAAAHdEVYdFNvdXJjZQD1/4PrAAAACHRFWHRDb21tZW50APbMlr8AAAAGdEVYdFRpdGxlAKju0icAAACWSURBVEhLvc3REYIwEAbhAynGEizEoq2FGnR0lhEGkIRLcr/7tG9fN96vbxN3eTyt/74skNdt0EIzQjJojZAE2iMUDh0hFAqlEAqDcgiFQGcINUMehJogL0LVUAlCVVApQsVQDUJFUC1CbqgFIRfUitApFIFQFopCKAlFInQIRSP0AykQ2kAqhBZIidAEqRHq/4GYmX0AwLxPYDnqQGQAAAAASUVORK5CYII=";
        public static readonly string Base64RedLPR = "iVBORw0KGgoAAAANSUhEUgAAABoAAAAaCAIAAAAmKNuZAAAACXBIWXMAAA7EAAAOxAGVKw4bAAAAB3RJTUUH5wcRBwsVFnZG1QAAAAd0RVh0QXV0aG9yAKmuzEgAAAAMdEVYdERlc2NyaXB0aW9uABMJISMAAAAKdEVYdENvcHlyaWdodACsD8w6AAAADnRFWHRDcmVhdGlvbiB0aW1lADX3DwkAAAAJdEVYdFNvZnR3YXJlAF1w/zoAAAALdEVYdERpc2NsYWltZXIAt8C0jwAAAAh0RVh0V2FybmluZwDAG+aHAAAAB3RFWHRTb3VyY2UA9f+D6wAAAAh0RVh0Q29tbWVudAD2zJa/AAAABnRFWHRUaXRsZQCo7tInAAAAJUlEQVRIiWO8wMLCQD3AREWzRo0bNW7UuFHjRo0bNW7UOJoaBwCdNwEMXKv50QAAAABJRU5ErkJggg==";
        public static readonly string Base64RedLPRExcluded = "iVBORw0KGgoAAAANSUhEUgAAABoAAAAaCAYAAACpSkzOAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAAHdElNRQfnBxEHCxUWdkbVAAAAB3RFWHRBdXRob3IAqa7MSAAAAAx0RVh0RGVzY3JpcHRpb24AEwkhIwAAAAp0RVh0Q29weXJpZ2h0AKwPzDoAAAAOdEVYdENyZWF0aW9uIHRpbWUANfcPCQAAAAl0RVh0U29mdHdhcmUAXXD/OgAAAAt0RVh0RGlzY2xhaW1lcgC3wLSPAAAACHRFWHRXYXJuaW5nAMAb5ocAAAAHdEVYdFNvdXJjZQD1/4PrAAAACHRFWHRDb21tZW50APbMlr8AAAAGdEVYdFRpdGxlAKju0icAAACYSURBVEhLtc3JDYNAEAXRxpp8kA+OwgdHSxxARGMVshE7s/SvU91eM4QQTVz7ftrj97JAxq7XQn+EZNASIQm0RcgdOkLIFTpDyA26QsgFukOoGkpBqApKRagYykGoCMpFKBsqQSgLKkUoGapBKAmqRegW8kDoEvJC6BTyROgQ8kZoBykQWkEqhGZIidAEqRFq4ucV1YiZ2RfBFE+MRYJ7zwAAAABJRU5ErkJggg==";
        public static readonly string Base64Golden = "iVBORw0KGgoAAAANSUhEUgAAABoAAAAaCAIAAAAmKNuZAAAACXBIWXMAAA7EAAAOxAGVKw4bAAAAB3RJTUUH5wcRBgUqP1EsUQAAAAd0RVh0QXV0aG9yAKmuzEgAAAAMdEVYdERlc2NyaXB0aW9uABMJISMAAAAKdEVYdENvcHlyaWdodACsD8w6AAAADnRFWHRDcmVhdGlvbiB0aW1lADX3DwkAAAAJdEVYdFNvZnR3YXJlAF1w/zoAAAALdEVYdERpc2NsYWltZXIAt8C0jwAAAAh0RVh0V2FybmluZwDAG+aHAAAAB3RFWHRTb3VyY2UA9f+D6wAAAAh0RVh0Q29tbWVudAD2zJa/AAAABnRFWHRUaXRsZQCo7tInAAAAJUlEQVRIiWN82MPNQD3AREWzRo0bNW7UuFHjRo0bNW7UOJoaBwCgDAGs22eGnwAAAABJRU5ErkJggg==";
        public static readonly string Base64GoldenExcluded = "iVBORw0KGgoAAAANSUhEUgAAABoAAAAaCAYAAACpSkzOAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAAHdElNRQfnBxEGBSo/USxRAAAAB3RFWHRBdXRob3IAqa7MSAAAAAx0RVh0RGVzY3JpcHRpb24AEwkhIwAAAAp0RVh0Q29weXJpZ2h0AKwPzDoAAAAOdEVYdENyZWF0aW9uIHRpbWUANfcPCQAAAAl0RVh0U29mdHdhcmUAXXD/OgAAAAt0RVh0RGlzY2xhaW1lcgC3wLSPAAAACHRFWHRXYXJuaW5nAMAb5ocAAAAHdEVYdFNvdXJjZQD1/4PrAAAACHRFWHRDb21tZW50APbMlr8AAAAGdEVYdFRpdGxlAKju0icAAACcSURBVEhLtc0rDoNgFAXhC7ZsoAmSBXYhCLZYVYXDQ6YpBCiP/3HPqHFf8W4fo4mruqeVv5cFMrw+WmhGSAatEZJAe4TcoSOEXKEzhNygK4RcoDuEsqEQhLKgUISSoRiEkqBYhKKhFISioFSEgqEchIKgXIRuIQ+ELiEvhE4hT4QOIW+E/iAFQhtIhdACKRH6QmqEir5uRjViZjYBrnZP1mvHgDIAAAAASUVORK5CYII=";
        public static readonly string Base64Beige = "iVBORw0KGgoAAAANSUhEUgAAABoAAAAZCAIAAACgvKk3AAAACXBIWXMAAA7EAAAOxAGVKw4bAAAAB3RJTUUH5wcRBgccwt3bSgAAAAd0RVh0QXV0aG9yAKmuzEgAAAAMdEVYdERlc2NyaXB0aW9uABMJISMAAAAKdEVYdENvcHlyaWdodACsD8w6AAAADnRFWHRDcmVhdGlvbiB0aW1lADX3DwkAAAAJdEVYdFNvZnR3YXJlAF1w/zoAAAALdEVYdERpc2NsYWltZXIAt8C0jwAAAAh0RVh0V2FybmluZwDAG+aHAAAAB3RFWHRTb3VyY2UA9f+D6wAAAAh0RVh0Q29tbWVudAD2zJa/AAAABnRFWHRUaXRsZQCo7tInAAAAJElEQVQ4jWM8vjCdgXqAiYpmjRo3atyocaPGjRo3atyocagAALojAgGsgTL1AAAAAElFTkSuQmCC";
        /// <summary>
        /// Used for the Violet key in normal mode, and in excluded mode only when isLPR is true;
        /// otherwise an excluded Violet uses Base64DarkVioletExcluded.
        /// </summary>
        public static readonly string Base64Violet = "iVBORw0KGgoAAAANSUhEUgAAAA4AAAAOCAYAAAAfSC3RAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAAhSURBVDhPY2yXPPWfgQzABKVJBqMa8YBRjXgAvTUyMAAAq2YChVmChGwAAAAASUVORK5CYII=";

        /// <summary>
        /// Returns a 13 by 13 bordered img tag for a colour swatch. colorName is looked up with the
        /// default, case-sensitive comparer in one of two tables chosen by isExcluded. The keys are
        /// System.Drawing known-colour names and a few hex strings. When the name is absent from
        /// the chosen table, the tag is still returned, with an empty data URI. Both tables are
        /// rebuilt on every call.
        /// </summary>
        public static string CreateHtmlImageColor(string colorName, bool isExcluded, bool isLPR = false)
        {
            var sb = new StringBuilder();
            int width = 13;
            int height = 13;
            // The width and height placeholders are filled before the payload is appended, so the
            // string ends open inside src.
            sb.Append(StartImgColorBase64.Replace(ImgWidthParam, width.ToString()).Replace(ImgHeightParam, height.ToString()));

            //!isExcluded
            var colors = new Dictionary<string, string>();
            // Several hex keys share a payload with a named colour; for example, #EA5428 and
            // Orange both resolve to Base64OrangeLPR.
            colors.Add(System.Drawing.Color.Black.Name, Base64Black);
            colors.Add(System.Drawing.Color.Gray.Name, Base64Gray);
            colors.Add(System.Drawing.Color.White.Name, Base64White);
            colors.Add("#81481F", Base64SaddleBrown);
            colors.Add(System.Drawing.Color.Brown.Name, Base64SaddleBrown);
            colors.Add("#EA5428", Base64OrangeLPR);
            colors.Add(System.Drawing.Color.Orange.Name, Base64OrangeLPR);
            colors.Add("#FEFE54", Base64Yellow);
            colors.Add(System.Drawing.Color.Yellow.Name, Base64Yellow);
            colors.Add("#377E22", Base64Green);
            colors.Add(System.Drawing.Color.Green.Name, Base64Green);
            colors.Add("#0000F4", Base64Blue);
            colors.Add(System.Drawing.Color.Blue.Name, Base64Blue);
            colors.Add(System.Drawing.Color.DarkViolet.Name, Base64DarkViolet);
            colors.Add(System.Drawing.Color.HotPink.Name, Base64HotPink);
            colors.Add("#D00404", Base64RedLPR);
            colors.Add(System.Drawing.Color.Red.Name, Base64RedLPR);
            colors.Add(Color.Gold.Name, Base64Golden);
            colors.Add(Color.Violet.Name, Base64Violet);
            colors.Add(Utilities.FirstCharToUpper(Constants.ColorValue.golden.ToString()), Base64Golden);
            colors.Add(Utilities.FirstCharToUpper(Constants.ColorValue.beige.ToString()), Base64Beige);
            colors.Add("#E18C0B", Base64Golden);
            //isExcluded
            var colorsExcluded = new Dictionary<string, string>();
            // Has the same 22 keys as the normal table. isLPR changes only the #EA5428, Orange and
            // Violet entries, and the golden and beige keys keep their non-excluded payloads here.
            colorsExcluded.Add(System.Drawing.Color.Black.Name, Base64BlackExcluded);
            colorsExcluded.Add(System.Drawing.Color.Gray.Name, Base64GrayExcluded);
            colorsExcluded.Add(System.Drawing.Color.White.Name, Base64WhiteExcluded);
            colorsExcluded.Add("#81481F", Base64SaddleBrownExcluded);
            colorsExcluded.Add(System.Drawing.Color.Brown.Name, Base64SaddleBrownExcluded);
            colorsExcluded.Add("#EA5428", isLPR ? Base64OrangeLPR : Base64OrangeLPRExcluded);
            colorsExcluded.Add(System.Drawing.Color.Orange.Name, isLPR ? Base64OrangeLPR : Base64OrangeLPRExcluded);
            colorsExcluded.Add("#FEFE54", Base64YellowExcluded);
            colorsExcluded.Add(System.Drawing.Color.Yellow.Name, Base64YellowExcluded);
            colorsExcluded.Add("#377E22", Base64GreenExcluded);
            colorsExcluded.Add(System.Drawing.Color.Green.Name, Base64GreenExcluded);
            colorsExcluded.Add("#0000F4", Base64BlueExcluded);
            colorsExcluded.Add(System.Drawing.Color.Blue.Name, Base64BlueExcluded);
            colorsExcluded.Add(System.Drawing.Color.DarkViolet.Name, Base64DarkVioletExcluded);
            colorsExcluded.Add(System.Drawing.Color.HotPink.Name, Base64HotPinkExcluded);
            colorsExcluded.Add("#D00404", Base64RedLPRExcluded);
            colorsExcluded.Add(System.Drawing.Color.Red.Name, Base64RedLPRExcluded);
            colorsExcluded.Add(Color.Gold.Name, Base64GoldenExcluded);
            colorsExcluded.Add(Color.Violet.Name, isLPR ? Base64Violet : Base64DarkVioletExcluded);
            colorsExcluded.Add(Utilities.FirstCharToUpper(Constants.ColorValue.golden.ToString()), Base64Golden);
            colorsExcluded.Add(Utilities.FirstCharToUpper(Constants.ColorValue.beige.ToString()), Base64Beige);
            colorsExcluded.Add("#E18C0B", Base64GoldenExcluded);

            // For example, "Black" with isExcluded false appends Base64Black, while "black"
            // matches no key and leaves the src as the bare prefix.
            if (isExcluded && colorsExcluded.TryGetValue(colorName, out string color))
            {
                sb.Append(colorsExcluded[colorName]);
            }
            else if (!isExcluded && colors.TryGetValue(colorName, out color))
            {
                sb.Append(colors[colorName]);
            }
            // Closes the src attribute and the tag whether or not a payload was appended.
            sb.Append("\"/>");
            return sb.ToString();
        }

        /// <summary>
        /// Wraps an already encoded base64 image in an img tag 36 wide, with the height attribute
        /// set to the text auto. The string is inserted as given, with no encoding.
        /// </summary>
        public static string CreateFaceFilterImage(string imageBase64String)
        {
            var sb = new StringBuilder();
            int width = 36;
            sb.Append(StartImgBase64.Replace(ImgWidthParam, width.ToString()).Replace(ImgHeightParam, "auto"));
            sb.Append(imageBase64String);
            sb.Append("\"/>");
            return sb.ToString();
        }

        #endregion
    }
}
