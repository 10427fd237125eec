/*
 * Serves a Razor page that lists the parameters of one general template, exports them or a full
 * static list as a spreadsheet file, and saves edited order indexes or not-default flags. The
 * constructor resolves the connection string, the screen title, the navigation id, the create
 * permission and the template dropdown before any handler runs. A plain post reloads the list for
 * the posted GeneralTemplateId through GetGeneralTemplateParameterSetup. The export handlers fetch
 * rows through ExaminationDB, copy them into a one-table DataSet and pass it to
 * ExportToExcelCommon for the file bytes. The two update handlers pack the posted
 * _listParameterRange into one comma-separated string and send it to the database in a single
 * call. Outcomes and failures are reported through TempData messages, mostly followed by a
 * redirect back to Index.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System.Data;
using System.Data.SqlTypes;
namespace LordeFen.Web.Pages.Pages.Examination.GeneralTemplateParameter
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options, which only reach the base constructor; every data helper below is built from
        /// this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int GeneralTemplateId { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        public IHttpContextAccessor _ContextAccessor;

        [BindProperty]
        public List<SelectListItem> ddlGeneralTemplate { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter> _listParameterRange { get; set; }

        /// <summary>
        /// Returns a fresh ExaminationDB on each call, in the same way as DBObject below.
        /// </summary>
        public ExaminationDB ExaminationService() => new(strConnectionString, appSetting);
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _appSetting, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // This must run first, because SetScreenTitle and the later helpers all use
                // strConnectionString.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.GeneralTemplateParameter, strConnectionString);
                appSetting = _appSetting;
                _ContextAccessor = httpContextAccessor;
                // A missing hdnNavId value casts to a null string, which Convert.ToInt32 turns
                // into 0; a non-numeric value throws, and the catch below then skips both the
                // permission check and the dropdown binding.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                GetPermission();
                this.ddlGeneralTemplate = this._Common.BindGeneralTemplateDropDownList();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }

        }
        /// <summary>
        /// Only AllowCreate is filled here; AllowEdit and AllowDelete keep their default of false.
        /// If the check throws, the error is logged and AllowCreate also stays false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.GeneralTemplateParameter, PermissionType.Create);
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }

        /// <summary>
        /// Each access to these three properties builds a new object, so no connection or helper
        /// instance is shared between calls.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        public GeneralTemplateParameterCommon _Common => new(strConnectionString);
        private ExaminationDB DBObject => new(strConnectionString, appSetting);
        /// <summary>
        /// Renders with only what the constructor prepared; _listParameterRange stays null until a
        /// post loads it.
        /// </summary>
        public IActionResult OnGet()
        {
            return Page();
        }
        /// <summary>
        /// Any exception from the load is logged and the page is still rendered, without an error
        /// message.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetGeneralTemplateParameterSetup();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return Page();
        }
        /// <summary>
        /// The list is reset before the query. A template id of 0 or less, or a query that throws,
        /// therefore leaves an empty list rather than rows from an earlier load. On a throw the
        /// dropdown rebuild is also skipped, and TempData carries "Error on loading".
        /// </summary>
        public async Task<IActionResult> GetGeneralTemplateParameterSetup()
        {
            try
            {
                _listParameterRange = new List<LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter>();
                // Only a chosen template id above 0 is queried. For example, id 0 skips the
                // database call, and the page shows no rows.
                if (GeneralTemplateId > 0)
                {
                    LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter obj = new LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter();
                    // The filter carries the user's organisation, the posted template id and a
                    // value type id of 0; the second argument, true, is passed unchanged to the
                    // query.
                    obj.OrgId = SecuritySession.UserProfile.OrgId;
                    obj.ParameterValueTypeId = 0;
                    obj.GeneralTemplateId = LordeFen.Core.Common.Common.CheckNullInt(GeneralTemplateId);
                    var obj_list = await DBObject.GetGeneralTemplateParameterSetup(obj, true);
                    _listParameterRange = obj_list;
                }
                this.ddlGeneralTemplate = this._Common.BindGeneralTemplateDropDownList();
            }
            catch (Exception ex) { TempData["ErrorMessage"] = "Error on loading"; Log.Error(ex, ex.Message); }
            return Page();
        }
        /// <summary>
        /// Exports the parameters of the posted GeneralTemplateId as a spreadsheet file. Unlike the
        /// list load, it runs the query even when the id is 0.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                #region AuditActivityLog
                // This first audit entry is written before any data is read, and only when the
                // user id is not zero.
                if (LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.UserId) != 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId,
                    ScreenId: (int)ClinicalInformationScreenId.Examination.GeneralTemplateParameter, "Export");
                }
                #endregion

                LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter obj = new LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter();
                obj.OrgId = SecuritySession.UserProfile.OrgId;
                obj.ParameterValueTypeId = 0;
                obj.GeneralTemplateId = LordeFen.Core.Common.Common.CheckNullInt(GeneralTemplateId);
                var obj_list = await DBObject.GetGeneralTemplateParameterSetup(obj, true);

                // A null or empty result sets "There is no record" and falls through to the final
                // redirect, so no file is returned.
                if (obj_list != null)
                {
                    if (obj_list.Count > 0)
                    {
                        #region export
                        try
                        {
                            List<LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter> List = obj_list;

                            // Every column is a string, so OrderIndex is converted with ToString.
                            // The column order here must match the order of the values passed to
                            // Rows.Add below.
                            DataTable dt = new DataTable();
                            dt.Columns.Add("Name", typeof(string));
                            dt.Columns.Add("Parameter", typeof(string));
                            dt.Columns.Add("Value Type", typeof(string));
                            dt.Columns.Add("List Values", typeof(string));
                            dt.Columns.Add("Normal Value", typeof(string));
                            dt.Columns.Add("Order", typeof(string));


                            foreach (LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter bo in List)
                            {
                                string GeneralTemplate = bo.GeneralTemplate;
                                string Title = bo.Title;
                                string ValueType = bo.ParameterValueType;
                                string ListValues = bo.ListValues;
                                string NormalValue = bo.NormalValue;
                                string Order = bo.OrderIndex.ToString();

                                dt.Rows.Add(GeneralTemplate, Title, ValueType, ListValues, NormalValue, Order);
                            }

                            DataSet ds = new DataSet();
                            ds.Tables.Add(dt);

                            // Each item in a non-empty list adds one row, so reaching this check
                            // with rows present returns the file, and only an export-helper
                            // failure leads to the catch.
                            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                            {
                                try
                                {
                                    var FileData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);

                                    #region AuditActivityLog
                                    // This second audit entry is written only after the file bytes
                                    // are built, so a failure in the export helper leaves just the
                                    // first entry.
                                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                      SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                      ScreenId: (int)ClinicalInformationScreenId.Examination.GeneralTemplateParameter, remarks: "Export");
                                    #endregion

                                    // The file name carries the current local time to the second,
                                    // which separates repeated exports.
                                    return File(FileData, "application/text", "GeneralTemplateList-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                }
                                catch (Exception ex)
                                {
                                    // A failure while building the file bytes is handled here. The
                                    // user is sent back to Index with a message instead of
                                    // receiving a partial file.
                                    Log.Error(ex, ex.Message);
                                    TempData["ErrorMessage"] = "Error on loading data";
                                    return RedirectToPage("./Index");
                                }
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "No Records Found";
                                return RedirectToPage("./Index");
                            }

                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, ex.Message);
                            TempData["ErrorMessage"] = "Error on loading data";
                            return RedirectToPage("./Index");
                        }
                        #endregion
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "There is no record";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "There is no record";
                }

                return RedirectToPage("./Index");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }
        /// <summary>
        /// Follows the same flow as OnPostExport, but reads its rows from
        /// ExportToExcelGeneralTemplate, which takes no arguments. It also adds an Abnormal Value
        /// column, so each row has seven cells.
        /// </summary>
        public async Task<IActionResult> OnPostExportStatic()
        {
            try
            {
                #region AuditActivityLog
                // The audit remark "Export Static" separates this action from the filtered export
                // in the activity log.
                if (LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.UserId) != 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                    SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId,
                    ScreenId: (int)ClinicalInformationScreenId.Examination.GeneralTemplateParameter, "Export Static");
                }
                #endregion

                var obj_list = await DBObject.ExportToExcelGeneralTemplate();

                if (obj_list != null)
                {
                    if (obj_list.Count > 0)
                    {
                        #region export
                        try
                        {
                            List<LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter> List = obj_list;

                            DataTable dt = new DataTable();
                            dt.Columns.Add("Name", typeof(string));
                            dt.Columns.Add("Parameter", typeof(string));
                            dt.Columns.Add("Value Type", typeof(string));
                            dt.Columns.Add("List Values", typeof(string));
                            dt.Columns.Add("Normal Value", typeof(string));
                            dt.Columns.Add("Abnormal Value", typeof(string));
                            dt.Columns.Add("Order", typeof(string));


                            foreach (LordeFen.Core.Business.ClinicalInformationBE.GeneralTemplateParameter bo in List)
                            {
                                string Title = bo.Title;
                                string GeneralTemplate = bo.GeneralTemplate;
                                string ValueType = bo.ValueType;
                                string ListValues = bo.ListValues;
                                string NormalValue = bo.NormalValue;
                                string AbnormalValue = bo.AbnormalValue;
                                string Order = bo.OrderIndex.ToString();

                                dt.Rows.Add(Title, GeneralTemplate, ValueType, ListValues, NormalValue, AbnormalValue, Order);
                            }

                            DataSet ds = new DataSet();
                            ds.Tables.Add(dt);

                            // If this check fails, the user is redirected with "No Records Found",
                            // and no file is sent.
                            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                            {
                                try
                                {
                                    var FileData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);

                                    #region AuditActivityLog
                                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                      SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                      ScreenId: (int)ClinicalInformationScreenId.Examination.GeneralTemplateParameter, remarks: "Export Static");
                                    #endregion

                                    // The name prefix differs from OnPostExport, so the two kinds
                                    // of download can be told apart.
                                    return File(FileData, "application/text", "GeneralTemplateStaticList-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex, ex.Message);
                                    TempData["ErrorMessage"] = "Error on loading data";
                                    return RedirectToPage("./Index");
                                }
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "No Records Found";
                                return RedirectToPage("./Index");
                            }

                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, ex.Message);
                            TempData["ErrorMessage"] = "Error on loading data";
                            return RedirectToPage("./Index");
                        }
                        #endregion
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "There is no record";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "There is no record";
                }

                return RedirectToPage("./Index");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }
        /// <summary>
        /// Update permission is checked before any work. Without it, the user is redirected with an
        /// error and nothing is saved.
        /// </summary>
        public async Task<IActionResult> OnPostUpdateOrderIndex()
        {
            if (!SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.GeneralTemplateParameter, PermissionType.Update))
            {
                TempData["ErrorMessage"] = "You do not have permission to update";
                return RedirectToPage("./Index");
            }
            try
            {
                string rStr = string.Empty;
                // When the posted list is null or empty, nothing is saved, no message is set, and
                // the method falls through to return Page() at the end.
                if (_listParameterRange != null && _listParameterRange.Count > 0)
                {
                    for (int i = 0; i < _listParameterRange.Count; i++)
                    {
                        // Builds one string of Id-OrderIndex pairs, each followed by a comma. For
                        // example, rows with Id 5 at order 1 and Id 7 at order 2 give "5-1,7-2,".
                        // The database call receives this single string together with the
                        // organisation id.
                        rStr = rStr + LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].Id) + "-" + LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].OrderIndex) + ",";
                    }
                    if (rStr != "")
                    {
                        // The save must finish before the reload on the next line, so the reload
                        // reads the new order.
                        await DBObject.UpdateOrderIndex(rStr, SecuritySession.UserProfile.OrgId);
                        await GetGeneralTemplateParameterSetup();

                        #region AuditActivityLog
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                         SecuritySession.UserProfile.UserId,
                         SecuritySession.UserProfile.SessionId,
                         ScreenId: (int)ClinicalInformationScreenId.Examination.GeneralTemplateParameter, "Update Order Index");
                        #endregion
                    }
                    // The success message is set whether or not the save branch ran, once the list
                    // has at least one row.
                    TempData["Message"] = "Update OrderIndex Successfully";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                // A failure in the save, the reload or the audit entry ends here. The message
                // names the order update, whichever of these steps threw.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Updating OrderIndex";
                this.ddlGeneralTemplate = this._Common.BindGeneralTemplateDropDownList();
                return RedirectToPage("./Index");
            }
            return Page();
        }

        /// <summary>
        /// Uses the same pattern as the order update, but saves each row's IsNotDefault flag by
        /// calling the stored procedure directly through clConn rather than through ExaminationDB.
        /// </summary>
        public async Task<IActionResult> OnPostUpdateNotDefault()
        {
            if (!SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.GeneralTemplateParameter, PermissionType.Update))
            {
                TempData["ErrorMessage"] = "You do not have permission to update";
                return RedirectToPage("./Index");
            }
            try
            {
                string rStr = string.Empty;
                if (_listParameterRange != null && _listParameterRange.Count > 0)
                {
                    for (int i = 0; i < _listParameterRange.Count; i++)
                    {
                        // Pairs are Id-IsNotDefault, each followed by a comma. The text form of
                        // the flag comes from CheckNullString, so it depends on that helper's
                        // conversion.
                        rStr = rStr + LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].Id) + "-" + LordeFen.Core.Common.Common.CheckNullString(_listParameterRange[i].IsNotDefault) + ",";
                    }
                    if (rStr != "")
                    {
                        // The stored procedure receives only @rStr. Unlike UpdateOrderIndex, no
                        // organisation id is sent with it.
                        string spName = "[sExamination].[pSaveNotDefault]";
                        await clConnObj.ExecuteDMLSQLAsync(spName, CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, rStr)
                            );
                        // The reload runs only after the stored procedure call has been awaited,
                        // so it sees the saved flags.
                        await GetGeneralTemplateParameterSetup();

                        #region AuditActivityLog
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                         SecuritySession.UserProfile.UserId,
                         SecuritySession.UserProfile.SessionId,
                         ScreenId: (int)ClinicalInformationScreenId.Examination.GeneralTemplateParameter, "Update Not Default");
                        #endregion
                    }
                    TempData["Message"] = "Not Default set Successfully";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Updating Not Default";
                this.ddlGeneralTemplate = this._Common.BindGeneralTemplateDropDownList();
                return RedirectToPage("./Index");
            }
            // Reached only when the posted list is null or empty: the page renders again without a
            // save or a message.
            return Page();
        }
    }
}
