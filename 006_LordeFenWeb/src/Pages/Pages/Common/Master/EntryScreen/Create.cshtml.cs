/*
 * Drives the entity master entry screen, which links employees to organisational entities such as
 * businesses, sub businesses and sub locations, optionally with a designation. A single link is
 * saved through OnPost with Id 1. Pasted tab-separated sheets go through validateClick (Id 2, one
 * entity type chosen on the page) or copyNewValidateClick (Id 4, separate Business, Sub Business
 * and Sub Location columns). Both paste paths parse text with PasteToGridView, check every row
 * against lookup tables and collect failures in ValidateList; only when nothing failed do they
 * build an ImportEntity XML string that UploadString hands to EntityMasterDB.ImportEntity. JSON
 * handlers list existing links and bulk-update them through UpdateEntityList and
 * GetXmlStringForList, and outcomes reach the page through TempData or the returned JSON.
 */
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common.Master;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LordeFen.SessionHelper;


namespace LordeFen.Web.Pages.Pages.Common.Master.EntryScreen
{
    /// <summary>
    /// Razor Pages creates a new page model for every request, so the bound lists and _EntityTypeId
    /// only hold values for the current request. That is why OnGet and OnPost each refill the
    /// dropdown lists before rendering.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings passed to every database helper below. The constructor takes them
        /// from getconnectionstring(configuration), not from the injected options, and the field
        /// stays null if that call throws.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Title text fetched in the constructor by SetScreenTitle for the entity master screen id.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// AllowEdit, AllowDelete and AllowCreate are filled together by GetPermission in the
        /// constructor, from the update, delete and create rights of the entity master task.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        // **********Set Bind property********** //
        [BindProperty]
        public List<SelectListItem> EntityList { get; set; }
        /// <summary>
        /// Filled only by OnGetEntityType with the entities of the requested type, which that
        /// handler also returns as JSON.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> DesignationList { get; set; }
        /// <summary>
        /// Entity types from GetEntityTypeList(0), refilled on every GET and POST.
        /// copyNewValidateClick and GetXmlStringCopyNew look type ids up in it by display text, so
        /// it must be filled before they run.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> EntityTypeList { get; set; }
        /// <summary>
        /// The Update variants are loaded with argument 1 of the same helpers and kept apart from
        /// the argument-0 lists that the validation code uses.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> DesignationListUpdate { get; set; }
        [BindProperty]
        public List<SelectListItem> EntityTypeListUpdate { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        /// <summary>
        /// Posted employee id that SaveEntityMaster copies into the record it saves; no lookup from
        /// EmployeeCode happens on that path.
        /// </summary>
        [BindProperty]
        public long EmployeeId { get; set; }
        /// <summary>
        /// Set from the session user profile in the constructor.
        /// </summary>
        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public string EmployeeName { get; set; }
        /// <summary>
        /// Raw text pasted for validateClick. The first line holds column headers and each later
        /// line holds one record, with cells separated by tabs; cell 0 is the entity name, cell 1
        /// the employee code and cell 2 the designation.
        /// </summary>
        [BindProperty]
        public string ValidateTemplate { get; set; }
        /// <summary>
        /// Raw text pasted for copyNewValidateClick: cell 0 Business, 1 Sub Business, 2 Sub
        /// Location, 3 employee code, 4 designation. Header names matter because the in-sheet
        /// duplicate filters refer to pasted columns named Business and Location.
        /// </summary>
        [BindProperty]
        public string ValidateTemplate2 { get; set; }
        /// <summary>
        /// Selects the OnPost action: 1 saves a single link, 2 runs validateClick and 4 runs
        /// copyNewValidateClick. Any other value only reloads the lists and redisplays the page.
        /// </summary>
        [BindProperty]
        public int Id { get; set; }
        /// <summary>
        /// EntityId and DesignationId are inputs for the single save only; the paste paths resolve
        /// their own ids from names.
        /// </summary>
        [BindProperty]
        public int EntityId { get; set; }
        [BindProperty]
        public short DesignationId { get; set; }

        /// <summary>
        /// Business, sub business and sub location name lists, filled by copyNewValidateClick.
        /// Pasted names are matched exactly against Text, and the first match's Value becomes the
        /// id.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlBusiness { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubBusiness { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubLocation { get; set; }
        /// <summary>
        /// Entity type used by the single save and by validateClick. GetXmlString writes it into
        /// every element it builds, and EntityTypeGetInDs overwrites it with whatever type it
        /// loads, so calling that method changes the type that later code sees.
        /// </summary>
        [BindProperty]
        public long _EntityTypeId { get; set; }
        /// <summary>
        /// Rows that failed paste validation, each carrying its combined message. Both paste paths
        /// import only when it is still empty after their row loop.
        /// </summary>
        [BindProperty]
        public List<GetValidateList> ValidateList { get; set; }
        [BindProperty]
        public List<GetSelectList> EntryScreenList { get; set; }
        /// <summary>
        /// Existing links from GetAllEntitys with an empty filter, reloaded after every GET and
        /// POST so the grid shows rows just written.
        /// </summary>
        [BindProperty]
        public List<EntityMaster> UpdateList { get; set; }

        /// <summary>
        /// Read from the query string in the constructor; the private setter keeps it out of reach
        /// of code outside this class.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        // **********End** //
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // Every constructor step sits in one try, so a failure in any step, such as a missing
            // session profile, is logged and the steps after it are skipped, leaving their values
            // at defaults.
            try
            {
                // Must come first, because SetScreenTitle and every helper created below take
                // strConnectionString.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CommonScreenId.Master.EntityMaster, strConnectionString);
                LocationId = SecuritySession.UserProfile.LocationId;
                GetPermission();

                // A missing hdnNavId casts to a null string, which Convert.ToInt32 turns into 0. A
                // non-numeric value throws and ends up in the catch, leaving hdnNavId null.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #region create object
        /// <summary>
        /// Create objects for the all class
        /// Here can create all object
        /// </summary>
        clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// Each of these expression-bodied properties builds a new helper on every access, so two
        /// uses in one method are separate objects that share only strConnectionString.
        /// </summary>
        EntityMasterDB EntityDBObject => new EntityMasterDB(strConnectionString);
        EmployeeDetailsDB EmployeeDetailsDBObject => new EmployeeDetailsDB(strConnectionString);
        public EntryScreenCommon _EntryScreenCommon => new EntryScreenCommon(strConnectionString);



        #endregion
        #region "Authentication"



        /// <summary>
        /// Asks SecurityHelper once per request, from the constructor, for the create, update and
        /// delete rights on the entity master task.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.EntityMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.EntityMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.EntityMaster, PermissionType.Delete);
        }
        #endregion
        /// <summary>
        /// Fills both variants of the type and designation dropdowns and loads all existing links.
        /// The empty EntityMaster is the filter passed to GetAllEntitys, the same one OnPost uses
        /// after its work.
        /// </summary>
        public async Task OnGet()
        {

            EntityTypeList = _EntryScreenCommon.GetEntityTypeList(0);
            EntityTypeListUpdate = _EntryScreenCommon.GetEntityTypeList(1);

            DesignationList = _EntryScreenCommon.GetDesignationList(0);
            DesignationListUpdate = _EntryScreenCommon.GetDesignationList(1);
            UpdateList = await EntityDBObject.GetAllEntitys(new EntityMaster() { });
        }
        /// <summary>
        /// Runs the action picked by Id, then always rebuilds the page. Results reach the user only
        /// through TempData messages and ValidateList; an exception thrown by the action becomes
        /// the generic "Error on loading data" message.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // The three Id tests are separate ifs, but Id holds one value, so at most one
                // branch runs per post.
                if (Id == 1)
                {
                    await SaveEntityMaster();
                }
                if (Id == 2)
                {
                    await validateClick();
                }
                if (Id == 4)
                {
                    await copyNewValidateClick();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // The reload comes after the action so that UpdateList includes any rows the save or
            // import just wrote, and so the dropdowns exist even when the action failed.
            EntityTypeList = _EntryScreenCommon.GetEntityTypeList(0);
            EntityTypeListUpdate = _EntryScreenCommon.GetEntityTypeList(1);

            DesignationList = _EntryScreenCommon.GetDesignationList(0);
            DesignationListUpdate = _EntryScreenCommon.GetDesignationList(1);
            UpdateList = await EntityDBObject.GetAllEntitys(new EntityMaster() { });

            return Page();
        }
        /// <summary>
        /// The body arrives as untyped JSON; its text is deserialized into an EntityMaster that
        /// serves as the filter. The result is serialized to a string before being wrapped in
        /// JsonResult, so the client receives a JSON string holding a JSON array and must parse it
        /// twice. On any failure it gets "[]".
        /// </summary>
        public async Task<JsonResult> OnPostBindEntityList([FromBody] object Data)
        {
            List<EntityMaster> entityMasters = new List<EntityMaster>();
            EntityMaster entityMaster = new EntityMaster();
            try
            {
                entityMaster = JsonConvert.DeserializeObject<EntityMaster>(Data.ToString());
                entityMasters = await EntityDBObject.GetAllEntitys(entityMaster);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(JsonConvert.SerializeObject(entityMasters));

        }
        /// <summary>
        /// The posted array is deserialized into EntityMaster objects and handed to
        /// UpdateEntityList. The resulting Id/Message dictionary is returned as a serialized
        /// string, and an exception yields "{}".
        /// </summary>
        public async Task<JsonResult> OnPostUpdateEntityList([FromBody] object DataList)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            List<EntityMaster> entityMasters = new List<EntityMaster>();
            try
            {
                entityMasters = JsonConvert.DeserializeObject<List<EntityMaster>>(DataList.ToString());
                dictionary = await UpdateEntityList(entityMasters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(JsonConvert.SerializeObject(dictionary));
        }
        /// <summary>
        /// Looks up the details for one employee code within the user's organisation and location.
        /// A null code or an exception returns the number 0 instead of a details object.
        /// </summary>
        public async Task<JsonResult> OnGetEmpCodeChange(string EmpCode)
        {
            try
            {
                if (EmpCode != null)
                {
                    EmployeeDetails _EmployeeDetails = await EmployeeDetailsDBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, 0, EmpCode, SecuritySession.UserProfile.LocationId);
                    return new JsonResult(_EmployeeDetails);
                }
                {
                    return new JsonResult(0);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Loads the entity names of the requested type through LoadEntity and returns them, or 0
        /// on failure. Setting _EntityTypeId here affects only this request's page model.
        /// </summary>
        public async Task<JsonResult> OnGetEntityType(long EntityTypeId)
        {
            try
            {
                _EntityTypeId = EntityTypeId;
                EntityList = await _EntryScreenCommon.LoadEntity(EntityTypeId);
                return new JsonResult(EntityList);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Builds one EntityMaster from the bound EntityId, _EntityTypeId, EmployeeId and
        /// DesignationId, saves it, and turns the returned status into a TempData message.
        /// </summary>
        public async Task SaveEntityMaster()
        {
            EntityMaster obj = new EntityMaster();
            obj.EntityId = LordeFen.Core.Common.Common.CheckNullInt(EntityId);
            obj.EntityTypeId = _EntityTypeId;
            obj.EmployeeId = EmployeeId;
            obj.DesignationId = DesignationId;
            int sResult = await EntityDBObject.SaveEntity(obj);
            // Only InfoStatus.Updated counts as success, and only that case writes an audit entry
            // with the action text "Save". EnumObject.duplicate reports an existing record, and
            // every other status reports "Error in Creation".
            switch (sResult)
            {
                case (int)InfoStatus.Updated:
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        (int)LordeFen.Core.Common.Common.CommonTaskControlId.Common_EntryScreen, "Save", 0, "", (int)Modules.Common,
                        (int)Submodules.Common, false, false, null);
                    TempData["Message"] = "Record Saved Successfully";
                    break;
                case (int)EnumObject.duplicate:
                    TempData["ErrorMessage"] = "Record Already Exists";
                    break;
                default:
                    TempData["ErrorMessage"] = "Error in Creation";
                    break;


            }
        }

        /// <summary>
        /// Validates a pasted sheet of entity, employee code and designation rows for the type in
        /// _EntityTypeId. Every row is checked and failures are collected in ValidateList; only
        /// when no row fails is the whole sheet turned into XML by GetXmlString and imported.
        /// </summary>
        public async Task validateClick()
        {
            DataTable dt;
            List<EntityMaster> getSelectLists = new List<EntityMaster>();
            // Existing links are loaded once before the loop, and the per-row check against stored
            // data searches this in-memory list.
            getSelectLists = await EntityDBObject.GetAllEntitys(new EntityMaster() { });
            // Designation names from GetDesignationList(0), later matched against column 2
            // ignoring case.
            List<SelectListItem> designationList = _EntryScreenCommon.GetDesignationList(0);
            try
            {
                // ds keeps the parsed sheet. It is searched again for repeats within the sheet and
                // passed whole to GetXmlString, so the header row names its columns.
                DataSet ds = PasteToGridView(ValidateTemplate);
                dt = ds.Tables[0];
                // Name and id table for the chosen entity type. EntityTypeGetInDs writes its
                // argument back to _EntityTypeId, which leaves the value unchanged here because
                // the same value is passed.
                DataSet dsEntity = await EntityTypeGetInDs(_EntityTypeId);
                if (dt != null || dsEntity != null)
                {
                    string strBusiness = getentry.aukx.s;

                    DataSet GetEntityData = await clConnObj.getDataSetAsync(strBusiness, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar,"EntityMaster"),
                       });

                    // Codes of the organisation's employees that are not obsolete, as Value (id)
                    // and Text (code). They confirm that each pasted code exists and later turn
                    // codes into ids.
                    string strSql = @"select id as Value,Code as Text from sHrm.tEmployeeMaster  where IsObsolete=0 and OrgID=@rOrgId";

                    DataSet objEmployeeMaster = await clConnObj.getDataSetAsync(strSql, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    });
                    // An empty sheet sets "No Record Found". More than 100 data rows rejects the
                    // paste and returns before any row is checked, so a 101-row paste imports
                    // nothing.
                    if (dt.Rows.Count > 0)
                    {
                        if (dt.Rows.Count <= 100)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                
                                // Each row starts with an empty message and collects fragments
                                // ending in ", ". A row whose only problem is a blank entity gets
                                // "Enter Entity, ".
                                var entityMaster = new GetValidateList();
                                var ErrorMessage = "";
                                // A cell counts as empty when it trims to "" or equals the text
                                // "&nbsp;"; the same pair of tests is repeated for every cell
                                // below.
                                if (dt.Rows[i][0].ToString().Trim() == "" || dt.Rows[i][0].ToString().Trim() == "&nbsp;")
                                {
                                    entityMaster.Entity = dt.Rows[i][0].ToString();
                                    ErrorMessage = "Enter Entity, ";
                                }
                                if (dt.Rows[i][1].ToString().Trim() == "" || dt.Rows[i][1].ToString().Trim() == "&nbsp;")
                                {
                                    entityMaster.EmployeeCode = dt.Rows[i][1].ToString();
                                    ErrorMessage = ErrorMessage + "Enter Employee Code, ";
                                }

                                if (dt.Rows[i][0].ToString().Trim() != "" && dt.Rows[i][0].ToString().Trim() != "&nbsp;")
                                {

                                    // UndoReplace turns sequences such as "&amp;" back into
                                    // characters before the name is compared with the Text column
                                    // of the type's lookup table. No matching row means the name
                                    // is unknown for this type.
                                    DataRow[] foundEntity = dsEntity.Tables[0].Select("Text = '" + UndoReplace(dt.Rows[i][0].ToString().Trim()) + "'");
                                    if ((foundEntity == null) || (foundEntity.Length == 0))
                                    {
                                        entityMaster.Entity = dt.Rows[i][0].ToString();
                                        ErrorMessage = ErrorMessage + "Entity Not Found, ";
                                    }
                                }

                                if (dt.Rows[i][1].ToString().Trim() != "" && dt.Rows[i][1].ToString().Trim() != "&nbsp;")
                                {
                                    // The filter uses the pasted header names of columns 0 and 1
                                    // to find rows in the sheet with this same entity and code.
                                    // For example, if rows 2 and 5 both hold Sales and E001, each
                                    // search returns two rows and both rows get the duplicate
                                    // message.
                                    var EmployeeCd = ds.Tables[0].Columns[1].ColumnName.ToString();
                                    var Entity = ds.Tables[0].Columns[0].ColumnName.ToString();
                                    DataRow[] foundEmployee = ds.Tables[0].Select(EmployeeCd + " = '" + UndoReplace(dt.Rows[i][1].ToString().Trim()) + "' and " + Entity + " = '" + UndoReplace(dt.Rows[i][0].ToString().Trim()) + "'");
                                    // The code must also appear among the organisation's active
                                    // employee codes loaded above.
                                    DataRow[] foundEmployee1 = objEmployeeMaster.Tables[0].Select("Text = '" + UndoReplace(dt.Rows[i][1].ToString().Trim()) + "'");
                                    if (foundEmployee.ToString() != null && foundEmployee.Length > 1)
                                    {
                                        entityMaster.EmployeeCode = dt.Rows[i][1].ToString();
                                        ErrorMessage = ErrorMessage + "Duplicate Employee Code found in sheet, ";
                                    }
                                    if ((foundEmployee1 == null) || (foundEmployee1.Length == 0))
                                    {
                                        entityMaster.EmployeeCode = dt.Rows[i][1].ToString();
                                        ErrorMessage = ErrorMessage + "Employee Code not found, ";
                                    }
                                }
                                if (dt.Rows[i][2].ToString().Trim() != "" && dt.Rows[i][2].ToString().Trim() != "&nbsp;")
                                {
                                    // The designation column is optional. A non-blank value must
                                    // match a name from GetDesignationList(0) ignoring case, so
                                    // "MANAGER" matches "Manager".
                                    var _Designation = UndoReplace(dt.Rows[i][2].ToString().Trim());
                                    if (!string.IsNullOrEmpty(_Designation))
                                    {
                                        SelectListItem _selectListDesignation = designationList.Find(m => m.Text.ToLower() == _Designation.ToLower());
                                        if (_selectListDesignation == null)
                                        {
                                            entityMaster.Designation = _Designation;
                                            ErrorMessage = ErrorMessage + "Designation not found, ";
                                        }
                                    }

                                }

                                /////Duplicate check
                                if (dt.Rows[i][0].ToString().Trim() != "" && dt.Rows[i][0].ToString().Trim() != "&nbsp;")
                                {
                                    if (dt.Rows[i][1].ToString().Trim() != "" && dt.Rows[i][1].ToString().Trim() != "&nbsp;")
                                    {
                                        var _EmployeeText = dt.Rows[i][1].ToString().Trim();
                                        var _EntityText = dt.Rows[i][0].ToString().Trim();
                                        // Checks the stored links of the chosen type for the same
                                        // trimmed entity text and employee code, using exact
                                        // string equality; null stored values are compared as "".
                                        var getSelectList = getSelectLists.Find(m => Convert.ToInt64(m.EntityTypeId) == _EntityTypeId && ((((m.Entity != null) ? m.Entity.Trim() : "") == _EntityText) && (((m.EmployeeCode != null) ? m.EmployeeCode.Trim() : "") == _EmployeeText)));

                                        if (getSelectList != null)
                                        {
                                            entityMaster.EmployeeCode = _EmployeeText;
                                            entityMaster.Entity = _EntityText;
                                            ErrorMessage = ErrorMessage + "Employee Code Already Exists";
                                        }
                                    }
                                }
                                if (ErrorMessage != "")
                                {
                                    // The last character of the combined message is removed before
                                    // it is stored, so "Enter Entity, Entity Not Found, " becomes
                                    // "Enter Entity, Entity Not Found,".
                                    entityMaster.ErrorMessage = ErrorMessage.Remove((ErrorMessage.Length) - 1, 1);
                                    ValidateList.Add(entityMaster);
                                }
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Please Copy and Paste only 100 Records.";
                            return;
                        }
                        

                    }
                    else
                    {
                        TempData["ErrorMessage"] = "No Record Found";
                    }
                    // The import runs only when no row failed, so one bad row blocks the whole
                    // paste and the user sees ValidateList instead.
                    if (ValidateList.Count == 0)
                    {
                        // Passes the parsed sheet together with both lookup tables, so
                        // GetXmlString can turn names and codes into ids without querying again.
                        await GetXmlString(ds, objEmployeeMaster, dsEntity);
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }



        }


        /// <summary>
        /// Validates a sheet where one row can name a business, a sub business and a sub location
        /// for one employee. Each row gets the same kinds of checks as in validateClick. If every
        /// row passes, each row is expanded into one record per filled entity column, and all
        /// records are imported in one XML batch.
        /// </summary>
        public async Task copyNewValidateClick()
        {

            List<EntityMaster> getSelectLists = new List<EntityMaster>();
            // Refilled here because the type id lookups below and GetXmlStringCopyNew read it;
            // OnPost refills it again afterwards.
            EntityTypeList = _EntryScreenCommon.GetEntityTypeList(0);
            getSelectLists = await EntityDBObject.GetAllEntitys(new EntityMaster() { });
            List<SelectListItem> designationList = _EntryScreenCommon.GetDesignationList(0);

            // Three name lists, fetched synchronously, against which columns 0 to 2 are matched by
            // exact text.
            ddlBusiness = BindBusinessDropDownList();
            ddlSubBusiness = BindVerticalDropDownList();
            ddlSubLocation = BindSublocationDropDownList();
            try
            {
                DataSet ds = PasteToGridView(ValidateTemplate2);
                DataTable dt = ds.Tables[0];

                // The three type ids are found by the display texts "Business", "Sub Business" and
                // "Sub Location". If any text is missing, indexing [0] on an empty list throws,
                // and the catch reports "Error on Loading" before any row is checked.
                int bussinesEntityTypeValue = Convert.ToInt32(EntityTypeList.Where(m => m.Text == ("Business")).Select(m => m.Value).ToList()[0]);
                int subBussinesEntityTypeValue = Convert.ToInt32(EntityTypeList.Where(m => m.Text == ("Sub Business")).Select(m => m.Value).ToList()[0]);
                int SubLocationEntityTypeValue = Convert.ToInt32(EntityTypeList.Where(m => m.Text == ("Sub Location")).Select(m => m.Value).ToList()[0]);

                // Collects the expanded records of valid rows; it is used only if no row fails.
                List<GetValidateList> _listEntity = new List<GetValidateList>();

                string strBusiness = getentry.aukx.s;

                DataSet GetEntityData = await clConnObj.getDataSetAsync(strBusiness, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar,"EntityMaster"),
                       });

                string strSql = @"select id as Value,Code as Text from sHrm.tEmployeeMaster  where IsObsolete=0 and OrgID=@rOrgId";

                DataSet objEmployeeMaster = await clConnObj.getDataSetAsync(strSql, CommandType.Text, new SqlParameter[]
                {
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                });

                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows.Count <= 100)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // entityMaster gathers the offending values to show in ValidateList.
                            // entityMasterCopytoNew gathers the row's trimmed values, from which
                            // the import records are built.
                            var entityMaster = new GetValidateList();
                            var entityMasterCopytoNew = new GetValidateList();

                            DataSet ds1 = new DataSet();
                            // Each id stays 0 unless its name resolves. A 0 means not given or not
                            // found, and it switches off the sheet and employee checks for that
                            // column.
                            int intBusiness = 0;
                            int intSubBusiness = 0;
                            int intSubLocation = 0;
                            var ErrorMessage = "";

                            if (dt.Rows[i][0].ToString().Trim() != "" && dt.Rows[i][0].ToString().Trim() != "&nbsp;")
                            {
                                entityMasterCopytoNew.Bussines = dt.Rows[i][0].ToString().Trim();
                            }
                            if (dt.Rows[i][1].ToString().Trim() != "" && dt.Rows[i][1].ToString().Trim() != "&nbsp;")
                            {
                                entityMasterCopytoNew.SubBussines = dt.Rows[i][1].ToString().Trim();
                            }
                            if (dt.Rows[i][2].ToString().Trim() != "" && dt.Rows[i][2].ToString().Trim() != "&nbsp;")
                            {
                                entityMasterCopytoNew.SubLocation = dt.Rows[i][2].ToString().Trim();
                            }

                            // The nested tests add this message only when Business, Sub Business
                            // and Sub Location are all empty. It ends with the 1-based row number
                            // instead of ", ", so the third data row gives "... at row 3".
                            if (dt.Rows[i][1].ToString().Trim() == "" || dt.Rows[i][1].ToString().Trim() == "&nbsp;")
                            {
                                if (dt.Rows[i][2].ToString().Trim() == "" || dt.Rows[i][2].ToString().Trim() == "&nbsp;")
                                {
                                    if (dt.Rows[i][0].ToString().Trim() == "" || dt.Rows[i][0].ToString().Trim() == "&nbsp;")
                                    {
                                        ErrorMessage = ErrorMessage + "Enter atleast any one of these Business, Sub-Business, SubLocation, at row " + (i + 1);
                                    }
                                }
                            }

                            // The employee code in column 3 is required on every row, whichever
                            // entity columns are filled.
                            if (dt.Rows[i][3].ToString().Trim() == "" || dt.Rows[i][3].ToString().Trim() == "&nbsp;")
                            {
                                entityMaster.EmployeeCode = dt.Rows[i][3].ToString();
                                ErrorMessage = ErrorMessage + "Enter Employee Code, ";
                            }

                            if (dt.Rows[i][0].ToString().Trim() != "" && dt.Rows[i][0].ToString().Trim() != "&nbsp;")
                            {
                                // Exact, case-sensitive string equality against the business
                                // names; the first matching Value becomes intBusiness.
                                var ddlBusinessValue = ddlBusiness.Where(m => m.Text == (dt.Rows[i][0].ToString().Trim())).Select(m => m.Value).ToList();
                                if (ddlBusinessValue == null || ddlBusinessValue.Count <= 0)
                                {
                                    entityMaster.Bussines = dt.Rows[i][0].ToString();
                                    ErrorMessage = ErrorMessage + entityMasterCopytoNew.Bussines + " - Business Not Found, ";
                                }
                                else
                                {
                                    intBusiness = Convert.ToInt32(ddlBusinessValue[0]);
                                }
                            }
                            if (dt.Rows[i][1].ToString().Trim() != "" && dt.Rows[i][1].ToString().Trim() != "&nbsp;")
                            {
                                var ddlsubBusinessValue = ddlSubBusiness.Where(m => m.Text == (dt.Rows[i][1].ToString().Trim())).Select(m => m.Value).ToList();
                                if (ddlsubBusinessValue == null || ddlsubBusinessValue.Count <= 0)
                                {
                                    entityMaster.SubBussines = dt.Rows[i][1].ToString();
                                    ErrorMessage = ErrorMessage + entityMasterCopytoNew.SubBussines + " - SubBusiness Not Found, ";
                                }
                                else
                                {
                                    intSubBusiness = Convert.ToInt32(ddlsubBusinessValue[0]);
                                }
                            }
                            if (dt.Rows[i][2].ToString().Trim() != "" && dt.Rows[i][2].ToString().Trim() != "&nbsp;")
                            {
                                var ddlsubLocationValue = ddlSubLocation.Where(m => m.Text == (dt.Rows[i][2].ToString().Trim())).Select(m => m.Value).ToList();
                                if (ddlsubLocationValue == null || ddlsubLocationValue.Count <= 0)
                                {
                                    entityMaster.SubLocation = dt.Rows[i][2].ToString();
                                    ErrorMessage = ErrorMessage + entityMasterCopytoNew.SubLocation + " - SubLocation Not Found, ";
                                }
                                else
                                {
                                    intSubLocation = Convert.ToInt32(ddlsubLocationValue[0]);
                                }
                            }
                            if (dt.Rows[i][3].ToString().Trim() != "" && dt.Rows[i][3].ToString().Trim() != "&nbsp;")
                            {
                                // EmployeeCd is 0 for no problem, 1 for a code repeated in the
                                // sheet and 2 for an unknown code. Each block below can overwrite
                                // it, so a row gets at most one of the two messages, the one set
                                // last. For example, an unknown code with a found business ends
                                // with 2 and "Employee Code not found, ".
                                var EmployeeCd = 0;
                                if (intBusiness != 0)
                                {
                                    var EmployeeCode = ds.Tables[0].Columns[3].ColumnName.ToString();
                                    entityMasterCopytoNew.EmployeeCode = dt.Rows[i][3].ToString().Trim();
                                    // Counts pasted rows that have this code and the same value in
                                    // a column named Business; more than one means the sheet
                                    // repeats the pair.
                                    DataRow[] foundEmployee = ds.Tables[0].Select(EmployeeCode + " = '" + UndoReplace(dt.Rows[i][3].ToString().Trim()) + "' and Business = '" + UndoReplace(dt.Rows[i][0].ToString().Trim()) + "'");
                                    DataRow[] foundEmployee1 = objEmployeeMaster.Tables[0].Select("Text = '" + UndoReplace(dt.Rows[i][3].ToString().Trim()) + "'");
                                    if (foundEmployee.ToString() != null && foundEmployee.Length > 1)
                                    {
                                        entityMaster.EmployeeCode = dt.Rows[i][3].ToString();
                                        EmployeeCd = 1;
                                    }
                                    if ((foundEmployee1 == null) || (foundEmployee1.Length == 0))
                                    {
                                        entityMaster.EmployeeCode = dt.Rows[i][3].ToString();
                                        EmployeeCd = 2;
                                    }
                                }
                                // The sub business block repeats the same steps for column 1 when
                                // it resolved to an id.
                                if (intSubBusiness != 0)
                                {
                                    var EmployeeCode = ds.Tables[0].Columns[3].ColumnName.ToString();
                                    entityMasterCopytoNew.EmployeeCode = dt.Rows[i][3].ToString().Trim();
                                    DataRow[] foundEmployee = ds.Tables[0].Select(EmployeeCode + " = '" + UndoReplace(dt.Rows[i][3].ToString().Trim()) + "' and 'SubBusiness' = '" + UndoReplace(dt.Rows[i][1].ToString().Trim()) + "'");
                                    DataRow[] foundEmployee1 = objEmployeeMaster.Tables[0].Select("Text = '" + UndoReplace(dt.Rows[i][3].ToString().Trim()) + "'");
                                    if (foundEmployee.ToString() != null && foundEmployee.Length > 1)
                                    {
                                        entityMaster.EmployeeCode = dt.Rows[i][3].ToString();
                                        EmployeeCd = 1;

                                    }
                                    if ((foundEmployee1 == null) || (foundEmployee1.Length == 0))
                                    {
                                        entityMaster.EmployeeCode = dt.Rows[i][3].ToString();
                                        EmployeeCd = 2;
                                    }
                                }
                                if (intSubLocation != 0)
                                {
                                    var EmployeeCode = ds.Tables[0].Columns[3].ColumnName.ToString();
                                    entityMasterCopytoNew.EmployeeCode = dt.Rows[i][3].ToString().Trim();
                                    // The same steps for the sub location, filtering the sheet on
                                    // a pasted column named Location.
                                    DataRow[] foundEmployee = ds.Tables[0].Select(EmployeeCode + " = '" + UndoReplace(dt.Rows[i][3].ToString().Trim()) + "' and Location = '" + UndoReplace(dt.Rows[i][2].ToString().Trim()) + "'");
                                    DataRow[] foundEmployee1 = objEmployeeMaster.Tables[0].Select("Text = '" + UndoReplace(dt.Rows[i][3].ToString().Trim()) + "'");
                                    if (foundEmployee.ToString() != null && foundEmployee.Length > 1)
                                    {
                                        entityMaster.EmployeeCode = dt.Rows[i][3].ToString();
                                        EmployeeCd = 1;
                                    }
                                    if ((foundEmployee1 == null) || (foundEmployee1.Length == 0))
                                    {
                                        entityMaster.EmployeeCode = dt.Rows[i][3].ToString();
                                        EmployeeCd = 2;
                                    }
                                }
                                if (EmployeeCd == 1)
                                {
                                    ErrorMessage = ErrorMessage + "Duplicate Employee Code found in sheet, ";
                                }
                                else if (EmployeeCd == 2)
                                {
                                    ErrorMessage = ErrorMessage + "Employee Code not found, ";
                                }

                            }
                            // Checked ignoring case. Only a matching designation is copied into
                            // entityMasterCopytoNew, so a designation that was not found never
                            // reaches an import record.
                            if (dt.Rows[i][4].ToString().Trim() != "" && dt.Rows[i][4].ToString().Trim() != "&nbsp;")
                            {
                                var _Designation = UndoReplace(dt.Rows[i][4].ToString().Trim());
                                if (!string.IsNullOrEmpty(_Designation))
                                {
                                    SelectListItem _selectListDesignation = designationList.Find(m => m.Text.ToLower() == _Designation.ToLower());
                                    if (_selectListDesignation == null)
                                    {
                                        entityMaster.Designation = _Designation;
                                        ErrorMessage = ErrorMessage + "Designation not found, ";
                                    }
                                    else
                                    {
                                        entityMasterCopytoNew.Designation = dt.Rows[i][4].ToString().Trim();
                                    }
                                }
                            }

                            /////Duplicate check
                            var duplicateFlag = 0;
                            // For each filled entity column, a stored link with that column's type
                            // id, the same trimmed entity text and the same code flags the row.
                            // For example, if E001 is already linked to business Retail, a
                            // Retail/E001 row is flagged even when its sub location is new.
                            if (dt.Rows[i][0].ToString().Trim() != "" && dt.Rows[i][0].ToString().Trim() != "&nbsp;" && dt.Rows[i][3].ToString().Trim() != "" && dt.Rows[i][3].ToString().Trim() != "&nbsp;")
                            {
                                var _EmployeeText = dt.Rows[i][3].ToString().Trim();
                                var _EntityText = dt.Rows[i][0].ToString().Trim();
                                var getSelectList = getSelectLists.Find(m => Convert.ToInt64(m.EntityTypeId) == bussinesEntityTypeValue && ((((m.Entity != null) ? m.Entity.Trim() : "") == _EntityText) && (((m.EmployeeCode != null) ? m.EmployeeCode.Trim() : "") == _EmployeeText)));

                                if (getSelectList != null)
                                {
                                    entityMaster.EmployeeCode = _EmployeeText;
                                    entityMaster.Bussines = _EntityText;
                                    duplicateFlag = 1;
                                }

                            }
                            if (dt.Rows[i][1].ToString().Trim() != "" && dt.Rows[i][1].ToString().Trim() != "&nbsp;" && dt.Rows[i][3].ToString().Trim() != "" && dt.Rows[i][3].ToString().Trim() != "&nbsp;")
                            {
                                var _EmployeeText = dt.Rows[i][3].ToString().Trim();
                                var _EntityText = dt.Rows[i][1].ToString().Trim();
                                var getSelectList = getSelectLists.Find(m => Convert.ToInt64(m.EntityTypeId) == subBussinesEntityTypeValue && ((((m.Entity != null) ? m.Entity.Trim() : "") == _EntityText) && (((m.EmployeeCode != null) ? m.EmployeeCode.Trim() : "") == _EmployeeText)));

                                if (getSelectList != null)
                                {
                                    entityMaster.EmployeeCode = _EmployeeText;
                                    entityMaster.SubBussines = _EntityText;
                                    duplicateFlag = 1;
                                }
                            }
                            if (dt.Rows[i][2].ToString().Trim() != "" && dt.Rows[i][2].ToString().Trim() != "&nbsp;" && dt.Rows[i][3].ToString().Trim() != "" && dt.Rows[i][3].ToString().Trim() != "&nbsp;")
                            {
                                var _EmployeeText = dt.Rows[i][3].ToString().Trim();
                                var _EntityText = dt.Rows[i][2].ToString().Trim();
                                var getSelectList = getSelectLists.Find(m => Convert.ToInt64(m.EntityTypeId) == SubLocationEntityTypeValue && ((((m.Entity != null) ? m.Entity.Trim() : "") == _EntityText) && (((m.EmployeeCode != null) ? m.EmployeeCode.Trim() : "") == _EmployeeText)));

                                if (getSelectList != null)
                                {
                                    entityMaster.EmployeeCode = _EmployeeText;
                                    entityMaster.SubLocation = _EntityText;
                                    duplicateFlag = 1;
                                }
                            }
                            // Only one "Employee Code Already Exists" fragment is added, however
                            // many entity columns matched stored links.
                            if (duplicateFlag == 1)
                            {
                                ErrorMessage = ErrorMessage + "Employee Code Already Exists";
                            }

                            if (ErrorMessage != "")
                            {
                                // As in validateClick, the final character of the combined message
                                // is dropped before the row is added to ValidateList.
                                entityMaster.ErrorMessage = ErrorMessage.Remove((ErrorMessage.Length) - 1, 1);
                                ValidateList.Add(entityMaster);
                            }
                            if (ErrorMessage == "")
                            {
                                // Expansion example: "Retail\t\tNorth\tE001\tManager" gives two
                                // records, (Business, Retail) and (Sub Location, North), each
                                // carrying E001 and Manager.
                                if (dt.Rows[i][0].ToString().Trim() != "" && dt.Rows[i][0].ToString().Trim() != "&nbsp;")
                                {
                                    GetValidateList getValidateList = new GetValidateList();
                                    getValidateList.EmployeeCode = entityMasterCopytoNew.EmployeeCode;
                                    getValidateList.Designation = entityMasterCopytoNew.Designation;
                                    // The entity type is stored as display text.
                                    // GetXmlStringCopyNew converts it back to an id through
                                    // EntityTypeList, so these strings must match that list's Text
                                    // values.
                                    getValidateList.EntityType = "Business";
                                    getValidateList.Entity = dt.Rows[i][0].ToString().Trim();
                                    _listEntity.Add(getValidateList);
                                }

                                if (dt.Rows[i][1].ToString().Trim() != "" && dt.Rows[i][1].ToString().Trim() != "&nbsp;")
                                {
                                    GetValidateList getValidateList = new GetValidateList();
                                    getValidateList.EmployeeCode = entityMasterCopytoNew.EmployeeCode;
                                    getValidateList.Designation = entityMasterCopytoNew.Designation;
                                    getValidateList.EntityType = "Sub Business";
                                    getValidateList.Entity = dt.Rows[i][1].ToString().Trim();
                                    _listEntity.Add(getValidateList);
                                }
                                if (dt.Rows[i][2].ToString().Trim() != "" && dt.Rows[i][2].ToString().Trim() != "&nbsp;")
                                {
                                    GetValidateList getValidateList = new GetValidateList();
                                    getValidateList.EmployeeCode = entityMasterCopytoNew.EmployeeCode;
                                    getValidateList.Designation = entityMasterCopytoNew.Designation;
                                    getValidateList.EntityType = "Sub Location";
                                    getValidateList.Entity = dt.Rows[i][2].ToString().Trim();
                                    _listEntity.Add(getValidateList);
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Please Copy and Paste only 100 Records.";
                        return;
                    }

                }
                else
                {
                    TempData["ErrorMessage"] = "No Record Found";
                }

                // The records are turned into a DataTable and wrapped in a DataSet.
                // GetXmlStringCopyNew reads its columns by position 0 to 3 as entity type, entity,
                // employee code and designation, which is the declaration order of
                // GetValidateList's first four properties.
                if (ValidateList.Count == 0)
                {
                    DataTable datatable = new DataTable();
                    datatable = _listEntity.ToDataTable();
                    DataSet dataSet = new DataSet();
                    dataSet.Tables.Add(datatable);
                    await GetXmlStringCopyNew(dataSet, objEmployeeMaster);
                }

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }
        }

        /// <summary>
        /// Returns the organisation's businesses by running the stored query text with IsObsolete
        /// false and the user's OrgId. .Result waits for the query to finish, because the method
        /// itself is not async.
        /// </summary>
        public List<SelectListItem> BindBusinessDropDownList()
        {
            bool _IsObsolete = false;

            string strBusiness = getentry.auia.s;
            var busilist = clConnObj.ExecuteSQLAsync<SelectListItem>(strBusiness, CommandType.Text, new SqlParameter[] {
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,_IsObsolete.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),

            }).Result;
            return busilist.ToList();

        }
        /// <summary>
        /// Supplies the list that copyNewValidateClick matches against the Sub Business column,
        /// using the same two parameters.
        /// </summary>
        public List<SelectListItem> BindVerticalDropDownList()
        {

            bool _IsObsolete = false;

            string strBusiness = getentry.auyv.s;
            var busilist = clConnObj.ExecuteSQLAsync<SelectListItem>(strBusiness, CommandType.Text, new SqlParameter[] {
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,_IsObsolete.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),

            }).Result;
            return busilist.ToList();
        }
        /// <summary>
        /// Supplies the list that copyNewValidateClick matches against the Sub Location column,
        /// using the same two parameters.
        /// </summary>
        public List<SelectListItem> BindSublocationDropDownList()
        {
            bool _IsObsolete = false;

            string strBusiness = getentry.avad.s;
            var busilist = clConnObj.ExecuteSQLAsync<SelectListItem>(strBusiness, CommandType.Text, new SqlParameter[] {
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,_IsObsolete.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),

            }).Result;
            return busilist.ToList();
        }
        /// <summary>
        /// Loads the name and id table for one entity type by branching on the EntityType enum;
        /// callers search its first table by a Text column and read the id from the first item of a
        /// found row. Every branch is scoped to the user's organisation.
        /// </summary>
        public async Task<DataSet> EntityTypeGetInDs(long EntityTypeId)
        {
            try
            {
                // Side effect: the requested type becomes _EntityTypeId, which GetXmlString later
                // writes into its elements.
                _EntityTypeId = EntityTypeId;
                bool _IsObsolete = false;
                DataSet tableData = new DataSet();
                // Company returns only the organisation's own company row (Id equals OrgId), so a
                // pasted company name must match that title.
                if (EntityTypeId == (long)EntityType.Company)
                {
                    string strSql = @" select id as Value,Title as Text from sCommon.tCompanyInformation where Id= @rOrgId";

                    DataSet ds = await clConnObj.getDataSetAsync(strSql, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    }); ;
                    tableData = ds;

                }

                else if (EntityTypeId == (long)EntityType.Business)
                {
                    string strBusiness = getentry.aqqn.s;
                    DataSet ds = await clConnObj.getDataSetAsync(strBusiness, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,_IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                       });
                    tableData = ds;
                }
                else if (EntityTypeId == (long)EntityType.Vertical)
                {
                    string strBusiness = getentry.aqqu.s;
                    DataSet ds = await clConnObj.getDataSetAsync(strBusiness, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,_IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                       });
                    tableData = ds;
                }

                
               
                else if (EntityTypeId == (long)EntityType.SubLocation)
                {
                    string strBusiness = getentry.aqqy.s;

                    DataSet ds = await clConnObj.getDataSetAsync(strBusiness, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,_IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                       });
                    tableData = ds;
                }
                else if (EntityTypeId == (long)EntityType.Division)
                {

                // Division is read inline from the company group table, limited to the
                // organisation's groups with the requested obsolete flag.
                string strBusiness = @" select id as Value,Title as Text from sHrm.tCompanyGroupMaster where OrgId= @rOrgId and IsObsolete = @rIsObsolete ";

                DataSet ds = await clConnObj.getDataSetAsync(strBusiness, CommandType.Text, new SqlParameter[]
                {
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, _IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),

                });
                    tableData = ds;
                }
                else if (EntityTypeId == (long)EntityType.DepartmentMaster)
                {
                    string strBusiness = getentry.aqpt.s;

                    DataSet ds = await clConnObj.getDataSetAsync(strBusiness, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,_IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                       });
                    tableData = ds;
                }
                else if (EntityTypeId == (long)EntityType.SubDepartment)
                {
                    string strBusiness = getentry.aqps.s;

                    DataSet ds = await clConnObj.getDataSetAsync(strBusiness, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,_IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                       });

                    tableData = ds;
                }
                else if (EntityTypeId == (long)EntityType.JobPosition)
                {
                    string strBusiness = getentry.aqpw.s;

                    DataSet ds = await clConnObj.getDataSetAsync(strBusiness, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,_IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                       });
                    tableData = ds;
                }
                else if (EntityTypeId == (long)EntityType.Designation)
                {
                    string strBusiness = getentry.aqrc.s;

                    DataSet ds = await clConnObj.getDataSetAsync(strBusiness, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,_IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                       });
                    tableData = ds;
                }
                else if (EntityTypeId == (long)EntityType.Grade)
                {
                    string strBusiness = getentry.apwh.s;

                    DataSet ds = await clConnObj.getDataSetAsync(strBusiness, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,_IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                       });
                    tableData = ds;
                }
               
                else if (EntityTypeId == (long)EntityType.AgeGroup)
                {


                    // Age groups are filtered by organisation only, with no obsolete flag.
                    string strSql = @"select id as Value,Title as Text from sCommon.tAgeGroupMaster where OrgId= @rOrgId";

                    DataSet ds = await clConnObj.getDataSetAsync(strSql, CommandType.Text, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    }); ;
                    tableData = ds;



                }


                // A type id with no branch returns a DataSet with no tables. Callers then index
                // Tables[0], which throws inside their own try blocks.
                return tableData;

            }
            catch (Exception ex)
            {

                // On error it returns null and sets a TempData message, which a later step in the
                // same request may overwrite.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return null;
            }


        }
        /// <summary>
        /// Turns pasted text into a one-table DataSet: the first line's tab-separated cells become
        /// column names, and each later non-empty line becomes a row. For example,
        /// "Entity\tEmployee Code\tDesignation\nSales\tE001\tManager" gives three columns and one
        /// row.
        /// </summary>
        private DataSet PasteToGridView(string copiedContent)
        {
            DataTable dt = new DataTable();
            List<GetSelectList> builder = new List<GetSelectList>();
            var RowCnt = 0;


            // First pass: only the first line is used, to create the columns.
            foreach (string rowData in copiedContent.Split('\n'))
            {
                if (RowCnt == 0)
                {
                    if (!String.IsNullOrEmpty(rowData))
                    {
                        int cellCount = 0;
                        foreach (string cellData in rowData.Split('\t'))
                        {
                            dt.Columns.Add(cellData);
                            cellCount++;

                        }
                    }
                    RowCnt = RowCnt + 1;
                }
            }
            // Reset so that the second pass skips the header, whose RowCnt is 0, and takes every
            // later line.
            RowCnt = 0;


            foreach (string rowData in copiedContent.Split('\n'))
            {


                if (RowCnt > 0)
                {
                    // Empty lines, such as the one after a trailing newline, are skipped. A line
                    // ending in "\r" keeps that character in its last cell, which the callers'
                    // Trim calls remove.
                    if (!String.IsNullOrEmpty(rowData))
                    {



                        // Rows.Add() with no values creates a row of DBNull. Cells a short line
                        // does not fill stay DBNull and read as "" through ToString, while a line
                        // with more cells than headers throws.
                        dt.Rows.Add();
                        int cellCount = 0;

                        foreach (string cellData in rowData.Split('\t'))
                        {

                            dt.Rows[dt.Rows.Count - 1][cellCount] = cellData;
                            cellCount++;
                        }
                    }
                }
                RowCnt = RowCnt + 1;

            }

            DataSet ds1 = new DataSet();
            ds1.Tables.Add(dt);
            return ds1;
        }
        /// <summary>
        /// Writes one self-closing ImportEntity element per pasted row inside a Table root and
        /// hands the text to UploadString. For example, Sales (id 5), E001 (id 42) and manager (id
        /// 3) with type 2 give &lt;ImportEntity EntityID = '5' EmployeeId = '42' EntityTypeId = '2'
        /// DesignationId = '3' /&gt;.
        /// </summary>
        private async Task GetXmlString(DataSet objDs, DataSet dsEmployee, DataSet dsEntity)
        {
            List<SelectListItem> designationList = _EntryScreenCommon.GetDesignationList(0);
            string _UserName = SecuritySession.UserProfile.UserId.ToString();
            StringBuilder StrXmlDoc = new StringBuilder();
            DataTable _clsEntity = objDs.Tables[0];
            int rowCnt = 1;

            string RootNode = "ImportEntity";

            StrXmlDoc.Append("<Table>\r\n");
            if (_clsEntity != null)
            {
                string fieldColumn = _clsEntity.Columns[0].ToString();
                foreach (DataRow rw in _clsEntity.Rows)
                {
                    // Stops at the first row whose entity and employee cells are both empty; rows
                    // after it are not written.
                    if (string.IsNullOrEmpty(rw[0].ToString().Trim()) && string.IsNullOrEmpty(rw[1].ToString().Trim()))
                    {
                        break;
                    }
                    StrXmlDoc.Append("<" + RootNode + " ");

                    if (rw[0].ToString().Trim() != null && rw[0].ToString().Trim() != "")
                    {
                        // A name with no match in the lookup table simply leaves the EntityID
                        // attribute out; validation has already rejected such rows.
                        DataRow[] foundEntity = dsEntity.Tables[0].Select("Text = '" + UndoReplace(rw[0].ToString().Trim()) + "'");
                        if ((foundEntity != null) && (foundEntity.Length != 0))
                        {
                            StrXmlDoc.Append("EntityID = '" + foundEntity[0].ItemArray[0] + "' ");
                        }

                    }


                    if (rw[1].ToString().Trim() != null && rw[1].ToString().Trim() != "")
                    {
                        DataRow[] foundEmployee = dsEmployee.Tables[0].Select("Text = '" + UndoReplace(rw[1].ToString().Trim()) + "'");
                        if ((foundEmployee != null) && (foundEmployee.Length != 0))
                        {
                            StrXmlDoc.Append("EmployeeId = '" + foundEmployee[0].ItemArray[0] + "' ");
                        }
                    }
                    // Every element gets the current _EntityTypeId, since this path imports a
                    // single entity type.
                    StrXmlDoc.Append("EntityTypeId = '" + _EntityTypeId.ToString() + "' ");
                    // The designation attribute is written only for a non-blank cell, and an
                    // unmatched name writes an empty DesignationId.
                    if (rw[2].ToString().Trim() != null && rw[2].ToString().Trim() != "")
                    {
                        var _Designation = designationList.Find(m => m.Text.ToLower() == (rw[2].ToString().Trim()).ToLower());
                        if (_Designation != null && _Designation.Value != null)
                            StrXmlDoc.Append("DesignationId = '" + _Designation.Value + "' ");
                        else
                            StrXmlDoc.Append("DesignationId = '' ");
                    }

                    StrXmlDoc.Append("/>\r\n");
                    ++rowCnt;
                }
            }
            StrXmlDoc.Append("</Table>");
           
            await UploadString(StrXmlDoc.ToString(), objDs);

        }
        /// <summary>
        /// Builds the same XML shape from the expanded records of copyNewValidateClick, resolving
        /// the entity type per row instead of using _EntityTypeId, then hands it to UploadString.
        /// </summary>
        private async Task GetXmlStringCopyNew(DataSet objDs, DataSet dsEmployee)
        {
            List<SelectListItem> designationList = _EntryScreenCommon.GetDesignationList(0);
            string _UserName = SecuritySession.UserProfile.UserId.ToString();
            StringBuilder StrXmlDoc = new StringBuilder();
            DataTable _clsEntity = objDs.Tables[0];
            int rowCnt = 1;

            string RootNode = "ImportEntity";

            StrXmlDoc.Append("<Table>\r\n");
            if (_clsEntity != null)
            {
                string fieldColumn = _clsEntity.Columns[0].ToString();
                foreach (DataRow rw in _clsEntity.Rows)
                {
                    // Stops at the first record whose type, entity and code cells are all empty.
                    if (string.IsNullOrEmpty(rw[0].ToString().Trim()) && string.IsNullOrEmpty(rw[1].ToString().Trim()) && string.IsNullOrEmpty(rw[2].ToString().Trim()))
                    {
                        break;
                    }
                    StrXmlDoc.Append("<" + RootNode + " ");


                    var intEntityType = 0;

                    if (rw[0].ToString().Trim() != null && rw[0].ToString().Trim() != "")
                    {
                        // The type text is turned back into an id through EntityTypeList. If no
                        // text matches, intEntityType stays 0 and the attribute is written as '0'.
                        var entityType = EntityTypeList.Where(m => m.Text == (UndoReplace(rw[0].ToString().Trim()))).Select(m => m.Value).ToList();
                        if (entityType.Count > 0)
                        {
                            intEntityType = Convert.ToInt32(entityType[0]);
                        }
                        if (!string.IsNullOrEmpty(intEntityType.ToString()))
                            StrXmlDoc.Append("EntityTypeId = '" + intEntityType.ToString() + "' ");
                       
                    }

                    if (rw[1].ToString().Trim() != null && rw[1].ToString().Trim() != "")
                    {
                        
                        // Queries the names of this row's type once per row. Because
                        // EntityTypeGetInDs also sets _EntityTypeId, after the loop that field
                        // holds the last row's type.
                        DataSet ds = await EntityTypeGetInDs(intEntityType);
                        DataSet dsEntity = ds;
                        DataRow[] foundEntity = dsEntity.Tables[0].Select("Text = '" + UndoReplace(rw[1].ToString().Trim()) + "'");
                        if ((foundEntity != null) && (foundEntity.Length != 0))
                        {
                            StrXmlDoc.Append("EntityID = '" + foundEntity[0].ItemArray[0] + "' ");
                        }

                    }


                    if (rw[2].ToString().Trim() != null && rw[2].ToString().Trim() != "")
                    {
                        // The employee id comes from the employee lookup table built in
                        // copyNewValidateClick.
                        DataRow[] foundEmployee = dsEmployee.Tables[0].Select("Text = '" + UndoReplace(rw[2].ToString().Trim()) + "'");
                        if ((foundEmployee != null) && (foundEmployee.Length != 0))
                        {
                            StrXmlDoc.Append("EmployeeId = '" + foundEmployee[0].ItemArray[0] + "' ");
                        }
                    }
                  
                    if (rw[3].ToString().Trim() != null && rw[3].ToString().Trim() != "")
                    {
                        var _Designation = designationList.Find(m => m.Text.ToLower() == (rw[3].ToString().Trim()).ToLower());
                        if (_Designation != null && _Designation.Value != null)
                            StrXmlDoc.Append("DesignationId = '" + _Designation.Value + "' ");
                        else
                            StrXmlDoc.Append("DesignationId = '' ");
                    }

                    StrXmlDoc.Append("/>\r\n");
                    ++rowCnt;
                }
            }
            StrXmlDoc.Append("</Table>");
            await UploadString(StrXmlDoc.ToString(), objDs);

        }
        /// <summary>
        /// Writes the posted ids straight into ImportEntity elements, including Id, without any
        /// name lookup, imports them and returns an Id/Message dictionary. For example, Id 7,
        /// EntityId 5, EmployeeId 42, EntityTypeId 2 and DesignationId 3 give &lt;ImportEntity Id =
        /// '7' EntityID = '5' EmployeeId = '42' EntityTypeId = '2' DesignationId = '3' /&gt;.
        /// </summary>
        private async Task<Dictionary<string, string>> GetXmlStringForList(List<EntityMaster> entityMasters)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            int StatusInfo = 0;
            int rowCnt = 1;

            string RootNode = "ImportEntity";

            StringBuilder StrXmlDoc = new StringBuilder();
            try
            {
                StrXmlDoc.Append("<Table>\r\n");
                if (entityMasters != null)
                {

                    foreach (EntityMaster rw in entityMasters)
                    {
                        StrXmlDoc.Append("<" + RootNode + " ");
                        StrXmlDoc.Append("Id = '" + rw.Id.ToString() + "' ");
                        StrXmlDoc.Append("EntityID = '" + rw.EntityId.ToString() + "' ");
                        StrXmlDoc.Append("EmployeeId = '" + rw.EmployeeId.ToString() + "' ");
                        StrXmlDoc.Append("EntityTypeId = '" + rw.EntityTypeId.ToString() + "' ");
                        StrXmlDoc.Append("DesignationId = '" + rw.DesignationId.ToString() + "' ");
                        StrXmlDoc.Append("/>\r\n");
                    }
                    ++rowCnt;
                }
                StrXmlDoc.Append("</Table>");
                // An empty list makes no database call and returns an empty dictionary; a status
                // other than 1, -1 or 0 also leaves it empty.
                if (entityMasters.Count > 0)
                {

                    StatusInfo = await EntityDBObject.ImportEntity(StrXmlDoc.ToString());
                    // Status 1 writes an audit entry with the action text "Validate" before the
                    // success message is added.
                    if (StatusInfo == 1)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
(int)LordeFen.Core.Common.Common.CommonTaskControlId.Common_EntryScreen, "Validate", 0, "", (int)Modules.Common,
(int)Submodules.Common, false, false, null);
                        dictionary.Add("Id", "1");
                        dictionary.Add("Message", "Entity Updated Successfully ");
                    }
                    if (StatusInfo == -1)
                    {
                        dictionary.Add("Id", "-1");
                        dictionary.Add("Message", "Entity Already Exists");
                    }
                    if (StatusInfo == 0)
                    {
                        dictionary.Add("Id", "0");
                        dictionary.Add("Message", "Data Save Some Problem");
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dictionary;
        }
        /// <summary>
        /// Imports the XML built by the paste paths and reports the outcome through TempData:
        /// status 1 writes an audit entry and a success message, -1 or 0 report a save problem, and
        /// other statuses set no message.
        /// </summary>
        private async Task UploadString(string StrXmlDoc, DataSet objDs)
        {
            try
            {
                if (StrXmlDoc.Length > 0)
                {
                    int StatusInfo = 0;
                    DataTable dt = objDs.Tables[0];

                  
                        // objDs is accepted but the import is driven by the XML text alone.
                        StatusInfo = await EntityDBObject.ImportEntity(StrXmlDoc);
                        if (StatusInfo == 1)
                        {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
(int)LordeFen.Core.Common.Common.CommonTaskControlId.Common_EntryScreen, "Validate", 0, "", (int)Modules.Common,
(int)Submodules.Common, false, false, null);
                        TempData["Message"] = "Entity Successfully uploaded";
                        }
                        if (StatusInfo == -1 || StatusInfo == 0)
                        {
                            TempData["ErrorMessage"] = "Data Save Some Problem";
                        }
                    
                }

            }
            catch (Exception ex)
            {
                // Any exception from the import or the audit call replaces the messages with
                // "Error In Saving".
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error In Saving";
            }

        }
        /// <summary>
        /// Resolves each posted employee code to an id and rejects the batch when codes are unknown
        /// or links repeat; otherwise it passes the list to GetXmlStringForList. Validation
        /// failures return Id "-101" so the caller can tell them apart from import statuses.
        /// </summary>
        private async Task<Dictionary<string, string>> UpdateEntityList(List<EntityMaster> UpdateList)
        {
            bool duplicateEntity = false;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            try
            {
                string strSql = @"select id as Value,Code as Text from sHrm.tEmployeeMaster where IsObsolete=0 and OrgID=@rOrgId";

                DataSet objEmployeeMaster = await clConnObj.getDataSetAsync(strSql, CommandType.Text, new SqlParameter[]
                {
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                });

                var ErrorMessage = "";
                var EmployeeCodenull = new List<string>();
                foreach (var item in UpdateList)
                {
                    // Only items with a code are resolved. A found code replaces EmployeeId with
                    // the id from the employee table, while items without a code keep the posted
                    // EmployeeId.
                    if (!string.IsNullOrEmpty(item.EmployeeCode))
                    {
                        string strEmploiyee = item.EmployeeCodeUpdate;
                        DataRow[] foundEmployee = objEmployeeMaster.Tables[0].Select("Text = '" + UndoReplace(item.EmployeeCode.ToString().Trim()) + "'");
                        if ((foundEmployee != null) && (foundEmployee.Length != 0))
                        {
                            item.EmployeeId = Convert.ToInt64(foundEmployee[0]["Value"].ToString());
                        }
                        else{
                            // An unknown code is reported under EmployeeCodeUpdate when that is
                            // set, otherwise under EmployeeCode.
                            EmployeeCodenull.Add(string.IsNullOrEmpty(item.EmployeeCodeUpdate)==true? item.EmployeeCode : item.EmployeeCodeUpdate);
                        }
                    }
                }
                if(EmployeeCodenull.Count > 0)
                {
                    // Repeats are removed before joining: codes E9, E9 and E7 give "E9, E7 are
                    // invalid Code", and a single E9 gives "E9 is invalid Code".
                    List<string> employeeCodenullDistinct = EmployeeCodenull.Distinct().ToList();
                    ErrorMessage = string.Join(", ", employeeCodenullDistinct) + (employeeCodenullDistinct.Count > 1 ? " are" : " is") + " invalid Code";
                }
                // Runs after code resolution, so two items whose codes map to the same employee
                // with the same type and entity count as duplicates even if their typed codes
                // differ.
                duplicateEntity = UpdateList.GroupBy(n => new { n.EmployeeId, n.EntityTypeId,n.EntityId })
.Where(c => c.Count() > 1)
.Any();
                // When both problems exist, the invalid-code message is the one returned.
                if (ErrorMessage.Length > 0 || duplicateEntity)
                {
                    dictionary.Add("Id", "-101");
                    if (ErrorMessage.Length > 0)
                    {
                        dictionary.Add("Message", ErrorMessage.ToString());
                    }
                    else if (duplicateEntity)
                    {
                        dictionary.Add("Message", "Duplicate Entity Found");
                    }
                }
                else
                {
                    dictionary = await GetXmlStringForList(UpdateList);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dictionary;
        }
        /// <summary>
        /// Turns the listed entity sequences back into their characters before names are compared,
        /// so "R&amp;amp;D" becomes "R&amp;D"; "&amp;amp;" is replaced first.
        /// </summary>
        private string UndoReplace(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            return str;
        }
        /// <summary>
        /// Row shape of the bound EntryScreenList.
        /// </summary>
        public class GetSelectList
        {
            public string MobileNumber { get; set; }
            public string EmployeeCode { get; set; }
            public string EmployeeName { get; set; }
            public long EmployeeId { get; set; }
            public string EmpDepartment { get; set; }
            public string EntityType { get; set; }
            public long EntityTypeId { get; set; }
            public string Entity { get; set; }
            public long EntityId { get; set; }
            public string DesignationName { get; set; }
            public string EmployeeCodeUpdate { get; set; }

        }

        /// <summary>
        /// Serves both as an error row in ValidateList and as an expanded import record in
        /// copyNewValidateClick. Its first four properties must keep their order, because
        /// GetXmlStringCopyNew reads those columns by position.
        /// </summary>
        public class GetValidateList
        {

            public string EntityType { get; set; }
            public string Entity { get; set; }
            public string EmployeeCode { get; set; }
            public string Designation { get; set; }
            public string Bussines { get; set; }
            public string SubBussines { get; set; }
            public string SubLocation { get; set; }
            public string ErrorMessage { get; set; }
        }
    }
}
