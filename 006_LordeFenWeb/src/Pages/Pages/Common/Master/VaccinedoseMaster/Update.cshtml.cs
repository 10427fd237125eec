/*
 * Edit page for one vaccine dose record, plus a helper class that runs its queries and the entity
 * it moves around. OnGet decodes the Id from the URL, loads the record through
 * VaccinedoseMasterCommon, copies its fields into bound properties and fills the three cascading
 * dropdowns (vaccine, vaccine type, type detail). Two GET handlers return the child dropdown
 * options as JSON when a parent choice changes. OnPost builds an entity from the bound fields and
 * calls CreateOrUpdateVaccinedoseMaster. That method turns the procedure's number into a
 * dictionary where "Id" "1" means success and "2" means failure; success redirects to Create,
 * anything else goes back to Update with the encoded id. OnPostDelete deletes through
 * CommonUtilityDB and maps the returned count to a message and a redirect.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Common.Master.VaccinedoseMaster
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Holds the value from getconnectionstring(configuration); _Common and clConnObj both read
        /// it, so it must be set before either is used.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [Required, BindProperty]
        public int VaccineId { get; set; }

        /// <summary>
        /// Required here also takes part in the ModelState.IsValid check at the start of OnPost.
        /// </summary>
        [Required, BindProperty]
        public List<SelectListItem> ddlVaccine { get; set; }

        [Required, BindProperty]
        public int VaccineTypeId { get; set; }

        [Required, BindProperty]
        public List<SelectListItem> ddlVaccineTypeMaster { get; set; }

        [Required, BindProperty]
        public int VaccineTypeDetailId { get; set; }

        [Required, BindProperty]
        public List<SelectListItem> ddlVaccineTypeDetail { get; set; }

        [Required, BindProperty]
        public string DoseDetail { get; set; }

        [BindProperty]
        public string Remark { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public bool IsCompleted { get; set; }

        [Required, BindProperty]
        public int DoseDetailId { get; set; }

        [BindProperty]
        public int hdnNavId { get; set; }
        public Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Each read builds a new helper with the current connection string.
        /// </summary>
        public VaccinedoseMasterCommon _Common
        {
            get
            {
                return new VaccinedoseMasterCommon(strConnectionString);
            }
        }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                // Runs after the connection string is set because the title lookup, permissions
                // and vaccine dropdown all query the database.
                ScreenName = SetScreenTitle((int)SupportScreenId.Vaccination.VaccinationdoseMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
                // Filled in the constructor, so every handler, the JSON ones included, starts with
                // the vaccine list loaded.
                ddlVaccine = _Common.BindDropDownList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.VaccinationdoseMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.VaccinationdoseMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // An empty Id skips loading and renders a blank form.
                if (Id != "")
                {
                    // Reverses the Encode used when this page redirects to itself.
                    Id = Core.Common.Common.Decode(Id);

                    VaccinedoseMasterEntity objVaccinedoseMasterEntity = new VaccinedoseMasterEntity();
                    objVaccinedoseMasterEntity.Id = Convert.ToInt32(Id);
                    // Vaccine is set to "" because GetVaccinedoseMasterData calls
                    // Vaccine.ToString(); a null there would throw and yield an empty list.
                    objVaccinedoseMasterEntity.Vaccine = "";

                    List<VaccinedoseMasterEntity> queryVaccinedoseMasterData = await _Common.GetVaccinedoseMasterData(objVaccinedoseMasterEntity);

                    // When nothing is found this is null, and the next line throws; the catch then
                    // redirects to Index with "No Record Found".
                    objVaccinedoseMasterEntity = queryVaccinedoseMasterData.FirstOrDefault();

                    VaccineId = Core.Common.Common.CheckNullInt(objVaccinedoseMasterEntity.VaccineId);
                    VaccineTypeId = Core.Common.Common.CheckNullInt(objVaccinedoseMasterEntity.VaccineTypeId);
                    VaccineTypeDetailId = Core.Common.Common.CheckNullInt(objVaccinedoseMasterEntity.VaccineTypeDetailId);
                    DoseDetail = Core.Common.Common.CheckNullString(objVaccinedoseMasterEntity.VaccineDose);
                    Remark = Core.Common.Common.CheckNullString(objVaccinedoseMasterEntity.Remark);

                    // IsObsolete comes back as text; only "Y", in any case, maps to true.
                    if (objVaccinedoseMasterEntity.IsObsolete.ToString().ToUpper() == "Y")
                    {
                        IsObsolete = true;
                    }
                    else
                    {
                        IsObsolete = false;
                    }
                    IsCompleted = objVaccinedoseMasterEntity.IsCompleted;

                    DoseDetailId = Core.Common.Common.CheckNullInt(objVaccinedoseMasterEntity.Id);
                    // Child lists are filtered by the loaded parent ids, so the dropdowns show the
                    // saved chain of vaccine, type and detail.
                    ddlVaccineTypeMaster = await _Common.BindVaccineTypeMasterList(VaccineId);

                    ddlVaccineTypeDetail = await _Common.BindVaccineTypeDetailList(VaccineTypeId);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "No Record Found";
                return RedirectToPage("./Index", new { hdnNavId });
            }


            return Page();
        }
        /// <summary>
        /// Id here is the plain, unencoded record id from the form.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            try
            {
                CommonUtilityDB commonUtilityDB = new CommonUtilityDB(strConnectionString);
                int cnt = 0;
                cnt = await commonUtilityDB.DeleteRecord(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt32(Id), "sSupport.tVaccineDoseMaster");
                // Mapping: 1 audits the delete and redirects to Create, 0 and -101 set their own
                // messages, and any other value sets no message; every case except 1 falls through
                // to the redirect below.
                switch (cnt)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on Deletion";
                        break;
                    case 1:
                        // The audit text uses VaccineId and DoseDetail as bound from the delete
                        // post.
                        await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Vaccination.VaccinationdoseMaster, "Delete", 0, "Vaccine-" + VaccineId.ToString() + ",DoseDetail-" + DoseDetail, 3, 2023, false, false);
                        TempData["Message"] = "Deleted Successfully";
                        return RedirectToPage("./Create", new { hdnNavId });
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            ddlVaccine = _Common.BindDropDownList();
            ddlVaccineTypeMaster = await _Common.BindVaccineTypeMasterList(VaccineId);
            ddlVaccineTypeDetail = await _Common.BindVaccineTypeDetailList(VaccineTypeId);

            // The Id is encoded again so OnGet's Decode can read it back.
            return RedirectToPage("./Update", "", new { Id = Core.Common.Common.Encode(Id), hdnNavId });
        }

        /// <summary>
        /// AJAX handler: returns vaccine types for the chosen vaccine; 0 means no vaccine filter.
        /// On error the property is still unset in this fresh page model, so JSON null is returned.
        /// </summary>
        public async Task<IActionResult> OnGetVaccineMasterChange(int VaccineMaster)
        {
            try
            {
                ddlVaccineTypeMaster = await _Common.BindVaccineTypeMasterList(VaccineMaster);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(ddlVaccineTypeMaster);
        }

        /// <summary>
        /// Returns type details for the chosen vaccine type, stored in ddlVaccineTypeMaster and
        /// sent back as JSON; 0 means no type filter.
        /// </summary>
        public async Task<IActionResult> OnGetVaccineTypeMasterChange(int VaccineTypeMaster)
        {

            try
            {

                ddlVaccineTypeMaster = await _Common.BindVaccineTypeDetailList(VaccineTypeMaster);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(ddlVaccineTypeMaster);
        }
        public async Task<ActionResult> OnPost()
        {
            // Invalid input sets a message and redirects back to Update for the same DoseDetailId
            // instead of re-rendering.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlVaccine = _Common.BindDropDownList();
                ddlVaccineTypeMaster = await _Common.BindVaccineTypeMasterList(VaccineId);
                ddlVaccineTypeDetail = await _Common.BindVaccineTypeDetailList(VaccineTypeId);
                return RedirectToPage("./Update", "", new { Id = Core.Common.Common.Encode(DoseDetailId.ToString()), hdnNavId });
            }
            try
            {
                VaccinedoseMasterEntity objVaccinedoseMasterEntity = new VaccinedoseMasterEntity();
                if (ModelState.IsValid)
                {
                    // The vaccine id travels in the string field Vaccine, which
                    // CreateOrUpdateVaccinedoseMaster sends as @rVaccineId.
                    objVaccinedoseMasterEntity.Vaccine = VaccineId.ToString();
                    objVaccinedoseMasterEntity.VaccineTypeId = VaccineTypeId;
                    objVaccinedoseMasterEntity.VaccineTypeDetailId = VaccineTypeDetailId;
                    objVaccinedoseMasterEntity.VaccineDose = Core.Common.Common.CheckNullString(DoseDetail);
                    objVaccinedoseMasterEntity.Remark = Core.Common.Common.CheckNullString(Remark);
                    // Stored as "True" or "False", which is then sent as a Bit parameter.
                    objVaccinedoseMasterEntity.IsObsolete = IsObsolete.ToString();
                    objVaccinedoseMasterEntity.IsCompleted = IsCompleted;

                    if (!string.IsNullOrEmpty(DoseDetailId.ToString()))
                    {
                        // Id takes DoseDetailId as posted; a missing value binds as 0, and 0 goes
                        // to the procedure as @rId.
                        objVaccinedoseMasterEntity.Id = Convert.ToInt32(DoseDetailId);
                    }
                    else
                    {
                        objVaccinedoseMasterEntity.Id = 0;
                    }
                    IDictionary<string, string> dict = null;
                    dict = await _Common.CreateOrUpdateVaccinedoseMaster(objVaccinedoseMasterEntity);
                    if (dict != null)
                    {
                        // "1" sets the success text and leaves for Create; "2" keeps the user on
                        // Update with the error text.
                        if (dict["Id"].ToString() == "1")
                        {
                            TempData["Message"] = dict["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId });
                        }
                        else if (dict["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = dict["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only logged; no message is set, and the user is sent back to Update.
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", "", new { Id = Core.Common.Common.Encode(DoseDetailId.ToString()), hdnNavId });
        }
    }
    /// <summary>
    /// Query helper shared by the dose pages; each method reads OrgId (and UserId where needed)
    /// from SecuritySession rather than taking them as arguments.
    /// </summary>
    public class VaccinedoseMasterCommon
    {

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public VaccinedoseMasterCommon(IOptions<Core.ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Synchronous because it is called from the constructor; it blocks on .Result of the async
        /// query.
        /// </summary>
        public List<SelectListItem> BindDropDownList()
        {
            List<SelectListItem> dqResult = new List<SelectListItem>();
            bool isObsolete = false;
            // OrgId 0 or less adds no org filter, so all organisations' vaccines are listed.
            string rSqlCont = SecuritySession.UserProfile.OrgId > 0 ? "AND OrgId = @rOrgId " : "";
            // isObsolete is the local false, so this clause is never added, though @rIsObsolete is
            // still passed.
            rSqlCont += isObsolete ? "AND IsObsolete = @rIsObsolete " : "";

            // WHERE 1=1 lets every optional clause begin with AND.
            string strSql = @"SELECT Id AS Value,Title AS Text
            FROM sSupport.tVaccineMaster WITH(NOLOCK) WHERE 1=1  " + rSqlCont;

            dqResult = clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())).Result.ToList();
            return dqResult;
        }
        public async Task<List<SelectListItem>> BindVaccineTypeMasterList(int VaccineMasterId)
        {
            bool isObsolete = false;
            string rSqlCont = SecuritySession.UserProfile.OrgId > 0 ? "  AND OrgId=@rOrgId " : "";
            // For example, VaccineMasterId 5 adds "AND VaccineMasterId = @rVaccineMasterId" with 5
            // bound; 0 adds nothing and lists all types for the org.
            rSqlCont += VaccineMasterId > 0 ? "AND VaccineMasterId = @rVaccineMasterId " : "";
            rSqlCont += isObsolete ? "AND IsObsolete = @rIsObsolete " : "";


            string strSql = @"SELECT Id AS Value,Title as Text FROM sSupport.tVaccineTypeMaster WITH(NOLOCK) WHERE 1=1 " + rSqlCont;
            var _queryResult = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                clConnObj.GetSqlParam("@rVaccineMasterId", SqlDbType.Int, VaccineMasterId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return _queryResult.ToList();
        }
        public async Task<List<SelectListItem>> BindVaccineTypeDetailList(int vaccineTypeMaster)
        {

            bool isObsolete = false;
            string rSqlCont = SecuritySession.UserProfile.OrgId > 0 ? "AND OrgId=@rOrgId " : "";
            // Same pattern: 0 gives every type detail for the org, and a positive id limits the
            // list to that type's details.
            rSqlCont += vaccineTypeMaster > 0 ? "AND VaccineTypeMasterId=@rVaccineTypeMasterId " : "";
            rSqlCont += isObsolete ? "AND IsObsolete = @rIsObsolete " : "";

            string strSql = @"SELECT Id AS Value,Title as Text FROM sSupport.tVaccineTypeDetail WITH(NOLOCK) WHERE 1=1 " + rSqlCont;

            var _queryResult = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
            clConnObj.GetSqlParam("@rVaccineTypeMasterId", SqlDbType.Int, vaccineTypeMaster.ToString()),
            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

            return _queryResult.ToList();
        }
        /// <summary>
        /// Result stays 0 when the call throws, including when the scalar is not a number, so such
        /// cases end in "Error in Saving Data".
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateVaccinedoseMaster(VaccinedoseMasterEntity VaccinedoseMasteData)
        {
            int Result = 0;
            try
            {
                var sprocName = "[sSupport].[pVaccineDoseMasterAdd]";
                string queryResult = await clConnObj.ExecuteSQLScalarAsync(sprocName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, VaccinedoseMasteData.Id.ToString()),
                    clConnObj.GetSqlParam("@rVaccineId", SqlDbType.Int, VaccinedoseMasteData.Vaccine),
                    clConnObj.GetSqlParam("@rVaccineTypeId", SqlDbType.Int, VaccinedoseMasteData.VaccineTypeId),
                    clConnObj.GetSqlParam("@rVaccineTypeDetailId", SqlDbType.Int, VaccinedoseMasteData.VaccineTypeDetailId),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, VaccinedoseMasteData.VaccineDose),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, VaccinedoseMasteData.Remark),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, VaccinedoseMasteData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rIsCompleted", SqlDbType.Bit, VaccinedoseMasteData.IsCompleted.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                // Convert.ToInt32 of a null string gives 0, so an empty result also falls to the
                // error branch.
                Result = Convert.ToInt32(queryResult);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // 11 is tested before Result > 0 because 11 would also pass that test; for example, 11
            // gives "Updated SuccessFully" and 27 gives "Created SuccessFully".
            if (Result == 11)
            {
                await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Vaccination.VaccinationdoseMaster, "Update", 0, "Vaccine-" + VaccinedoseMasteData.Vaccine + ",DoseDetail-" + VaccinedoseMasteData.VaccineDose, 3, 2023, false, false);

                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Updated SuccessFully" } };
            }
            if (Result > 0)
            {
                await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.SupportScreenId.Vaccination.VaccinationdoseMaster, "Create", 0, "Vaccine-" + VaccinedoseMasteData.Vaccine + ",DoseDetail-" + VaccinedoseMasteData.VaccineDose, 3, 2023, false, false);
                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Created SuccessFully" } };
            }
            else if(Result==-102 || Result == -103)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Same Dose Detail Already Link With Same Vaccine" } };
            }
            return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Saving Data" } };
        }
        /// <summary>
        /// Returns an empty list, never null, when the query fails, so callers see no rows rather
        /// than an exception.
        /// </summary>
        public async Task<List<VaccinedoseMasterEntity>> GetVaccinedoseMasterData(VaccinedoseMasterEntity objVaccinedoseMasterEntity)
        {
            var VaccinedoseMasterDataList = new List<VaccinedoseMasterEntity>();
            try
            {
                var sprocName = "[sSupport].[pVaccinedoseMasterGet]";
                var queryVaccinedoseMasterResult = await clConnObj.ExecuteSQLAsync<VaccinedoseMasterEntity>(sprocName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, objVaccinedoseMasterEntity.Id.ToString()),
                    clConnObj.GetSqlParam("@rVaccineId", SqlDbType.Int, objVaccinedoseMasterEntity.Vaccine.ToString()),
                    clConnObj.GetSqlParam("@rVaccineTypeId", SqlDbType.Int, objVaccinedoseMasterEntity.VaccineTypeId.ToString()));
                VaccinedoseMasterDataList = queryVaccinedoseMasterResult.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return VaccinedoseMasterDataList;

        }
    }
    /// <summary>
    /// IsObsolete is text: loaded rows are read as "Y" for obsolete, while OnPost writes "True" or
    /// "False". The vaccine id sits in VaccineId when loading and in Vaccine when saving.
    /// </summary>
    public class VaccinedoseMasterEntity
    {
        private int _Id;
        private int _VaccineId;
        private int _VaccineypeId;
        private int _VaccineTypeDetailId;
        private string _VaccineTypeTitle;
        private string _VaccineTypeDetailTitle;
        private string _Vaccine;
        private string _VaccineDose;
        private string _Remark;
        private string _IsObsolete;
        private bool _IsCompleted;
        public int Id { get => _Id; set => _Id = value; }
        public int VaccineId { get => _VaccineId; set => _VaccineId = value; }
        public int VaccineTypeId { get => _VaccineypeId; set => _VaccineypeId = value; }
        public int VaccineTypeDetailId { get => _VaccineTypeDetailId; set => _VaccineTypeDetailId = value; }
        public string VaccineTypeTitle { get => _VaccineTypeTitle; set => _VaccineTypeTitle = value; }
        public string VaccineTypeDetailTitle { get => _VaccineTypeDetailTitle; set => _VaccineTypeDetailTitle = value; }
        public string Vaccine { get => _Vaccine; set => _Vaccine = value; }
        public string VaccineDose { get => _VaccineDose; set => _VaccineDose = value; }
        public string Remark { get => _Remark; set => _Remark = value; }
        public string IsObsolete { get => _IsObsolete; set => _IsObsolete = value; }
        public bool IsCompleted { get => _IsCompleted; set => _IsCompleted = value; }
    }
}
