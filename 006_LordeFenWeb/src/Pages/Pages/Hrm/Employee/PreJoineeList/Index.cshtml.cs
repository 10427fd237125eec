/*
 * Backs the pre-joinee list page: it loads the user's location choices, serves paged and sorted
 * grid data over AJAX, and exports the filtered list as a spreadsheet download. The date, location
 * and status filters are bound page properties that both the grid search and the export read. Grid
 * requests go from OnPostChangeddlSearchEmployeeMaster to GetEmployeeMasterSearchData. The export
 * goes from OnPostExportEvent to GetAvailableEmployeeDetail. Both call the same stored procedure,
 * but only the grid path sends sort, paging and search arguments. Most handlers refill the
 * location dropdown, so any re-rendered page has its options.
 */
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.PreJoineeList
{
    public class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Stored procedure used by the export path; the grid search names the same procedure in
        /// its own local string.
        /// </summary>
        const string _availableemployeedetail = "[sHrm].[pPreJoineeListingAllGet]";

        #region Connection String and DB Object
        /// <summary>
        /// Reassigned in the constructor from configuration, so database calls in this class use
        /// that value rather than the options passed to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString = null;
        /// <summary>
        /// Lists each location where the user has an active, non-obsolete store location in the
        /// organisation. Distinct removes repeats when several store locations share one location,
        /// and the Value/Text aliases let rows map onto SelectListItem.
        /// </summary>
        const string _Loadlocationdropdown = "SELECT Distinct LM.Id as Value,LM.Title as Text from sCommon.tLocationMaster LM Inner Join sIp.tStoreLocationMaster SLM on SLM.LocationId = LM.Id INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id WHERE UL.UserId =@rUserId AND SLM.OrgId=@rOrgId  AND SLM.IsObsolete=0 AND SLM.IsActiveHealth=1 ORDER BY LM.Title";
        #endregion

        /// <summary>
        /// If reading the connection string or the screen title throws, the error is only logged
        /// and ScreenName stays null, so the page still builds.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration
                         ) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.PreJoinList, strConnectionString);

            }
            catch (Exception exe)
            {
                Serilog.Log.Error(exe, exe.Message);
            }
        }
        public string ScreenName { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? DOJFromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? DOJToDate { get; set; }

        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public int StatusId { get; set; }
        /// <summary>
        /// Filled by every handler except OnGet's error path, which leaves it null when the
        /// dropdown load throws.
        /// </summary>
        public List<SelectListItem> ddlLocationDropDownList { get; set; }
        /// <summary>
        /// Holds the last dropdown result; FillLocationDropDownList returns it on failure, which is
        /// the initial empty list unless an earlier load succeeded.
        /// </summary>
        public List<SelectListItem> Result = new List<SelectListItem>();
        public List<EmployeeDetails> employeeprejoinlist = new List<EmployeeDetails>();
        /// <summary>
        /// Shared with GetAvailableEmployeeDetail, which overwrites it on success and returns it in
        /// any case, so a failed query yields an empty DataSet with no tables.
        /// </summary>
        public DataSet ds = new DataSet();
        public int OldLocationId { get; set; }
        public List<PreEmploymentResultData> _ListEmployeeSearch { get; set; }

        #region Other Methods
        /// <summary>
        /// Each read builds a new clConn, so one query that reads it several times creates several
        /// instances from the same connection string.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }
        /// <summary>
        /// Sets the first-visit defaults: the location filter starts at the user's profile location
        /// and the status filter at 1.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlLocationDropDownList = await FillLocationDropDownList();
                LocationId = SecuritySession.UserProfile.LocationId;
                StatusId = 1;             
            }
            catch (Exception exe)
            {
                Serilog.Log.Error(exe, exe.Message);
            }
        }
        /// <summary>
        /// Only reloads the dropdown; the posted filter values stay in the bound properties for the
        /// re-rendered page.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                
                ddlLocationDropDownList = await FillLocationDropDownList();

            }
            catch (Exception exe)
            {
                Serilog.Log.Error(exe, exe.Message);
            }
        }
        /// <summary>
        /// Unlike the grid search, this call takes its filters as arguments and sends no sort,
        /// paging or search arguments to the procedure.
        /// </summary>
        public async Task<DataSet> GetAvailableEmployeeDetail(int OrgId, DateTime DOJFromDate, DateTime DOJToDate, int LocationId, int StatusId)
        {
            try
            {
                var _objclsclConn = await clConnObj.getDataSetAsync(_availableemployeedetail, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                                                                                           clConnObj.GetSqlParam("@rDOJFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(DOJFromDate)),
                                                                                            clConnObj.GetSqlParam("@rDOJToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(DOJToDate)),
                                                                                          clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId),
                                                                                          clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, StatusId),
                                                                                       clConnObj.GetSqlParam("@ruserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())

                });
                // Stores the result in the shared field before the dropdown refill, so a failure
                // in the refill still returns the new data.
                ds = _objclsclConn;

                ddlLocationDropDownList = await FillLocationDropDownList();
            }
            catch (Exception exe)
            {
                Serilog.Log.Error(exe, exe.Message);
            }
            return ds;
        }

        #endregion  
        /// <summary>
        /// Takes sort, paging and search from the argument, but dates, location and status from the
        /// bound page properties, so those must be bound before this runs. Any exception is logged
        /// and an empty list comes back, which the grid shows as zero records.
        /// </summary>
        public async Task<List<PreEmploymentResultData>> GetEmployeeMasterSearchData(PreEmploymentResultData objEmployeeMasterEntity)
        {
            List<PreEmploymentResultData> EmployeeMasterDataList = new List<PreEmploymentResultData>();
            try
            {
               
                string _objclsclConn = "sHrm.pPreJoineeListingAllGet";
                var employeeMasterList = await clConnObj.ExecuteSQLAsync<PreEmploymentResultData>(_objclsclConn, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                                                                           clConnObj.GetSqlParam("@rDOJFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(DOJFromDate)),
                                                                                            clConnObj.GetSqlParam("@rDOJToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToString(DOJToDate)),
                                                                                          clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()),
                                                                                          clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, StatusId.ToString()),
                                                                                       clConnObj.GetSqlParam("@ruserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                                                                                       clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, objEmployeeMasterEntity.SortColumnName),
                                                                                         clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, objEmployeeMasterEntity.IsAscendingOrder == true ? "1" : "0"),
                                                                                         clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, objEmployeeMasterEntity.PageNumber.ToString()),
                                                                                         clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, objEmployeeMasterEntity.PageSize.ToString()),
                                                                                          clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, objEmployeeMasterEntity.GlobalSearch)
                });                
                // Rows are copied into a list so the caller can read the first row's RecordCount.
                EmployeeMasterDataList = employeeMasterList.ToList();            

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return EmployeeMasterDataList;
        }

        /// <summary>
        /// DataTables AJAX endpoint. It turns the table's request into procedure arguments and
        /// sends back the draw counter with the rows and counts the table expects.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlSearchEmployeeMaster(PreEmploymentResultData EmployeeData, DataTableAjaxPostModel AjaxPostModel)
        {
            ddlLocationDropDownList = await FillLocationDropDownList();
            long totalCount, filteredCount;

            if (AjaxPostModel != null)
            {

                // get sort direction
                string sortColumn = AjaxPostModel.order[0].dir;
                // Get name of column for sorting by its index
                string columnName = AjaxPostModel.columns[AjaxPostModel.order[0].column].name;
                // Only the first sort entry is used; the column name comes from the clicked
                // column's index into the posted columns.
                if (sortColumn != null && columnName != null)
                {
                    EmployeeData.SortColumnName = Convert.ToString(columnName);
                }

                // Any direction other than "asc" leaves IsAscendingOrder as it was bound, so
                // descending relies on its default value.
                if (sortColumn == "asc")
                {
                    EmployeeData.IsAscendingOrder = true;
                }
                EmployeeData.PageSize = Convert.ToInt32(AjaxPostModel.length);

                // Converts DataTables' row offset into a 1-based page number. For example, start
                // 20 and length 10 give (20 + 10) / 10 = 3.
                if (AjaxPostModel.start == 0)
                {
                    EmployeeData.PageNumber = 1;
                }
                else
                {
                    EmployeeData.PageNumber = Convert.ToInt32((AjaxPostModel.start + AjaxPostModel.length) / AjaxPostModel.length); //We are doing this because in data table we getting wrong reocrds 
                }
                EmployeeData.GlobalSearch = AjaxPostModel.search.value;
            }
            // Organisation, location and status are set on the entity after the request is read,
            // so posted values for them are replaced by the session and bound filter values.
            EmployeeData.OrgId = SecuritySession.UserProfile.OrgId;
            EmployeeData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
            EmployeeData.StatusId = StatusId;
            // A missing date becomes an open bound so the procedure does not narrow the range.
            EmployeeData.DOJFromDate = DOJFromDate.HasValue == false ? new DateTime(1, 1, 1) : DOJFromDate.Value;
            // 9999-12-31 is the largest date DateTime accepts, so it serves as the open upper
            // bound.
            EmployeeData.DOJToDate = DOJToDate.HasValue == false ? new DateTime(9999, 12, 31) : DOJToDate.Value;
            _ListEmployeeSearch = await GetEmployeeMasterSearchData(EmployeeData);

            // The procedure reports the total on every row, so the first row's RecordCount is used
            // for both counts. An empty page gives 0 for both.
            totalCount = _ListEmployeeSearch.FirstOrDefault() != null ? (_ListEmployeeSearch.FirstOrDefault()).RecordCount : 0;
            filteredCount = _ListEmployeeSearch.FirstOrDefault() != null ? (_ListEmployeeSearch.FirstOrDefault()).RecordCount : 0;
            var returnData = new
            {
                draw = AjaxPostModel.draw,
                recordsFiltered = filteredCount,
                recordsTotal = totalCount,
                data = _ListEmployeeSearch
            };

            return new JsonResult(returnData);

        }
        /// <summary>
        /// Both values come from the session profile, so the list depends only on the logged-in
        /// user, not on posted data. On failure the error is logged and the previous Result is
        /// returned.
        /// </summary>
        public async Task<List<SelectListItem>> FillLocationDropDownList()
        {


            try
            {
                var DropDownListData = await clConnObj.ExecuteSQLAsync<SelectListItem>(_Loadlocationdropdown, CommandType.Text,
                                                              new SqlParameter[] {
                                                           clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,SecuritySession.UserProfile.UserId.ToString()),
                                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    });
                Result = DropDownListData.ToList();
            }
            catch (Exception exe)
            {
                Serilog.Log.Error(exe, exe.Message);
            }

            return Result;
        }
        /// <summary>
        /// Export handler. It runs the unpaged query with the current filters, copies selected
        /// columns into a new table, and returns the bytes as a download. When there are no rows or
        /// an error occurs, it redirects back to the page.
        /// </summary>
        public async Task<IActionResult> OnPostExportEvent()
        {

            try
            {
                // Missing dates become the widest range, and location or status values of zero or
                // less are sent as 0. The local ds hides the shared field.
                DataSet ds = await GetAvailableEmployeeDetail(SecuritySession.UserProfile.OrgId, DOJFromDate.HasValue == false ? Convert.ToDateTime("01/01/0001") : DOJFromDate.Value, DOJToDate.HasValue == false ? Convert.ToDateTime("31/12/9999") : DOJToDate.Value,
                                                                                      LocationId > 0 ? LocationId : 0,
                                                                                      StatusId > 0 ? StatusId : 0);


                // These column names become the export headers, and their order must match the
                // order of values added to each row below.
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("SrNo", typeof(string));
                dataTable.Columns.Add("Code", typeof(string));
                dataTable.Columns.Add("Name", typeof(string));
                dataTable.Columns.Add("Contractor", typeof(string));
                dataTable.Columns.Add("EmployeeType", typeof(string));
                dataTable.Columns.Add("Location", typeof(string));
                dataTable.Columns.Add("Department", typeof(string));
                dataTable.Columns.Add("Company", typeof(string));
                dataTable.Columns.Add("Status", typeof(string));
                dataTable.Columns.Add("DateOfJoining", typeof(string));
                dataTable.Columns.Add("CompanyEmail", typeof(string));
                dataTable.Columns.Add("Mobile", typeof(string));
                int Count = 0;

                // If the query failed, the DataSet has no tables, so this index throws. The outer
                // catch then logs the error and the handler redirects.
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // SrNo is a 1-based running count in result order, not a value from the
                    // database.
                    Count += 1;
                    string SrNo = Count.ToString();
                    string Code = row["Code"].ToString();
                    string Name = row["Name"].ToString();
                    string Contractor = row["Contractor"].ToString();
                    string EmployeeType = row["EmployeeType"].ToString();
                    // Some source columns are renamed for the export: EmployeeLocation becomes
                    // Location and OrganizationDepartment becomes Department.
                    string Location = row["EmployeeLocation"].ToString();
                    string Department = row["OrganizationDepartment"].ToString();
                    string Company = row["Company"].ToString();
                    string Status = row["Status"].ToString();
                    string Doj = row["DateOfJoining"].ToString();
                    string Email = row["CompanyEmail"].ToString();
                    string Mobile = row["CompanyEmail"].ToString();

                    dataTable.Rows.Add(SrNo, Code, Name, Contractor, EmployeeType, Location, Department, Company, Status, Doj, Email, Mobile);
                }
                DataSet dataSet = new DataSet();
                dataSet.Tables.Add(dataTable);
              

                // An empty result skips the download and falls through to the final redirect.
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    try
                    {
                        byte[] data = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dataSet);

                        // The export is audited before the file is returned, so a failure in the
                        // audit call goes to the inner catch and the user gets a redirect instead
                        // of a file.
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.PreJoinList, "Export",
                           0, "Export", 3,
                           2023, false, false, null);

                        if (LordeFen.Core.Common.Common.CheckNullString(data) != "")
                        {
                            if (data.Length >0)
                            {

                                return File(data, "application/text", "PreJoinList_Employee_User_List.xls");

                            }
                        }
                        return File(data, "application/text", "PreJoinList_Employee_User_List.xls");
                    }
                    catch (Exception exe)
                    {
                        Serilog.Log.Error(exe, exe.Message);
                        return RedirectToPage("./Index"); 
                    }

                }

            }
            catch (Exception exe)
            {
                Serilog.Log.Error(exe, exe.Message);
            }
            return RedirectToPage("./Index");
        }
    }
}
