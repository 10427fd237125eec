/*
 * Writes one vendor's items from a purchase request as a plain-text PDF. GetFilePath supplies a
 * sanitized, timestamped file name and its full path in the temp folder. GetPdfFile turns the
 * request into text lines, and WritePdf builds the PDF bytes itself. WritePdf splits the lines
 * into pages and writes the objects, the cross-reference table and the trailer, counting byte
 * offsets in Latin-1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LordeFen.Core.Business.MaterialManagementBE;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    public class StockStatusReportPDF
    {
        /// <summary>
        /// 48 lines at 14 points of leading, starting from y=800, end near y=128, inside the
        /// 842-point page.
        /// </summary>
        private const int LinesPerPage = 48;

        public string GetFilePath(string vendorCode, string title, out string absolutePath)
        {
            // The millisecond timestamp keeps names for the same title and vendor apart.
            string name = $"{title}_{vendorCode}_{DateTime.Now:yyyyMMddHHmmssfff}.pdf";
            // The out value receives only the sanitized file name, with no folder. Any character
            // other than letters, digits, '.', '_' or '-' becomes '_'. For example, title "Stock
            // Request" with vendor "V/01" gives "Stock_Request_V_01_<timestamp>.pdf".
            absolutePath = string.Concat(name.Select(c => char.IsLetterOrDigit(c) || c == '.' || c == '_' || c == '-' ? c : '_'));
            return Path.Combine(Path.GetTempPath(), absolutePath);
        }

        public void GetPdfFile(string path, StockInwardRequest stockInwardRequest, int vendorId)
        {
            // A null dictionary yields no details instead of an error. Only this vendor's items
            // are kept.
            var details = (stockInwardRequest.StockInwardRequestDetailDictionary ?? new Dictionary<long, StockInwardRequestDetail>()).Values
                .Where(d => d.VendorId == vendorId).ToList();
            // Five header lines come first. The vendor line comes from the first matching item and
            // is an empty line when no items match.
            var lines = new List<string>
            {
                "Purchase Request: " + stockInwardRequest.Number,
                "Date: " + stockInwardRequest.CreatedDateTime.ToString("dd-MM-yyyy HH:mm"),
                "Requested By: " + stockInwardRequest.RequestedByName,
                details.Count > 0 ? "Vendor: " + details[0].VendorCode + " - " + details[0].VendorTitle : "",
                "Item Code | Item | Quantity | UOM | Remark"
            };
            lines.AddRange(details.Select(d => $"{d.ItemCode} | {d.ItemTitle} | {d.RequestedQuantity} | {d.UomTitle} | {d.Remark}"));
            // WriteAllBytes creates the file or overwrites an existing one.
            File.WriteAllBytes(path, WritePdf(lines));
        }

        public static byte[] WritePdf(IList<string> lines)
        {
            var pages = new List<IList<string>>();
            // Math.Max makes an empty list still produce one empty page. For example, 100 lines
            // step i through 0, 48 and 96, giving pages of 48, 48 and 4 lines.
            for (int i = 0; i < Math.Max(lines.Count, 1); i += LinesPerPage)
            {
                pages.Add(lines.Skip(i).Take(LinesPerPage).ToList());
            }
            // Objects 1 to 3 are the catalog, the page tree and the font. Page n, counted from 0,
            // is object 4+2n and its content is 5+2n, which is what the Kids list names.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => $"{4 + 2 * i} 0 R")) + $"] /Count {pages.Count} >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            foreach (var page in pages)
            {
                var content = new StringBuilder("BT /F1 10 Tf 14 TL 40 800 Td\n");
                foreach (var line in page)
                {
                    content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                }
                content.Append("ET");
                // Before the page is added, objects holds 3+2n entries. The page therefore becomes
                // number Count+1 and its content Count+2.
                int contentId = objects.Count + 2;
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {contentId} 0 R >>");
                // Length counts Latin-1 bytes, the same encoding used for the final bytes.
                objects.Add($"<< /Length {Encoding.Latin1.GetByteCount(content.ToString())} >>\nstream\n{content}\nendstream");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            foreach (var obj in objects)
            {
                // The offset is taken before the object is appended. Object numbers follow list
                // order, starting at 1.
                offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{offsets.Count} 0 obj\n{obj}\nendobj\n");
            }
            int xref = Encoding.Latin1.GetByteCount(pdf.ToString());
            // Entry 0 is the free head. Each entry after it is a 10-digit offset, giving fixed
            // 20-byte lines.
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
            {
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }

        private static string Escape(string text)
        {
            // Characters above 255 become '?', so each character is one Latin-1 byte. The
            // backslash is escaped first so the parenthesis escapes are not doubled.
            var latin = new string((text ?? string.Empty).Select(c => c > 255 ? '?' : c).ToArray());
            return latin.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }
    }
}
