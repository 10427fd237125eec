/*
 * Handles data access for assigning health surveys. Each public method maps one request onto a
 * stored procedure or an inline SQL query. Organisation, store location, location and user ids are
 * taken from SecuritySession.UserProfile rather than from the caller. Reads return a scalar
 * string, a list or a DataSet, and writes return the number the procedure yields. Every database
 * method catches its own exceptions and logs them through Serilog, then returns a fallback: an
 * empty string, list or DataSet, null from GetEmployeeCustomSearch, or -101 from the writes.
 * Saving detail rows sends each employee row the procedure returns through GetPreparedData, which
 * creates a circular and then pushes a mobile notification for it.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Communication.CommunicationBL;
using LordeFen.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;

namespace LordeFen.Infrastructure.Business.Support.HealthSurveyDA
{
    /// <summary>
    /// Holds no mutable state beyond the three injected settings objects; every method opens its
    /// own connection helper, so the methods can be called in any order.
    /// </summary>
    public class AssignSurveyMasterDB
    {
        /// <summary>
        /// Connection string options handed to every clConn, CircularDB and NotificationService
        /// this class creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Used, together with appSettings, only when SendMobileNotification builds a
        /// NotificationService.
        /// </summary>
        private readonly IConfiguration configuration;
        private readonly IOptions<AppSettings> appSettings;
        public AssignSurveyMasterDB(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration, IOptions<AppSettings> _appSettings)
        {
            this.strConnectionString = _strConnectionString;
            this.configuration = _configuration;
            this.appSettings = _appSettings;
        }
        /// <summary>
        /// Each read builds a fresh clConn from the connection string options and nothing is
        /// cached. A statement that uses it for the command and for each parameter therefore works
        /// with several separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {

                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Also rebuilt on every access; GetPreparedData is its only user.
        /// </summary>
        CircularDB _circularDB { get { return new CircularDB(this.strConnectionString); } }
        /// <summary>
        /// Returns the string scalar of the template dropdown procedure for one template type
        /// within the session organisation. The Int16 is widened to int for the SmallInt parameter.
        /// On any exception it logs and returns an empty string, so callers cannot tell a failure
        /// from an empty result.
        /// </summary>
        public async Task<string> GetSurveyTemplateDropdown(Int16 templateType)
        {
            var sSql = "sSupport.pHealthSurveyTemplateDropdownGet";
            try
            {
                return await this.clConnObj.ExecuteSQLScalarAsync(sSql, CommandType.StoredProcedure
                    , this.clConnObj.GetSqlParam("@rTemplateType", SqlDbType.SmallInt, (int)templateType)
                    , this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                return "";
            }
        }
        /// <summary>
        /// Builds the survey picker from inline SQL. DISTINCT removes duplicate surveys that the
        /// join would produce, and ORDER BY Id DESC puts the newest ids first. On failure the list
        /// comes back empty rather than null.
        /// </summary>
        public async Task<List<SelectListItem>> GetAssignSurveyDropdownList(int Page)
        {
            List<SelectListItem> _selectListItems = new List<SelectListItem>();
            string sSql = string.Empty;
            // Page 2 lists every non-obsolete survey of the session organisation. Any other value,
            // for example 1 or 3, lists only non-obsolete surveys that tAssignSurveyMaster assigns
            // to the session user's store location.
            if (Page == 2)
            {
                sSql = "select distinct HSM.Id as Value,HSM.Title as Text from sSupport.tHealthSurveyMaster HSM where HSM.IsObsolete=0 and HSM.OrgId=@rOrgId order by HSM.Id desc";
            }
            else
            {
                sSql = "select distinct HSM.Id as Value,HSM.Title as Text from sSupport.tHealthSurveyMaster HSM inner join sSupport.tAssignSurveyMaster ASM on ASM.HealthSUrveyId=HSM.Id where HSM.IsObsolete=0 and ASM.OrgId=@rOrgId and ASM.StoreLocationId=@rStoreLocationId order by HSM.Id desc";
            }
            try
            {
                // Two slots are reserved, but the store location slot is filled only for the join
                // query, the only text that references @rStoreLocationId.
                SqlParameter[] _arrPara = new SqlParameter[2];
                _arrPara[0] = clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId);
                if (Page != 2)
                {
                    _arrPara[1] = clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId);
                }
                // The column aliases Value and Text match the SelectListItem property names that
                // the rows are read into.
                _selectListItems = (await this.clConnObj.ExecuteSQLAsync<SelectListItem>(sSql, CommandType.Text, _arrPara)).ToList();
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return _selectListItems;
        }
        /// <summary>
        /// Lists assignments filtered by the fields of the given object. On any exception it logs
        /// and returns an empty list.
        /// </summary>
        public async Task<List<AssignSurveyMaster>> GetAssignSurveyMasterList(AssignSurveyMaster assignSurveyMaster)
        {
            List<AssignSurveyMaster> assignSurveyMasters = new List<AssignSurveyMaster>();
            var sSql = "sSupport.pAssignSurveyMasterListGet";

            try
            {
                // OrgId and StoreLocationId fall back to the session values when they are not
                // positive, while Id, HealthSurveyId and SurveyTypeId pass through unchanged, zero
                // included. For example, OrgId 0 with StoreLocationId 5 queries the session
                // organisation and store 5, and the store id is sent as text.
                var result = await this.clConnObj.ExecuteSQLAsync<AssignSurveyMaster>(sSql, CommandType.StoredProcedure,
                    this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, assignSurveyMaster.OrgId > 0 ? assignSurveyMaster.OrgId : SecuritySession.UserProfile.OrgId),
                    this.clConnObj.GetSqlParam("@rId", SqlDbType.Int, assignSurveyMaster.Id),
                    this.clConnObj.GetSqlParam("@rHealthSurveyId", SqlDbType.Int, assignSurveyMaster.HealthSurveyId),
                    this.clConnObj.GetSqlParam("@rSurveyTypeId", SqlDbType.SmallInt, assignSurveyMaster.SurveyTypeId),
                    this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, (assignSurveyMaster.StoreLocationId > 0 ? assignSurveyMaster.StoreLocationId : SecuritySession.UserProfile.StoreLocationId).ToString()));

                assignSurveyMasters = result.ToList();
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }

            return assignSurveyMasters;

        }
        /// <summary>
        /// Returns the dropdown tables that the procedure produces for assignment Id, scoped to the
        /// session organisation and store location. On failure it returns the empty DataSet created
        /// first, not null, so callers can test Tables.Count.
        /// </summary>
        public async Task<DataSet> GetAssignSurveyMasterDropdownAll(int Id)
        {
            DataSet ds = new DataSet();
            var sSql = "sSupport.pAssignSurveyMasterDropdownAllGet";
            try
            {
                ds = await this.clConnObj.getDataSetAsync(sSql, CommandType.StoredProcedure
                    , this.clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id)
                    , this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    , this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns the string scalar of departments for one department group; unlike the
        /// neighbouring lookups it sends no organisation id. On failure it returns an empty string.
        /// </summary>
        public async Task<string> GetDepartmentByGroupId(int DepartmentGroupId)
        {
            var sSql = "sSupport.pAssignDepartmentByGroupIdGet";
            try
            {
                return await this.clConnObj.ExecuteSQLScalarAsync(sSql, CommandType.StoredProcedure
                    , this.clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, DepartmentGroupId));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                return "";
            }
        }

        /// <summary>
        /// The vertical, company group and company lookups below follow one pattern: the id chosen
        /// at one level fetches the string scalar for the next, scoped to the session organisation,
        /// with an empty string on failure.
        /// </summary>
        public async Task<string> GetVerticalDropdownBySectorId(int SectorId)
        {
            var sSql = "sSupport.pAssignVerticalDropdownBySectorIdGet";
            try
            {
                return await this.clConnObj.ExecuteSQLScalarAsync(sSql, CommandType.StoredProcedure
                    , this.clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, SectorId)
                    , this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                return "";
            }
        }
        public async Task<string> GetCompanyGroupDropdownByVerticalId(int VerticalId)
        {
            var sSql = "sSupport.pAssignCompanyGroupDropdownByVerticalIdGet";
            try
            {
                return await this.clConnObj.ExecuteSQLScalarAsync(sSql, CommandType.StoredProcedure
                    , this.clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, VerticalId)
                    , this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                return "";
            }
        }
        public async Task<string> GetCompanyDropdownByGroupId(int CompanyGroupId)
        {
            var sSql = "sSupport.pAssignCompanyDropdownByGroupIdGet";
            try
            {
                return await this.clConnObj.ExecuteSQLScalarAsync(sSql, CommandType.StoredProcedure
                    , this.clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, CompanyGroupId)
                    , this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                return "";
            }
        }
        /// <summary>
        /// Loads the employee list for one round. On failure the empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> GetLoadEmployeeListByRoundId(int RoundId, bool IsShowExaminationEmployeeList)
        {
            var sSql = "";
            // True reads the support schema's examination employee procedure; false reads the
            // examination schema's freeze data procedure. Both receive RoundId as @rSetupId plus
            // the session organisation.
            if (IsShowExaminationEmployeeList)
            {
                sSql = "[sSupport].[pAssignEmployeeExaminationGet]";
            }
            else
            {
                sSql = "[sExamination].[pPeriodicExaminationFreezeDataListGetforSurvey]";
            }
            DataSet ds = new DataSet();
            try
            {
                ds = await this.clConnObj.getDataSetAsync(sSql, CommandType.StoredProcedure
                    , this.clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, RoundId)
                    , this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return ds;
        }
        /// <summary>
        /// Loads a single assignment by id within the session organisation; on failure it returns
        /// an empty DataSet.
        /// </summary>
        public async Task<DataSet> GetAssignSurveyMasterById(int AssignSurveyId)
        {
            var sSql = "sSupport.pAssignSurveyMasterByIdGet";
            DataSet ds = new DataSet();
            try
            {
                ds = await this.clConnObj.getDataSetAsync(sSql, CommandType.StoredProcedure
                    , this.clConnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, AssignSurveyId)
                    , this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return ds;
        }

        /// <summary>
        /// Returns the string scalar for the assignment dropdown filtered by survey, survey type,
        /// session organisation and store location. Result starts as string.Empty, which is also
        /// the value returned after a logged failure.
        /// </summary>
        public async Task<string> GetAssignSurveyDropdown(int HealthSurveyId, int SurveyTypeId)
        {
            var sSql = "sSupport.pAssignSurveyDropdownGet";
            string Result = string.Empty;
            try
            {
                Result = await this.clConnObj.ExecuteSQLScalarAsync(sSql, CommandType.StoredProcedure
                    , this.clConnObj.GetSqlParam("@rHealthSurveyId", SqlDbType.Int, HealthSurveyId)
                    , this.clConnObj.GetSqlParam("@rSurveyTypeId", SqlDbType.SmallInt, SurveyTypeId)
                    , this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    , this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return Result;
        }
        /// <summary>
        /// Saves the master and detail strings in one procedure call. ExaminationId defaults to 0
        /// when the caller omits it.
        /// </summary>
        public async Task<int> SaveOrUpdateAssignSurveyMasterDetail(string strAssignSurveyMasterXml, string strAssignSurveyDetailXml, long ExaminationId = 0)
        {
            int Result = 0;
            try
            {
                var sSql = "[sSupport].[pAssignSurveyMasterDetailSaveOrUpdate]";
                // The scalar is a string, so Convert.ToInt32 turns a null result into 0 and a
                // value such as "12" into 12. A non-numeric value throws, and the handler below
                // turns that into -101.
                Result = Convert.ToInt32(await this.clConnObj.ExecuteSQLScalarAsync(sSql, CommandType.StoredProcedure,
                      this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId),
                      this.clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),
                      this.clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                      this.clConnObj.GetSqlParam("@rStrAssignSurveyMaster", SqlDbType.NVarChar, strAssignSurveyMasterXml),
                      this.clConnObj.GetSqlParam("@rStrAssignSurveyDetail", SqlDbType.NVarChar, strAssignSurveyDetailXml),
                      this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId)));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                Result = -101;
            }
            return Result;
        }

        /// <summary>
        /// Saves detail rows for an existing assignment and then notifies the employees the
        /// procedure returns. Table 0 must hold a StatusCode in its first row. Table 1 holds one
        /// row per employee to notify, with EmployeeId and Message columns.
        /// </summary>
        public async Task<int> SaveOrUpdateAssignSurveyDetail(int AssignSurveyId, string strAssignSurveyDetailXml)
        {
            int Result = 0;
            try
            {
                var sSql = "[sSupport].[pAssignSurveyDetailSaveOrUpdate]";
                var dataset = await this.clConnObj.getDataSetAsync(sSql, CommandType.StoredProcedure,
                      this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId),
                      this.clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                      this.clConnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, AssignSurveyId),
                      this.clConnObj.GetSqlParam("@rStrAssignSurveyDetail", SqlDbType.NVarChar, strAssignSurveyDetailXml),
                      this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId));

                // This test only covers table 0. A missing first row or a missing second table
                // throws after the procedure has already run, and the method then returns -101.
                if (dataset != null && dataset.Tables.Count > 0)
                {
                    Result = Convert.ToInt32(dataset.Tables[0].Rows[0]["StatusCode"]);
                    // Rows are handled one at a time, and each notification is awaited before the
                    // next starts.
                    for (int i = 0; i < dataset.Tables[1].Rows.Count; i++)
                    {
                        // EmployeeId is passed both as the creating user and as the circular
                        // source, with a fixed subject and template. GetPreparedData catches its
                        // own errors, so a failed notification leaves Result unchanged.
                        await GetPreparedData(Convert.ToInt64(dataset.Tables[1].Rows[i]["EmployeeId"]), SecuritySession.UserProfile.OrgId, Convert.ToInt64(dataset.Tables[1].Rows[i]["EmployeeId"]), "Health Survey", Convert.ToString(dataset.Tables[1].Rows[i]["Message"]), "Health Survey Template");
                    }
                }
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                Result = -101;
            }
            return Result;
        }
        /// <summary>
        /// Runs the custom employee search. Most filter ids are sent as text into Int parameters,
        /// and the flag is sent as "True" or "False" into a Bit parameter. It uses the session
        /// LocationId, not StoreLocationId. Unlike the other DataSet readers it returns null on
        /// failure, so callers must check for null.
        /// </summary>
        public async Task<DataSet> GetEmployeeCustomSearch(AssignCustomSearchEmployee assignCustomSearchEmployee, bool IsShowExaminationEmployeeList)
        {
            var sSql = "[sSupport].[pAssignEmployeeCustomSearchGet]";
            try
            {
                return await clConnObj.getDataSetAsync(
                  sSql,
                  CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, assignCustomSearchEmployee.Code),
                  clConnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, assignCustomSearchEmployee.AssignSurveyId),
                  clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, assignCustomSearchEmployee.DepartmentGroupId.ToString()),
                  clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, assignCustomSearchEmployee.DepartmentId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, assignCustomSearchEmployee.EmployeeTypeId.ToString()),
                  clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, assignCustomSearchEmployee.TargetGroupId.ToString()),
                  clConnObj.GetSqlParam("@rBusinessId", SqlDbType.Int, assignCustomSearchEmployee.BusinessId.ToString()),
                  clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, assignCustomSearchEmployee.VerticalId.ToString()),
                  clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, assignCustomSearchEmployee.CompanyGroupId.ToString()),
                  clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, assignCustomSearchEmployee.DesignationId.ToString()),
                  clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, assignCustomSearchEmployee.CompanyId.ToString()),
                  clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, assignCustomSearchEmployee.GenderId.ToString()),
                  clConnObj.GetSqlParam("@rProcessTypeId", SqlDbType.Int, assignCustomSearchEmployee.ProcessTypeId.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                  clConnObj.GetSqlParam("@rIsShowExaminationEmployeeList", SqlDbType.Bit, IsShowExaminationEmployeeList.ToString()),
                  clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, assignCustomSearchEmployee.SetupId.ToString()),
                  clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, assignCustomSearchEmployee.EmployeeId.ToString()));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                return null;
            }
        }

        /// <summary>
        /// Looks up employees from one string of codes for an assignment, scoped to the session
        /// location and organisation. Both paths return ds, which after a failure is still the
        /// empty DataSet created first.
        /// </summary>
        public async Task<DataSet> GetImportedEmployeeList(string strEmployeeCodeList, int AssignSurveyId)
        {
            var sSql = "[sSupport].[pAssignImportedEmployeeListGet]";
            DataSet ds = new DataSet();
            try
            {
                ds = await this.clConnObj.getDataSetAsync(sSql, CommandType.StoredProcedure
                    , this.clConnObj.GetSqlParam("@rStrEmployeeCodeList", SqlDbType.NVarChar, strEmployeeCodeList)
                    , this.clConnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, AssignSurveyId)
                    , this.clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                    , this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                return ds;
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                return ds;
            }
        }
        /// <summary>
        /// Creates a circular for one source and pushes it to mobile. The parent circular has id 0,
        /// Title set to Subject, Remark set to Message and StartDate set to now. One child entry of
        /// the employee source type names SourceId and CreatedUserId. The method returns the
        /// StatusInfo from the notification step, or a default StatusInfo if anything throws.
        /// </summary>
        public async Task<StatusInfo> GetPreparedData(long CreatedUserId, int OrgId, long SourceId, string Subject, string Message, string Template)
        {
            StatusInfo _statusInfo = new StatusInfo();
            try
            {
                var InserCircularId = 0L;
                Circular circularBE = new Circular();
                List<Circular> SourceList = new List<Circular>();

                circularBE.CircularId = 0;
                circularBE.Title = Subject;
                circularBE.Remark = Message;
                circularBE.StartDate = DateTime.Now;
                circularBE.CreatedUserId = CreatedUserId;
                circularBE.OrgId = OrgId;

                Circular childCircularBE = new Circular();
                // InserCircularId is still 0 at this point, so the child carries 0. The real id is
                // only known once CreateCircular returns.
                childCircularBE.CircularId = InserCircularId;
                childCircularBE.SourceId = Convert.ToInt64(SourceId);
                childCircularBE.SourceTypeId = (short)Circular.CircularSourceType.EmployeeSourceType;
                childCircularBE.IsDeleted = false;
                childCircularBE.OrgId = OrgId;
                childCircularBE.UserSourceId = CreatedUserId;
                SourceList.Add(childCircularBE);
                // The id returned here is the one the notification refers to.
                InserCircularId = await _circularDB.CreateCircular(circularBE, SourceList);

                // SourceList always holds exactly one entry here, so SendMobileNotification takes
                // its sending branch.
                _statusInfo = await SendMobileNotification(SourceList, Subject, Message, InserCircularId, Template, 0);
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return _statusInfo;
        }
        /// <summary>
        /// Private, and GetPreparedData is its only caller. It maps each circular's source, source
        /// type, user and organisation onto a Notification of the employee user source type, then
        /// sends the whole batch in one SendNotificationFCM call with the circular id, template and
        /// group. It does not catch exceptions, so they reach the caller's handler.
        /// </summary>
        async Task<StatusInfo> SendMobileNotification(List<Circular> CircularList, string MessageTitle, string Message, long CircularId, string NotificationTemplate, int NotificationGroup)
        {
            StatusInfo statusInfo = new StatusInfo();
            if (CircularList != null && CircularList.Count > 0)
            {
                List<Notification> notificationList = new List<Notification>();
                // A single empty NotificationDetail is shared by the whole batch.
                NotificationDetail notificationDtl = new NotificationDetail();
                for (int i = 0; i < CircularList.Count; i++)
                {
                    Notification _notificaiton = new Notification();
                    _notificaiton.SourceId = CircularList[i].SourceId;
                    _notificaiton.SourceTypeId = CircularList[i].SourceTypeId;
                    _notificaiton.UserId = Convert.ToInt64(CircularList[i].UserId);
                    _notificaiton.UserSourceTypeId = (short)Notification.UserSourceType.EmployeeSourceType;
                    _notificaiton.OrgId = Convert.ToInt32(CircularList[i].OrgId);
                    notificationList.Add(_notificaiton);
                }
                // A new service is built on each call from the same three injected settings
                // objects.
                NotificationService notificationService = new NotificationService(this.strConnectionString, this.configuration, this.appSettings);
                statusInfo = await notificationService.SendNotificationFCM(26, 0, MessageTitle, Message, notificationList, notificationDtl, CircularId, NotificationTemplate, NotificationGroup);
            }
            else
            {
                // A null or empty list sends nothing and reports StatusId -1 with a fixed message.
                statusInfo.StatusId = -1;
                statusInfo.StatusText = "Not Activate Push Notification for Mobile..!";
                return statusInfo;
            }
            return statusInfo;
        }
        /// <summary>
        /// Saves only the master string for the session organisation, user and store location. It
        /// uses the same conversion as the combined save: null becomes 0, and an exception becomes
        /// -101.
        /// </summary>
        public async Task<int> SaveAssignSurveyMaster(string strAssignSurveyMasterXml)
        {
            int Result = 0;
            try
            {
                var sSql = "[sSupport].[pAssignSurveyMasterSave]";
                Result = Convert.ToInt32(await this.clConnObj.ExecuteSQLScalarAsync(sSql, CommandType.StoredProcedure,
                      this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId),
                      this.clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                      this.clConnObj.GetSqlParam("@rStrAssignSurveyMaster", SqlDbType.NVarChar, strAssignSurveyMasterXml),
                      this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId)));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                Result = -101;
            }
            return Result;
        }
        /// <summary>
        /// Deletes an assignment by id within the session organisation and returns the procedure's
        /// scalar as an int. An exception returns -101.
        /// </summary>
        public async Task<int> DeleteAssignSurveyMaster(int AssignSurveyId)
        {
            int Result = 0;
            try
            {
                var sSql = "[sSupport].[pAssignSurveyMasterDelete]";
                Result = Convert.ToInt32(await this.clConnObj.ExecuteSQLScalarAsync(sSql, CommandType.StoredProcedure,
                      this.clConnObj.GetSqlParam("@rId", SqlDbType.Int, AssignSurveyId),
                      this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                Result = -101;
            }
            return Result;
        }
        /// <summary>
        /// Removes one employee from an assignment without an organisation parameter. The scalar is
        /// converted to long, so null becomes 0, and an exception gives -101.
        /// </summary>
        public async Task<long> DeleteAssignSurveyDetail(int AssignSurveyId, long EmployeeId)
        {
            long Result = 0;
            try
            {
                var sSql = "[sSupport].[pAssignSurveyDetailDelete]";
                Result = Convert.ToInt64(await this.clConnObj.ExecuteSQLScalarAsync(sSql, CommandType.StoredProcedure,
                      this.clConnObj.GetSqlParam("@rAssignSurveyId", SqlDbType.Int, AssignSurveyId),
                      this.clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString())));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
                Result = -101;
            }
            return Result;
        }
    }
}
