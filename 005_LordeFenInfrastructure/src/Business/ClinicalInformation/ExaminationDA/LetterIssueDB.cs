/*
 * Saves, looks up and lists issued letters and their setups through sExamination stored procedures
 * and one inline query, and fetches the documents attached to a letter. Each access to clConnObj
 * builds a new clConn from the injected options, and parameters are bound by name. LetterIssueAdd
 * turns the procedure's scalar reply into an int, LetterSetupGet and LetterIssueListGet map rows
 * onto LetterIssue objects, and GetLetterSetupDropDownList fills dropdown items. GetDocuments
 * reads the current user's permissions, the org and an upload setting from session and
 * configuration helpers, picks one of three procedures and returns the first result table as JSON
 * text.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;

/// <summary>
/// Apart from GetDocuments, every method here logs exceptions and falls back to a default result:
/// 0, null or an empty list.
/// </summary>
public class LetterIssueDB
{
    #region private member
    /// <summary>
    /// Connection options supplied by dependency injection, used only to construct clConn
    /// instances.
    /// </summary>
    private readonly IOptions<ConnectionStrings> strConnectionString;
    #endregion

    public LetterIssueDB(IOptions<ConnectionStrings> _strConnectionString)
    {
        strConnectionString = _strConnectionString;
    }

    /// <summary>
    /// Yields a fresh clConn on each read, so no connection object is shared between calls.
    /// </summary>
    private clConn clConnObj
    {
        get
        {
            return new clConn(strConnectionString);
        }
    }

    /// <summary>
    /// Returns the procedure's scalar converted to an int, so "15" becomes 15. A scalar that cannot
    /// be converted, or any other exception, is logged and leaves Result at 0, so 0 is the failure
    /// value.
    /// </summary>
    public async Task<int> LetterIssueAdd(LetterIssue letterIssueData)
    {
        int Result = 0;
        string strsql = "[sExamination].[pLetterIssueAdd]";
        try
        {
            // IssueDate goes through Convert.ToDateTime and is formatted as yyyy-MM-dd, which
            // drops any time of day before it reaches the DateTime parameter. The six Parameter
            // and Value pairs are sent as NVarChar.
            string ErrMsg = await clConnObj.ExecuteSQLScalarAsync(strsql, CommandType.StoredProcedure,

            clConnObj.GetSqlParam("@rId", SqlDbType.Int, letterIssueData.Id.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, letterIssueData.OrgId.ToString()),
            clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, letterIssueData.EmployeeId.ToString()),
            clConnObj.GetSqlParam("@rLetterSetupId", SqlDbType.Int, letterIssueData.LetterSetupId.ToString()),
            clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, letterIssueData.DoctorEmployeeId.ToString()),
            clConnObj.GetSqlParam("@rIssueDate", SqlDbType.DateTime, Convert.ToDateTime(letterIssueData.IssueDate).ToString("yyyy-MM-dd")),
            clConnObj.GetSqlParam("@rParameter1", SqlDbType.NVarChar, letterIssueData.Parameter1),
            clConnObj.GetSqlParam("@rParameter2", SqlDbType.NVarChar, letterIssueData.Parameter2),
            clConnObj.GetSqlParam("@rParameter3", SqlDbType.NVarChar, letterIssueData.Parameter3),
            clConnObj.GetSqlParam("@rParameter4", SqlDbType.NVarChar, letterIssueData.Parameter4),
            clConnObj.GetSqlParam("@rParameter5", SqlDbType.NVarChar, letterIssueData.Parameter5),
            clConnObj.GetSqlParam("@rParameter6", SqlDbType.NVarChar, letterIssueData.Parameter6),
            clConnObj.GetSqlParam("@rValue1", SqlDbType.NVarChar, letterIssueData.Value1),
            clConnObj.GetSqlParam("@rValue2", SqlDbType.NVarChar, letterIssueData.Value2),
            clConnObj.GetSqlParam("@rValue3", SqlDbType.NVarChar, letterIssueData.Value3),
            clConnObj.GetSqlParam("@rValue4", SqlDbType.NVarChar, letterIssueData.Value4),
            clConnObj.GetSqlParam("@rValue5", SqlDbType.NVarChar, letterIssueData.Value5),
            clConnObj.GetSqlParam("@rValue6", SqlDbType.NVarChar, letterIssueData.Value6),
            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, letterIssueData.CreatedUserId.ToString()),
             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, letterIssueData.StoreLocationId.ToString()));

            Result = Convert.ToInt32(ErrMsg);

        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }


        return Result;
    }

    /// <summary>
    /// Looks up one setup by letterSetupId and returns the first row. The result is null when no
    /// row comes back or when an exception is logged.
    /// </summary>
    public async Task<LetterIssue> LetterSetupGet(LetterIssue letterIssueData)
    {
        string strsql = "[sExamination].[pLetterSetupGet]";
        LetterIssue LetterIssueData = null;
        try
        {
            Dictionary<string, string> fieldMappings = new() {
                {"Id","LetterSetupId"},{"Title","LetterName"}
            };
            // Registers the pairings Id/LetterSetupId and Title/LetterName for LetterIssue with
            // customMapper before the query runs.
            clConnObj.customMapper<LetterIssue>(fieldMappings);
            var LetterIssueDatas = await clConnObj.ExecuteSQLAsync<LetterIssue>(strsql, CommandType.StoredProcedure,

            clConnObj.GetSqlParam("@rLetterSetupId", SqlDbType.Int, letterIssueData.letterSetupId.ToString()));

            LetterIssueData = LetterIssueDatas.FirstOrDefault();

        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }


        return LetterIssueData;
    }

    /// <summary>
    /// Returns an empty list, never null, when the search fails or matches nothing.
    /// </summary>
    public async Task<List<LetterIssue>> LetterIssueListGet(LetterIssue letterIssueSearchData)
    {
        string strsql = "[sExamination].[pLetterIssueListGet]";
        List<LetterIssue> LetterIssueList = new();
        try
        {
            // A bound equal to DateTime.MinValue counts as an unset date filter and is sent as
            // null. Any other date is formatted by Common.ConvertDateToString before being passed
            // as a DateTime parameter.
            var LetterIssueDatas = await clConnObj.ExecuteSQLAsync<LetterIssue>(strsql, CommandType.StoredProcedure,

            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, letterIssueSearchData.OrgId.ToString()),
            clConnObj.GetSqlParam("@rId", SqlDbType.Int, letterIssueSearchData.Id.ToString()),
            clConnObj.GetSqlParam("@rLetterSetupId", SqlDbType.Int, letterIssueSearchData.LetterSetupId.ToString()),
            clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, letterIssueSearchData.EmployeeCode),
            clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, letterIssueSearchData.EmployeeName),
            clConnObj.GetSqlParam("@rIssueFromDate", SqlDbType.DateTime, letterIssueSearchData.IssueFromDate != DateTime.MinValue ? Common.ConvertDateToString(letterIssueSearchData.IssueFromDate) : null),
            clConnObj.GetSqlParam("@rIssueToDate", SqlDbType.DateTime, letterIssueSearchData.IssueToDate != DateTime.MinValue ? Common.ConvertDateToString(letterIssueSearchData.IssueToDate) : null),
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,  letterIssueSearchData.StoreLocationId.ToString()));

            LetterIssueList = LetterIssueDatas.ToList();

        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
        }


        return LetterIssueList;
    }

    /// <summary>
    /// GetLetterSetup
    /// </summary>
    /// <returns></returns>
    public async Task<List<DDlRoundDropDownList>> GetLetterSetupDropDownList()
    {

        try
        {
            // Selects only setups whose IsObsolete flag is false, and Id and Title fill the
            // DDlRoundDropDownList items. The method returns null after a logged exception.
            string strsql = "select Id,Title from sExamination.tLetterSetup where IsObsolete = @rIsObsolete";
            var DropdownList = await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strsql, CommandType.Text,
            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
              clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()));
            return DropdownList.ToList();
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Get LetterIssue documents grid report.
    /// </summary>
    /// <param name="code"></param>
    /// <param name="LetterId"></param>
    /// <returns></returns>
    public async Task<string> GetDocuments(string code, long LetterId)
    {
        // Every question mark in the code becomes a backslash before the code is sent as @code, so
        // "A?B" is passed as "A\B".
        code = code.Replace("?", "\\");

        DataSet gridReportCollection;
        // Both permission flags are worked out for the LetterIssue task before any query runs and
        // are passed as Bit parameters in their "True" or "False" string form.
        var readPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.LetterIssue, PermissionType.ReadPermission);
        var deletePermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.LetterIssue, PermissionType.DeletePermission);


        // The upload setting picks the procedure. When it is missing or "Local Drive",
        // prc_getLetterIssueDocuments_newNg is used; "Different Drive" uses the OutSide variant,
        // and any other value uses the Azure variant. The null check comes first because the later
        // branches call ToString on the value directly.
        if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString() == null)
        {

            gridReportCollection = await clConnObj.getDataSetAsync("prc_getLetterIssueDocuments_newNg", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
             clConnObj.GetSqlParam("@LetterId", SqlDbType.BigInt, LetterId.ToString()),
            clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readPermission.ToString()),
            clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletePermission.ToString()),
            clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
        }
        else if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Local Drive")
        {

            gridReportCollection = await clConnObj.getDataSetAsync("prc_getLetterIssueDocuments_newNg", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
             clConnObj.GetSqlParam("@LetterId", SqlDbType.BigInt, LetterId.ToString()),
            clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readPermission.ToString()),
            clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletePermission.ToString()),
            clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
        }
        else if (ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString() == "Different Drive")
        {

            gridReportCollection = await clConnObj.getDataSetAsync("prc_getLetterIssueOutSideDocuments_newNg", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
             clConnObj.GetSqlParam("@LetterId", SqlDbType.BigInt, LetterId.ToString()),
            clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readPermission.ToString()),
            clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletePermission.ToString()),
            clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
        }
        else
        {
            gridReportCollection = await clConnObj.getDataSetAsync("prc_getLetterIssueAzureDocuments_newNg", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@code", SqlDbType.VarChar, 300, code),
             clConnObj.GetSqlParam("@LetterId", SqlDbType.BigInt, LetterId.ToString()),
            clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readPermission.ToString()),
            clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletePermission.ToString()),
            clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
        }

        // Only the first table of the result is converted by DataTableToJSONArray. No try/catch
        // surrounds this method, so database and configuration errors propagate to the caller.
        return clConnObj.DataTableToJSONArray(gridReportCollection.Tables[0], false);
    }

}
