using System.Data;
using System.IO;
using ClosedXML.Excel;
using LordeFen.Web.Controllers;

namespace LordeFen.Web.Pages.Pages.Examination.OCR
{
    public static class OcrExcel
    {
        /// <summary>
        /// The OCR rows as an Excel workbook, one sheet per table with its column names as header.
        /// </summary>
        public static byte[] GenerateExcelFile(this CommonExaminationValidation validation, DataSet ds)
        {
            using var workbook = new XLWorkbook();
            foreach (DataTable table in ds.Tables)
                workbook.Worksheets.Add(table, string.IsNullOrEmpty(table.TableName) ? "Sheet" + (ds.Tables.IndexOf(table) + 1) : table.TableName);
            using var stream = new MemoryStream();
            workbook.SaveAs(stream);
            return stream.ToArray();
        }
    }
}
