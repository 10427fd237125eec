/*
 * Creates employee type group records: the page model collects a code and title, and a shared
 * helper saves them through a stored procedure and reports the outcome. On post, CreateModel
 * checks the create permission fixed in its constructor. It builds an entity with obsolete set to
 * "0" and hands it to CreateOrUpdatePrintTemplate. That helper runs the add procedure and writes
 * an audit entry when the first result cell is "1" or "11". It turns that cell into a two-key
 * dictionary, "Id" and "Tempvalue", which the page uses to choose between redirecting back to
 * Create with a message and staying on the page with an error.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.ComponentModel.DataAnnotations;
using Serilog;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeTypeGroupMaster
{
    /// <summary>
    /// Screen title, navigation id and permission are all set in the constructor, so they stay
    /// fixed for the rest of the request.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Read from the query string in the constructor and sent back on each redirect, so the
        /// page keeps its navigation context.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        public int functionId { get; set; }
        /// <summary>
        /// Set by GetPermission; OnPost refuses to save when it is false.
        /// </summary>
        public bool AllowCreate { get; set; }

        #region Betch Properties
        [BindProperty]
        public string SearchCodeDescription { get; set; }

        /// <summary>
        /// Required marks the field for model validation. OnPost does not consult ModelState before
        /// saving.
        /// </summary>
        [BindProperty]
        [Required]
        public string Code { get; set; }

        [BindProperty]
        [Required]
        public string Title { get; set; }

        [BindProperty]
        public string IsObsolete { get; set; }
        public string ScreenName { get; set; }
        /// <summary>
        /// Assigned from getconnectionstring(configuration) in the constructor, not from the
        /// injected options, and used to build every helper.
        /// </summary>
        public readonly IOptions<ConnectionStrings> strConnectionStrings;

        /// <summary>
        /// Expression-bodied, so each access creates a new helper bound to the current connection
        /// options.
        /// </summary>
        public EmployeeTypeGroupMasterCommon _Common => new EmployeeTypeGroupMasterCommon(strConnectionStrings);

        public List<EmployeeTypeGroupMasterCommon> employeeTypegroupMasterEntities = new List<EmployeeTypeGroupMasterCommon>();
        #endregion

        /// <summary>
        /// The connection options must be set before SetScreenTitle runs, because it reads them. If
        /// hdnNavId is absent, the cast yields a null string and Convert.ToInt32 returns 0. A
        /// non-numeric value throws FormatException.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionStrings = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.EmployeeTypeGroupMaster, strConnectionStrings);
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

        private void GetPermission()
        {
            // Checks the Create permission for this task id.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.EmployeeTypeGroupMaster, PermissionType.Create);
        }

        public async Task<IActionResult> OnPost()
        {
            // Without permission nothing is saved; the page re-renders with the error in TempData.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create records";
                return Page();
            }
            try
            {
                EmployeeTypeGroupMasterEntities _employeeEntity = new EmployeeTypeGroupMasterEntities();
                // The helper sends EmployeeTypeGroupMastId as @rId, which stays at its default of
                // 0 here. Id is read only by the helper's update audit entry.
                _employeeEntity.Id = Convert.ToInt32(0);
                _employeeEntity.Title = Title;
                _employeeEntity.Code = Code;
                // New records are sent as not obsolete; the helper passes this value as a Bit
                // parameter.
                _employeeEntity.IsObsolete = "0";
                var Data = await _Common.CreateOrUpdatePrintTemplate(_employeeEntity);
                IDictionary<string, string> resultdata = Data;
                if (resultdata != null)
                {
                    // Both success codes ("1" created, "11" updated) redirect back to an empty
                    // Create page with the message, so a browser refresh does not post the form
                    // again.
                    if (resultdata["Id"].ToString() == "1")
                    {
                        TempData["Message"] = resultdata["Tempvalue"].ToString();
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else if (resultdata["Id"].ToString() == "11")
                    {
                        TempData["Message"] = resultdata["Tempvalue"].ToString();
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else
                    {
                        // Any other result is "2" from the helper: duplicate name, duplicate code
                        // or a general error. The page re-renders with the bound values still
                        // filled in.
                        TempData["ErrorMessage"] = resultdata["Tempvalue"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged. The page re-renders without any message.
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
    }


    /// <summary>
    /// Data access for employee type group records, shared by the create, index and update pages.
    /// It holds only the connection options, and each call builds a new clConn from them.
    /// </summary>
    public class EmployeeTypeGroupMasterCommon
    {
        /// <summary>
        /// Read procedure used by GetEmployeeTypeGroupMasterRecords.
        /// </summary>
        private const string _EmployeeTuypeGroupMasterGet = "sHrm.pEmployeeTypeGroupMasterGet";
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public EmployeeTypeGroupMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new clConn on every access, so each GetSqlParam call and each execute call gets its
        /// own instance.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Runs the read procedure filtered by id, code, title and the session's organization. The
        /// list is created before the try, so an exception gives an empty list, never null. The
        /// update page passes empty code and title and the decoded id.
        /// </summary>
        public async Task<List<EmployeeTypeGroupMasterEntities>> GetEmployeeTypeGroupMasterRecords(string EmployeeTypeGroupMasterCode, string EmployeeTypeGroupMasterTitle,
            int EmployeeTypeGroupMasterId)
        {
            List<EmployeeTypeGroupMasterEntities> EmployeeTypeGroupMasterDataList = new List<EmployeeTypeGroupMasterEntities>();
            try
            {

                var resultstring = await clConnObj.ExecuteSQLAsync<EmployeeTypeGroupMasterEntities>(_EmployeeTuypeGroupMasterGet, CommandType.StoredProcedure,
                    new Microsoft.Data.SqlClient.SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,EmployeeTypeGroupMasterId),
                        clConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,EmployeeTypeGroupMasterCode),
                        clConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,EmployeeTypeGroupMasterTitle),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),


                    });
                EmployeeTypeGroupMasterDataList = resultstring.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeTypeGroupMasterDataList;
        }

        /// <summary>
        /// Returns the command's scalar as an int. A null scalar converts to 0, and any exception
        /// also gives 0, because ReturnCode starts at 0 and the catch only logs.
        /// </summary>
        public async Task<int> DeleteGroupRecord(int id, int orgid, string TableName)
        {
            int ReturnCode = 0;
            try
            {

                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sHrm.tEmployeeTypeGroupMaster", CommandType.Text,
                    new Microsoft.Data.SqlClient.SqlParameter[]{
                    clConnObj.GetSqlParam("@rId",SqlDbType.Int,id.ToString()),
                    clConnObj.GetSqlParam("@rTableName",SqlDbType.NVarChar,"sHrm.tEmployeeTypeGroupMaster"),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgid)
                }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
        /// <summary>
        /// Saves for both create and update pages and never returns null. The first cell of the
        /// first table maps as follows: "1" to Id "1" with a create audit, and "11" to Id "11" with
        /// an update audit. "-103" and "-102" both map to Id "2", with a duplicate-name or
        /// duplicate-code message. Anything else, or an exception, gives Id "2" with a generic
        /// error.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdatePrintTemplate(EmployeeTypeGroupMasterEntities employeeEntity)
        {
            try
            {
                // @rId comes from EmployeeTypeGroupMastId: 0 from the create page, and the
                // record's id (for example 7) from the update page.
                var result = await clConnObj.getDataSetAsync("sHrm.pEmployeeTypeGroupMasterAdd", CommandType.StoredProcedure,
                   new Microsoft.Data.SqlClient.SqlParameter[]
                   {
                       clConnObj.GetSqlParam("@rId",SqlDbType.Int,employeeEntity.EmployeeTypeGroupMastId),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rCode",SqlDbType.Int, employeeEntity.Code),
                        clConnObj.GetSqlParam("@rTitle",SqlDbType.Int, employeeEntity.Title),
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit, employeeEntity.IsObsolete),
                        clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt, (Int32)SecuritySession.UserProfile.UserId),
                       clConnObj.GetSqlParam("@rUpdatedUserId",SqlDbType.BigInt, (Int32)SecuritySession.UserProfile.UserId)

                   });

                // A DataSet with no tables makes Tables[0] throw; the catch below turns that into
                // the generic error result.
                if (result != null && result.Tables[0] != null && result.Tables[0].Rows.Count > 0 && result.Tables[0].Rows[0][0].ToString() == "1")
                {
                    // The audit entry is written only when the session has an id. The result is
                    // returned either way.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        // A create audit entry records 0 as the row id and "Title-" plus the title
                        // as its text.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeTypeGroupMaster,
                       auditParams.Parameters.Create.ToString(), 0, "Title-" + employeeEntity.Title, (int)TaskId.Hrm.EmployeeTypeGroupMaster, (int)ModuleId.Employee, false, false, null);


                    }
                    return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Created SuccessFully" } };
                }
                else if (result != null && result.Tables[0] != null && result.Tables[0].Rows.Count > 0 && result.Tables[0].Rows[0][0].ToString() == "11")
                {
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeTypeGroupMaster,
                        auditParams.Parameters.Update.ToString(), Convert.ToInt64(employeeEntity.Id), "Title-" + employeeEntity.Title, (int)TaskId.Hrm.EmployeeTypeGroupMaster, (int)ModuleId.Employee, false, false, null);
                    }
                    return new Dictionary<string, string>() { { "Id", "11" }, { "Tempvalue", "Updated  SuccessFully" } };
                }
                else if (result != null && result.Tables[0] != null && result.Tables[0].Rows.Count > 0 && result.Tables[0].Rows[0][0].ToString() == "-103")
                {
                    // Both duplicate cases share Id "2", so callers can tell them apart only by
                    // the message text.
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Name Already Exists" } };
                }
                else if (result != null && result.Tables[0] != null && result.Tables[0].Rows.Count > 0 && result.Tables[0].Rows[0][0].ToString() == "-102")
                {
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Code already Exists" } };
                }
                else
                {
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Loading Data" } };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after a caught exception, since every branch inside the try returns.
            return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Loading Data" } };
        }





    }

    /// <summary>
    /// Flat record used both as the row type for the read procedure and as input to the save
    /// helper. Each caller fills only the properties it needs.
    /// </summary>
    public class EmployeeTypeGroupMasterEntities
    {
        public int EmployeeTypeGroupMastId { get; set; }
        public string SearchCodeDiscription { get; set; }
        public string SearchDiscriptionValue { get; set; }
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Held as text. The create page sends "0", while the update page writes bool.ToString()
        /// ("True" or "False") and reads it back with bool.Parse.
        /// </summary>
        public string IsObsolete { get; set; }
        public string Title { get; set; }
        public string IsObsolute { get; set; }
        public int OrgId { get; set; }
    }
}
