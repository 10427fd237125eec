/*
 * Handles the shared work for the CSR benefiter type screens: permission lookup, the main-type
 * dropdown, and the save step. The Create and Update page models each build a fresh instance per
 * use from their connection-string options. CreateUpdateValidation sends the entity to
 * CsrBenefiterTypeMasterDB.CreateCsrBenefiterTypeMaster and turns the numeric result into a
 * two-entry dictionary. In that dictionary, "Id" is "1" for success and "2" for failure, and
 * "TempData" holds the user message. On success it clears two organisation-scoped cache keys and
 * writes an audit entry when a session id is present.
 */
using LazyCache.Providers;
using LazyCache;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using System.Data;
using System.Linq;
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CsrBenefiterTypeMaster;

using CsrBenefiterTypeMaster = LordeFen.Core.Business.Hrm.EmployeeBE.CsrBenefiterTypeMaster;
using ActionTypes = LordeFen.Core.Framework.BaseFrameworkBE.AuditActivityType;

public class CommonCsrBenefiterTypeMastercs
{
    /// <summary>
    /// Connection options passed in by the calling page; every database helper created here is
    /// built from them.
    /// </summary>
    private readonly IOptions<ConnectionStrings> strConnectionString;
    public CsrBenefiterTypeMaster CsrBenefiterTypeMasterBE = new CsrBenefiterTypeMaster();
    public CommonCsrBenefiterTypeMastercs(IOptions<ConnectionStrings> _strConnectionString)
    {
        strConnectionString = _strConnectionString;
    }
    /// <summary>
    /// The tuple is positional: Item1 is create, Item2 is edit and Item3 is delete. Callers pick
    /// their flags by deconstruction order, so reordering these elements silently changes which
    /// permission each page checks.
    /// </summary>
    public Tuple<bool, bool, bool> GetPermission()
    {
        var AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Hrm.CsrBenefiterTypeMaster, PermissionType.Create);
        var AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Hrm.CsrBenefiterTypeMaster, PermissionType.Update);
        var AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Hrm.CsrBenefiterTypeMaster, PermissionType.Delete);

        return new Tuple<bool, bool, bool>(AllowCreate, AllowEdit, AllowDelete);

    }
    /// <summary>
    /// Each access builds a new clConn, so the two uses inside DropDownMainType work on separate
    /// instances.
    /// </summary>
    private clConn clConnObj { get { return new clConn(strConnectionString); } }
    public CsrBenefiterTypeMasterDB CsrBenefiterTypeMasterDB { get { return new CsrBenefiterTypeMasterDB(strConnectionString); } }

    /// <summary>
    /// Returns the main-type options for the OtherTypeId dropdown. If the query throws, the error
    /// is logged and an empty list comes back, so pages still render with no options.
    /// </summary>
    public async Task<List<SelectListItem>> DropDownMainType()
    {
        List<SelectListItem> Result = new List<SelectListItem>();
        try
        {
            // The SQL text comes from the Resource entry. It is run as CommandType.Text with two
            // parameters: obsolete flag false, passed as the string "False" for a Bit parameter,
            // and @rId fixed at 1.
            string Qry = Resource.USP_DROPDOWNTYPECATEGORY;
            bool IsObsolete = false;
            Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(Qry, CommandType.Text, new SqlParameter[]{
                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
                             clConnObj.GetSqlParam("@rId", SqlDbType.Int,1),
                              })).ToList();

        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }
        return Result;
    }
    /// <summary>
    /// The entity's Id selects the branch. Id 0 is treated as a create and Id &gt; 0 as an update.
    /// For example, Result 7 with Id 0 gives Id "1" / "Created Successfully". Result 7 with Id 12
    /// gives "Updated Successfully". Result -102 gives "Code Already Exists" whatever the Id.
    /// </summary>
    public async Task<Dictionary<string, string>> CreateUpdateValidation(CsrBenefiterTypeMaster CrsBenefiterMasterEntities)
    {
        IAppCache cache = new CachingService();
        long Result = 0;
        try
        {
            // If the database call throws, Result stays 0 and control falls to the final else,
            // which reports a create or update error based on Id.
            Result = await CsrBenefiterTypeMasterDB.CreateCsrBenefiterTypeMaster(CrsBenefiterMasterEntities);
        }
        catch (Exception Ex)
        {
            Serilog.Log.Error(Ex, Ex.Message);
        }
        // Only a positive Result counts as success. Zero and the negative codes fall through to
        // the checks below.
        if (Result > 0 && CrsBenefiterMasterEntities.Id > 0)
        {
            // Both keys are prefixed with the organisation id, so only the current organisation's
            // cached dropdown entries are cleared after a change.
            cache.Remove(SecuritySession.UserProfile.OrgId + "_" + "LoadOthertypeDropDownListNg");
            cache.Remove(SecuritySession.UserProfile.OrgId + "_" + "LoadOthertypeDropDownListOnOtherIdNg");
            // The audit entry is skipped when there is no session id. The save itself is not
            // affected.
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Hrm.CsrBenefiterTypeMaster, ActionTypes.Update, CrsBenefiterMasterEntities.Id, "Id-" + CrsBenefiterMasterEntities.Id.ToString()+ " "+"Code-" + CrsBenefiterMasterEntities.Code + " "+"Title-" + CrsBenefiterMasterEntities.Title, (int)ModuleId.Hrm, (int)ScreenId.EmployeeManagement);
            }
            return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Updated Successfully" } };
        }
        else if (Result > 0 && CrsBenefiterMasterEntities.Id == 0)
        {
            // The create path clears the same two organisation-scoped keys as the update path.
            cache.Remove(SecuritySession.UserProfile.OrgId + "_" + "LoadOthertypeDropDownListNg");
            cache.Remove(SecuritySession.UserProfile.OrgId + "_" + "LoadOthertypeDropDownListOnOtherIdNg");
            if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
            {
                // Unlike the update branch, the create audit text has no "Id-" part; it records
                // only Code and Title.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Hrm.CsrBenefiterTypeMaster, ActionTypes.Create, CrsBenefiterMasterEntities.Id, "Code-" + CrsBenefiterMasterEntities.Code + " "+"Title-" + CrsBenefiterMasterEntities.Title, (int)ModuleId.Hrm, (int)ScreenId.EmployeeManagement);
            }
            return new Dictionary<string, string> { { "Id", "1" }, { "TempData", "Created Successfully" } };
        }
        else if (Result == -102)
        {
            // -102 is the duplicate-code result; it is reported as a failure with Id "2".
            return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Code Already Exists" } };
        }
        else if (Result == -103)
        {
            // -103 is the duplicate-name result.
            return new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Name Already Exists" } };
        }
        else
        {
            // Any other result lands here, including 0 from a thrown exception. The message
            // wording depends only on whether Id is 0.
            return CrsBenefiterMasterEntities.Id == 0 ? new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Creating Data" } } : new Dictionary<string, string> { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
        }
    }
}
