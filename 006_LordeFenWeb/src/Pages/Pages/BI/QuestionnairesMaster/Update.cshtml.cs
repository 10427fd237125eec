/*
 * Edits one questionnaire master record and the two lists its form offers. The constructor picks
 * the connection string from configuration, reads hdnNavId from the query string, sets the screen
 * title and fills the three permission flags. OnGet loads the record by Id for the session's org
 * into the bound fields. OnPost saves those fields back, unless the record is being made obsolete
 * while other rows still refer to it. OnPostDelete removes the record and, on success, evicts a
 * cached dropdown key. Failures are logged and turned into TempData messages before a redirect,
 * not thrown.
 */
using LazyCache;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BIBE;
using Serilog;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Framework.DatabaseBE;
using System.Collections.Generic;
using SelectListItem = Microsoft.AspNetCore.Mvc.Rendering.SelectListItem;

namespace LordeFen.Web.Pages.Pages.BI.QuestionnairesMaster
{
    using QuestionnairesMaster = LordeFen.Core.Framework.BIBE.QuestionnairesMaster;

    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration); the injected options
        /// object goes only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        public bool AllowCreate { get; set; } = false;
        [BindProperty] public string Code { get; set; }
        [BindProperty] public int? hdnNavId { get; private set; }
        [BindProperty] public int Id { get; set; }
        [BindProperty] public string Name { get; set; }
        [BindProperty] public int Functionality { get; set; }
        [BindProperty] public int QuestionnairesPurpose { get; set; }
        [BindProperty] public bool IsObsolete { get; set; }
        [BindProperty] public List<SelectListItem> ddlFunctionality { get; set; }
        [BindProperty] public List<SelectListItem> ddlQuestionnairesPurpose { get; set; }

        /// <summary>
        /// Each read builds a new clConn, so callers that need one connection for several calls
        /// should keep the instance.
        /// </summary>
        public clConn ClConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Like ClConnObj, each read creates a fresh QuestionnairesMasterCommon, so OnGet and
        /// OnPostDelete each build two when they load the two lists.
        /// </summary>
        public QuestionnairesMasterCommon _common
        {
            get { return new QuestionnairesMasterCommon(strConnectionString); }
        }
        /// <summary>
        /// The key removed in OnPostDelete must match the key under which the question group
        /// dropdowns are stored.
        /// </summary>
        private readonly IAppCache cache = new CachingService();


        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // Any failure here is only logged, so the page is still built and the permission flags
            // keep their false defaults if an earlier step throws.
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(BIScreenId.QuestionnairesMaster, strConnectionString);
                GetPermission();
            }
             catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                
            }
        }
        /// <summary>
        /// The three checks run in order, and a throw leaves the remaining flags false.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionnairesMaster, PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionnairesMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionnairesMaster, PermissionType.Delete);
            }
             catch (Exception ex)
            {
                Log.Error(ex, ex.Message);                
            }
        }

        public async Task OnGet(int Id)
        {
            try
            {
                // For Id 0 or less nothing is loaded: the fields keep their defaults and both
                // lists stay null.
                if (Id > 0)
                {
                    QuestionDB _QuestionDB = new QuestionDB(strConnectionString);
                    QuestionnairesMaster _QuestionnairesMasterInfo = new QuestionnairesMaster();
                     _QuestionnairesMasterInfo.Id = Id;
                    // OrgId passes through short.Parse, so an org id above 32767 throws and the
                    // catch reports the load error.
                    _QuestionnairesMasterInfo.OrgId = (int)(short.Parse(SecuritySession.UserProfile.OrgId.ToString()));


                    List<LordeFen.Core.Framework.BIBE.QuestionnairesMaster> custdetails = await _QuestionDB.GetQuestionnairesMasterList(_QuestionnairesMasterInfo, true);
                    // FirstOrDefault yields null when no row matches, so the next line throws and
                    // the catch sets the load error message.
                    _QuestionnairesMasterInfo = custdetails.FirstOrDefault();

                    Code = _QuestionnairesMasterInfo.Code;
                    Name = _QuestionnairesMasterInfo.Title;
                    Functionality = _QuestionnairesMasterInfo.FunctionalityId;
                    QuestionnairesPurpose = _QuestionnairesMasterInfo.QuestionnairePurposeId;
                    IsObsolete = _QuestionnairesMasterInfo.IsObsolete;


                    // The lists load only after the record fields, so an earlier throw leaves them
                    // null.
                    ddlFunctionality = await _common.BindDropDownListFunctionality();
                    ddlQuestionnairesPurpose = await _common.BindDropDownListQuestionnairePurpose();
                }               
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);                
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        public async Task<IActionResult> OnPostDelete(int Id, int hdnNavId)
        {
            try
            {
                CommonUtilityDB _CommonUtilityDB = new CommonUtilityDB(strConnectionString);
                int Result = 0;
                Result = await _CommonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId,
                 Id, "sBi.tQuestionnairesMaster");

                // Only 0, 1 and -101 are handled; any other result falls through with no message
                // and returns to Update.
                switch (Result)
                {
                    case 0: TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    case 1:
                        
                        // The audit entry and cache eviction happen only for result 1, before the
                        // redirect to Create.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                (int)BIScreenId.QuestionnairesMaster,
                                "Delete", 0,"",3,2023,
                                false);
                        cache.Remove("LoadQuestionMainGroupDropDowns");
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", "", new { hdnNavId = hdnNavId });
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;

                }

            }
           catch (Exception ex)
            {
             Log.Error(ex, ex.Message);
               
            }

            // Reached for every result other than 1 and after a caught exception.
            ddlFunctionality = await _common.BindDropDownListFunctionality();
            ddlQuestionnairesPurpose = await _common.BindDropDownListQuestionnairePurpose();

            return RedirectToPage("./Update", "", new { Id = Id, hdnNavId = hdnNavId });

        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                QuestionnairesMaster _QuestionnairesMasterInfo = new QuestionnairesMaster();

                _QuestionnairesMasterInfo.Id = Id;
                _QuestionnairesMasterInfo.Code = Code;
                _QuestionnairesMasterInfo.Title = Name;
                _QuestionnairesMasterInfo.FunctionalityId = Functionality;
                _QuestionnairesMasterInfo.QuestionnairePurposeId = QuestionnairesPurpose;
                _QuestionnairesMasterInfo.IsObsolete = IsObsolete;
                _QuestionnairesMasterInfo.CreatedUserId = SecuritySession.UserProfile.UserId;
                _QuestionnairesMasterInfo.OrgId = SecuritySession.UserProfile.OrgId;

                bool IsReferedInTran = false;
                
                // The reference check runs only when the record is marked obsolete; clearing the
                // flag or saving an active record skips it.
                if (IsObsolete)
                {
                    // Id is already an int, so Convert.ToInt32 leaves it unchanged, e.g. 42 stays
                    // 42.
                    IsReferedInTran = await IsReferedInTransaction(Convert.ToInt32(Id));

                    if (IsReferedInTran)
                    {
                        TempData["ErrorMessage"] = "Referred record can not be InActive";
                        return RedirectToPage("./Update", "", new { Id = Id, hdnNavId = hdnNavId });
                    }

                }

                IDictionary<string, string> Result = null;
                // The returned dictionary must carry "Id" and "Tempvalue"; a missing key throws
                // and the catch only logs it.
                Result = await _common.CreateOrUpdateQuestionnaire(_QuestionnairesMasterInfo);

                if (Result != null)
                {
                    // "1" stores the success text and falls through to the Create redirect; "2"
                    // returns to Update with the error; any other value or a null result goes to
                    // Create with no message.
                    if (Result["Id"].ToString() == "1")
                    {
                        TempData["Message"] = Result["Tempvalue"].ToString();
                    }

                    if (Result["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = Result["Tempvalue"].ToString();
                        return RedirectToPage("./Update", "", new { Id = Id, hdnNavId = hdnNavId });
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
               
            }

            // Also reached after a caught exception, in which case no message is set.
            return RedirectToPage("./Create", "", new { hdnNavId = hdnNavId });
        }
        /// <summary>
        /// Asks CheckForReferalIntigrity whether the questionnaire master row with this id is
        /// referred to elsewhere, without asking for screen names, and returns its answer
        /// unchanged.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            bool rIsReferedInTran = false;
            CommonUtilityDB _CommonUtilityDB = new CommonUtilityDB(strConnectionString);
            CommonUtility _Critiria = new CommonUtility();
            _Critiria.TableEnumValue = TableEnum.sBi_tQuestionnairesMaster;
            _Critiria.IsScreenNameReturn = false;
            _Critiria.TableRowId = Convert.ToInt32(tableRowId);
            rIsReferedInTran = await _CommonUtilityDB.CheckForReferalIntigrity(_Critiria);
            return rIsReferedInTran;
        }
    }

}
