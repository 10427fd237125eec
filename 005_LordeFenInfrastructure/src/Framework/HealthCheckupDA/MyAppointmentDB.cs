/*
 * Reads and writes health-checkup appointment data by calling SQL Server stored procedures, plus
 * one inline query, through the clConn helper. Each public method builds its own parameter list
 * from an input object or from SecuritySession.UserProfile, awaits one database call and turns the
 * rows into a list, a DataSet, a ProviderMasterList carrying a status, or a scalar id. The only
 * state kept is the injected connection-string options, so the methods share nothing and can be
 * called in any order. Failures are logged through Serilog; AddProviderAppointment rethrows, while
 * the other methods return an empty, zero or failure-status result.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static LordeFen.Core.Business.Support.HealthCheckupBE.ProviderMaster;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.FrontOfficeBE;

namespace LordeFen.Infrastructure.Framework.HealthCheckupDA
{
    public class MyAppointmentDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read of this property constructs a new clConn from the stored options, so the
        /// GetSqlParam calls and the execute call inside one method run on different instances, and
        /// nothing is cached between calls.
        /// </summary>
        private Core.Common.clConn clConnObj { get { return new Core.Common.clConn(strConnectionString); } }

        public MyAppointmentDB(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Looks up providers matching the organisation, country, state, city, hospital-name, zip
        /// and setup-group filters and attaches a status. StatusCode is 1 with Success when at
        /// least one row comes back, 3 with No Record Found when none do, and -1 with a generic
        /// message when anything throws. Callers should check StatusCode before reading
        /// ProviderMasterOut.
        /// </summary>
        public async Task<ProviderMasterList> ProviderMasterListGet(ProviderMasterIn inObj)
        {
            ProviderMasterList ProviderMasterListObj = new ProviderMasterList();
            string strStoredProcName = "[sSupport].[pMobProviderMasterListGet]";

            try
            {
                // Every filter value, text ones included, is turned into a string with ToString
                // before binding, so a null reference among them throws and ends in the -1 branch.
                var result = await clConnObj.ExecuteSQLAsync<ProviderMasterOut>(strStoredProcName, CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, inObj.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, inObj.CountryId.ToString()),
                              clConnObj.GetSqlParam("@rStateId", SqlDbType.Int, inObj.StateId.ToString()),
                              clConnObj.GetSqlParam("@rCity", SqlDbType.NVarChar, inObj.City.ToString()),
                              clConnObj.GetSqlParam("@rHospitalName", SqlDbType.NVarChar, inObj.HospitalName.ToString()),
                              clConnObj.GetSqlParam("@rZipCode", SqlDbType.NVarChar, inObj.ZipCode.ToString()),
                              clConnObj.GetSqlParam("@rSetUpGroupId", SqlDbType.BigInt, inObj.SetUpGroupId.ToString())
                              );
                ProviderMasterListObj.ProviderMasterOut = result.ToList();

                // Count can only be zero here; returning early keeps the Success status below from
                // overwriting the No Record Found status.
                if (ProviderMasterListObj.ProviderMasterOut.Count <= 0)
                {
                    ProviderMasterListObj.StatusCode = 3;
                    ProviderMasterListObj.StatusMessage = "No Record Found";
                    return ProviderMasterListObj;
                }

                ProviderMasterListObj.StatusCode = 1;
                ProviderMasterListObj.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ProviderMasterListObj.StatusCode = -1;
                ProviderMasterListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return ProviderMasterListObj;
            }

            return ProviderMasterListObj;
        }

        /// <summary>
        /// Saves one appointment through pProviderAppointmentAdd and returns the scalar the
        /// procedure selects, converted to long. Convert.ToInt64 turns a null scalar into 0. Errors
        /// are logged and then rethrown, so the caller sees the original exception.
        /// </summary>
        public async Task<long> AddProviderAppointment(ProviderAppointment providerAppointmentAddIn)
        {
            long result = 0;
            string strStoredProcName = "[sSupport].[pProviderAppointmentAdd]";
            try
            {
                // AppointmentDate goes through Convert.ToDateTime and is sent as yyyy-MM-dd text,
                // so any time-of-day part is dropped and an unparseable value throws before the
                // procedure runs. Only DeviationReason is null-coalesced to empty text;
                // PreferredTime and Remark are called with ToString and must not be null.
                result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(strStoredProcName, CommandType.StoredProcedure,
                               clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, providerAppointmentAddIn.Id.ToString()),
                               clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.Int, providerAppointmentAddIn.PatientSourceTypeId.ToString()),
                               clConnObj.GetSqlParam("@rPatientSourceId", SqlDbType.BigInt, providerAppointmentAddIn.PatientSourceId.ToString()),
                               clConnObj.GetSqlParam("@rProviderId", SqlDbType.BigInt, providerAppointmentAddIn.ProviderId.ToString()),
                               clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.Date, Convert.ToDateTime(providerAppointmentAddIn.AppointmentDate).ToString("yyyy-MM-dd")),
                               clConnObj.GetSqlParam("@rPreferredTime", SqlDbType.NVarChar, providerAppointmentAddIn.PreferredTime.ToString()),
                               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, providerAppointmentAddIn.StoreLocationId.ToString()),
                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerAppointmentAddIn.OrgId.ToString()),
                               clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, providerAppointmentAddIn.CreatedUserId.ToString()),
                               clConnObj.GetSqlParam("@rSetUpId", SqlDbType.BigInt, providerAppointmentAddIn.SetUpId.ToString()),
                               clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, providerAppointmentAddIn.StatusId.ToString()),
                               clConnObj.GetSqlParam("@rDeviationReason", SqlDbType.NVarChar, providerAppointmentAddIn.DeviationReason ?? ""),
                               clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, providerAppointmentAddIn.Remark.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace after the error has been logged.
                throw;
            }

            return result;
        }

        public async Task<DataSet> MyAppointmentListGet(ProviderAppointment providerAppointmentListIn)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sSupport].[pMyAppointmentListGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, providerAppointmentListIn.PatientSourceId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerAppointmentListIn.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        public async Task<DataSet> SetUpLocationGet(ProviderAppointment providerAppointmentListIn)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sSupport].[pSetUpLocationGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, providerAppointmentListIn.PatientSourceId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerAppointmentListIn.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSetUpGroupId", SqlDbType.Int, providerAppointmentListIn.RoundGroupId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Keyed only by StoreLocationId and OrgId; PatientSourceId is not sent here.
        /// </summary>
        public async Task<DataSet> AssignAppointerGet(ProviderAppointment providerAppointmentListIn)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sSupport].[pAssignAppointerGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, providerAppointmentListIn.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerAppointmentListIn.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Resolves the provider linked to the signed-in user. The inline query finds tUser rows
        /// for the session's UserId and OrgId with SourceTypeId 10169, takes their SourceId, and
        /// reads ProviderId from tProviderMemberMaster where Id matches. User and organisation are
        /// bound as parameters. If several rows match, the first one returned wins.
        /// </summary>
        public async Task<int> ProviderIdGet()
        {
            int? providerId = 0;
            string sqlQuery = "select ProviderId FROM sSupport.tProviderMemberMaster  WITH (NOLOCK) where Id IN (select SourceId from sSecurity.tUser where SourceTypeId = 10169 AND Id = @rUserId AND OrgId = @rOrgId)";

            try
            {
                var result = await clConnObj.ExecuteSQLAsync<int>(sqlQuery, CommandType.Text,
                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                          clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                // FirstOrDefault on a sequence of ints yields 0 when nothing matches. A result of
                // 0 therefore means no provider both for an empty result and after a logged
                // exception.
                providerId = result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return providerId == null ? 0 : providerId.Value;
        }

        /// <summary>
        /// Searches HR employees by code, name parts, mobile number and the sector, vertical,
        /// company group, company, grade, function and store-location filters. OrgId is taken from
        /// the session rather than from the search object. The text filters are passed through
        /// unchanged, so how blanks are matched is up to the procedure. Returns an empty list on
        /// failure.
        /// </summary>
        public async Task<List<EmployeeSearchDetail>> GetHrEmployeeSearchDetails(EmployeeSearch search)
        {
            List<EmployeeSearchDetail> EmployeeDataList = new List<EmployeeSearchDetail>();
            try
            {
                var sqlQuery = await clConnObj.ExecuteSQLAsync<EmployeeSearchDetail>("[sCommon].[pHrEmployeeSearchGet]", CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, search.EmployeeCode),
                              clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, search.FirstName),
                              clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, search.LastName),
                              clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, search.MiddleName),
                              clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, search.MobileNumber),
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, search.EmployeeId.ToString()),
                              clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, search.SectorId),
                              clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, search.VerticalId),
                              clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, search.CompanyGroupId),
                              clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, search.CompanyId),
                              clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, search.GradeId),
                              clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, search.FunctionId),
                              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, search.StoreLocationId));
                EmployeeDataList = sqlQuery.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeDataList;
        }

        /// <summary>
        /// A narrower variant of GetHrEmployeeSearchDetails that calls pHrVertigoEmployeeSearchGet.
        /// It sends only code, first, middle and last name, employee id and store location, with
        /// OrgId again taken from the session. Mobile number and the organisational filters are not
        /// passed.
        /// </summary>
        public async Task<List<EmployeeSearchDetail>> GetHrVertigoEmployeeSearchDetails(EmployeeSearch search)
        {
            List<EmployeeSearchDetail> EmployeeDataList = new List<EmployeeSearchDetail>();
            try
            {
                var sqlQuery = await clConnObj.ExecuteSQLAsync<EmployeeSearchDetail>("[sCommon].[pHrVertigoEmployeeSearchGet]", CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, search.EmployeeCode),
                              clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, search.FirstName),
                              clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, search.LastName),
                              clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, search.MiddleName),
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, search.EmployeeId.ToString()),
                              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, search.StoreLocationId));
                EmployeeDataList = sqlQuery.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return EmployeeDataList;
        }

    }
}
