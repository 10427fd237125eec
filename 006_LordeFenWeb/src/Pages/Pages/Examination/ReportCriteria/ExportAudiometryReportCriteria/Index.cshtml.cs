/*
 * Serves a Razor page that exports per-employee audiometry results to a spreadsheet and feeds the
 * page's cascading dropdowns. The dropdown handlers turn the bound ExaminationType into a
 * master-type id. They then either filter a per-organisation cached setup-master list or load the
 * rounds of the chosen round group. OnPostExport writes an audit entry and builds a filter object
 * with GetSearchParameter. It then reshapes the returned detail rows into a text-column DataTable
 * with left and right ear thresholds and returns the bytes as a download. The session UserProfile
 * supplies the organisation, store location and location ids throughout.
 */
using LordeFen.Core.Business.Hrm.EmployeeBE;
using ClosedXML.Excel;
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
using static LordeFen.Core.Common.clConn;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.IdentityModel.Tokens;
using Total = LordeFen.Core.Business.ClinicalInformationBE.Examination;
using Microsoft.VisualBasic.FileIO;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Infrastructure.Helper;
using System.Data.SqlTypes;
using DocumentFormat.OpenXml.Wordprocessing;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportAudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Returns setup-master select items for the current ExaminationType as JSON.
        /// ExaminationType 1 to 6 each pick one master type, and any other value, such as 0 or 7,
        /// takes the final else and gets GeneralTypes, the same as 1.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody]object Obj)
        {
            int MainTypeId = 0;
            if (ExaminationType == 1)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.GeneralTypes; }
            else if (ExaminationType == 2)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.MedicalType; }
            else if (ExaminationType == 3)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.AdHocType; }
            else if (ExaminationType == 4)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.OtherType; }
            else if (ExaminationType == 5)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.General; }
            else if (ExaminationType == 6)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.PreAssessmentType; }
            else
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.GeneralTypes; }

            // Only entries that are neither obsolete nor closed, for the signed-in user's
            // organisation, are asked for. StoreLocationId is not set here, so its default value
            // decides the location filter applied in GetSetupMasterList.
            LordeFen.Core.Application.MasterBE.SetupMaster SetupMaster = new LordeFen.Core.Application.MasterBE.SetupMaster();
            SetupMaster.MainTypeId = MainTypeId;
            SetupMaster.IsObsolete = false;
            SetupMaster.IsClosed = false;
            SetupMaster.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            var EmployeeTypeGroup = await GetSetupMasterList(SetupMaster);

            return new JsonResult(EmployeeTypeGroup);
        }

        /// <summary>
        /// Uses the same ExaminationType mapping and the same setup-master lookup as the handler
        /// above, so for a given ExaminationType both handlers return the same list.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody]object Obj)
        {
            int MainTypeId = 0;
            if (ExaminationType == 1)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.GeneralTypes; }
            else if (ExaminationType == 2)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.MedicalType; }
            else if (ExaminationType == 3)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.AdHocType; }
            else if (ExaminationType == 4)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.OtherType; }
            else if (ExaminationType == 5)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.General; }
            else if (ExaminationType == 6)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.PreAssessmentType; }
            else
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.GeneralTypes; }

            LordeFen.Core.Application.MasterBE.SetupMaster SetupMaster = new LordeFen.Core.Application.MasterBE.SetupMaster();
            SetupMaster.MainTypeId = MainTypeId;
            SetupMaster.IsObsolete = false;
            SetupMaster.IsClosed = false;
            SetupMaster.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
            var EmployeeTypeGroup = await GetSetupMasterList(SetupMaster);

            return new JsonResult(EmployeeTypeGroup);
        }

        /// <summary>
        /// Uses the same ExaminationType mapping but loads rounds through BindRound, scoped by the
        /// session's store location and the bound RoundGroup. BindRound returns an empty list when
        /// RoundGroup is 0 or less.
        /// </summary>
        public async Task<JsonResult> OnPostChangeRoundDropDownList([FromBody]object Obj)
        {
            int MainTypeId = 0;
            if (ExaminationType == 1)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.GeneralTypes; }
            else if (ExaminationType == 2)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.MedicalType; }
            else if (ExaminationType == 3)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.AdHocType; }
            else if (ExaminationType == 4)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.OtherType; }
            else if (ExaminationType == 5)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.General; }
            else if(ExaminationType == 6)
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.PreAssessmentType; }
            else
            { MainTypeId = (int)LordeFen.Core.Enumeration.MasterType.GeneralTypes; }

            // RoundGroup is sent as text and parsed back to an int inside BindRound before it
            // decides whether to query.
            var lstRound = await BindRound(MainTypeId.ToString(), SecuritySession.UserProfile.StoreLocationId.ToString(), RoundGroup.ToString());

            return new JsonResult(lstRound);
        }

        /// <summary>
        /// Gets its result in two stages. One query loads every active setup-master row of the
        /// organisation and caches it per organisation. The cached list is then filtered in memory
        /// by main type and store location, so later dropdown changes do not go back to the
        /// database.
        /// </summary>
        public async Task<List<SelectListItem>> GetSetupMasterList(SetupMaster setupObj)
        {
            var Result = new List<SelectListItem>();
            List<MasterEntity> finalLst = new List<MasterEntity>();
            try
            {
                // GetOrAddAsync runs the factory only when the key is not already cached. Later
                // calls with the same key get the stored list without a query.
                var cache = new CachingService();
                string StoreLocationId = "";
                // The "OR @rMainTypeId = 0" and "OR @rStoreLocationId = 0" clauses make a
                // parameter value of 0 match every row for that column.
                string query = "select Id ,Title,MainTypeId,StoreLocationId  from sExamination.vExtSetupMaster WITH (NOLOCK) where IsObsolete = @rIsObsolete AND IsClosed = @rIsClosed AND (MainTypeId = @rMainTypeId OR @rMainTypeId = 0) AND OrgId = @rOrgId AND ( StoreLocationId = @rStoreLocationId OR  @rStoreLocationId =  0)  order by RoundNumber desc" + StoreLocationId;

                // The cache key holds only OrgId. Whatever IsObsolete, IsClosed and OrgId the
                // first call for an organisation passes therefore decides the cached contents that
                // every later call for that key filters.
                var AllOrNothingGuidance = await cache.GetOrAddAsync($"{LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId}_CashedSetupMasterList", async () =>
                {
                    // Both MainTypeId and StoreLocationId are sent as 0, so the cached list spans
                    // every main type and every store location. Narrowing happens after the cache.
                    var data = await clOnnObj.ExecuteSQLAsync<MasterEntity>(query, System.Data.CommandType.Text,
                        clOnnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, setupObj.IsObsolete.ToString()),
                        clOnnObj.GetSqlParam("@rIsClosed", System.Data.SqlDbType.Bit, setupObj.IsClosed.ToString()),
                        clOnnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, setupObj.OrgId.ToString()),
                        clOnnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, 0.ToString()),
                        clOnnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, 0.ToString()));
                    return data.ToList();
                });
                finalLst = AllOrNothingGuidance;
                // Keeps rows of the requested main type whose store location matches or is 0. For
                // example, MainTypeId 5 with StoreLocationId 3 keeps rows (5,3) and (5,0) but
                // drops (5,4) and (2,3).
                finalLst = finalLst.Where(o => o.MainTypeId == setupObj.MainTypeId && (o.StoreLocationId == setupObj.StoreLocationId || o.StoreLocationId == 0)).ToList();
                // Each row's Id becomes the option value as a string and its Title the display
                // text.
                Result = finalLst.Select(m => new SelectListItem { Text = m.Title, Value = m.Id.ToString() }).ToList();
            }
            catch (Exception ex)
            { Log.Error(ex, ex.Message); }
            // Result is assigned only as the last step of the try. Any exception is therefore
            // logged and an empty list is returned, and the caller sends an empty JSON array.
            return Result;
        }

        /// <summary>
        /// Loads active (not obsolete, not closed) setup-master entries of one main type, ordered
        /// by title. It matches the session's organisation and the session's exact store location,
        /// with no 0 fallback. The value and text aliases let rows map straight onto
        /// SelectListItem.
        /// </summary>
        public async Task<List<SelectListItem>> BindRoundGroup(int MainTypeId)
        {
            string query = "";
            query = @"select Id as value, Title as text from sExamination.vExtSetupMaster WITH (NOLOCK) where IsObsolete=0 and IsClosed=0 and MainTypeId = @rMainTypeId 
                      and OrgId = @rOrgId and StoreLocationId = @rStoreLocationId order by Title Asc";

            var DataSet = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rMainTypeId", System.Data.SqlDbType.Int, MainTypeId.ToString()),
                                                                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                                                  clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()));
            List<SelectListItem> Result = DataSet.ToList();
            return Result.ToList();
        }

        /// <summary>
        /// Returns the setup-master rows of one round group for the given store location and the
        /// session's organisation. Rows are filtered on IsObsolete only, not IsClosed, and the
        /// query does not refer to etype.
        /// </summary>
        public async Task<List<SelectListItem>> BindRound(string etype, string storeLocationId, string setupGroupTypeId)
        {
            List<SelectListItem> result = new();
            // Convert.ToInt32 returns 0 for a null string and throws FormatException on
            // non-numeric text. A group id of 0 or below skips the query and yields an empty list.
            if (Convert.ToInt32(setupGroupTypeId) > 0)
            {
                string employeeSubType = @"SELECT Id AS Value, Title AS Text FROM sExamination.vExtSetupMaster  WITH (NOLOCK) WHERE 
                                        IsObsolete=@isObsolete AND OrgId = @orgId AND SetupGroupId = @setupGroupId AND StoreLocationId = @storeLocationId";

                // Values go to GetSqlParam as strings together with their SqlDbType, the same
                // pattern used by the other queries in this class.
                SqlParameter[] sParameter =
                {
                    clConnObj.GetSqlParam("@isObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@orgId", SqlDbType.SmallInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@setupGroupId", SqlDbType.Int, setupGroupTypeId.ToString()),
                    clConnObj.GetSqlParam("@storeLocationId", SqlDbType.Int, storeLocationId.ToString())
                };

                var DataSet = await clConnObj.ExecuteSQLAsync<SelectListItem>(employeeSubType, CommandType.Text, sParameter);
                result = DataSet.ToList();
            }

            return result;
        }

        /// <summary>
        /// Produces the audiometry spreadsheet download. With no matching rows it redirects to
        /// Index with "No Records Found", and on any exception it redirects with "Error on loading
        /// data". If the exporter returns no bytes, it re-renders the page.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                #region Audiometry Activity Log
                // The audit write is skipped when there is no profile. GetSearchParameter still
                // reads UserProfile, and an exception raised there is handled by the outer catch.
                if (SecuritySession.UserProfile != null)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ApplicationModule.AudiometryTest,
                        LordeFen.Core.Enumeration.ActionType.Export.ToString());
                }
                #endregion

                // Collects the bound filter properties into the search object that the data-access
                // call uses to select employee audiometry rows.
                Total objTotal = GetSearchParameter();
                var dataSet = await DataAccessObjectExam.GetEmployeewiseAudiometryDetail(objTotal);
                DataSet dsFinal = new DataSet();
                DataTable dtExcel = new DataTable();

                // The order of these Add calls fixes the spreadsheet column order. SubLocation and
                // RoundGroup are inserted after ExaminationDate only when
                // RoundGroupWithLocationEnable is set.
                dtExcel.Columns.Add("ExaminationDate", typeof(string));
                if (RoundGroupWithLocationEnable)
                {
                    dtExcel.Columns.Add("SubLocation", typeof(string));
                    dtExcel.Columns.Add("RoundGroup", typeof(string));
                }
                dtExcel.Columns.Add("Round", typeof(string));
                dtExcel.Columns.Add("Code", typeof(string));
                dtExcel.Columns.Add("EmployeeName", typeof(string));

                dtExcel.Columns.Add("IsDoneLeft", typeof(string));
                dtExcel.Columns.Add("AudiometryAcResultLeft", typeof(string));
                dtExcel.Columns.Add("AudiometryOshaAcLeftResult", typeof(string));
                dtExcel.Columns.Add("AudiometryResultRemarkLeft", typeof(string));

                // Left-ear threshold columns, one per frequency suffix. They are typed string so a
                // cell can hold either a number's text or a prefixed negative value.
                dtExcel.Columns.Add("L250", typeof(string));
                dtExcel.Columns.Add("L500", typeof(string));
                dtExcel.Columns.Add("L1000", typeof(string));
                dtExcel.Columns.Add("L2000", typeof(string));
                dtExcel.Columns.Add("L3000", typeof(string));
                dtExcel.Columns.Add("L4000", typeof(string));
                dtExcel.Columns.Add("L6000", typeof(string));
                dtExcel.Columns.Add("L8000", typeof(string));

                dtExcel.Columns.Add("IsDoneRight", typeof(string));
                dtExcel.Columns.Add("AudiometryAcResultRight", typeof(string));
                dtExcel.Columns.Add("AudiometryOshaAcRightResult", typeof(string));
                dtExcel.Columns.Add("AudiometryResultRemarkRight", typeof(string));

                // Right-ear threshold columns, named like the left ones with an R prefix.
                dtExcel.Columns.Add("R250", typeof(string));
                dtExcel.Columns.Add("R500", typeof(string));
                dtExcel.Columns.Add("R1000", typeof(string));
                dtExcel.Columns.Add("R2000", typeof(string));
                dtExcel.Columns.Add("R3000", typeof(string));
                dtExcel.Columns.Add("R4000", typeof(string));
                dtExcel.Columns.Add("R6000", typeof(string));
                dtExcel.Columns.Add("R8000", typeof(string));

                // Continues only when a DataSet came back and its first table has rows. A DataSet
                // with no tables makes Tables[0] throw, which the outer catch turns into the error
                // redirect.
                if (dataSet != null && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count > 0)
                {
                    if (dataSet?.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in dataSet.Tables[0].Rows)
                        {
                            DataRow drow = dtExcel.NewRow();
                            // The date is parsed with the current culture and rewritten as
                            // day/month/year. A DBNull or unparseable value gives an empty cell
                            // rather than an error.
                            if (DateTime.TryParse(dr["ExaminationDate"].ToString(), out DateTime dob))
                            {
                                drow["ExaminationDate"] = dob.ToString("dd/MM/yyyy");
                            }
                            else
                            {
                                drow["ExaminationDate"] = string.Empty;
                            }
                            // Must mirror the column check above. Writing SubLocation or
                            // RoundGroup when those columns were not added would throw
                            // ArgumentException.
                            if (RoundGroupWithLocationEnable)
                            {
                                drow["SubLocation"] = dr["SubLocation"].ToString().Trim();
                                drow["RoundGroup"] = dr["RoundGroup"].ToString().Trim();
                            }
                            drow["Round"] = dr["Round"].ToString().Trim();
                            drow["Code"] = dr["Code"].ToString().Trim();
                            drow["EmployeeName"] = dr["EmployeeName"].ToString().Trim();
                            drow["IsDoneLeft"] = dr["IsDoneLeft"].ToString().Trim();
                            drow["AudiometryAcResultLeft"] = dr["AudiometryAcResultLeft"].ToString().Trim();
                            drow["AudiometryOshaAcLeftResult"] = dr["AudiometryOshaAcLeftResult"].ToString().Trim();
                            drow["AudiometryResultRemarkLeft"] = dr["AudiometryResultRemarkLeft"].ToString().Trim();

                            // A value that parses as a double is written into the text column. A
                            // negative one is written as "$v" followed by the number, so -5
                            // becomes "$v-5" and 25 becomes "25". Blank or DBNull values fail
                            // TryParse and leave the cell null.
                            string[] decimalColumnsLeft = { "L250", "L500", "L1000", "L2000", "L3000", "L4000", "L6000", "L8000" };
                            foreach (string column in decimalColumnsLeft)
                            {
                                if (double.TryParse(dr[column].ToString(), out double decimalValue))
                                {
                                    if (decimalValue < 0)
                                    {
                                        drow[column] = "$v" + decimalValue.ToString();
                                    }
                                    else
                                    {
                                        drow[column] = decimalValue;
                                    }
                                }
                            }

                            // Right-ear fields are copied exactly as the left-ear ones are, with
                            // the same trimming and the same threshold handling below.
                            drow["IsDoneRight"] = dr["IsDoneRight"].ToString().Trim();
                            drow["AudiometryAcResultRight"] = dr["AudiometryAcResultRight"].ToString().Trim();
                            drow["AudiometryOshaAcRightResult"] = dr["AudiometryOshaAcRightResult"].ToString().Trim();
                            drow["AudiometryResultRemarkRight"] = dr["AudiometryResultRemarkRight"].ToString().Trim();

                            string[] decimalColumnsRight = { "R250", "R500", "R1000", "R2000", "R3000", "R4000", "R6000", "R8000" };
                            foreach (string column in decimalColumnsRight)
                            {
                                if (double.TryParse(dr[column].ToString(), out double decimalValue))
                                {
                                    if (decimalValue < 0)
                                    {
                                        drow[column] = "$v" + decimalValue.ToString();
                                    }
                                    else
                                    {
                                        drow[column] = decimalValue;
                                    }
                                }
                            }

                            // The row is added only after every column is set, so each spreadsheet
                            // row holds one source row.
                            dtExcel.Rows.Add(drow);
                        }
                        // dsFinal gets its single table here, inside the row-count check, and that
                        // DataSet is what the exporter receives.
                        dsFinal.Tables.Add(dtExcel);
                    }
                    try
                    {
                        // The exporter turns the DataSet into file bytes. A null or empty result
                        // falls out of this block and ends at return Page().
                        byte[] FileData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dsFinal);
                        if (FileData != null && FileData.Length > 0)
                        {
                            // The timestamp in the name comes from the server's local clock. hh is
                            // the 12-hour hour with no AM/PM marker.
                            string fileName = $"ExportAudiometryReport-{DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss")}.xls";
                            return File(FileData, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", fileName);
                        }
                    }
                    catch (Exception e)
                    {
                        // This inner catch covers only file generation and sends the user the same
                        // message as the outer catch.
                        Log.Error(e, e.Message);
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
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
            // Reached only when the exporter returned no bytes. The page is re-rendered without an
            // error message.
            return Page();
        }

        /// <summary>
        /// Copies the page's bound filter values into the search object. Most numeric filters of 0
        /// or less are stored as 0, text fields are parsed, and the store location and location ids
        /// come either from the chosen sub-location or from the session.
        /// </summary>
        public Total GetSearchParameter()
        {
            Total objTotal = new();

            objTotal.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;

            // A missing employee code becomes an empty string rather than null.
            if (EmployeeCode == null)
            { objTotal.EmployeeCode = ""; }
            else
            { objTotal.EmployeeCode = EmployeeCode; }

            if (ExaminationType > 0)
            { objTotal.TypeId = ExaminationType; }
            else
            { objTotal.TypeId = 0; }

            // Every branch assigns Round, so SetupId equals Round whatever its value, including 0
            // or a negative number.
            if (Round > 0)
            {
                if (ExaminationType == 1 || ExaminationType == 6)
                {
                    objTotal.SetupId = Round;
                }
                else
                {
                    objTotal.SetupId = Round;
                }
            }
            else
            {
                objTotal.SetupId = Round;
            }

            if (RoundGroup > 0)
            { objTotal.SetupGroupId = RoundGroup; }
            else
            { objTotal.SetupGroupId = 0; }

            if (Function > 0)
            { objTotal.FunctionId = Function; }
            else
            { objTotal.FunctionId = 0; }

            if (DepartmentGroup > 0)
            { objTotal.DepartmentGroupId = DepartmentGroup; }
            else
            { objTotal.DepartmentGroupId = 0; }

            if (Department > 0)
            { objTotal.DepartmentId = Department; }
            else
            { objTotal.DepartmentId = 0; }

            if (Grade > 0)
            { objTotal.GradeId = Grade; }
            else
            { objTotal.GradeId = 0; }

            if (Designation > 0)
            { objTotal.DesignationId = Designation; }
            else
            { objTotal.DesignationId = 0; }

            if (JobTitle > 0)
            { objTotal.JobTitleId = JobTitle; }
            else
            { objTotal.JobTitleId = 0; }

            if (EmployeeType > 0)
            { objTotal.EmployeeTypeId = EmployeeType; }
            else
            { objTotal.EmployeeTypeId = 0; }

            if (Company > 0)
            { objTotal.CompanyId = Company; }
            else
            { objTotal.CompanyId = 0; }

            if (Contractor > 0)
            { objTotal.ContractorId = Contractor; }
            else
            { objTotal.ContractorId = 0; }

            if (Gender > 0)
            { objTotal.GenderId = Gender; }
            else
            { objTotal.GenderId = 0; }

            if (Status > 0)
            { objTotal.StatusId = Status; }
            else
            { objTotal.StatusId = 0; }

            // Int32.Parse throws FormatException on text such as "abc" or "30.5". OnPostExport
            // calls this inside its try, so such input ends in the error redirect.
            if (!string.IsNullOrEmpty(AgeFrom))
            { objTotal.AgeFrom = Int32.Parse(AgeFrom); }
            else
            { objTotal.AgeFrom = 0; }

            if (!string.IsNullOrEmpty(AgeTo))
            { objTotal.AgeTo = Int32.Parse(AgeTo); }
            else
            { objTotal.AgeTo = 0; }

            // For an empty nullable DateTime, ToString returns "", which selects
            // DateTime.MinValue. A set date keeps only its date part.
            if (!string.IsNullOrEmpty(FromDate.ToString()))
            { objTotal.FromDate = FromDate.Value.Date; }
            else
            { objTotal.FromDate = DateTime.MinValue; }

            // A missing ToDate becomes DateTime.Now including the time of day, unlike a set
            // ToDate, which is truncated to midnight.
            if (!string.IsNullOrEmpty(ToDate.ToString()))
            { objTotal.ToDate = ToDate.Value.Date; }
            else
            { objTotal.ToDate = DateTime.Now; }

            if (EmployeeTypeGroup > 0)
            { objTotal.EmployeeTypeGroupId = EmployeeTypeGroup; }
            else
            { objTotal.EmployeeTypeGroupId = 0; }

            if (EmployeeSubType > 0)
            { objTotal.EmployeeSubTypeId = EmployeeSubType; }
            else
            { objTotal.EmployeeSubTypeId = 0; }

            if (EmployeeGroup > 0)
            { objTotal.EmployeeGroupId = EmployeeGroup; }
            else
            { objTotal.EmployeeGroupId = 0; }

            if (Business > 0)
            { objTotal.SectorId = Business; }
            else
            { objTotal.SectorId = 0; }

            if (Vertical > 0)
            { objTotal.VerticalId = Vertical; }
            else
            { objTotal.VerticalId = 0; }

            if (CompanyGroup > 0)
            { objTotal.CompanyGroupId = CompanyGroup; }
            else
            { objTotal.CompanyGroupId = 0; }
            if (MedicalAgency > 0)
            { objTotal.MedicalAgencyId = MedicalAgency; }
            else
            { objTotal.MedicalAgencyId = 0; }
            if (TargetGroup > 0)
            { objTotal.TargetGroupId = TargetGroup; }
            else
            { objTotal.TargetGroupId = 0; }

            // With RoundGroupWithLocationEnable, the store location is the chosen sub-location and
            // its parent LocationId is looked up. No selection gives 0 for both. Otherwise the
            // session profile's store location and location are used.
            if (RoundGroupWithLocationEnable)
            {
                if (SubLocationId > 0)
                {
                    objTotal.StoreLocationId = SubLocationId;
                    // GetAwaiter().GetResult() blocks the request thread until the lookup task,
                    // run on the thread pool by GetLocationId, completes.
                    objTotal.LocationId = GetLocationId(SubLocationId.ToString()).GetAwaiter().GetResult();
                }
                else
                {
                    objTotal.StoreLocationId = 0;
                    objTotal.LocationId = 0;
                }
            }
            else
            {
                objTotal.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                objTotal.LocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId;
            }

            return objTotal;
        }
        /// <summary>
        /// Looks up the LocationId of one store-location row by its Id. It returns 0 when the
        /// result has no table, no row, or a DBNull LocationId.
        /// </summary>
        public Task<int> GetLocationId(string subLocationId)
        {
            string query = "SELECT LocationId FROM sIp.tStoreLocationMaster WHERE Id = @rId";
            return Task.Run(async () =>
            {
                // SQL query to retrieve LocationId based on Id
                var DataSet = await clConnObj.getDataSetAsync(query, CommandType.Text,
                        clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, 8, subLocationId.ToString()));
                // Execute the query and retrieve the LocationId value
                int locationId = 0;
                if (DataSet.Tables.Count > 0 && DataSet.Tables[0].Rows.Count > 0 && DataSet.Tables[0].Rows[0]["LocationId"] != DBNull.Value)
                {
                     // Only the first row is read. Id is expected to pick at most one row.
                     locationId = Convert.ToInt32(DataSet.Tables[0].Rows[0]["LocationId"]);
                }
                return locationId; // Return the LocationId
            });
        }
    }
}
