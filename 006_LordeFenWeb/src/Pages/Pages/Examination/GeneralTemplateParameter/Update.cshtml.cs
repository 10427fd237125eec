/*
 * Edits an existing general template parameter record and its child rows, which are numeric
 * reference ranges (type 1) or named list items (type 2). OnGet loads the parameter and its
 * children through ExaminationDB and keeps the full child list, obsolete rows included, in
 * ExaminationSession, while the page shows only the non-obsolete rows. Between round trips, the
 * delete-row and add-row handlers change the posted rows and the session copy. OnPostSave rebuilds
 * the session list from the posted rows, validates it, and writes the parameter and its children
 * back. Each hidden* property carries a value loaded by OnGet across posts, and BindPageData
 * copies it back into its visible field before a redraw, while OnPostDelete removes the whole
 * parameter record.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using static LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Common = LordeFen.Core.Common.Common;
using Microsoft.AspNetCore.Http.HttpResults;

namespace LordeFen.Web.Pages.Pages.Examination.GeneralTemplateParameter
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Connection settings for every data helper on this page. They come from IConfiguration
        /// through getconnectionstring, not from the injected options handed to the base class.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Application settings, passed together with the connection settings into each
        /// ExaminationDB instance.
        /// </summary>
        private readonly IOptions<Core.AppSettings> appSetting;
        public IHttpContextAccessor? _ContextAccessor;
        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        #region BindProperty
        /// <summary>
        /// Navigation id read from the query string in the constructor. Every redirect this page
        /// issues passes it on as a route value.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Id of the parameter being edited, kept as text. OnGet fills it, and both OnGet and
        /// SaveGeneralTemplateParametere convert it with int.Parse, so a non-numeric value throws.
        /// </summary>
        [BindProperty]
        public string? GeneralTemplateParameterHiddenField { get; set; }

        /// <summary>
        /// Template id as loaded by OnGet. The save reads this hidden value, not GeneralTemplateId,
        /// and the redraw paths copy it back into GeneralTemplateId.
        /// </summary>
        [Required]
        [BindProperty]
        public int hiddenGeneralTemplateId { get; set; }

        [BindProperty]
        public int GeneralTemplateId { get; set; }

        /// <summary>
        /// Bound in the constructor on every request and bound again by the post handlers that
        /// redraw the page.
        /// </summary>
        [Required]
        [BindProperty]
        public List<SelectListItem> ddlGeneralTemplate { get; set; }
        [BindProperty]
        public string StaticId { get; set; }

        /// <summary>
        /// Static id as loaded by OnGet. The save checks the visible StaticId, and the redraw paths
        /// restore StaticId from this copy.
        /// </summary>
        [Required]
        [BindProperty]
        public string hiddenStaticId { get; set; } = null!;

        [BindProperty]
        public string? Name { get; set; }

        /// <summary>
        /// Title as loaded by OnGet. The save writes this value as the record's Title, while the
        /// audit text and the error redirects use Name.
        /// </summary>
        [Required]
        [BindProperty]
        public string hiddenName { get; set; } = null!;

        [BindProperty]
        public string? UOM { get; set; }

        /// <summary>
        /// Loaded value type: 1 selects ranges, 2 selects list items, and anything else selects
        /// neither. The save, the add-row handler and BindPageData branch on this value.
        /// </summary>
        [Required]
        [BindProperty]
        public int hiddenTypeId { get; set; }

        [BindProperty]
        public int TypeId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem> ddlType { get; set; }

        [BindProperty]
        public string? NumberFormat { get; set; }

        /// <summary>
        /// Kept as text. The save requires it to be non-empty and converts it with CheckNullInt.
        /// </summary>
        [BindProperty]
        public string? OrderIndex { get; set; }

        /// <summary>
        /// Saved as the parameter record's own IsObsolete flag.
        /// </summary>
        [BindProperty]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// List item rows bound from the form. After OnGet and the delete handlers, it holds only
        /// non-obsolete rows.
        /// </summary>
        [BindProperty]
        public List<GeneralTemplateParameterList> _listParameterList { get; set; }

        /// <summary>
        /// Range rows bound from the form. After OnGet and OnPostDeleteRange, it holds only
        /// non-obsolete rows, each with its own gender dropdown.
        /// </summary>
        [BindProperty]
        public List<GeneralTemplateParameterRange> _listParameterRange { get; set; }

        /// <summary>
        /// True when the loaded type is 1. OnGet sets it, and it is bound back on post, where
        /// validation and the save use it to pick the range path.
        /// </summary>
        [BindProperty]
        public bool GeneralTemplateParameterRangeDiv { get; set; }

        /// <summary>
        /// True when the loaded type is 2. It is the list counterpart of
        /// GeneralTemplateParameterRangeDiv and is bound back on post in the same way.
        /// </summary>
        [BindProperty]
        public bool GeneralTemplateListTypeDiv { get; set; }
        #endregion

        /// <summary>
        /// Returns a new ExaminationDB built from this page's settings, the same kind of object
        /// that DBObject yields.
        /// </summary>
        public ExaminationDB ExaminationService()
        {
            return new ExaminationDB(strConnectionString, appSetting);
        }

        /// <summary>
        /// Runs on every request, so the title, navigation id, permissions and both dropdowns are
        /// in place before any handler. An exception is only logged, and the setup steps after the
        /// failing one do not run.
        /// </summary>
        public UpdateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IOptions<Core.AppSettings> _appSetting, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                appSetting = _appSetting;
                // Looks up the screen title for the general template parameter screen, using the
                // connection settings read just above.
                ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Examination.GeneralTemplateParameter, strConnectionString);
                // If this conversion throws, the catch below logs it, and the permission check and
                // dropdown binding are skipped for this request.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                //For Security
                GetPermission();
                // The template and type dropdowns are filled here. The redraw paths of the post
                // handlers fill them again.
                ddlGeneralTemplate = _Common.BindGeneralTemplateDropDownList();
                ddlType = _Common.BindParameterTypeDropDownList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Sets the edit and delete flags from SecurityHelper for this screen's task. AllowCreate
        /// is not set here. If a call throws, the error is logged and any flag not yet set stays
        /// false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                //edit
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Examination.GeneralTemplateParameter, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Update); ;
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Examination.GeneralTemplateParameter, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Delete); ;
               
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Creates a new clConn on every access, so each use below works with its own instance.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Returns a new helper on every access. The page uses it to bind the template and type
        /// dropdowns.
        /// </summary>
        public GeneralTemplateParameterCommon _Common => new(strConnectionString);

        /// <summary>
        /// Returns a new ExaminationDB on every access, so each data call below gets a fresh
        /// instance.
        /// </summary>
        private ExaminationDB DBObject => new ExaminationDB(strConnectionString, appSetting);
        #region Init

        /// <summary>
        /// GTId arrives encoded and holds the parameter title, and GTSelect holds the template id.
        /// The parameter is looked up by organisation, title and template, and only the first
        /// result row is used. If nothing matches, the page renders with empty fields. Any
        /// exception redirects to Index with a not-found message.
        /// </summary>
        public async Task<IActionResult> OnGet(string GTSelect, string GTId)
        {
            try
            {
                // Set before the lookup so that a range-typed or unmatched record still renders
                // with an empty list item collection.
                _listParameterList = new List<GeneralTemplateParameterList>();
                GTId = LordeFen.Core.Common.Common.Decode(GTId);
                var GeneralTemplateParameterObj = new LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter
                {
                    OrgId = SecuritySession.UserProfile.OrgId,
                    Title = GTId,
                    GeneralTemplateId = LordeFen.Core.Common.Common.CheckNullInt(GTSelect)
                };

                List<LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter>? ListGeneralTemplateParameterCollectionResult = await DBObject.GetGeneralTemplateParameterSetup(GeneralTemplateParameterObj, false);

                if (ListGeneralTemplateParameterCollectionResult != null && ListGeneralTemplateParameterCollectionResult.Count > 0)
                {
                    // Each loaded value goes into the visible property and into its hidden twin.
                    // Later posts can then restore the visible field from the hidden copy.
                    GeneralTemplateParameterHiddenField = ListGeneralTemplateParameterCollectionResult[0].Id.ToString();
                    Name = ListGeneralTemplateParameterCollectionResult[0].Title;
                    hiddenName = ListGeneralTemplateParameterCollectionResult[0].Title;
                    OrderIndex = ListGeneralTemplateParameterCollectionResult[0].OrderIndex.ToString();
                    GeneralTemplateId = ListGeneralTemplateParameterCollectionResult[0].GeneralTemplateId;
                    hiddenGeneralTemplateId = ListGeneralTemplateParameterCollectionResult[0].GeneralTemplateId;
                    TypeId = ListGeneralTemplateParameterCollectionResult[0].ParameterValueTypeId;
                    hiddenTypeId = ListGeneralTemplateParameterCollectionResult[0].ParameterValueTypeId;
                    UOM = ListGeneralTemplateParameterCollectionResult[0].UOM;
                    StaticId = ListGeneralTemplateParameterCollectionResult[0].StaticGeneralTemplateParameterId.ToString();
                    hiddenStaticId = ListGeneralTemplateParameterCollectionResult[0].StaticGeneralTemplateParameterId.ToString();

                    // Type 1 shows the range grid and keeps the stored numeric format. Type 2
                    // shows the list grid, and any other type shows neither; both of these clear
                    // the format. For example, a record with ParameterValueTypeId 2 ends with
                    // GeneralTemplateListTypeDiv true, GeneralTemplateParameterRangeDiv false and
                    // an empty NumberFormat.
                    if (LordeFen.Core.Common.Common.CheckNullInt(TypeId) == 1)
                    {
                        GeneralTemplateListTypeDiv = false;
                        GeneralTemplateParameterRangeDiv = true;
                        NumberFormat = ListGeneralTemplateParameterCollectionResult[0].NumericFormate;
                    }
                    else if (LordeFen.Core.Common.Common.CheckNullInt(TypeId) == 2)
                    {
                        GeneralTemplateListTypeDiv = true;
                        GeneralTemplateParameterRangeDiv = false;
                        NumberFormat = string.Empty;
                    }
                    else
                    {
                        NumberFormat = string.Empty;
                        GeneralTemplateListTypeDiv = false;
                        GeneralTemplateParameterRangeDiv = false;
                    }
                    IsObsolete= ListGeneralTemplateParameterCollectionResult[0].IsObsolete;
                    #region ByDefault Open the Range Adiv Only
                    // Only the visible grid loads its rows. A type with neither flag set loads no
                    // child rows at all.
                    if (GeneralTemplateParameterRangeDiv)
                    {
                        // Loads the range rows of this parameter, using the id stored just above
                        // in GeneralTemplateParameterHiddenField.
                        List<GeneralTemplateParameterRange>? ListParameterResult = await DBObject.GetGeneralTemplateParameterRangeListGet(0, int.Parse(GeneralTemplateParameterHiddenField), SecuritySession.UserProfile.OrgId);

                        // The whole list, obsolete rows included, is kept in session. Later posts
                        // validate against it, and the save resends the rows in it that are
                        // already marked obsolete.
                        LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList = ListParameterResult;

                        if (LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList != null)
                        {
                            // Only non-obsolete rows reach the page. When the loaded list is null,
                            // the page list stays null as well.
                            ListParameterResult = LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList.FindAll(item => !item.IsObsolete);
                        }

                        _listParameterRange = ListParameterResult;
                        // Runs after the page list is set, because each range row needs its own
                        // gender dropdown.
                        BindRangeListGenderDDL();

                    }
                    else if (GeneralTemplateListTypeDiv)
                    {
                        List<GeneralTemplateParameterList>? ListParameterResult = await DBObject.GetGeneralTemplateParameterListTypeListGet(0, int.Parse(GeneralTemplateParameterHiddenField), SecuritySession.UserProfile.OrgId);

                        // List rows follow the same pattern: the full list goes into session, and
                        // only the non-obsolete rows go onto the page.
                        LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList = ListParameterResult;

                        if (LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList != null)
                        {
                            ListParameterResult = LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList.FindAll(item => !item.IsObsolete);
                        }

                        _listParameterList = ListParameterResult;
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in loading sends the user back to Index with a not-found
                // message, so no half-filled page is shown.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./index", new
                {
                    hdnNavId
                });
            }
            return Page();
        }

        /// <summary>
        /// Deletes the whole parameter record through DeleteHelper, after decoding GTId (the title)
        /// and Id (the record id). StatusId 1 audits the delete and redirects to Create. Every
        /// other status, and any exception, returns to Update with the same template and the
        /// re-encoded title.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string GTSelect, string GTId,string Id)
        {
            try
            {
                GTId = LordeFen.Core.Common.Common.Decode(GTId);
                Id = LordeFen.Core.Common.Common.Decode(Id);
                DeleteHelper DeleteHelper = new(strConnectionString);

                // The table name tells DeleteHelper which table to delete from. The decoded Id is
                // converted with CheckNullInt.
                DeleteInfo objresult = await DeleteHelper.DeleteRecord(SecuritySession.UserProfile.OrgId, LordeFen.Core.Common.Common.CheckNullInt(Id), "sExamination.tGeneralTemplateParameter");

                if (objresult.StatusId == 1)
                {
					// After a successful delete, custom columns named after this title with
					// ColumnType 3 are marked obsolete. A null title is turned into an empty
					// string before it is passed as the query parameter.
					if (string.IsNullOrEmpty(GTId))
						GTId = "";
                    string obsolateScript = "Update [sHrm].[tExaminationCustomColumns] set IsObsolete = 1 where ColumnName = @rColumnName and ColumnType = 3";
					clConnObj.ExecuteQuerySQL(obsolateScript, clConnObj.GetSqlParam("@rColumnName", System.Data.SqlDbType.NVarChar, GTId));
				}

                switch (objresult.StatusId)
                {
                    // The message treats -101 as a referenced record. After the break, control
                    // reaches the Update redirect at the end of the method.
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;
                    case 1:
                        // The audit entry records both the decoded record id and the decoded
                        // title.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseScreenId.Examination, AuditActions.Delete, 0, "Id-" + Id + ",Title-" + GTId, (int)AuditLogClassType.ModuleWise, (int)LordeFen.Core.ScreenId.Examination, false, false);
                        TempData["Message"] = "Deleted Successfully";
                        return RedirectToPage("./Create", new
                        {
                            hdnNavId
                        });
                    case 0:
                        TempData["ErrorMessage"] = "Error on Deletion";
                        break;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Reached for statuses -101 and 0, for any unlisted status, and after an exception.
            // GTId is encoded again so that OnGet can decode it on arrival.
            return RedirectToPage("./Update", new
            {
                GTSelect,
                GTId = LordeFen.Core.Common.Common.Encode(GTId),
                hdnNavId
            });

        }

        #endregion Init

        #region Save

        /// <summary>
        /// The order of steps matters. Posted rows are first checked for empty fields, then copied
        /// into the session list, and only then is the session list checked for overlaps and
        /// duplicates, because ValidateRangeORListValue reads the session copy. Success is detected
        /// through TempData SaveFlag, which SaveGeneralTemplateParametere sets. The action result
        /// that SaveGeneralTemplateParametere returns is not used here.
        /// </summary>
        public async Task<IActionResult> OnPostSave()
        {
            try
            {
                // When a required field is empty, nothing is copied or saved and the page is
                // redrawn with the field's label as the message.
                if (ValidAddRangeOrList())
                {
                    // Only one grid is rebuilt, chosen by the flags bound from the form.
                    if (GeneralTemplateParameterRangeDiv)
                    {
                        GetRangeList();
                    }
                    else if (GeneralTemplateListTypeDiv)
                    {
                        GetListTypeList();
                    }

                    // Saving happens only after the rebuilt session list passes the overlap and
                    // duplicate checks.
                    if (ValidateRangeORListValue())
                    {
                        await SaveGeneralTemplateParametere();
                    }
                    
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Updation";
            }
            // SaveFlag "1" means the parameter and its children were written. It is cleared before
            // the redirect to Index. Otherwise the page is redrawn with the hidden values restored
            // and whatever message validation or the save left behind.
            if (LordeFen.Core.Common.Common.CheckNullString(TempData["SaveFlag"]) == "1")
            {
                TempData["SaveFlag"] = "";
                return RedirectToPage("./Index", new
                {
                    hdnNavId
                });
            }
            else
            {
                BindPageData();
                return Page();
            }
        }

        /// <summary>
        /// Checks only that the required fields of the posted rows are filled. It stops at the
        /// first gap and puts that field's label into ErrorMessage, so a range row with GenderId 0
        /// yields "Gender" before its ages are examined. It returns true when neither grid is
        /// active or the active grid has no rows, and false if anything throws.
        /// </summary>
        private bool ValidAddRangeOrList()
        {
            try
            {
                // Range fields are checked in the order gender, age from, age to, minimum,
                // maximum. The message therefore names the first missing field of the first
                // failing row.
                if (GeneralTemplateParameterRangeDiv && _listParameterRange != null && _listParameterRange.Count > 0)
                {
                    for (int i = 0; i < _listParameterRange.Count; i++)
                    {
                        if (LordeFen.Core.Common.Common.CheckNullInt(_listParameterRange[i].GenderId) == 0)
                        {
                            TempData["ErrorMessage"] = "Gender";
                            return false;
                        }
                        if (LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].AgeFrom) == "")
                        {
                            TempData["ErrorMessage"] = "Age From";
                            return false;
                        }
                        if (LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].AgeTo) == "")
                        {
                            TempData["ErrorMessage"] = "Age To";
                            return false;
                        }
                        if (LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].Minimum) == "")
                        {
                            TempData["ErrorMessage"] = "Minimum";
                            return false;
                        }
                        if (LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].Maximum) == "")
                        {
                            TempData["ErrorMessage"] = "Maximum";
                            return false;
                        }
                    }
                }
                if (GeneralTemplateListTypeDiv)
                {
                    if (_listParameterList != null && _listParameterList.Count > 0)
                    {
                        for (int i = 0; i < _listParameterList.Count; i++)
                        {
                            // A list row is complete once its Title converts through
                            // CheckNullString to a non-empty string.
                            if (LordeFen.Core.Common.Common.CheckNullString(_listParameterList[i].Title) == "")
                            {
                                TempData["ErrorMessage"] = "Name";
                                return false;
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only when the checks above throw, so an exception counts as invalid input.
            return false;
        }
        /// <summary>
        /// Checks the non-obsolete rows of the session list, not the posted rows. OnPostSave
        /// therefore rebuilds that list first. OnPostAddEmptyListTypeOrRange checks whatever the
        /// session holds from the last load, save attempt or row delete. The check stops at the
        /// first broken rule and leaves that rule's message in ErrorMessage.
        /// </summary>
        public bool ValidateRangeORListValue()
        {

            if (GeneralTemplateParameterRangeDiv)
            {
                List<GeneralTemplateParameterRange> ListGeneralTemplateParameterList = new List<GeneralTemplateParameterRange>();

                if (LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList != null)
                {
                    ListGeneralTemplateParameterList = LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList.FindAll(item => !item.IsObsolete);
                }
                
                if (ListGeneralTemplateParameterList != null && ListGeneralTemplateParameterList.Count > 0)
                {
                    for (int i = 0; i < ListGeneralTemplateParameterList.Count; i++)
                    {
                        // Ages above 100 are rejected. Within a row, ages and values must rise
                        // strictly, so AgeFrom 10 with AgeTo 10 fails, as does Minimum 5 with
                        // Maximum 5. Messages number rows from 1.
                        if (ListGeneralTemplateParameterList[i].AgeTo > 100)
                        {
                            TempData["ErrorMessage"] = "Please enter valid Age To";
                            return false;
                        }
                        if (ListGeneralTemplateParameterList[i].Minimum >= ListGeneralTemplateParameterList[i].Maximum)
                        {
                            TempData["ErrorMessage"] = "Please enter valid Minimum and Maximum Value in row " + (i + 1).ToString();
                            return false;
                        }
                        if (ListGeneralTemplateParameterList[i].AgeFrom >= ListGeneralTemplateParameterList[i].AgeTo)
                        {
                            TempData["ErrorMessage"] = "Please enter valid Age From and To Value in row " + (i + 1).ToString();
                            return false;
                        }
                        // Every ordered pair of distinct rows is compared, so each pair is tested
                        // both ways round.
                        for (int j = 0; j < ListGeneralTemplateParameterList.Count; j++)
                        {
                            if (j != i)
                            {
                                // Rows of different genders never conflict with each other.
                                if (ListGeneralTemplateParameterList[i].GenderId == ListGeneralTemplateParameterList[j].GenderId)
                                {
                                    // Ages overlap when row j lies inside row i, or when row i
                                    // starts inside row j; bounds are inclusive. The reversed pair
                                    // catches partial overlaps. For example, with A = 0–10 and B =
                                    // 5–20, the pair i=A, j=B does not match, but i=B, j=A does,
                                    // because 5 lies between 0 and 10. Likewise 0–10 and 10–20
                                    // count as overlapping.
                                    if (ListGeneralTemplateParameterList[j].AgeFrom >= ListGeneralTemplateParameterList[i].AgeFrom && ListGeneralTemplateParameterList[i].AgeTo >= ListGeneralTemplateParameterList[j].AgeTo 
                                        || ListGeneralTemplateParameterList[i].AgeFrom >= ListGeneralTemplateParameterList[j].AgeFrom && ListGeneralTemplateParameterList[i].AgeFrom <= ListGeneralTemplateParameterList[j].AgeTo
                                        || ListGeneralTemplateParameterList[j].AgeFrom <= ListGeneralTemplateParameterList[i].AgeTo && ListGeneralTemplateParameterList[i].AgeTo <= ListGeneralTemplateParameterList[j].AgeFrom)
                                    {
                                        // When ages overlap, the value ranges must not overlap
                                        // either, again with inclusive bounds. For example,
                                        // minimum/maximum 1–5 against 3–8 fails, while 1–5 against
                                        // 6–8 passes in both orders.
                                        if (ListGeneralTemplateParameterList[j].Minimum >= ListGeneralTemplateParameterList[i].Minimum && ListGeneralTemplateParameterList[i].Maximum >= ListGeneralTemplateParameterList[j].Maximum
                                            || ListGeneralTemplateParameterList[j].Minimum <= ListGeneralTemplateParameterList[i].Minimum && ListGeneralTemplateParameterList[i].Minimum <= ListGeneralTemplateParameterList[j].Maximum
                                            || ListGeneralTemplateParameterList[j].Minimum <= ListGeneralTemplateParameterList[i].Maximum && ListGeneralTemplateParameterList[i].Maximum <= ListGeneralTemplateParameterList[j].Maximum)
                                        {
                                            TempData["ErrorMessage"] = "Please Enter The Valid Value";
                                            return false;
                                        }
                                        // Reached only when ages overlap and values do not, since
                                        // overlapping values have already returned above. Two
                                        // normal rows in that situation are rejected.
                                        if (ListGeneralTemplateParameterList[j].IsNormal && ListGeneralTemplateParameterList[i].IsNormal)
                                        {
                                            TempData["ErrorMessage"] = "Normal Range already set for this Age group/Gender";
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (GeneralTemplateListTypeDiv)
            {
                if (LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList != null)
                {

                    // Non-obsolete list items are compared pairwise. Titles must differ ignoring
                    // case, so "High" and "high" clash, and at most one item may be marked normal.
                    List<GeneralTemplateParameterList> ListGeneralTemplateParameterList = LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList.FindAll(item => !item.IsObsolete);

                    for (int i = 0; i < ListGeneralTemplateParameterList.Count; i++)
                    {
                        for (int j = 0; j < ListGeneralTemplateParameterList.Count; j++)
                        {
                            if (j != i)
                            {
                                if (String.Compare(ListGeneralTemplateParameterList[j].Title, ListGeneralTemplateParameterList[i].Title, true) == 0)
                                {
                                    TempData["ErrorMessage"] = "List Name already Exists";
                                    return false;
                                }
                                if (ListGeneralTemplateParameterList[j].IsNormal && ListGeneralTemplateParameterList[i].IsNormal)
                                {
                                    TempData["ErrorMessage"] = "Normal Value already Exists";
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no rule fails. It is also reached when the active grid's session list
            // is null.
            return true;
        }

        /// <summary>
        /// Rebuilds the session range list from the posted rows. Null ids and ages go through
        /// CheckNullInt, a null minimum or maximum becomes 0, and every posted row is marked not
        /// obsolete. Rows the session already marks obsolete with an Id above 0 are appended, so
        /// the save also receives stored rows removed by OnPostDeleteRange. If no rows were posted,
        /// the session list is left unchanged.
        /// </summary>
        private void GetRangeList()
        {
            GeneralTemplateParameterRange parameterListRow = null;
            List<GeneralTemplateParameterRange> ListGeneralTemplateParameterRangeList = new List<GeneralTemplateParameterRange>();
            if (_listParameterRange != null && _listParameterRange.Count > 0)
            {
                for (int i = 0; i < _listParameterRange.Count; i++)
                {
                    parameterListRow = new GeneralTemplateParameterRange();
                    parameterListRow.Id = LordeFen.Core.Common.Common.CheckNullInt(_listParameterRange[i].Id);
                    parameterListRow.GenderId = LordeFen.Core.Common.Common.CheckNullInt(_listParameterRange[i].GenderId);
                    parameterListRow.AgeFrom = LordeFen.Core.Common.Common.CheckNullInt(_listParameterRange[i].AgeFrom);
                    parameterListRow.AgeTo = LordeFen.Core.Common.Common.CheckNullInt(_listParameterRange[i].AgeTo);
                    parameterListRow.Minimum = _listParameterRange[i].Minimum.HasValue ? _listParameterRange[i].Minimum : 0;
                    parameterListRow.Maximum = _listParameterRange[i].Maximum.HasValue ? _listParameterRange[i].Maximum : 0;
                    parameterListRow.Diagnosis = LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].Diagnosis);
                    parameterListRow.Recommendation = LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].Recommendation);
                    parameterListRow.Remark = LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].Remark);
                    parameterListRow.IsNormal = _listParameterRange[i].IsNormal;
                    parameterListRow.IsObsolete = false;
                    // Each row is stamped with the current user's organisation before it is handed
                    // to the save.
                    parameterListRow.OrgId = SecuritySession.UserProfile.OrgId;
                    ListGeneralTemplateParameterRangeList.Add(parameterListRow);
                }
             
                if (LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList != null && LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList.Count > 0)
                {
                    for (int i = 0; i < LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList.Count; i++)
                    {
                        if (LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList[i].IsObsolete && LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList[i].Id > 0)
                        {
                            ListGeneralTemplateParameterRangeList.Add(LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList[i]);
                        }
                    }
                }
                // The rebuilt list replaces the session copy. ValidateRangeORListValue and the
                // save both read it from there.
                LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList = ListGeneralTemplateParameterRangeList;
            }
        }
        /// <summary>
        /// Performs the same rebuild as GetRangeList for list items: posted rows are normalised and
        /// marked live, and session items already obsolete with an Id above 0 are appended. Nothing
        /// changes when no rows were posted.
        /// </summary>
        private void GetListTypeList()
        {
            GeneralTemplateParameterList parameterListRow = null;
            List<GeneralTemplateParameterList> ListGeneralTemplateParameterList = new();

            if (_listParameterList != null && _listParameterList.Count > 0)
            {
                for (int i = 0; i < _listParameterList.Count; i++)
                {
                    parameterListRow = new GeneralTemplateParameterList();
                    parameterListRow.Id = LordeFen.Core.Common.Common.CheckNullInt(_listParameterList[i].Id);
                    parameterListRow.Title = LordeFen.Core.Common.Common.CheckNullString(_listParameterList[i].Title);
                    parameterListRow.Diagnosis = LordeFen.Core.Common.Common.CheckNullString(_listParameterList[i].Diagnosis);
                    parameterListRow.Recommendation = LordeFen.Core.Common.Common.CheckNullString(_listParameterList[i].Recommendation);
                    parameterListRow.IsNormal = _listParameterList[i].IsNormal;
                    parameterListRow.IsObsolete = false;
                    parameterListRow.OrgId = SecuritySession.UserProfile.OrgId;
                    ListGeneralTemplateParameterList.Add(parameterListRow);
                }
                if (LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList != null && LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList.Count > 0)
                {
                    for (int i = 0; i < LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList.Count; i++)
                    {
                        if (LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList[i].IsObsolete && LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList[i].Id > 0)
                        {
                            ListGeneralTemplateParameterList.Add(LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList[i]);
                        }
                    }
                }
                LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList = ListGeneralTemplateParameterList;
            }
        }
        /// <summary>
        /// Writes the parameter, then for types 1 and 2 writes its child rows from the session
        /// list, using the id the first call returned. A positive result sets Message and SaveFlag
        /// and logs an audit entry. -102 and -103 report duplicate titles, and any other value
        /// reports a failure. Every branch also returns a redirect.
        /// </summary>
        public async Task<IActionResult> SaveGeneralTemplateParametere()
        {
            // Name and StaticId are compared against the empty string, and OrderIndex must be
            // non-null and non-empty. If this check fails, the message is "Please select
            // Parameter".
            if (Name != "" && StaticId != "" && !string.IsNullOrEmpty(OrderIndex))
            {
                long ProdCatId = 0;
                var GeneralTemplateParameterObj = new LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter();
                // A present id makes the data call target that existing record. Without one, Id
                // keeps its default value.
                if (!string.IsNullOrEmpty(GeneralTemplateParameterHiddenField))
                {
                    GeneralTemplateParameterObj.Id = int.Parse(GeneralTemplateParameterHiddenField);
                }             
                // Title, type and template come from the hidden copies set by OnGet, not from
                // Name, TypeId and GeneralTemplateId.
                GeneralTemplateParameterObj.Title = hiddenName;
                GeneralTemplateParameterObj.UOM = UOM;
                GeneralTemplateParameterObj.OrderIndex = LordeFen.Core.Common.Common.CheckNullInt(OrderIndex);
                GeneralTemplateParameterObj.ParameterValueTypeId = LordeFen.Core.Common.Common.CheckNullInt(hiddenTypeId);
                GeneralTemplateParameterObj.GeneralTemplateId = LordeFen.Core.Common.Common.CheckNullInt(hiddenGeneralTemplateId);
                GeneralTemplateParameterObj.NumericFormate = NumberFormat;
                GeneralTemplateParameterObj.CreatedUserId = SecuritySession.UserProfile.UserId;
                GeneralTemplateParameterObj.UpdatedUserId = SecuritySession.UserProfile.UserId;
                GeneralTemplateParameterObj.OrgId = SecuritySession.UserProfile.OrgId;
                GeneralTemplateParameterObj.IsObsolete = IsObsolete;
                // For types 1 and 2, the child save runs only when the parameter call returned a
                // positive id. The child save's own result then replaces that id, so the success
                // check below reflects the child save.
                if (GeneralTemplateParameterObj.ParameterValueTypeId == 1)
                {
                    ProdCatId = await DBObject.CreateGeneralTemplateParameter(GeneralTemplateParameterObj);
                    if (ProdCatId > 0)
                    {
                        ProdCatId = await DBObject.CreateGeneralTemplateParameterRangeAdd(LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList, LordeFen.Core.Common.Common.CheckNullInt(ProdCatId));
                    }
                }
                else if (GeneralTemplateParameterObj.ParameterValueTypeId == 2)
                {
                    ProdCatId = await DBObject.CreateGeneralTemplateParameter(GeneralTemplateParameterObj);

                    if (ProdCatId > 0)
                    {
                        ProdCatId = await DBObject.CreateGeneralTemplateParameterListTypeListAdd(LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList, LordeFen.Core.Common.Common.CheckNullInt(ProdCatId));
                    }
                }
                else
                {
                    // Types other than 1 and 2 have no child rows, so only the parameter itself is
                    // written.
                    ProdCatId = await DBObject.CreateGeneralTemplateParameter(GeneralTemplateParameterObj);

                }

                if (ProdCatId > 0)
                {
                    TempData["Message"] = "Updated Successfully";
                    // OnPostSave reads this flag to decide whether to redirect to Index.
                    TempData["SaveFlag"] = "1";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseScreenId.Examination, AuditActions.Update, 0, "Title-" + Name, (int)AuditLogClassType.ModuleWise, (int)LordeFen.Core.ScreenId.Examination, false, false);
                    return RedirectToPage("./Index", new
                    {
                        hdnNavId
                    });
                }
                else if (ProdCatId == -102)
                {
                    // -102 and -103 lead to the same redirect and differ only in the message
                    // shown.
                    TempData["ErrorMessage"] = "Title Already Exists";
                    return RedirectToPage("./Update", new
                    {
                        GeneralTemplateId,
                        Name = LordeFen.Core.Common.Common.Encode(Name),
                        hdnNavId
                    });
                }
                else if (ProdCatId == -103)
                {
                    TempData["ErrorMessage"] = "Title Already Exists In Test Parameter Master";
                    return RedirectToPage("./Update", new
                    {
                        GeneralTemplateId,
                        Name = LordeFen.Core.Common.Common.Encode(Name),
                        hdnNavId
                    });
                }
                else
                {
                    TempData["ErrorMessage"] = "Error On Creation";
                    return RedirectToPage("./Update", new
                    {
                        GeneralTemplateId,
                        Name = LordeFen.Core.Common.Common.Encode(Name),
                        hdnNavId
                    });
                }
            }
            else
            {
                TempData["ErrorMessage"] = "Please select Parameter";
                return RedirectToPage("./Update", new
                {
                    GeneralTemplateId,
                    Name = LordeFen.Core.Common.Common.Encode(Name),
                    hdnNavId
                });
            }
        }
        #endregion Save

        
        #region Bind
        /// <summary>
        /// Loads the genders whose IsObsolete bit is false. Id and Title are aliased as Value and
        /// Text to match SelectListItem's properties. The bit parameter is passed as the string
        /// form of false, and the call blocks on .Result instead of awaiting.
        /// </summary>
        public List<SelectListItem> BindGenderDropDownList()
        {
            bool status = false;
            string SQL = "select Id as 'Value',Title as 'Text' from sCommon.tGenderMaster where IsObsolete = @rIsObsolete";

            var DSResult = clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, System.Data.CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, status.ToString())).Result;
            
            return DSResult.ToList();
        }
        #endregion Bind

        #region Delete Tasks
        /// <summary>
        /// Removes a range row in memory only. The row whose id matches ListId is marked obsolete
        /// in both the posted rows and the session list, and the page then shows the non-obsolete
        /// posted rows. The database is not touched until OnPostSave, where GetRangeList carries
        /// obsolete session rows with an Id above 0 to the save. When ListId converts to 0, every
        /// row whose Id is 0 matches.
        /// </summary>
        public  IActionResult OnPostDeleteRange(string ListId)
        {

            try
            {
                _listParameterRange.Where(w => w.Id == LordeFen.Core.Common.Common.CheckNullInt(ListId)).ToList().ForEach(i => i.IsObsolete = true);
                var ListGeneralTemplateParameterList = LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList;

                // If the session list is null, this line throws. The catch logs the error and the
                // page is returned with an error message.
                ListGeneralTemplateParameterList.Where(w => w.Id == LordeFen.Core.Common.Common.CheckNullInt(ListId)).ToList().ForEach(i => i.IsObsolete = true);

                LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterRangeList = ListGeneralTemplateParameterList;
                _listParameterRange = _listParameterRange.FindAll(item => !item.IsObsolete);
                // Cleared so the redrawn form shows the updated model values instead of the posted
                // ones. Without this, values of the removed row could reappear in the remaining
                // inputs.
                ModelState.Clear();
                ddlGeneralTemplate = _Common.BindGeneralTemplateDropDownList();
                ddlType = _Common.BindParameterTypeDropDownList();
                BindRangeListGenderDDL();
                // This handler does not call BindPageData, so it restores the visible fields from
                // their hidden copies itself.
                GeneralTemplateId = hiddenGeneralTemplateId;
                TypeId = hiddenTypeId;
                Name = hiddenName;
                StaticId = hiddenStaticId;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();

        }
        /// <summary>
        /// Unlike OnPostDeleteRange, this replaces the session item list with the posted rows,
        /// including the row just marked obsolete, instead of updating the session rows in place.
        /// The page then shows only the live rows, and the save later resends the obsolete one if
        /// its Id is above 0.
        /// </summary>
        public IActionResult OnPostDeleteList(string ListId, string IsDelete)
        {

            try
            {
                _listParameterList.Where(w => w.Id == LordeFen.Core.Common.Common.CheckNullInt(ListId)).ToList().ForEach(i => i.IsObsolete = true);
                LordeFen.SessionHelper.ExaminationSession.GeneralTemplateParameterItemList = _listParameterList;
                _listParameterList = _listParameterList.FindAll(item => !item.IsObsolete);
                ModelState.Clear();
                ddlGeneralTemplate = _Common.BindGeneralTemplateDropDownList();
                ddlType = _Common.BindParameterTypeDropDownList();
                GeneralTemplateId = hiddenGeneralTemplateId;
                TypeId = hiddenTypeId;
                Name = hiddenName;
                StaticId = hiddenStaticId;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();

        }

        #endregion Delete Tasks
        #region Add Tasks
        /// <summary>
        /// Appends one blank row to the grid that hiddenTypeId selects, but only when both
        /// validations pass, meaning the posted rows are filled and the session rows are
        /// consistent. The page is always redrawn, with or without the new row, and any validation
        /// message stays in ErrorMessage.
        /// </summary>
        public IActionResult OnPostAddEmptyListTypeOrRange()
        {
            try
            {
                if (ValidAddRangeOrList() && ValidateRangeORListValue())
                {
                    if (hiddenTypeId == 1)
                    {
                        // The blank range row receives its gender dropdown from BindPageData
                        // below, which runs for type 1.
                        _listParameterRange.Add(new GeneralTemplateParameterRange());
                    }
                    else if (hiddenTypeId == 2)
                    {
                        _listParameterList.Add(new GeneralTemplateParameterList());
                    }
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            BindPageData();
            return Page();
        }

        /// <summary>
        /// Queries the genders once and gives every range row the same list instance. Nothing is
        /// queried when there are no rows.
        /// </summary>
        private void BindRangeListGenderDDL()
        {
            if (_listParameterRange != null && _listParameterRange.Count > 0)
            {
                var GenderList = BindGenderDropDownList();
                for (int i = 0; i < _listParameterRange.Count; i++)
                {
                    _listParameterRange[i].ddlGender = GenderList;
                }
            }
        }
        #endregion Add Tasks

        #region Links

        /// <summary>
        /// Prepares the page for a redraw after a post. Visible fields take their hidden values,
        /// both dropdowns are bound again, and range rows receive gender lists only when the loaded
        /// type is 1.
        /// </summary>
        private void BindPageData()
        {
            GeneralTemplateId = hiddenGeneralTemplateId;
            TypeId = hiddenTypeId;
            Name = hiddenName;
            StaticId = hiddenStaticId;
            ddlGeneralTemplate = _Common.BindGeneralTemplateDropDownList();
            ddlType = _Common.BindParameterTypeDropDownList();
            if (hiddenTypeId == 1)
            {
                BindRangeListGenderDDL();
            }
        }
        #endregion Links
    }
}
