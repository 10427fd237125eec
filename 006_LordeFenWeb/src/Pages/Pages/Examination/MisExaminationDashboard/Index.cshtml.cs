#pragma warning disable 1591

using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options; the injected options go only to the base class. clConnObj, ExaminationService
        /// and CommonMasterDB all read this field.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        /// <summary>
        /// Used only to build ExaminationDB in ExaminationService.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> appSetting;

        /// <summary>
        /// Set once, in GetPermissions, during construction.
        /// </summary>
        public bool AllowExecute { get; set; }

        /// <summary>
        /// Comes from SetScreenTitle with the MIS examination dashboard screen id. It stays null if
        /// the constructor fails first.
        /// </summary>
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        public bool AllowCreate { get; set; }

        /// <summary>
        /// BindProperty without SupportsGet binds these values on POST only, so the OnGet* handlers
        /// below get their input from handler parameters, not from these properties.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string EmpCode { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string EmpFName { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string EmpLName { get; set; }

        /// <summary>
        /// Like the other SelectListItem lists, this is filled on the server (here by LoadDropDown)
        /// for rendering; binding only changes it on POST.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ExaminationTypeList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> TypeList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> SubLocList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> RoundList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> RoundGroupList { get; set; }

        /// <summary>
        /// Selected ids are ints, so a filter the user leaves unchosen binds as 0.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int ExaminationTypeId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int TypeId { get; set; }

        /// <summary>
        /// OnGet overwrites this with the session user's store location after the drop-downs load.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int SubLocId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int RoundId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int RoundGroupId { get; set; }

        /// <summary>
        /// Dates are kept as raw strings; none of the code shown parses them.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string FromDate { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string DOJFromDate { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string ToDate { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string DOJToDate { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int SubLocationId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public bool IsOtherFilter { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public bool OPDSetup { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> SubLocationList { get; set; }

        #region Organisation

        /// <summary>
        /// The selected sector; OnGetBussinessId receives the same value as its sectorid argument
        /// to load verticals.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int BussinessId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> TargetGroupList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int TargetGroupId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> BussinessList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int VericalId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int GenderId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int GradeId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int EmployeeGroupId { get; set; }


        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int EmployeeTypeId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int EmployeeSubTypeId { get; set; }


        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> VerticalList { get; set; }

        /// <summary>
        /// Filled from the ninth result table (index 8) in LoadDropDown. OnGetEmployeeTypeGroup
        /// serves the next list in the chain as JSON.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> EmployeeTypeGroup { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> EmployeeType { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> EmployeeSubType { get; set; }

        /// <summary>
        /// Filled from result table index 4 of the LoadDropDown batch.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> Grade { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> GenderList { get; set; }

        #endregion

        #region Company

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int CompanyGroupId { get; set; }

        /// <summary>
        /// Filled only by GetCompanyGroupList, so it is empty on the first render.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> CompanyGroupList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int CompanyId { get; set; }

        /// <summary>
        /// Set twice: first from table index 5 in LoadDropDown (companies for the user), then
        /// replaced by GetCompanyList when a company group is chosen.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> CompanyList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int LocationMainId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> LocationMainList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int LocSubGroupId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> LocSubGroupList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int LocationId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> LocationList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int FunctionId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> FunctionList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int DepartmentGroupId { get; set; }

        /// <summary>
        /// Set first from table index 1 in LoadDropDown, then replaced by GetDepartmentGroupList
        /// for a chosen function.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> DepartmentGroupList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int DepartmentId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> DepartmentList { get; set; }


        #endregion

        /// <summary>
        /// Not bound; OnGet fills it from CommonMasterDB.GetIndicatorConfigurationLabel.
        /// </summary>
        public System.Collections.Generic.List<LordeFen.Core.Framework.UtilityBE.IndicatorConfiguration> IndicatorLabels { get; set; }


        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int FeildId { get; set; }

        /// <summary>
        /// Returned as-is by BindFeildList when its query fails, so on a new request the caller
        /// gets null.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> FeildList { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public int ColumnId { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string CheckedTestParameter { get; set; }

        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string AllUnSelectedColumnIds { get; set; }

        /// <summary>
        /// OnGet fills this from GetSaveColumnIds so the page can show the columns already chosen.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.BindPropertyAttribute()]
        public string SaveColumnIds { get; set; }

        /// <summary>
        /// The injected connection options go to the base class. This class then uses its own
        /// connection string built from configuration.
        /// </summary>
        public IndexModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor,
        Microsoft.Extensions.Configuration.IConfiguration configuration,
        Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> _appSetting) : base(httpContextAccessor, _strConnectionString)
        {
            // The steps run in order: the connection string must exist before SetScreenTitle uses
            // it. If a step throws, the later steps are skipped and the error is only logged. The
            // page then builds with a null ScreenName, no appSetting and AllowExecute false.
            try
            {
                this.strConnectionString = this.getconnectionstring(configuration);
                this.ScreenName = this.SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.ClinicalInformationScreenId.Examination.MISExaminationDashboard, this.strConnectionString);
                this.appSetting = _appSetting;
                this.GetPermissions();
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private void GetPermissions()
        {
            // Only the execute right is set from the security helper for this fixed task id. The
            // edit, delete and create flags are not assigned here.
            this.AllowExecute = LordeFen.Infrastructure.Helper.SecurityHelper.CheckTaskAndHippaCompliancePermission(20401);

        }


        /// <summary>
        /// Each read makes a new clConn. A handler that uses it four times, such as
        /// OnGetEmployeeTypeGroup, builds four instances.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(this.strConnectionString);
            }
        }


        /// <summary>
        /// Returns a new ExaminationDB each time, built from this page's connection string and app
        /// settings.
        /// </summary>
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB ExaminationService()
        {
            return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB(this.strConnectionString, this.appSetting);
        }


        /// <summary>
        /// Handler for ?handler=BussinessId. It returns the verticals for a sector, the first step
        /// of the sector → vertical → company group → company chain. GetVerticalList logs its own
        /// errors and returns the property, so a failure usually reaches the client as JSON null,
        /// the same as this catch.
        /// </summary>
        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.JsonResult> OnGetBussinessId(int sectorid)
        {
            try
            {
                var VerticalList = await GetVerticalList(sectorid);
                return new Microsoft.AspNetCore.Mvc.JsonResult(VerticalList);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Microsoft.AspNetCore.Mvc.JsonResult(default);
            }
        }
        /// <summary>
        /// Second step of the chain: loads company groups for the chosen vertical.
        /// </summary>
        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.JsonResult> OnGetVerticalId(int verticalid)
        {
            try
            {
                var CompanyGroupList = await GetCompanyGroupList(verticalid);
                return new Microsoft.AspNetCore.Mvc.JsonResult(CompanyGroupList);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Microsoft.AspNetCore.Mvc.JsonResult(default);
            }
        }
        /// <summary>
        /// Third step of the chain: loads companies for the chosen company group.
        /// </summary>
        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.JsonResult> OnGetCGId(int companygroupid)
        {
            try
            {
                var CompanyList = await GetCompanyList(companygroupid);
                return new Microsoft.AspNetCore.Mvc.JsonResult(CompanyList);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Microsoft.AspNetCore.Mvc.JsonResult(default);
            }
        }
        /// <summary>
        /// Loads department groups for a function, the first step of function → department group →
        /// department.
        /// </summary>
        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.JsonResult> OnGetFuncId(int funcid)
        {
            try
            {
                var DepartmentGroupList = await GetDepartmentGroupList(funcid);
                return new Microsoft.AspNetCore.Mvc.JsonResult(DepartmentGroupList);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Microsoft.AspNetCore.Mvc.JsonResult(default);
            }
        }
        /// <summary>
        /// Final step: the helper turns a department group id of 0 into -1 before querying.
        /// </summary>
        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.JsonResult> OnGetDepartGroupId(int departmentgroupid)
        {
            try
            {
                var DepartmentList = await GetDepartmentList(departmentgroupid);
                return new Microsoft.AspNetCore.Mvc.JsonResult(DepartmentList);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Microsoft.AspNetCore.Mvc.JsonResult(default);
            }
        }

        /// <summary>
        /// Loads employee types for an employee type group. Rows map straight into SelectListItem
        /// through ExecuteSQLAsync. On error it returns an empty string, not null, so the client
        /// must handle both shapes from this page.
        /// </summary>
        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.JsonResult> OnGetEmployeeTypeGroup(int empgrouptypeId)
        {
            try
            {
                // The procedure text runs as CommandType.Text, so GetProcedure must return an
                // executable statement, not a bare procedure name.
                string sqlCommand = LordeFen.Infrastructure.StoreProcedureMetadata.sCommon.GetEmployeeTypeList.GetProcedure();
                var @parameter = new Microsoft.Data.SqlClient.SqlParameter[] { this.clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()), this.clConnObj.GetSqlParam("@EmpGroupTypeId", System.Data.SqlDbType.Int, empgrouptypeId.ToString()), this.clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) };
                var dataset = await this.clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(sqlCommand, System.Data.CommandType.Text, @parameter);
                return new Microsoft.AspNetCore.Mvc.JsonResult(dataset);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Microsoft.AspNetCore.Mvc.JsonResult("");
            }
        }

        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.JsonResult> OnGetEmployeeType(int emptype)
        {
            try
            {
                string sqlCommand = LordeFen.Infrastructure.StoreProcedureMetadata.sCommon.GetEmployeeType.GetProcedure();
                var @parameter = new Microsoft.Data.SqlClient.SqlParameter[] { this.clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()), this.clConnObj.GetSqlParam("@EmpTypeId", System.Data.SqlDbType.Int, emptype.ToString()), this.clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) };
                var dataset = await this.clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(sqlCommand, System.Data.CommandType.Text, @parameter);
                return new Microsoft.AspNetCore.Mvc.JsonResult(dataset);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new Microsoft.AspNetCore.Mvc.JsonResult("");
            }
        }

        /// <summary>
        /// Order matters: the drop-downs load first, then SubLocId overwrites any value with the
        /// session store location. Only LoadDropDown catches its own errors; a failure in the label
        /// or column-id steps leaves OnGet.
        /// </summary>
        public async System.Threading.Tasks.Task OnGet()
        {
            await LoadDropDown();
            this.SubLocId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;

            LordeFen.Infrastructure.Framework.UtilityDA.CommonMasterDB commondatabase = new LordeFen.Infrastructure.Framework.UtilityDA.CommonMasterDB(this.strConnectionString);
            // Reads Result, so this call blocks until the labels load instead of awaiting.
            this.IndicatorLabels = commondatabase.GetIndicatorConfigurationLabel().Result;
            this.SaveColumnIds = await GetSaveColumnIds();
        }

        /// <summary>
        /// Joins ten commands into one text batch and runs it in one round trip. Each statement
        /// yields one result table, in the order it was appended. The index mapping below depends
        /// on that order, so a new query must be added at a matching position.
        /// </summary>
        public async System.Threading.Tasks.Task LoadDropDown()
        {
            try
            {
                bool rIsObsolete = false;
                string sqlComd;

                sqlComd = LordeFen.Infrastructure.StoreProcedureMetadata.sAssessment.GetFunctionListByUserId.GetProcedure();
                sqlComd += LordeFen.Infrastructure.StoreProcedureMetadata.sAssessment.GetDepartmentGroupListByUserId.GetProcedure();
                sqlComd += LordeFen.Infrastructure.StoreProcedureMetadata.sAssessment.GetStoreLocationList.GetProcedure();
                sqlComd += LordeFen.Infrastructure.StoreProcedureMetadata.sAssessment.GetRoundGroupList.GetProcedure();
                sqlComd += LordeFen.Infrastructure.StoreProcedureMetadata.sAssessment.GetGradeList.GetProcedure();
                sqlComd += LordeFen.Infrastructure.StoreProcedureMetadata.sAssessment.GetCompanyListByUserId.GetProcedure();
                sqlComd += LordeFen.Infrastructure.StoreProcedureMetadata.sCommon.GetBusinessList.GetProcedure();
                // The leading space keeps this inline gender query apart from the text before it.
                // It reuses the batch's @rIsObsolete parameter.
                sqlComd += " select Id,Title from sCommon.tGenderMaster where IsObsolete = @rIsObsolete  Order by Title asc";
                sqlComd += LordeFen.Infrastructure.StoreProcedureMetadata.sCommon.GetEmployeeTypeGroupList.GetProcedure();
                sqlComd += LordeFen.Infrastructure.StoreProcedureMetadata.sCommon.GetTargetGroupCodeList.GetProcedure();

                // These three parameters serve every statement in the batch. Each statement uses
                // whichever of them it needs.
                Microsoft.Data.SqlClient.SqlParameter[] @parameter = new Microsoft.Data.SqlClient.SqlParameter[]
                {
                         clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,rIsObsolete.ToString()),
                         clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                };
                System.Data.DataSet dataset = await clConnObj.getDataSetAsync(sqlComd, System.Data.CommandType.Text, @parameter);
                // The guard checks only for at least one table. If fewer than ten come back, the
                // first missing index throws and the catch logs it. Lists assigned before that
                // point keep their values; later ones stay null.
                if (dataset != null && dataset.Tables.Count > 0)
                {
                    // Table index = append position: 0 functions, 1 department groups, 2 store
                    // locations, 3 round groups, 4 grades, 5 companies, 6 businesses, 7 genders, 8
                    // employee type groups, 9 target groups.
                    this.FunctionList = this.DatasetTolist(dataset.Tables[0]);
                    this.DepartmentGroupList = this.DatasetTolist(dataset.Tables[1]);
                    this.SubLocList = this.DatasetTolist(dataset.Tables[2]);
                    this.RoundGroupList = this.DatasetTolist(dataset.Tables[3]);
                    this.Grade = this.DatasetTolist(dataset.Tables[4]);
                    this.CompanyList = this.DatasetTolist(dataset.Tables[5]);
                    this.BussinessList = this.DatasetTolist(dataset.Tables[6]);
                    this.GenderList = this.DatasetTolist(dataset.Tables[7]);
                    this.EmployeeTypeGroup = this.DatasetTolist(dataset.Tables[8]);
                    this.TargetGroupList = this.DatasetTolist(dataset.Tables[9]);
                }
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Turns a table with Id and Title columns into SelectListItems. It returns null, not an
        /// empty list, for a null or empty table. A missing column throws inside the try and also
        /// gives null.
        /// </summary>
        public global::System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> DatasetTolist(global::System.Data.DataTable dt)
        {
            global::System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> lstDataRow = null;
            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    lstDataRow = (from r in dt.AsEnumerable()
                                  select new Microsoft.AspNetCore.Mvc.Rendering.SelectListItem
                                  {
                                      // Both values go through ToString. A row with Id 3 and Title
                                      // "Female" becomes Value "3" and Text "Female"; a DBNull
                                      // cell becomes "".
                                      Value = r["Id"].ToString(),
                                      Text = r["Title"].ToString()
                                  }).ToList();
                }
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return lstDataRow;
        }

        /// <summary>
        /// Returns the selectable fields for one column type as JSON.
        /// </summary>
        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.JsonResult> OnGetFeildListChange(string ColumnTypeId)
        {
            try
            {
                global::System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> feildList;
                feildList = await this.BindFeildList(ColumnTypeId);
                return new Microsoft.AspNetCore.Mvc.JsonResult(feildList);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Reached only when awaiting BindFeildList throws. The client then gets the number 0,
            // not a list.
            return new Microsoft.AspNetCore.Mvc.JsonResult(0);
        }

        public async System.Threading.Tasks.Task<System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> BindFeildList(string ColumnTypeId)
        {
            System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> feildList;
            try
            {
                // Strips single quotes, so "'Lab'" becomes "Lab". A null ColumnTypeId throws here,
                // and the catch returns FeildList.
                ColumnTypeId = ColumnTypeId.Replace("'", "");
                // The Value and Text aliases match SelectListItem's property names. NOLOCK reads
                // without shared locks and can return uncommitted rows.
                var sqlCommands = "SELECT DISTINCT Id AS Value ,FieldName AS Text FROM mis.tColumnsMaster WITH (NOLOCK) WHERE IsObsolete = @rIsObsolete AND  ColumnType =@rColumnType  ORDER BY Id";

                // Both parameters are NVarChar, so the flag arrives as the text "False". SQL
                // Server converts that to bit 0 when it compares it with IsObsolete.
                var feild = await this.clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(sqlCommands, System.Data.CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[] {
                 this.clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.NVarChar, false.ToString()),
                this.clConnObj.GetSqlParam("@rColumnType", System.Data.SqlDbType.NVarChar, ColumnTypeId.ToString()) });
                // Each ToList makes a new list; the second copies the first.
                var feildlist = feild.ToList();
                feildList = feildlist.ToList();
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Falls back to the FeildList property, not the local list, which is still
                // unassigned here.
                return FeildList;
            }

            return feildList;
        }

        /// <summary>
        /// Stores the result in DepartmentGroupList and returns that property. After a failure it
        /// returns whatever the property already held: the LoadDropDown value in the same request,
        /// otherwise null.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetDepartmentGroupList(int funcid)
        {
            try
            {
                bool rIsObsolete = false;
                string Command = LordeFen.Infrastructure.StoreProcedureMetadata.sAssessment.GetDepartmentGroupList.GetProcedure();
                SqlParameter[] param = new SqlParameter[] {
                                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,rIsObsolete.ToString()),
                                clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int,funcid.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                };
                var dataset = await clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(Command, CommandType.Text, param);
                DepartmentGroupList = dataset.ToList();
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return DepartmentGroupList;
        }
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetDepartmentList(int departmentgroupid)
        {
            try
            {
                // A department group id of 0 is sent as -1, so the procedure never gets 0; other
                // ids pass through unchanged.
                if (departmentgroupid == 0)
                {
                    departmentgroupid = -1;
                }
                bool rIsObsolete = false;
                string Command = LordeFen.Infrastructure.StoreProcedureMetadata.sAssessment.GetDepartmentList.GetProcedure();
                SqlParameter[] param = new SqlParameter[] {
                                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,rIsObsolete.ToString()),
                                clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int,departmentgroupid.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                };
                var dataset = await clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(Command, CommandType.Text, param);
                DepartmentList = dataset.ToList();
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return DepartmentList;
        }

        /// <summary>
        /// Same pattern: the result goes into VerticalList, which is returned even after a logged
        /// failure.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetVerticalList(int sectorid)
        {
            try
            {
                bool rIsObsolete = false;
                string Command = LordeFen.Infrastructure.StoreProcedureMetadata.sCommon.GetBusinessVerticalList.GetProcedure();
                SqlParameter[] param = new SqlParameter[] {
                                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,rIsObsolete.ToString()),
                                clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int,sectorid.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                };
                var dataset = await clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(Command, CommandType.Text, param);
                VerticalList = dataset.ToList();
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return VerticalList;
        }
        /// <summary>
        /// Filters company groups by vertical and organisation and keeps them in CompanyGroupList.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetCompanyGroupList(int verticalid)
        {
            try
            {
                bool rIsObsolete = false;
                string Command = LordeFen.Infrastructure.StoreProcedureMetadata.sCommon.GetCompanyGroupList.GetProcedure();
                SqlParameter[] param = new SqlParameter[] {
                                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,rIsObsolete.ToString()),
                                clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int,verticalid.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                };
                var dataset = await clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(Command, CommandType.Text, param);
                CompanyGroupList = dataset.ToList();
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return CompanyGroupList;
        }
        /// <summary>
        /// Replaces any CompanyList loaded by LoadDropDown with the companies of one group.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>> GetCompanyList(int companygroupid)
        {

            try
            {
                bool rIsObsolete = false;
                string Command = LordeFen.Infrastructure.StoreProcedureMetadata.sCommon.GetCompanyList.GetProcedure();
                SqlParameter[] param = new SqlParameter[] {
                                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,rIsObsolete.ToString()),
                                clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int,companygroupid.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                };
                var dataset = await clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(Command, CommandType.Text, param);
                CompanyList = dataset.ToList();
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return CompanyList;
        }

        /// <summary>
        /// POST handler, so Razor Pages requires an antiforgery token by default. It returns the
        /// session organisation id as a string, or "0" when there is no user profile.
        /// </summary>
        public Microsoft.AspNetCore.Mvc.JsonResult OnPostSession()
        {
            if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
            {
                return new Microsoft.AspNetCore.Mvc.JsonResult(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString());
            }
            else
            {
                return new Microsoft.AspNetCore.Mvc.JsonResult("0");
            }
        }
    }
}
#pragma warning restore 1591
