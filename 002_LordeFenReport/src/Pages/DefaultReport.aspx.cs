using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web.UI;
using Newtonsoft.Json;

namespace LordeFen.Report.Pages
{
    /// <summary>
    /// Entry page of the link that the web program builds (ReportURL + Encode(id) + "&amp;OrgId=" + Encode(orgId)
    /// + "&amp;TaskId=" + Encode(taskId)): reads the stored ReportDetail, runs its procedures into its DataSet,
    /// fills the session and opens the viewer (or the PDF page).
    /// </summary>
    public partial class DefaultReport : Page
    {
        private clConn objC
        {
            get { return new clConn(); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            long reportDetailId;
            string orgId = Decode(Request.QueryString["OrgId"]);
            if (!long.TryParse(Decode(Request.QueryString["Id"]), out reportDetailId) || orgId == "")
            {
                Response.Redirect("~/ErrorPage.aspx", false);
                return;
            }
            SecuritySession.OrgId = orgId;
            SecuritySession.TaskId = Decode(Request.QueryString["TaskId"]);
            try
            {
                ReportDetail detail = LoadReportDetail(reportDetailId);
                ReportSession.ReportDetail = detail;
                Session["RequestUrl"] = System.Configuration.ConfigurationManager.AppSettings["RequestUrl"];
                Session["HealthCardCompanyEmail"] = detail.HealthCardCompanyEmail;
                Response.Redirect(detail.IsPDF ? "~/ReportPDF.aspx" : "~/Pages/Common/Report/DefaultReportViewer.aspx", false);
            }
            catch (Exception ex)
            {
                objC.errorlog("DefaultReport: " + ex);
                Response.Redirect("~/ErrorPage.aspx", false);
            }
        }

        private ReportDetail LoadReportDetail(long reportDetailId)
        {
            DataSet stored = objC.QueryDataReader(StoreProcedures.UP_GET_REPORT_DETAIL_DATA, objC.GetSqlParam("@rId", SqlDbType.BigInt, reportDetailId.ToString()));
            ReportDetail detail = ReadReportDetail(stored.Tables[0].Rows[0]["ReportDetail"].ToString());
            if (string.IsNullOrEmpty(detail.ReportLocationPath))
            {
                DataSet report = objC.QueryDataReader(StoreProcedures.UP_GET_REPORT_PATH, objC.GetSqlParam("@rReportId", SqlDbType.Int, detail.Id.ToString()));
                detail.ReportLocationPath = report.Tables[0].Rows[0]["ReportPath"].ToString();
            }
            Fill(detail, (name, parameters) => objC.QuerySQL(name, parameters));
            return detail;
        }

        /// <summary>
        /// Same encoding as LordeFen.Core.Common.Common.Encode: URL-safe Base64 of the trimmed UTF-8 text, no padding.
        /// </summary>
        public static string Encode(string value)
        {
            string text = value == null ? "" : value.Trim();
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Reverses Encode; a text that is not such an encoding gives "".
        /// </summary>
        public static string Decode(string value)
        {
            string base64 = (value ?? "").Trim().Replace('-', '+').Replace('_', '/');
            if (base64.Length % 4 == 1)
                return "";
            try
            {
                return new UTF8Encoding(false, true).GetString(Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=')));
            }
            catch (FormatException)
            {
                return "";
            }
            catch (ArgumentException)
            {
                return "";
            }
        }

        public static ReportDetail ReadReportDetail(string json)
        {
            return JsonConvert.DeserializeObject<ReportDetail>(json);
        }

        /// <summary>
        /// Runs each procedure of the report and of its sub-reports into the DataSet that DataSetType names
        /// (a plain DataSet when none is named): its first result set becomes the table named TableName.
        /// </summary>
        public static void Fill(ReportDetail detail, Func<string, SqlParameter[], DataSet> query)
        {
            if (detail.DataSet == null && detail.SProc != null)
            {
                detail.DataSet = detail.DataSetType != null ? (DataSet)Activator.CreateInstance(detail.DataSetType) : new DataSet();
                foreach (ReportSProc sProc in detail.SProc)
                {
                    DataSet result = query(sProc.Name, SqlParameters(sProc));
                    AddResult(detail.DataSet, sProc.TableName, result.Tables.Count > 0 ? result.Tables[0] : new DataTable());
                }
            }
            if (detail.SubReport != null)
            {
                foreach (ReportDetail subReport in detail.SubReport)
                    Fill(subReport, query);
            }
        }

        public static SqlParameter[] SqlParameters(ReportSProc sProc)
        {
            return (sProc.Parameters ?? new List<ReportParameter>())
                .Select(p => new SqlParameter(p.Name, p.Value ?? DBNull.Value) { DbType = p.Type })
                .ToArray();
        }

        /// <summary>
        /// Copies the rows into the table of that name (added when the DataSet has none); columns that the
        /// table lacks are added, values go into the table's own column types.
        /// </summary>
        public static void AddResult(DataSet dataSet, string tableName, DataTable result)
        {
            DataTable table = dataSet.Tables.Contains(tableName) ? dataSet.Tables[tableName] : dataSet.Tables.Add(tableName);
            foreach (DataColumn column in result.Columns)
            {
                if (!table.Columns.Contains(column.ColumnName))
                    table.Columns.Add(column.ColumnName, column.DataType);
            }
            foreach (DataRow source in result.Rows)
            {
                DataRow row = table.NewRow();
                foreach (DataColumn column in result.Columns)
                    row[column.ColumnName] = source[column];
                table.Rows.Add(row);
            }
        }
    }
}
