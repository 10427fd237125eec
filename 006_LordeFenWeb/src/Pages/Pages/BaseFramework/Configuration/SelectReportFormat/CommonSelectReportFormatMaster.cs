/*
 * Supplies the data for a report-format selection page. It builds dropdown lists of report format
 * groups and reports, and loads the format rows of one group for the signed-in user's
 * organisation. It also saves a chosen group with its details as XML through a stored procedure.
 * Each method catches any exception, logs it with Serilog and returns a fallback instead of
 * throwing: an empty list, null or zero.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using LordeFen.Infrastructure;
using static LordeFen.Web.Pages.Pages.BaseFramework.Configuration.SelectReportFormat.IndexModel;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Configuration.SelectReportFormat
{
    public class CommonSelectReportFormatMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonSelectReportFormatMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Expression-bodied, so every access builds a new clConn; a single query call here creates
        /// one for the execute call and one more per parameter.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        public async Task<List<SelectListItem>> GetReportFormatGroupList()
        {
            List<SelectListItem> _rFormatGroupList = new List<SelectListItem>();
            try
            {
                // The 'Select' row carries Value 0 and Sequence -1, so ORDER BY Sequence puts it
                // ahead of the groups (Sequence 0) and of reports with a positive menu sequence.
                // Report rows take Sequence and MenuId from the menu whose ProcedureName equals
                // the report name, or NULL when the LEFT JOIN finds none. UNION ALL keeps a group
                // and a report that share an id as two rows.
                string strSQL = @"SELECT
    0 AS Value,
    'Select' AS Text,
    -1 AS Sequence,
    0 AS MenuId,
    CAST(0 AS BIT) AS IsObsolete
UNION ALL
SELECT * FROM (SELECT 
    DISTINCT(reportFormatGroupId) AS Value, 
    reportFormatGroupName AS Text, 
    0 AS Sequence, 
    0 AS MenuId,  
    CAST(0 AS BIT) AS IsObsolete
FROM 
    sCommon.tReportFormatGroupMaster
WHERE 
    IsObsolete = @rIsObsolete
UNION ALL 
SELECT 
   DISTINCT tReportName.ReportGroupId AS Value, 
    tReportName.ReportName AS Text, 
    msubmenu.Sequence AS Sequence,
    msubmenu.MenuId AS MenuId, 
    tReportName.IsObsolete AS IsObsolete 
FROM 
    sCommon.tReportName 
LEFT JOIN 
    mCore.tMenu AS msubmenu ON msubmenu.ProcedureName = tReportName.ReportName 
WHERE 
    tReportName.IsObsolete = @rIsObsolete) AS NewTable ORDER BY Sequence;
";
                // The parameter asks for rows whose IsObsolete equals false, so only active groups
                // and reports are listed.
                var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));

                _rFormatGroupList = data.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return _rFormatGroupList;
        }
        public async Task<List<ReportFormat>> GetReportFormatGroupMasterList(int reportFormatGroupId)
        {

            try
            {
                // 0 is the value of the 'Select' placeholder, so no query runs and null is
                // returned. Callers therefore get null both for "nothing chosen" and after a
                // logged failure.
                if (reportFormatGroupId != 0)
                {
                    List<ReportFormat> lstReportFormat;

                    // The organisation id is read from the session's user profile. Without a
                    // loaded profile the access throws, and the catch below turns that into null.
                    var data = await clConnObj.ExecuteSQLAsync<ReportFormat>("sCommon.pReportFormatGroupMasterGet", CommandType.StoredProcedure
                  , clConnObj.GetSqlParam("@rReportFormatGroupId", SqlDbType.Int, reportFormatGroupId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                    lstReportFormat = data.ToList();
                    return lstReportFormat;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }

            return null;
        }
        public async Task<List<SelectListItem>> GetReportGroupList(int reportFormatGropuId)
        {
            List<SelectListItem> _rFormatGroupList = new List<SelectListItem>();

            try
            {
                // Lists only non-obsolete master rows for the given group, with their Id as the
                // value. The result is empty when nothing matches or the query fails.
                string strSQL = @"Select Id as Value,ReportFormatGroupName as Text from sCommon.tReportFormatGroupMaster where ReportFormatGroupId=@rReportFormatGroupId and IsObsolete=@rIsObsolete";
                var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text,
                    clConnObj.GetSqlParam("@rReportFormatGroupId", SqlDbType.Int, reportFormatGropuId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString())
                    );

                _rFormatGroupList = data.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return _rFormatGroupList;
        }
        public async Task<int> SaveSelectedReportFormatGroupList(int reportFormatGropuId, string reportFormatDetailsXml)
        {
            int result;
            try
            {

                string reportFormatGroupId = await clConnObj.ExecuteSQLScalarAsync("sCommon.pReportFormatGroupOrgAdd", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rReportFormatGroupId", SqlDbType.Int, reportFormatGropuId.ToString())
                    , clConnObj.GetSqlParam("@rXmldoc", SqlDbType.NVarChar, reportFormatDetailsXml));
                // The procedure's scalar comes back as text. Convert.ToInt32 gives 0 for null and
                // throws on non-numeric text, which the catch below also maps to 0.
                result = Convert.ToInt32(reportFormatGroupId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                // 0 serves as the failure signal for callers.
                result = 0;
            }

            return result;
        }

    }
}
