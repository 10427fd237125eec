/*
 * Reads and maintains per-screen popup data (test case descriptions, dependent functionality,
 * configuration and the test case list) through stored procedures that return raw DataSets. Unlike
 * the other data classes, its methods do not catch exceptions, so database errors reach the
 * caller. getStringBuilder takes three DataSets fetched by the getters and renders each one as an
 * HTML heading followed by a bordered table or a "No record found" paragraph.
 */
using System.Data;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;

namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class OnlinePopupDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public OnlinePopupDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        const string _TestCaseDescriptionGet = "sCommon.pOnlinePopupTestCaseDescriptionGet";
        const string _DependentFunctionalityGet = "sCommon.pOnlinePopupDependentFunctionalityGet";
        const string _ConfigurationGet = "sCommon.pOnlinePopupConfigurationGet";
        const string _TestCaseGet = "sCommon.pOnlinePopupTestCaseGet";
        const string _TestCaseSave = "sCommon.pOnlinePopupTestCaseSave";
        const string _TestCaseDelete = "sCommon.pOnlinePopupTestCaseDelete";
        #endregion

        /// <summary>
        /// The nullable ScreenId is boxed to object, so a missing screen id is passed as a null
        /// reference rather than a number.
        /// </summary>
        public async Task<DataSet> getTestCaseDescription(int? ScreenId)
        {
            return await clConnObj.getDataSetAsync(_TestCaseDescriptionGet, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, (object)ScreenId));
        }

        public async Task<DataSet> getDependentFunctionlity(int? ScreenId)
        {
            return await clConnObj.getDataSetAsync(_DependentFunctionalityGet, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, (object)ScreenId));
        }

        /// <summary>
        /// OrgId goes to GetSqlParam as an int, not as text as in the other data classes.
        /// </summary>
        public async Task<DataSet> getConfiguration(int? ScreenId, int OrgId)
        {
            return await clConnObj.getDataSetAsync(_ConfigurationGet, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, (object)ScreenId),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
        }

        public async Task<DataSet> getTestCaseList(int? ScreenId)
        {
            return await clConnObj.getDataSetAsync(_TestCaseGet, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, (object)ScreenId));
        }

        /// <summary>
        /// One procedure both inserts and updates; Id tells it which, and the DataSet it returns is
        /// passed back unchanged.
        /// </summary>
        public async Task<DataSet> getTestCaseSaveOrUpdate(int? ScreenId, int Id, string TestCaseDescription)
        {
            return await clConnObj.getDataSetAsync(_TestCaseSave, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rScreenId", SqlDbType.Int, (object)ScreenId),
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                clConnObj.GetSqlParam("@rTestCaseDescription", SqlDbType.NVarChar, TestCaseDescription));
        }

        public async Task<DataSet> getTestCaseDelete(int Id)
        {
            return await clConnObj.getDataSetAsync(_TestCaseDelete, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id));
        }

        /// <summary>
        /// Sections always appear in the same order (description, dependent functionality,
        /// configuration), and each gets a heading even when its data is missing.
        /// </summary>
        public StringBuilder getStringBuilder(DataSet TestCaseDescription, DataSet DependentFunctionlity, DataSet Configuration)
        {
            StringBuilder OutString = new StringBuilder();
            AppendSection(OutString, "Test Case Description", TestCaseDescription);
            AppendSection(OutString, "Dependent Functionality", DependentFunctionlity);
            AppendSection(OutString, "Configuration", Configuration);
            return OutString;
        }

        /// <summary>
        /// Only the first table of the DataSet is rendered; column names become header cells and
        /// every value is HTML-encoded before it is appended.
        /// </summary>
        private static void AppendSection(StringBuilder OutString, string Title, DataSet ds)
        {
            OutString.Append("<h6>").Append(WebUtility.HtmlEncode(Title)).Append("</h6>");
            // A null DataSet, one with no tables, or a first table with no rows all give the same
            // output, for example "<h6>Configuration</h6><p>No record found</p>".
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                OutString.Append("<p>No record found</p>");
                return;
            }
            DataTable dt = ds.Tables[0];
            OutString.Append("<table class=\"table table-bordered table-sm\"><thead><tr>");
            foreach (DataColumn column in dt.Columns)
                OutString.Append("<th>").Append(WebUtility.HtmlEncode(column.ColumnName)).Append("</th>");
            OutString.Append("</tr></thead><tbody>");
            foreach (DataRow row in dt.Rows)
            {
                OutString.Append("<tr>");
                foreach (DataColumn column in dt.Columns)
                    OutString.Append("<td>").Append(WebUtility.HtmlEncode(row[column]?.ToString())).Append("</td>");
                OutString.Append("</tr>");
            }
            OutString.Append("</tbody></table>");
        }
    }
}
