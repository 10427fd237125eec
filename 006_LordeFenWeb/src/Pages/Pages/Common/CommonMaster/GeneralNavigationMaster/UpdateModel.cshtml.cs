/*
 * Edits or deletes one entry of the generic master table described by the session GeneralMaster.
 * The constructor matches the create page, also reading the edit and delete rights. OnGet decodes
 * the code passed in, scopes the lookup by the user's visibility field, loads the record into the
 * form fields and stores the lookup object in the HTTP session as "GeneralMasterObject_old".
 * OnPost saves through the same two calls as the create page, passing that stored object as the
 * prior state. OnPostDelete checks one table for main-group use, deletes through DeleteHelper and
 * maps the returned status to a message and redirect.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.CommonMaster.CommonNavigationMaster;
using Serilog;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA;
using System.Text.Json;


namespace LordeFen.Web.Pages.Pages.Common.CommonMaster.GeneralNavigationMaster
{
    public class UpdateModel : MasterPageModel
    {
        private GeneralMaster GeneralMasterObject = new GeneralMaster();
        private readonly IHttpContextAccessor httpContextAccessor;
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// The same accessor as httpContextAccessor, used here for session reads and writes.
        /// </summary>
        private readonly IHttpContextAccessor _context;


        /// <summary>
        /// Result of the save call in OnPost: 1 success, 0 error, -1 referenced record cannot be
        /// made inactive, -101 duplicate code, -102 duplicate name.
        /// </summary>
        private int StatusCode;

        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [Required]
        [BindProperty]
        public string CodeDescription
        {
            get;
            set;
        }


        [Required]
        [BindProperty]
        public string DescriptionValue
        {
            get;
            set;
        }

        [BindProperty]
        public string DescriptionValueMaxLength { get; set; }
        [BindProperty]
        public string CodeDescriptionMaxLength { get; set; }
        /// <summary>
        /// Carries the record's MasterID from OnGet to the post handlers; being Required, it is
        /// non-null once ModelState is valid.
        /// </summary>
        [Required]
        [BindProperty]
        public string IdField { get; set; }
        [BindProperty]
        public string CodeField { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public string MenuID_ { get; set; }

        /// <summary>
        /// A new connection object is built on each access.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public CommonNavigationMaster.CommonNavigationMaster commonNavigationMaster
        {
            get { return new CommonNavigationMaster.CommonNavigationMaster(strConnectionString, httpContextAccessor); }
        }
        public GeneralMasterDB generalMasterDB
        {
            get { return new GeneralMasterDB(strConnectionString); }
        }
        public CommonGeneralNavigationMaster commonGeneralNavigationMaster
        {
            get { return new CommonGeneralNavigationMaster(strConnectionString); }
        }
        public SecurityCommonFunctionsDB securityCommonFunctionsDB
        {
            get { return new SecurityCommonFunctionsDB(strConnectionString, httpContextAccessor); }
        }

        public int ScreenID
        {
            get { return Convert.ToInt32(CommonSession.ScreenID); }
            set { CommonSession.ScreenID = value; }
        }
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            this.httpContextAccessor = httpContextAccessor;
            MenuID_ = (string)_httpContextAccessor.HttpContext.Request.Query["MenuID"];
            // A missing hdnNavId converts to 0.
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            // Without MenuID in the query string the session screen id is mapped back to a menu
            // id, waited on synchronously.
            if (string.IsNullOrEmpty(MenuID_))
            {
                Task<string> t = Task.Run(() => commonNavigationMaster.GetMenuIdByScreenId(CommonSession.ScreenID));
                MenuID_ = t.Result;
            }
            Task<Screen> screenValue = Task.Run(() => securityCommonFunctionsDB.GetScreenByMenuId(Convert.ToInt32(MenuID_), 0));
            CommonSession.ScreenID = screenValue.Result.ScreenId;


            ScreenName = SetScreenTitle(screenValue.Result.ScreenId, _strConnectionString);
            // Item1, Item2 and Item3 are the create, edit and delete rights, each checked by its
            // handler.
            Tuple<bool, bool, bool> PermissionValue = commonGeneralNavigationMaster.GetPermission(screenValue.Result.TaskId);
            AllowCreate = PermissionValue.Item1;

            AllowEdit = PermissionValue.Item2;
            this.AllowDelete = PermissionValue.Item3;

            // The part after the last dot of the session table title selects the limits; index 0
            // is code, index 1 is description.
            string[] LengthValue = commonNavigationMaster.setMaxLength(CommonSession.GeneralMasterObject.TableTitle.Split(".").LastOrDefault());
            CodeDescriptionMaxLength = LengthValue[0].Trim();
            DescriptionValueMaxLength = LengthValue[1].Trim();
            _context = httpContextAccessor;
        }


        /// <summary>
        /// The CodeField parameter hides the bound property of the same name; the property is set
        /// only once a record is found.
        /// </summary>
        public async Task OnGet(string CodeField)
        {
            try
            {
                // The code arrives encoded in the query string and is decoded with Common.Decode
                // before use.
                CodeField = Core.Common.Common.Decode(CodeField);
                // With an empty code nothing is loaded and no prior state is stored in the
                // session.
                if (!string.IsNullOrEmpty(CodeField))
                {
                    GeneralMasterObject = CommonSession.GeneralMasterObject;

                    GeneralMasterObject.OrgId = SecuritySession.UserProfile.OrgId;
                    // A null RemarkField means the master details were never loaded, so they are
                    // fetched and kept in the session.
                    if (GeneralMasterObject.RemarkField == null)
                    {
                        GeneralMasterObject = await generalMasterDB.GetMasterDetails(CommonSession.GeneralMasterObject);
                        CommonSession.GeneralMasterObject = GeneralMasterObject;
                    }
                    // The object saved to the session under GeneralMasterObject_old is this lookup
                    // object, with its code and scope, not the loaded record. It is saved even
                    // when no record is found.
                    GeneralMasterObject.Code = commonGeneralNavigationMaster.ReplaceSpecialChar(CodeField.Trim());
                    // VisibilityField selects which profile id scopes the lookup; other values
                    // keep the existing VisibilityId.
                    if (GeneralMasterObject.VisibilityField == "OrgId")
                    {
                        GeneralMasterObject.VisibilityId = SecuritySession.UserProfile.OrgId;
                    }
                    else if (GeneralMasterObject.VisibilityField == "StoreLocationId")
                    {
                        GeneralMasterObject.VisibilityId = SecuritySession.UserProfile.StoreLocationId;
                    }
                    else if (GeneralMasterObject.VisibilityField == "LocationId")
                    {
                        GeneralMasterObject.VisibilityId = SecuritySession.UserProfile.LocationId;
                    }
                    GeneralMaster userDataList;
                    GeneralMaster userData = await generalMasterDB.GetCodeOrDescription(GeneralMasterObject);
                    userDataList = userData;

                    // A null result leaves the form fields empty.
                    if (userDataList != null)
                    {
                        if (userDataList.Code != null)
                        {
                            CodeDescription = userDataList.Code.ToString();
                        }
                        DescriptionValue = userDataList.Remark;

                        IsObsolete = userDataList.IsObsolete;
                        // MasterID goes to the hidden IdField, and the record's Id is kept in the
                        // session as RecordId.
                        IdField = userDataList.MasterID.ToString();
                        this.CodeField = CodeField;
                        CommonSession.RecordId = userDataList.Id;

                    }
                    // store old object to session temp
                    _context.HttpContext.Session.SetObject("GeneralMasterObject_old",GeneralMasterObject);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
        }





        /// <summary>
        /// Deletes the record whose MasterID is posted in IdField and maps the delete status to a
        /// message and redirect.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {

            try
            {
                // Stays 0 unless the main-group check below runs.
                int ReturnCode = 0;
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete this record";
                    return Page();
                }
                GeneralMasterObject = CommonSession.GeneralMasterObject;
                // A null IdField converts to 0, which skips the delete below.
                GeneralMasterObject.MasterID = Convert.ToInt32(this.IdField);
                CommonSession.GeneralMasterObject = GeneralMasterObject;
                Core.Framework.BaseFrameworkBE.DeleteInfo DeleteInfoData = new Core.Framework.BaseFrameworkBE.DeleteInfo();
                LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities.DeleteHelper DeleteHelperObject = new LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities.DeleteHelper(strConnectionString);
                if (CommonSession.GeneralMasterObject.RemarkField == null)
                {
                    GeneralMasterObject = await generalMasterDB.GetMasterDetails(CommonSession.GeneralMasterObject);

                }
                // Read from the session object, where MasterID was just stored, so fetching
                // details into the local copy does not change it.
                int RecordId = CommonSession.GeneralMasterObject.MasterID;
                // With no positive id nothing is deleted, and the switch sees the StatusId of a
                // newly created DeleteInfo.
                if (RecordId > 0)
                {
                    // Only this table gets an extra check: the stored procedure is called with the
                    // posted id, and a positive return blocks deletion.
                    if (CommonSession.GeneralMasterObject.TableTitle == "sOrderEntry.tServiceMainGroupMaster")
                    {
                        ReturnCode = await clConnObj.ExecuteDMLSQLAsync("[sOrderEntry].[pGetFlagMainGroup]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, IdField));
                    }
                    if (ReturnCode > 0)
                    {
                        StatusCode = -102;
                    }
                    else
                    {
                        DeleteInfoData = await DeleteHelperObject.DeleteRecord(SecuritySession.UserProfile.OrgId, RecordId, CommonSession.GeneralMasterObject.TableTitle);
                    }
                    
                }


                // Success audits and returns to the create page. -101 means the record is still
                // referenced and reopens the update page. Error returns this page, and any other
                // status also ends at the final Page().
                switch (DeleteInfoData.StatusId)
                {
                    case (long)DBProcedureStatus.Success:
                        TempData["Message"] = "Record Deleted";
                        // The audit entry uses the posted id as the record id.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, CommonSession.ScreenID, "Delete", Convert.ToInt32(this.IdField), "code: " + Core.Common.Common.Decode( this.CodeField), 3, 2023);


                        return RedirectToPage("./Create", new { MenuID_, hdnNavId });
                    case -101: //-101 is record referred by at least one table
                        TempData["ErrorMessage"] = "Record referred can not be Deleted";
                        // CodeField is passed as a route value matching OnGet's parameter, so the
                        // same record is reloaded.
                        return RedirectToPage("./Update", new {this.CodeField,hdnNavId});
                    case (long)DBProcedureStatus.Error: //if 0 then while loading data an error occures
                        TempData["ErrorMessage"] = "Error on loading data";
                        return Page();

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return Page();
            }

            return Page();


        }


        /// <summary>
        /// Saves the edited code and description through the same calls as the create page, passing
        /// the prior state stored by OnGet.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to update";
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                GeneralMasterObject = CommonSession.GeneralMasterObject;

                GeneralMasterObject.UserId = SecuritySession.UserProfile.UserId;
                GeneralMasterObject.OrgId = 0;
                GeneralMasterObject.IsObsolete = IsObsolete;
                // An empty IdField gives MasterID 0.
                GeneralMasterObject.MasterID = !string.IsNullOrEmpty(IdField.ToString()) ? Convert.ToInt32(IdField.ToString()) : 0;

                CommonSession.GeneralMasterObject = GeneralMasterObject;


                // Details are fetched only when the session object lacks them.
                if (CommonSession.GeneralMasterObject.RemarkField == null)
                {
                    GeneralMasterObject = await generalMasterDB.GetMasterDetails(CommonSession.GeneralMasterObject);
                }

                if (CommonSession.GeneralMasterObject.IsRemarkNumeric == false)
                {
                    // The stored prior state is null if OnGet did not store one in this session.
                    this.StatusCode = await commonGeneralNavigationMaster.CodeDescriptionSave(CodeDescription, DescriptionValue, _context.HttpContext.Session.GetObject<GeneralMaster>("GeneralMasterObject_old"));
                }
                else
                {
                    this.StatusCode = await commonGeneralNavigationMaster.DescriptionValuesave(CodeDescription, DescriptionValue, _context.HttpContext.Session.GetObject<GeneralMaster>("GeneralMasterObject_old"));
                }



                // A status not listed below returns the page without a message.
                if (this.StatusCode == 1)
                {
                    TempData["Message"] = "Updated SuccessFully";
                    return RedirectToPage("./Create", new { MenuID_, hdnNavId });
                }
                else if (this.StatusCode == 0)
                {
                    TempData["ErrorMessage"] = "Error in updating data";
                }
                else if (this.StatusCode == -1)
                {
                    TempData["ErrorMessage"] = "Record referred can not be Inactive";
                }
                else if (this.StatusCode == -101)
                {
                    TempData["ErrorMessage"] = "Code already exists";
                }
                else if (this.StatusCode == -102)
                {
                    TempData["ErrorMessage"] = "Name already exists";
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the page is returned without an error message.
                Log.Error(ex.Message, ex);
            }
            return Page();
        }






    }




}
