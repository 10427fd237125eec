/*
 * Reads employee, affiliated hospital and doctor, health indicator, location and Cobotics data
 * from SQL Server stored procedures. Each public method builds its parameters from the request and
 * calls the database through clOnnObj. The typed list methods wrap the rows in a reply, set its
 * status through Status, and catch and log every error; the DataSet and DataTable methods return
 * the raw result and let exceptions reach the caller. CountryDropDownList, FirstTable and
 * CoboticsList hold the calls that several public methods share.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Employee, affiliated hospital/doctor and location look-ups for the mobile app and the
    /// employee data API.
    /// </summary>
    public class EmployeeSearchService
    {
        /// <summary>
        /// Connection options; besides building connections, their Value.OrgId supplies the
        /// organisation for HealthIndicatorDropDownListGet.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public EmployeeSearchService(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property builds a new clConn from the options, so one method call
        /// creates several instances (one for the query and one per GetSqlParam), and none is kept
        /// between calls.
        /// </summary>
        public clConn clOnnObj => new clConn(strConnectionString);

        /// <summary>
        /// Searches employees by organisation, store location, code and name, sending a null code
        /// or name as an empty string. A null result is turned into an empty list, so the reply
        /// gets status 3 instead of failing.
        /// </summary>
        public async Task<EmployeeSearchList> EmployeeSearchGet(EmployeeSearchIn employeeSearchIn)
        {
            EmployeeSearchList employeeSearchList = new EmployeeSearchList();
            try
            {
                var result = await clOnnObj.ExecuteSQLAsync<EmployeeSearchOut>("[sHrm].[pMobEmployeeSearchGet]", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, employeeSearchIn.OrgId),
                    clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, employeeSearchIn.StoreLocationId),
                    clOnnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, employeeSearchIn.EmployeeCode ?? ""),
                    clOnnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, employeeSearchIn.EmployeeName ?? ""));
                employeeSearchList.EmployeeSearchOut = result?.ToList() ?? new List<EmployeeSearchOut>();
                (employeeSearchList.StatusCode, employeeSearchList.StatusMessage) = Status(employeeSearchList.EmployeeSearchOut.Count);
            }
            catch (Exception ex)
            {
                // Any failure, from the database or from mapping the rows, is logged and turned
                // into status -1, so the caller gets a reply object rather than an exception.
                Log.Error(ex, ex.Message);
                (employeeSearchList.StatusCode, employeeSearchList.StatusMessage) = Status(-1);
            }
            return employeeSearchList;
        }

        /// <summary>
        /// Filters affiliated hospitals by organisation, country, state, service, city, name and
        /// cashless flag; each value is sent as given, except that null texts become empty strings.
        /// </summary>
        public async Task<AffiliatedHospitalList> AffiliatedHospitalListGet(AffiliatedHospitalIn affiliatedHospitalIn)
        {
            AffiliatedHospitalList affiliatedHospitalList = new AffiliatedHospitalList();
            try
            {
                var result = await clOnnObj.ExecuteSQLAsync<AffiliatedHospitalOut>("[sSupport].[pMobAffiliatedHospitalListGet]", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, affiliatedHospitalIn.OrgId),
                    clOnnObj.GetSqlParam("@rCountryId", SqlDbType.Int, affiliatedHospitalIn.CountryId),
                    clOnnObj.GetSqlParam("@rStateId", SqlDbType.Int, affiliatedHospitalIn.StateId),
                    clOnnObj.GetSqlParam("@rAffiliatedServiceId", SqlDbType.Int, affiliatedHospitalIn.AffiliatedServiceId),
                    clOnnObj.GetSqlParam("@rCity", SqlDbType.NVarChar, affiliatedHospitalIn.City ?? ""),
                    clOnnObj.GetSqlParam("@rHospitalName", SqlDbType.NVarChar, affiliatedHospitalIn.HospitalName ?? ""),
                    clOnnObj.GetSqlParam("@rCashLess", SqlDbType.Int, affiliatedHospitalIn.CashLess));
                affiliatedHospitalList.AffiliatedHospitalOut = result?.ToList() ?? new List<AffiliatedHospitalOut>();
                (affiliatedHospitalList.StatusCode, affiliatedHospitalList.StatusMessage) = Status(affiliatedHospitalList.AffiliatedHospitalOut.Count);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                (affiliatedHospitalList.StatusCode, affiliatedHospitalList.StatusMessage) = Status(-1);
            }
            return affiliatedHospitalList;
        }

        /// <summary>
        /// Lists the doctors of one affiliated hospital, with the same null-result and status rules
        /// as the other list methods.
        /// </summary>
        public async Task<AffiliatedDoctorList> AffiliatedDoctorListGet(AffiliatedDoctorIn affiliatedDoctorIn)
        {
            AffiliatedDoctorList affiliatedDoctorList = new AffiliatedDoctorList();
            try
            {
                var result = await clOnnObj.ExecuteSQLAsync<AffiliatedDoctorOut>("[sSupport].[pMobAffiliatedDoctorListGet]", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rAffiliatedHospitalId", SqlDbType.Int, affiliatedDoctorIn.AffiliatedHospitalId));
                affiliatedDoctorList.AffiliatedDoctorOut = result?.ToList() ?? new List<AffiliatedDoctorOut>();
                (affiliatedDoctorList.StatusCode, affiliatedDoctorList.StatusMessage) = Status(affiliatedDoctorList.AffiliatedDoctorOut.Count);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                (affiliatedDoctorList.StatusCode, affiliatedDoctorList.StatusMessage) = Status(-1);
            }
            return affiliatedDoctorList;
        }

        /// <summary>
        /// Takes no request: the organisation comes from the configured options, so every caller
        /// gets the indicator list of that one organisation.
        /// </summary>
        public async Task<HealthIndicatorDropDownList> HealthIndicatorDropDownListGet()
        {
            HealthIndicatorDropDownList healthIndicatorDropDownList = new HealthIndicatorDropDownList();
            try
            {
                var result = await clOnnObj.ExecuteSQLAsync<HealthIndicatorDropDownOut>("[sExamination].[pMobHealthIndicatorDropDownListGet]", CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, strConnectionString.Value.OrgId));
                healthIndicatorDropDownList.HealthIndicatorDropDownOut = result?.ToList() ?? new List<HealthIndicatorDropDownOut>();
                (healthIndicatorDropDownList.StatusCode, healthIndicatorDropDownList.StatusMessage) = Status(healthIndicatorDropDownList.HealthIndicatorDropDownOut.Count);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                (healthIndicatorDropDownList.StatusCode, healthIndicatorDropDownList.StatusMessage) = Status(-1);
            }
            return healthIndicatorDropDownList;
        }

        /// <summary>
        /// Countries, states and affiliated services in three tables.
        /// </summary>
        public Task<CountryDropDownList> CountryDropDownListGet(CountryDropDownIn countryDropDownIn)
        {
            return CountryDropDownList("[sSupport].[pMobCountryStateDropDownListGet]", countryDropDownIn);
        }

        /// <summary>
        /// Same mapping and status rules as CountryDropDownListGet; only the procedure differs.
        /// </summary>
        public Task<CountryDropDownList> CountryStateDropDownListForAppointment(CountryDropDownIn countryDropDownIn)
        {
            return CountryDropDownList("[sSupport].[pMobCountryStateDropDownListForAppointmentGet]", countryDropDownIn);
        }

        /// <summary>
        /// Returns the procedure's DataSet unchanged and has no try/catch, so database errors reach
        /// the caller; a null city filter is sent as an empty string.
        /// </summary>
        public async Task<DataSet> GetCityList(CityDropDownIn cityDropDownIn)
        {
            return await clOnnObj.getDataSetAsync("[sSupport].[pMobCityListGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, cityDropDownIn.OrgId),
                clOnnObj.GetSqlParam("@rCountryId", SqlDbType.Int, cityDropDownIn.CountryId),
                clOnnObj.GetSqlParam("@rStateId", SqlDbType.Int, cityDropDownIn.StateId),
                clOnnObj.GetSqlParam("@rCity", SqlDbType.NVarChar, cityDropDownIn.City ?? ""));
        }

        /// <summary>
        /// Works like GetCityList, with the hospital title as the text filter.
        /// </summary>
        public async Task<DataSet> GetHospitalList(HospitalDropDownIn hospitalDropDownIn)
        {
            return await clOnnObj.getDataSetAsync("[sSupport].[pMobHospitalListGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, hospitalDropDownIn.OrgId),
                clOnnObj.GetSqlParam("@rCountryId", SqlDbType.Int, hospitalDropDownIn.CountryId),
                clOnnObj.GetSqlParam("@rStateId", SqlDbType.Int, hospitalDropDownIn.StateId),
                clOnnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, hospitalDropDownIn.Title ?? ""));
        }

        /// <summary>
        /// Reads by organisation and employee code through FirstTable, so a procedure that returns
        /// no result set gives an empty DataTable.
        /// </summary>
        public Task<DataTable> GetEmployeeHealthIndex(HealthIndexSearchIn healthIndexSearchIn)
        {
            return FirstTable("[sExamination].[pEmployeeHealthIndexGet]", healthIndexSearchIn.OrgId, healthIndexSearchIn.EmployeeCode);
        }

        public Task<DataTable> GetEmployeeTestParameter(HealthIndexSearchIn healthIndexSearchIn)
        {
            return FirstTable("[sExamination].[pEmployeeTestParameterGet]", healthIndexSearchIn.OrgId, healthIndexSearchIn.EmployeeCode);
        }

        /// <summary>
        /// The employee's history documents: Orgid, MTTitle, SMId, Code, Name and OpdId per row.
        /// </summary>
        public Task<DataTable> GetEmployeeDocuments(EmployeeDocumentSearchIn employeeDocumentSearchIn)
        {
            return FirstTable("[sExamination].[pEmployeeHistoryDocumentsGet]", employeeDocumentSearchIn.OrgId, employeeDocumentSearchIn.EmployeeCode);
        }

        /// <summary>
        /// Takes the first result set directly, so the procedure has to return at least one;
        /// CoboticsAHCList hands back the whole DataSet instead.
        /// </summary>
        public async Task<DataTable> CoboticsClaimIntimationList(CoboticsSearchIn coboticsSearchIn)
        {
            return (await CoboticsList("[sSupport].[pCoboticsClaimIntimationListGet]", coboticsSearchIn)).Tables[0];
        }

        public Task<DataSet> CoboticsAHCList(CoboticsSearchIn coboticsSearchIn)
        {
            return CoboticsList("[sSupport].[pCoboticsAHCListGet]", coboticsSearchIn);
        }

        /// <summary>
        /// Runs one of the two country procedures and maps up to three result sets by position:
        /// table 0 to countries, table 1 to states with their CountryId, table 2 to affiliated
        /// services. A list whose table is missing is not assigned. The status counts countries
        /// only, so states or services without any countries still give status 3.
        /// </summary>
        private async Task<CountryDropDownList> CountryDropDownList(string procedure, CountryDropDownIn countryDropDownIn)
        {
            CountryDropDownList countryDropDownList = new CountryDropDownList();
            try
            {
                DataSet ds = await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, countryDropDownIn.OrgId),
                    clOnnObj.GetSqlParam("@rIsBloodBankDirectory", SqlDbType.Bit, countryDropDownIn.isBloodBankDirectory.ToString()));
                if (ds.Tables.Count > 0)
                {
                    // Convert.ToInt32 throws on a DBNull id, which ends in the catch with status
                    // -1, whereas Convert.ToString turns a null name into an empty string.
                    countryDropDownList.CountryList = ds.Tables[0].AsEnumerable().Select(row => new CountryDropDownOut { CountryId = Convert.ToInt32(row["CountryId"]), CountryName = Convert.ToString(row["CountryName"]) }).ToList();
                }
                if (ds.Tables.Count > 1)
                {
                    countryDropDownList.StateList = ds.Tables[1].AsEnumerable().Select(row => new StateDropDownOut { StateId = Convert.ToInt32(row["StateId"]), StateName = Convert.ToString(row["StateName"]), CountryId = Convert.ToInt32(row["CountryId"]) }).ToList();
                }
                if (ds.Tables.Count > 2)
                {
                    countryDropDownList.AffiliatedServiceList = ds.Tables[2].AsEnumerable().Select(row => new AffiliatedServiceDropDownOut { Id = Convert.ToInt32(row["Id"]), Title = Convert.ToString(row["Title"]) }).ToList();
                }
                (countryDropDownList.StatusCode, countryDropDownList.StatusMessage) = Status(countryDropDownList.CountryList.Count);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                (countryDropDownList.StatusCode, countryDropDownList.StatusMessage) = Status(-1);
            }
            return countryDropDownList;
        }

        /// <summary>
        /// Shared by the health index, test parameter and document methods. The employee code is
        /// passed as given, without the empty-string default the list methods use, and a procedure
        /// that returns no result set yields an empty DataTable instead of an error.
        /// </summary>
        private async Task<DataTable> FirstTable(string procedure, int orgId, string employeeCode)
        {
            DataSet ds = await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                clOnnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, employeeCode));
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>
        /// Both dates are formatted as yyyy-MM-dd before they are sent, so only the date part goes
        /// in: a FromDate at 09:45 loses its time of day.
        /// </summary>
        private async Task<DataSet> CoboticsList(string procedure, CoboticsSearchIn coboticsSearchIn)
        {
            return await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, coboticsSearchIn.OrgId),
                clOnnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, coboticsSearchIn.FromDate.ToString("yyyy-MM-dd")),
                clOnnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, coboticsSearchIn.ToDate.ToString("yyyy-MM-dd")));
        }

        /// <summary>
        /// 1 "Success" with rows, 3 "No Record Found" without, -1 on failure.
        /// </summary>
        private static (int, string) Status(int rows)
        {
            // Worked values: Status(12) gives (1, "Success"), Status(0) gives (3, "No Record
            // Found"), and the catch blocks pass -1 for the failure message; any negative count
            // counts as a failure.
            return rows < 0 ? (-1, "Request failure, please contact to system administrator.") : rows == 0 ? (3, "No Record Found") : (1, "Success");
        }
    }
}
