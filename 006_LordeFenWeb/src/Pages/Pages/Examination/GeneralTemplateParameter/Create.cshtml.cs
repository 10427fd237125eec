/*
 * Handles the page that creates a general template parameter with its child rows: numeric range
 * rows when TypeId is 1, or named list rows when TypeId is 2. The rows exist only in the posted
 * form. Every handler therefore rebinds them, edits the in-memory list, renumbers each row's Id to
 * its 1-based position and rebuilds the dropdowns before rendering again. Adding a row and saving
 * both go through ValidAddRangeOrList and ValidateRangeORListValue. Saving also normalizes the
 * rows, inserts the parent and then its rows, and reports success to OnPostSave through
 * TempData["SaveFlag"]. GeneralTemplateParameterCommon supplies the dropdown items from lookup
 * queries.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using static LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.Examination.GeneralTemplateParameter
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from IConfiguration through getconnectionstring rather than from
        /// the injected options, and used by every helper and database object this page creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        /// <summary>
        /// Filled in the constructor by SetScreenTitle for the general template parameter screen
        /// id.
        /// </summary>
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Navigation id read from the query string in the constructor and passed back on every
        /// redirect to Index.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string? GeneralTemplateParameterHiddenField { get; set; }
        [BindProperty]
        public int hiddenGeneralTemplateId { get; set; }
        [BindProperty]
        public int GeneralTemplateId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlGeneralTemplate { get; set; }
        [BindProperty]
        public string? StaticId { get; set; }
        [BindProperty]
        public string? hiddenStaticId { get; set; }
        [BindProperty]
        public string? Name { get; set; }
        [BindProperty]
        public string? hiddenName { get; set; }
        [BindProperty]
        public string? UOM { get; set; }
        [BindProperty]
        public int hiddenTypeId { get; set; }
        /// <summary>
        /// Selects the row kind: 1 means range rows, 2 means list rows. Any other value passes both
        /// validators and saves the parent with no rows.
        /// </summary>
        [BindProperty]
        public int TypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlType { get; set; }
        [BindProperty]
        public string? NumberFormat { get; set; }
        /// <summary>
        /// Kept as text from the form; save requires it to be non-empty and converts it with
        /// CheckNullInt.
        /// </summary>
        [BindProperty]

        public string? OrderIndex { get; set; }
        /// <summary>
        /// Not read when saving, which always stores IsObsolete as false.
        /// </summary>
        [BindProperty]
        public bool IsObsolete { get; set; }

        #region _ListTypeList
        /// <summary>
        /// List rows. While editing, Id holds the 1-based row position, and OnPostDeleteList
        /// matches against that value.
        /// </summary>
        [BindProperty]
        public List<GeneralTemplateParameterList> _listParameterList { get; set; }
        #endregion
        #region _RangeList
        /// <summary>
        /// Range rows. Each row also carries its own ddlGender because every range row renders its
        /// own gender dropdown.
        /// </summary>
        [BindProperty]
        public List<GeneralTemplateParameterRange> _listParameterRange { get; set; }
        #endregion
        [BindProperty]
        public bool GeneralTemplateParameterRangeDiv { get; set; }
        [BindProperty]
        public bool GeneralTemplateListTypeDiv { get; set; }
       
        /// <summary>
        /// All steps share one try block, so a failure is only logged and leaves the later fields
        /// unset. For example, Convert.ToInt32 throws a FormatException for a non-numeric hdnNavId,
        /// while a missing hdnNavId converts to 0.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                appSetting = _appSetting;
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.GeneralTemplateParameter, strConnectionString);
                hdnNavId = Convert.ToInt32((string?)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// _Common and DBObject return a new instance on each access, so every dropdown bind or
        /// database call builds a fresh helper over the same connection options.
        /// </summary>
        public GeneralTemplateParameterCommon _Common
        {
            get
            {
                return new GeneralTemplateParameterCommon(strConnectionString);
            }
        }
        private ExaminationDB DBObject
        {
            get
            {
                return new ExaminationDB(strConnectionString, appSetting);
            }
        }
        /// <summary>
        /// Seeds the form with one blank range row and one blank list row, each with Id 1, so
        /// whichever type the user picks has a first row to fill in.
        /// </summary>
        public void OnGet()
        {
            try
            {
                ddlGeneralTemplate = _Common.BindGeneralTemplateDropDownList();
                ddlType = _Common.BindParameterTypeDropDownList();
                _listParameterRange = new List<GeneralTemplateParameterRange>();
                _listParameterRange.Add(new GeneralTemplateParameterRange());

                if (_listParameterRange != null && _listParameterRange.Count > 0)
                {
                    for (int k = 0; k < _listParameterRange.Count; k++)
                    {
                        _listParameterRange[k].Id = k + 1;
                        _listParameterRange[k].ddlGender = _Common.GetGenderDropDownList();
                    }
                }
                _listParameterList = new List<GeneralTemplateParameterList>();
                GeneralTemplateParameterList listValue = new GeneralTemplateParameterList();
                listValue.Id = _listParameterList.Count + 1;
                _listParameterList.Add(listValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Appends a blank row of the selected kind only if every existing row is filled and the
        /// rows agree with each other. On failure the reason is left in TempData["ErrorMessage"]
        /// and the lists come back unchanged.
        /// </summary>
        public IActionResult OnPostAddEmptyListTypeOrRange()
        {
            try
            {
                if (ValidAddRangeOrList() && ValidateRangeORListValue())
                {
                    if (TypeId == 1)
                    {
                        _listParameterRange.Add(new GeneralTemplateParameterRange());
                    }
                    else if (TypeId == 2)
                    {
                        _listParameterList.Add(new GeneralTemplateParameterList());
                    }
                }
             }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Runs whether the add succeeded, was refused or threw, so the page always re-renders
            // with dropdowns and with Ids renumbered 1..n. The newly added row receives its Id
            // here.
            ddlGeneralTemplate = _Common.BindGeneralTemplateDropDownList();
            ddlType = _Common.BindParameterTypeDropDownList();
            if (_listParameterRange != null && _listParameterRange.Count > 0)
            {
                for (int k = 0; k < _listParameterRange.Count; k++)
                {
                    _listParameterRange[k].Id = k + 1;
                    _listParameterRange[k].ddlGender = _Common.GetGenderDropDownList();
                }
            }
            if (_listParameterList != null && _listParameterList.Count > 0)
            {
                for (int k = 0; k < _listParameterList.Count; k++)
                {
                    _listParameterList[k].Id = k + 1;
                }
            }
            return Page();
        }

        /// <summary>
        /// Checks required fields row by row and stops at the first missing one, putting its
        /// message in TempData. Range rows need a gender that is non-zero after CheckNullInt, plus
        /// age from, age to, minimum and maximum. List rows need a title. A null or empty list
        /// passes, and an exception returns false.
        /// </summary>
        private bool ValidAddRangeOrList()
        {
            try
            {
                if (TypeId == 1)
                {
                    if (_listParameterRange != null && _listParameterRange.Count > 0)
                    {
                        for (int i = 0; i < _listParameterRange.Count; i++)
                        {
                           if (LordeFen.Core.Common.Common.CheckNullInt(_listParameterRange[i].GenderId) == 0)
                            {
                                TempData["ErrorMessage"] = "Gender is Required";
                                return false;
                            }
                            if (LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].AgeFrom) == "")
                            {
                                TempData["ErrorMessage"] = "Age From is Required";
                                return false;
                            }
                            if (LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].AgeTo) == "")
                            {
                                TempData["ErrorMessage"] = "Age To is Required";
                                return false;
                            }
                            if (LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].Minimum) == "")
                            {
                                TempData["ErrorMessage"] = "Minimum is Required";
                                return false;
                            }
                            if (LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].Maximum) == "")
                            {
                                TempData["ErrorMessage"] = "Maximum is Required";
                                return false;
                            }
                        }
                    }
                }
                else if (TypeId == 2)
                {
                    if (_listParameterList != null && _listParameterList.Count > 0)
                    {
                        for (int i = 0; i < _listParameterList.Count; i++)
                        {
                            if (LordeFen.Core.Common.Common.CheckNullString(_listParameterList[i].Title) == "")
                            {
                                TempData["ErrorMessage"] = "Name is Required";
                                return false;
                            }
                        }
                    }
                    return true;
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Checks row values against each other and assumes the required fields are present, which
        /// is why callers run ValidAddRangeOrList first. The first failing rule sets
        /// TempData["ErrorMessage"] and returns false.
        /// </summary>
        public bool ValidateRangeORListValue()
        {
            if (TypeId == 1)
            {
                List<GeneralTemplateParameterRange> list = new List<GeneralTemplateParameterRange>();
                if (_listParameterRange != null)
                {
                    list = _listParameterRange;
                }
                if (list != null && list.Count > 0)
                {
                    for (int RowNumber = 0; RowNumber < list.Count; RowNumber++)
                    {
                        // Per-row bounds: AgeTo at most 100, Minimum strictly below Maximum,
                        // AgeFrom strictly below AgeTo. For example, a row with ages 10 to 10
                        // fails the age check even when its values are fine.
                        if (list[RowNumber].AgeTo > 100)
                        {
                            TempData["ErrorMessage"] = "Please enter valid Age To";
                            return false;
                        }
                        if (list[RowNumber].Minimum >= list[RowNumber].Maximum)
                        {
                            TempData["ErrorMessage"] = "Please enter valid Minimum and Maximum Value in row " + (RowNumber + 1);
                            return false;
                        }
                        if (list[RowNumber].AgeFrom >= list[RowNumber].AgeTo)
                        {
                            TempData["ErrorMessage"] = "Please enter valid Age From and To Value in row " + (RowNumber + 1);
                            return false;
                        }
                        // Compares the current row with every other row of the same gender, so
                        // each pair is visited twice, once with each row as the current one.
                        for (int i = 0; i < list.Count; i++)
                        {
                            if (i != RowNumber && list[i].GenderId == list[RowNumber].GenderId)
                            {
                                // Skips the pair when the age spans are judged apart. The second
                                // clause asks whether the current row's AgeFrom lies inside the
                                // other row's span, and since both orders are visited, an overlap
                                // is reached from the row that starts later. Example: 0-10 and
                                // 5-20 are skipped while 0-10 is current, but with 5-20 current, 0
                                // <= 5 and 10 >= 5, so the pair continues.
                                if (!((list[i].AgeFrom >= list[RowNumber].AgeFrom && list[i].AgeTo <= list[RowNumber].AgeTo) ||
                                (list[i].AgeFrom <= list[RowNumber].AgeFrom && list[i].AgeTo >= list[RowNumber].AgeFrom) ||
                                (list[i].AgeFrom <= list[RowNumber].AgeTo && list[RowNumber].AgeTo <= list[i].AgeFrom)))
                                {
                                    continue;
                                }
                                // When ages overlap, the value spans must not overlap: the other
                                // span lies inside the current one, or the current Minimum or
                                // Maximum lies inside the other. Example: 1-5 against 4-8 fails
                                // because 4 <= 5 <= 8.
                                if (((list[i].Minimum >= list[RowNumber].Minimum && list[i].Maximum <= list[RowNumber].Maximum) ||
                                    (list[i].Minimum <= list[RowNumber].Minimum && list[RowNumber].Minimum <= list[i].Maximum) ||
                                    (list[i].Minimum <= list[RowNumber].Maximum && list[RowNumber].Maximum <= list[i].Maximum)))
                                {
                                    TempData["ErrorMessage"] = "Please Enter The Valid Value";
                                    return false;
                                }
                                // Reached only for pairs whose ages overlap but whose value spans
                                // are separate; two such rows cannot both be marked normal.
                                if (list[i].IsNormal && list[RowNumber].IsNormal)
                                {
                                    TempData["ErrorMessage"] = "Normal Range already set for this Age group/Gender";
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            if (TypeId == 2)
            {
                if (_listParameterList != null)
                {
                    List<GeneralTemplateParameterList> list = _listParameterList;
                    for (int RowNumber = 0; RowNumber < list.Count; RowNumber++)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            // Titles are compared ignoring case, so "High" and "high" clash. The
                            // next test allows at most one list row marked normal.
                            if (i != RowNumber && string.Compare(list[i].Title, list[RowNumber].Title, true) == 0)
                            {
                                TempData["ErrorMessage"] = "List Name already Exists";
                                return false;
                            }
                            if (i != RowNumber && (list[i].IsNormal  && list[RowNumber].IsNormal ))
                            {
                                TempData["ErrorMessage"] = "Normal Value already Exists";
                                return false;
                            }
                        }

                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Removes the range row whose positional Id equals CheckNullInt of the posted ListId, then
        /// renumbers the rest so Ids match their positions again for the next post.
        /// </summary>
        public IActionResult OnPostDeleteRange(string ListId)
        {
            try
            {
                _listParameterRange.RemoveAll(w => w.Id == LordeFen.Core.Common.Common.CheckNullInt(ListId));
                ddlGeneralTemplate = _Common.BindGeneralTemplateDropDownList();
                ddlType = _Common.BindParameterTypeDropDownList();

                if (_listParameterRange != null && _listParameterRange.Count > 0)
                {
                    for (int k = 0; k < _listParameterRange.Count; k++)
                    {
                        _listParameterRange[k].Id = k + 1;
                        _listParameterRange[k].ddlGender = _Common.GetGenderDropDownList();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        /// <summary>
        /// Same removal and renumbering as OnPostDeleteRange, applied to list rows only.
        /// </summary>
        public IActionResult OnPostDeleteList(string ListId, string IsDelete)
        {
            try
            {
                _listParameterList.RemoveAll(w => w.Id == LordeFen.Core.Common.Common.CheckNullInt(ListId));
                ddlGeneralTemplate = _Common.BindGeneralTemplateDropDownList();
                ddlType = _Common.BindParameterTypeDropDownList();
                if (_listParameterList != null && _listParameterList.Count > 0)
                {
                    for (int k = 0; k < _listParameterList.Count; k++)
                    {
                        _listParameterList[k].Id = k + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        /// <summary>
        /// Order matters: the required-field check runs first, then GetRangeList or GetListTypeList
        /// normalizes the rows, then the cross-row checks run, and only then the insert.
        /// </summary>
        public async Task<IActionResult> OnPostSave()
        {
            try
            {
                if (ValidAddRangeOrList())
                {
                    if (TypeId == 1)
                    {
                        GetRangeList();
                    }
                    if (TypeId == 2)
                    {
                        GetListTypeList();
                    }
                    if (ValidateRangeORListValue())
                    {
                        // The IActionResult returned here is discarded; success is detected from
                        // TempData["SaveFlag"] further down.
                        await SaveGeneralTemplateParametere();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }
            // SaveFlag is "1" only after a successful insert. It is cleared before redirecting to
            // Index so a later request does not see it. Otherwise the form is rebuilt, which also
            // restores the positional Ids that GetRangeList or GetListTypeList had set to 0.
            if (LordeFen.Core.Common.Common.CheckNullString(TempData["SaveFlag"]) == "1")
            {
                TempData["SaveFlag"] = "";
                return RedirectToPage("./Index", new { hdnNavId });
            }
            else
            {
                ddlGeneralTemplate = _Common.BindGeneralTemplateDropDownList();
                ddlType = _Common.BindParameterTypeDropDownList();
                if (_listParameterRange != null && _listParameterRange.Count > 0)
                {
                    for (int k = 0; k < _listParameterRange.Count; k++)
                    {
                        _listParameterRange[k].Id = k + 1;
                        _listParameterRange[k].ddlGender = _Common.GetGenderDropDownList();
                    }
                }
                if (_listParameterList != null && _listParameterList.Count > 0)
                {
                    for (int k = 0; k < _listParameterList.Count; k++)
                    {
                        _listParameterList[k].Id = k + 1;
                    }
                }
                return Page();
            }
        }
        /// <summary>
        /// Inserts the parent parameter first. If that returns a positive value, it is used as the
        /// new parameter id for inserting the rows of the selected kind. The final returnValue,
        /// from whichever call ran last, decides the message and the result.
        /// </summary>
        public async Task<IActionResult> SaveGeneralTemplateParametere()
        {
            // The parameter is saved only when Name, StaticId and OrderIndex are not null or empty
            // strings.
            if (!string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(StaticId) && !string.IsNullOrEmpty(OrderIndex))
            {
                long returnValue = 0;
                LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter obj = new LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter();
                obj.Title = Name;
                obj.UOM = UOM;
                obj.OrderIndex = LordeFen.Core.Common.Common.CheckNullInt(OrderIndex);
                obj.ParameterValueTypeId = LordeFen.Core.Common.Common.CheckNullInt(TypeId);
                obj.GeneralTemplateId = LordeFen.Core.Common.Common.CheckNullInt(GeneralTemplateId);
                obj.NumericFormate = NumberFormat;
                //Audit
                obj.CreatedUserId = SecuritySession.UserProfile.UserId;
                obj.UpdatedUserId = SecuritySession.UserProfile.UserId;
                obj.OrgId = SecuritySession.UserProfile.OrgId;
                obj.IsObsolete = false;
                // A positive result is taken as the new parameter's id and passed to the row
                // insert, whose own result then replaces returnValue.
                returnValue = await DBObject.CreateGeneralTemplateParameter(obj);
                 if (returnValue > 0)
                {
                    if (TypeId == 1)
                    {
                        returnValue = await DBObject.CreateGeneralTemplateParameterRangeAdd(_listParameterRange, LordeFen.Core.Common.Common.CheckNullInt(returnValue));
                    }
                    if (TypeId == 2)
                    {
                        returnValue = await DBObject.CreateGeneralTemplateParameterListTypeListAdd(_listParameterList, LordeFen.Core.Common.Common.CheckNullInt(returnValue));

                    }
                }
                // Besides success, the page recognizes -102 and -103 as duplicate-title codes.
                // Zero or any other value shows the generic creation error.
                if (returnValue > 0)
                {
                    TempData["Message"] = "Create Successfully";
                    TempData["SaveFlag"] = "1";
                    // Writes an audit entry with the session's org, user and session ids and the
                    // title; the numeric code is passed through as given.
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                   9141, "Create", 0, "Title-" + Name);
                    return RedirectToPage("./Index", new { hdnNavId });
                }
                else if (returnValue == -102)
                {
                    TempData["ErrorMessage"] = "Title Already Exists";
                    return Page();
                }
                else if (returnValue == -103)
                {
                    TempData["ErrorMessage"] = "Title Already Exists In Test Parameter Master";
                    return Page();
                }
                else
                {
                    TempData["ErrorMessage"] = "Error On Creation";
                    return Page();
                }
            }
            // Reached when Name, StaticId or OrderIndex is null or empty, so nothing is inserted.
            TempData["ErrorMessage"] = "Please select Parameter";
            return Page();
        }
        /// <summary>
        /// Prepares range rows for saving: Id becomes 0, null gender and ages go through
        /// CheckNullInt, null Minimum or Maximum becomes 0, and null texts go through
        /// CheckNullString. Each row is also marked not obsolete and stamped with the session's
        /// OrgId.
        /// </summary>
        private void GetRangeList()
        {
            if (_listParameterRange != null && _listParameterRange.Count > 0)
            {
                for (int i = 0; i < _listParameterRange.Count; i++)
                {
                    _listParameterRange[i].Id = LordeFen.Core.Common.Common.CheckNullInt(0);
                    _listParameterRange[i].GenderId = LordeFen.Core.Common.Common.CheckNullInt(_listParameterRange[i].GenderId);
                    _listParameterRange[i].AgeFrom = LordeFen.Core.Common.Common.CheckNullInt(_listParameterRange[i].AgeFrom);
                    _listParameterRange[i].AgeTo = LordeFen.Core.Common.Common.CheckNullInt(_listParameterRange[i].AgeTo);
                    _listParameterRange[i].Minimum = _listParameterRange[i].Minimum == null ? 0 : _listParameterRange[i].Minimum;
                    _listParameterRange[i].Maximum = _listParameterRange[i].Maximum == null ? 0 : _listParameterRange[i].Maximum;
                    _listParameterRange[i].Diagnosis = LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].Diagnosis);
                    _listParameterRange[i].Recommendation = LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].Recommendation);
                    _listParameterRange[i].Remark = LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].Remark);
                    _listParameterRange[i].IsObsolete = false;
                    _listParameterRange[i].OrgId = SecuritySession.UserProfile.OrgId;
                }
            }
        }
        /// <summary>
        /// Prepares list rows the same way: Id becomes 0, texts go through CheckNullString, and
        /// each row is marked not obsolete and given the session's OrgId.
        /// </summary>
        private void GetListTypeList()
        {
            if (_listParameterList != null && _listParameterList.Count > 0)
            {
                for (int i = 0; i < _listParameterList.Count; i++)
                {
                    _listParameterList[i].Id = LordeFen.Core.Common.Common.CheckNullInt(0);
                    _listParameterList[i].Title = LordeFen.Core.Common.Common.CheckNullString(_listParameterList[i].Title);
                    _listParameterList[i].Diagnosis = LordeFen.Core.Common.Common.CheckNullString(_listParameterList[i].Diagnosis);
                    _listParameterList[i].Recommendation = LordeFen.Core.Common.Common.CheckNullString(_listParameterList[i].Recommendation);                   
                    _listParameterList[i].IsObsolete = false;
                    _listParameterList[i].OrgId = SecuritySession.UserProfile.OrgId;
                }
            }
        }
    }
    /// <summary>
    /// Supplies dropdown items from lookup tables. Each query keeps only non-obsolete rows and maps
    /// Id to Value and a title or name to Text.
    /// </summary>
    public class GeneralTemplateParameterCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public GeneralTemplateParameterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns a new clConn on each access, so building the parameters and running the query in
        /// one method uses separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public List<SelectListItem> BindParameterTypeDropDownList()
        {
            bool def = false;
            string SQLQuery = "select Id as 'Value',Title as 'Text' from eExamination.tParameterValueTypeMaster where IsObsolete=@rIsObsolete";
            // Result blocks the calling thread until the query finishes, so these methods run
            // synchronously inside the page handlers.
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(SQLQuery, CommandType.Text
                 , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, def.ToString())).Result;

            return result.ToList();
        }
        public List<SelectListItem> BindGeneralTemplateDropDownList()
        {
            bool def = false;
            // Lists only test templates of the current user's organisation, so the CASE always
            // yields the "Test-" prefix; a template named Lipid shows as "Test-Lipid".
            string SQLQuery = "select Id as 'Value',case when IsTestTemplate=1 then 'Test-' else 'Consultation-' end + [Name] as 'Text' from eExamination.tGeneralTemplateMaster WHERE IsTestTemplate=1 and   IsObsolete=@rIsObsolete and OrgId=@rOrgId";     
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(SQLQuery, CommandType.Text
                 , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, def.ToString())
                , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                 ).Result;

            return result.ToList();
        }       
        /// <summary>
        /// Gender items for each range row's dropdown; the page asks for a fresh list per row.
        /// </summary>
        public List<SelectListItem> GetGenderDropDownList()
        {
            bool def = false;
            string SQLQuery = "select Id as 'Value',Title as 'Text' from sCommon.tGenderMaster where IsObsolete = @rIsObsolete";
            var result = clConnObj.ExecuteSQLAsync<SelectListItem>(SQLQuery, CommandType.Text
                 , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, def.ToString())).Result;

            return result.ToList();
        }
    }
}
