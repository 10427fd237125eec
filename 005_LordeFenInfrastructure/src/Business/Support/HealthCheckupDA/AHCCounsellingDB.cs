/*
 * Reads and writes counselling records through sSupport and sExamination stored procedures, each
 * call building a new clConn from the injected connection options. Most reads go through
 * GetDataSet, which logs a failure with Serilog and returns an empty DataSet. The list methods
 * instead return an empty list, and the refer call returns 0, rather than throwing. Organisation
 * and user come from SecuritySession.UserProfile in some calls and from the passed model in
 * others, so callers must fill OrgId and CreatedUserId on the model for AHCSubmitCounseling and
 * AHCCounsellingReferDoctor. Meeting creation is handed on to HospitalizationReviewDB.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.ClaimIntimationDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class AHCCounsellingDB
    {
        /// <summary>
        /// Handed to every clConn this class creates, and passed on to HospitalizationReviewDB for
        /// meeting creation.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Read only when CreateTeamsMeetingAsync builds a HospitalizationReviewDB.
        /// </summary>
        private readonly IConfiguration configuration;
        private readonly IOptions<AppSettings> appSetting;
        public AHCCounsellingDB(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration, IOptions<AppSettings> _appSetting)
        {
            strConnectionString = _strConnectionString;
            configuration = _configuration;
            appSetting = _appSetting;
        }
        /// <summary>
        /// Builds a fresh clConn on every read, so one method call can create several instances:
        /// one per GetSqlParam plus one for the execute call. No clConn is kept in a field.
        /// </summary>
        private clConn clConnObj => new(strConnectionString);

        public async Task<List<AHCCounsellingMaster>> GetAHCCounsellingList(AHCCounsellingMaster filter)
        {
            List<AHCCounsellingMaster> list = new List<AHCCounsellingMaster>();
            try
            {
                // Org and user ids come from the session and every other filter value from the
                // argument. Numeric ids are sent as their ToString text, while the sector,
                // vertical, company, location and department filters go as the strings the filter
                // already holds.
                var result = await clConnObj.ExecuteSQLAsync<AHCCounsellingMaster>("[sSupport].[pAHCCounsellingListGet]", CommandType.StoredProcedure,
                new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, filter.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.BigInt, filter.RoundGroupId.ToString()),
                    clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.BigInt, filter.HealthIndicatorId.ToString()),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, filter.DoctorId.ToString()),
                    clConnObj.GetSqlParam("@rProviderId", SqlDbType.BigInt, filter.ProviderId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, filter.EmployeeCode),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.NVarChar, filter.SectorId),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.NVarChar, filter.VerticalId),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.NVarChar, filter.CompanyGroupId),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.NVarChar, filter.CompanyId),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, filter.LocationId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, filter.StoreLocationId),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.NVarChar, filter.DepartmentId),
                    clConnObj.GetSqlParam("@rIsCounselling", SqlDbType.Int, filter.IsCounselling.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                });
                list = result.ToList();
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed, so the caller gets the empty list created
                // above and cannot tell an error from a filter that matched nothing.
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        public async Task<TeamMeetingResponse> CreateTeamsMeetingAsync(RequestTeamsMeeting eventRequest)
        {
            // A new HospitalizationReviewDB is built with this class's connection options and
            // configuration on each call. Nothing is caught here, so whatever that call throws
            // reaches the caller.
            return await new HospitalizationReviewDB(strConnectionString, configuration).CreateTeamsMeetingAsync(eventRequest);
        }

        public async Task<List<AHCCounsellingDropdown>> AHCCounsellingDropdownList(AHCCounsellingDropdown aHCCounselling)
        {
            List<AHCCounsellingDropdown> list = new List<AHCCounsellingDropdown>();
            try
            {
                // Only the session organisation is sent, and unlike most calls here its value is
                // passed as it is rather than as text.
                var result = await clConnObj.ExecuteSQLAsync<AHCCounsellingDropdown>("[sExamination].[pAHCCounsellingDropdownListGet]", CommandType.StoredProcedure,
                new[]
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                });
                list = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return list;
        }

        public async Task<DataSet> AHCSubmitCounseling(AHCCounsellingMaster aHCCounselling)
        {
            // The model's Id is sent as the provider appointment id, and organisation and creating
            // user are taken from the model rather than the session. CounsellingDate goes as
            // NVarChar text, so its format is whatever string the model carries.
            return await GetDataSet("[sSupport].[pAHCSubmitCounseling]",
                clConnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.BigInt, aHCCounselling.Id.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, aHCCounselling.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rCounsellingRemarkId", SqlDbType.BigInt, aHCCounselling.CounsellingRemarkId.ToString()),
                clConnObj.GetSqlParam("@rCounsellingRemark", SqlDbType.NVarChar, aHCCounselling.CounsellingRemark),
                clConnObj.GetSqlParam("@rCounsellingDate", SqlDbType.NVarChar, aHCCounselling.CounsellingDate),
                clConnObj.GetSqlParam("@rIsCounsellingDone", SqlDbType.Int, aHCCounselling.IsCounsellingDone.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, aHCCounselling.CreatedUserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, aHCCounselling.OrgId.ToString()));
        }

        public async Task<DataSet> SubmitDocumentReuploadRemark(AHCCounsellingMaster aHCCounselling)
        {
            // Again the model's Id is the provider appointment id, and only the remark travels
            // with it.
            return await GetDataSet("[sExamination].[pSubmitDocumentReuploadRemark]",
                clConnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.BigInt, aHCCounselling.Id.ToString()),
                clConnObj.GetSqlParam("@rDocumentReuploadRemark", SqlDbType.NVarChar, aHCCounselling.DocumentReuploadRemark));
        }

        /// <summary>
        /// These four reads send no parameters at all, not even the session organisation.
        /// </summary>
        public async Task<DataSet> AHCGetReferToDoctorAppointment() => await GetDataSet("[sSupport].[pGetReferToDoctorAppointment]");

        public async Task<DataSet> AHCGetDoctorReferToCounsellingFilter() => await GetDataSet("[sSupport].[pGetDoctorReferToCounselling]");

        public async Task<DataSet> GetReferToDoctorCentralTeam() => await GetDataSet("[sSupport].[pGetReferToDoctorCentralTeam]");

        public async Task<DataSet> GetDoctorCentralCounsellingTeam() => await GetDataSet("[sSupport].[pGetDoctorCentralCounsellingTeam]");

        public async Task<DataSet> GetHealthIndicatorBasedOnSiteDoctor(long employeeId)
        {
            // The employee id comes from the caller and the organisation from the session.
            return await GetDataSet("[sSupport].[pGetHealthIndicatorBasedOnSiteDoctor]",
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, employeeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
        }

        public async Task<int> AHCCounsellingReferDoctor(AHCCounsellingMaster aHCCounselling)
        {
            int result = 0;
            try
            {
                // One call carries the whole strXML batch together with a single doctor and
                // status, and organisation and user come from the model.
                var value = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAHCCounsellingReferDoctor]", CommandType.StoredProcedure,
                new[]
                {
                    clConnObj.GetSqlParam("@rstrXML", SqlDbType.NVarChar, aHCCounselling.strXML),
                    clConnObj.GetSqlParam("@rDoctorId", SqlDbType.BigInt, aHCCounselling.DoctorId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, aHCCounselling.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, aHCCounselling.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, aHCCounselling.OrgId.ToString())
                });
                // Convert.ToInt32 turns a null scalar into 0 and throws on non-numeric text. That
                // throw, like any failure of the call, is caught below, so 0 is returned for a
                // failure, for no result and for a real 0 alike.
                result = Convert.ToInt32(value);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// This call is synchronous and has no catch, so a database failure reaches the caller.
        /// IsObsolete is sent as the text "False".
        /// </summary>
        public DataSet BindAllOtherDropdownList()
        {
            return clConnObj.getDataSet("[sSupport].[pBindAllOtherDropdownList]",
                new[]
                {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString())
                });
        }

        public async Task<DataSet> DeleteDocumentFromAHCReportReviewAndExamination(AHCCounsellingMaster aHCCounselling)
        {
            // The updating user is the session user rather than a value on the model, and SetupId
            // is passed as text.
            return await GetDataSet("[sSupport].[pDeleteDocumentFromAHCReportReviewAndExamination]",
                clConnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.BigInt, aHCCounselling.Id.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.NVarChar, aHCCounselling.SetupId),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, aHCCounselling.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
        }

        /// <summary>
        /// On failure this returns a DataSet with no tables, so any caller that reads Tables[0]
        /// must check Tables.Count first.
        /// </summary>
        private async Task<DataSet> GetDataSet(string procedure, params SqlParameter[] parameters)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync(procedure, CommandType.StoredProcedure, parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
    }
}
