/*
 * Runs the diagnosis analysis search for the logged-in user's organization. It parses the posted
 * filter JSON, binds each field plus the session's org and user ids to parameters of one stored
 * procedure, and returns the procedure's result tables. Any failure is logged and yields an empty
 * DataSet rather than an exception.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using System.Data;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using System;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis;

public partial class IndexModel : MasterPageModel
{
    /// <summary>
    /// The search: takes the filter set as one JSON string and returns the procedure's result
    /// set. Not a page handler (Razor Pages can't answer a DataSet, and would refuse the whole
    /// page); HealthAnalysisEmployeeGet and the AI insight call it with their posted JSON.
    /// </summary>
    [Microsoft.AspNetCore.Mvc.RazorPages.NonHandler]
    public async Task<DataSet> OnPostGetDxDetails([FromForm] string _str)
    {
        // Created up front so every path returns a non-null DataSet. It is only replaced once the
        // procedure call completes, so a failure leaves it with no tables.
        DataSet ds = new DataSet();
        try
        {
            // JObject.Parse needs a JSON object, and a null _str throws here. Every property read
            // below must exist in the JSON: a missing field gives null, and the following .Value
            // access then throws.
            dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(_str.ToString());

            // Org id and user id come from the session, not the posted JSON. The client only
            // supplies the filter fields. The flag fields are passed through ToString, so a posted
            // 1 reaches the Int or Bit parameter as "1". Dates and name fields go through
            // unchanged as VarChar strings, so their format is whatever the client sent.
            ds = await clConnObj.getDataSetAsync("[sExamination].[pDiagnosisAnalysisSearch]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMaINTypeId", System.Data.SqlDbType.Int, obj.MaINTypeId.Value),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, obj.SetupGroupId.Value),
                clConnObj.GetSqlParam("@rSetupId", System.Data.SqlDbType.Int, obj.SetupId.Value),
                clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, obj.SectorId.Value),
                clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, obj.VerticalId.Value),
                clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, obj.CompanyGroupId.Value),
                clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, obj.EmployeeCompanyId.Value),
                clConnObj.GetSqlParam("@rLocationMainGroupId", System.Data.SqlDbType.Int, obj.LocationMainGroupId.Value),
                clConnObj.GetSqlParam("@rLocationSubGroupId", System.Data.SqlDbType.Int, obj.LocationSubGroupId.Value),
                clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, obj.LocationId.Value),
                clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, obj.StoreLocationId.Value),
                clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, obj.FunctionId.Value),
                clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, obj.DepartmentGroupId.Value),
                clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, obj.DepartmentId.Value),
                clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, obj.EmployeeCode.Value),
                clConnObj.GetSqlParam("@rEmployeeLname", System.Data.SqlDbType.VarChar, obj.empLastName.Value),
                clConnObj.GetSqlParam("@rEmployeeFname", System.Data.SqlDbType.VarChar, obj.empFirstName.Value),
                clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.VarChar, obj.fromDate.Value),
                clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.VarChar, obj.toDate.Value),
                clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.NVarChar, obj.TargetGroupId.Value),
                clConnObj.GetSqlParam("@rmtype", System.Data.SqlDbType.Int, obj.TypeId.Value),
                clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rIsActiveHealth", System.Data.SqlDbType.Int, obj.IsActiveHealth.Value.ToString()),
                clConnObj.GetSqlParam("@rIsOPDSetup", System.Data.SqlDbType.Int, obj.IsOPDSetup.Value.ToString()),
                clConnObj.GetSqlParam("@rDojfromDate", System.Data.SqlDbType.VarChar, obj.DojfromDate.Value),
                clConnObj.GetSqlParam("@rDOJtoDate", System.Data.SqlDbType.VarChar, obj.DOJtoDate.Value),
                clConnObj.GetSqlParam("@rIsBusinessWise", System.Data.SqlDbType.Bit, obj.IsBusinessWise.Value.ToString()));
        }
        catch (Exception ex)
        {
            // Parse, binding and database errors all end here. Execution then falls through to
            // return the empty DataSet, so callers cannot tell a failed search from one with no
            // matching rows.
            Log.Error(ex, ex.Message);
        }
        return ds;
    }
}
