// Stands in for Microsoft.Reporting.WebForms: a viewer that shows its data sources' rows as HTML tables,
// and a LocalReport whose Render gives a plain text PDF of those rows. Sub-reports named in the .rdlc
// (when the file exists) raise SubreportProcessing so the page can hand them their data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;

namespace Microsoft.Reporting.WebForms
{
    public enum ProcessingMode
    {
        Local,
        Remote
    }

    public enum ZoomMode
    {
        Percent,
        PageWidth,
        FullPage
    }

    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    public class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public class ReportParameterInfo
    {
        public string Name { get; set; }
        public IList<string> Values { get; } = new List<string>();
    }

    public class SubreportProcessingEventArgs : EventArgs
    {
        public SubreportProcessingEventArgs(string reportPath, IList<ReportParameterInfo> parameters)
        {
            ReportPath = reportPath;
            Parameters = parameters;
        }

        public string ReportPath { get; }
        public IList<ReportParameterInfo> Parameters { get; }
        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();
    }

    public class Warning
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public class LocalReport
    {
        public string ReportPath { get; set; }
        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();
        public event SubreportProcessingEventHandler SubreportProcessing;

        /// <summary>The main data sources followed by those that the sub-reports of the .rdlc were given.</summary>
        public IList<ReportDataSource> Process()
        {
            var all = DataSources.ToList();
            if (string.IsNullOrEmpty(ReportPath) || !File.Exists(ReportPath))
                return all;
            var first = DataSources.Select(d => d.Value).OfType<DataTable>().FirstOrDefault();
            foreach (var sub in XDocument.Load(ReportPath).Descendants().Where(x => x.Name.LocalName == "Subreport"))
            {
                var name = sub.Elements().FirstOrDefault(x => x.Name.LocalName == "ReportName")?.Value;
                var parameters = sub.Descendants().Where(x => x.Name.LocalName == "Parameter").Select(p =>
                {
                    var info = new ReportParameterInfo { Name = (string)p.Attribute("Name") };
                    info.Values.Add(Evaluate(p.Elements().FirstOrDefault(x => x.Name.LocalName == "Value")?.Value, first));
                    return info;
                }).ToList();
                var args = new SubreportProcessingEventArgs(name, parameters);
                SubreportProcessing?.Invoke(this, args);
                all.AddRange(args.DataSources);
            }
            return all;
        }

        /// <summary>
        /// Evaluates only =Fields!Name.Value, taken from the first row of the first DataTable
        /// source, or empty when there is no row or no such column. Every other expression is
        /// passed on as its literal text, whereas Reporting Services evaluates its full expression
        /// language.
        /// </summary>
        private static string Evaluate(string expression, DataTable table)
        {
            const string prefix = "=Fields!";
            if (expression != null && expression.StartsWith(prefix) && expression.EndsWith(".Value"))
            {
                string column = expression.Substring(prefix.Length, expression.Length - prefix.Length - ".Value".Length);
                return table != null && table.Rows.Count > 0 && table.Columns.Contains(column) ? Convert.ToString(table.Rows[0][column]) : "";
            }
            return expression;
        }

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            // Only PDF is accepted, and its pages hold one text line per data row. The library
            // also renders formats such as Excel and Word, and it lays out the report's design.
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Only PDF rendering is available: " + format);
            mimeType = "application/pdf";
            encoding = null;
            fileNameExtension = "pdf";
            streams = new string[0];
            warnings = new Warning[0];
            var lines = new List<string> { Path.GetFileNameWithoutExtension(ReportPath ?? "Report") };
            foreach (var source in Process())
            {
                var rows = Rows(source.Value);
                lines.Add("");
                lines.Add(source.Name + " (" + (rows.Count - 1) + " rows)");
                lines.AddRange(rows.Select(r => string.Join(" | ", r)));
            }
            return Pdf.Write(lines, Inches(deviceInfo, "PageWidth", 8.5), Inches(deviceInfo, "PageHeight", 11));
        }

        private static double Inches(string deviceInfo, string element, double fallback)
        {
            if (string.IsNullOrEmpty(deviceInfo))
                return fallback;
            // Reads only PageWidth and PageHeight, as inches. A value in another unit, such as cm,
            // fails to parse and gives the fallback, and margins are ignored.
            var value = XElement.Parse(deviceInfo).Element(element)?.Value;
            double inches;
            return value != null && double.TryParse(value.Replace("in", ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out inches) ? inches : fallback;
        }

        /// <summary>The header row, then one row of texts for each data row.</summary>
        internal static List<string[]> Rows(object value)
        {
            var result = new List<string[]>();
            var table = value as DataTable ?? (value as DataView)?.ToTable();
            if (table != null)
            {
                result.Add(table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
                result.AddRange(table.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(Convert.ToString).ToArray()));
                return result;
            }
            var items = (value as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            var properties = items.Count > 0 ? items[0].GetType().GetProperties() : new System.Reflection.PropertyInfo[0];
            result.Add(properties.Select(p => p.Name).ToArray());
            result.AddRange(items.Select(i => properties.Select(p => Convert.ToString(p.GetValue(i))).ToArray()));
            return result;
        }
    }

    public class ReportViewer : WebControl
    {
        public ProcessingMode ProcessingMode { get; set; }
        public ZoomMode ZoomMode { get; set; }
        public LocalReport LocalReport { get; } = new LocalReport();

        /// <summary>
        /// Shows each data source as a bare HTML table, and ProcessingMode and ZoomMode are
        /// ignored. The library's viewer renders the report's layout with its toolbar.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (var source in LocalReport.Process())
            {
                var rows = LocalReport.Rows(source.Value);
                writer.Write("<h3>" + Encode(source.Name) + "</h3><table border=\"1\">");
                for (int i = 0; i < rows.Count; i++)
                {
                    string cell = i == 0 ? "th" : "td";
                    writer.Write("<tr>" + string.Concat(rows[i].Select(v => "<" + cell + ">" + Encode(v) + "</" + cell + ">")) + "</tr>");
                }
                writer.Write("</table>");
            }
        }

        private static string Encode(string text)
        {
            return System.Web.HttpUtility.HtmlEncode(text);
        }
    }

    /// <summary>Writes lines of text as a PDF with one Helvetica font, as many pages as the lines need.</summary>
    internal static class Pdf
    {
        public static byte[] Write(IList<string> lines, double widthInches, double heightInches)
        {
            int width = (int)(widthInches * 72), height = (int)(heightInches * 72);
            int perPage = Math.Max(1, (height - 72) / 12);
            var pages = new List<IList<string>>();
            for (int i = 0; i == 0 || i < lines.Count; i += perPage)
                pages.Add(lines.Skip(i).Take(perPage).ToList());

            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            foreach (var page in pages)
            {
                var content = new StringBuilder("BT /F1 9 Tf 12 TL 36 " + (height - 36) + " Td\n");
                foreach (var line in page)
                    content.Append("(" + Escape(line) + ") '\n");
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + width + " " + height + "] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objects.Count + 2) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("D10") + " 00000 n \n");
            pdf.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        private static string Escape(string line)
        {
            var text = new string((line ?? "").Select(c => c < 32 || c > 126 ? '?' : c).Take(150).ToArray());
            return text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }
    }
}
