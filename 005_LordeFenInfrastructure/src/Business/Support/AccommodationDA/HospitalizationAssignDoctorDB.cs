/*
 * Reads and saves which doctor a hospitalisation assignment goes to, and serves the lookups its
 * screen needs, all through stored procedures. ListGet and Save send one fixed parameter set, used
 * by both the older and the "New" procedures. Where a search has no positive organisation id, the
 * signed-in user's organisation is used, or 0 when no profile is set. The lookups that take no
 * organisation use the same fallback. Scalar answers are parsed to long, with 0 for anything that
 * is not numeric.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace LordeFen.Infrastructure.Business.Support.AccommodationDA
{
    /// <summary>
    /// Which doctor a hospitalisation of an assign type and sub-type goes to. The "New" members are the
    /// mapping by location (business, sub-business, location, sub-location, state) that the newer screens use.
    /// </summary>
    public class HospitalizationAssignDoctorDB
    {
        /// <summary>
        /// Connection settings handed to each clConn that clConnObj builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        /// <summary>
        /// The configuration is stored with the connection settings.
        /// </summary>
        public HospitalizationAssignDoctorDB(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration)
        {
            strConnectionString = _strConnectionString;
            configuration = _configuration;
        }

        /// <summary>
        /// Builds a new clConn on every read. P reads it too, so each parameter comes from its own
        /// instance.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// Short form for building one parameter, which keeps the long parameter lists readable.
        /// </summary>
        private SqlParameter P(string name, SqlDbType type, object value) => clConnObj.GetSqlParam(name, type, value);

        public async Task<List<SelectListItem>> LoadAssignSubType(long assignTypeId)
        {
            // The ?. and ?? operators give org 0 instead of throwing when the session has no user
            // profile.
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sHospitalization].[pAssignSubTypeGet]", CommandType.StoredProcedure,
                P("@rAssignTypeId", SqlDbType.BigInt, assignTypeId), P("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile?.OrgId ?? 0))).ToList();
        }

        /// <summary>
        /// Both list methods go through ListGet, so they send the same twelve parameters. Only the
        /// procedure differs.
        /// </summary>
        public Task<List<HospitalzationAssignDoctor>> HospitalizationAssignDoctorListGet(HospitalzationAssignDoctor search) => ListGet("[sHospitalization].[pHospitalizationAssignDoctorGet]", search);

        public Task<List<HospitalzationAssignDoctor>> HospitalizationAssignDoctorListGetNew(HospitalzationAssignDoctor search) => ListGet("[sHospitalization].[pHospitalizationAssignDoctorNewGet]", search);

        /// <summary>
        /// Saves the mapping; answers its id, or the procedure's code (11 when the mapping exists already).
        /// </summary>
        public Task<long> HospitalzationAssignDoctorAdd(HospitalzationAssignDoctor data) => Save("[sHospitalization].[pHospitalizationAssignDoctorAddOrUpdate]", data);

        /// <summary>
        /// Sends the same parameters as HospitalzationAssignDoctorAdd through Save, only to the New
        /// procedure. The answer is parsed the same way.
        /// </summary>
        public Task<long> HospitalzationAssignDoctorAddNew(HospitalzationAssignDoctor data) => Save("[sHospitalization].[pHospitalizationAssignDoctorNewAddOrUpdate]", data);

        /// <summary>
        /// The employee of a code at an organisation and store location (0 when none).
        /// </summary>
        public async Task<long> GetEmployeeIdFromCode(string employeeCode, int orgId, long storeLocationId)
        {
            string id = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pEmployeeIdGetByCode]", CommandType.StoredProcedure,
                P("@rCode", SqlDbType.NVarChar, employeeCode), P("@rOrgId", SqlDbType.Int, orgId), P("@rStoreLocationId", SqlDbType.BigInt, storeLocationId));
            // A null or non-numeric scalar gives 0, so 0 means no employee was found for that
            // code.
            return long.TryParse(id, out long result) ? result : 0;
        }

        public async Task<List<EmployeeSearch>> GetEmployeeDetails(EmployeeSearch search)
        {
            // A positive search.OrgId wins. Otherwise the session's org is used, or 0. PageIndex
            // is passed as given.
            return (await clConnObj.ExecuteSQLAsync<EmployeeSearch>("[sHospitalization].[pAssignDoctorEmployeeGet]", CommandType.StoredProcedure,
                P("@rOrgId", SqlDbType.Int, search.OrgId > 0 ? search.OrgId : SecuritySession.UserProfile?.OrgId ?? 0),
                P("@rEmployeeId", SqlDbType.BigInt, search.EmployeeId), P("@rFirstName", SqlDbType.NVarChar, search.FirstName),
                P("@rLastName", SqlDbType.NVarChar, search.LastName), P("@rDesignationId", SqlDbType.Int, search.DesignationId),
                P("@rPageIndex", SqlDbType.Int, search.PageIndex))).ToList();
        }

        /// <summary>
        /// The drop-downs of the screen (assign types, designations, doctors), one table each.
        /// </summary>
        public DataSet BindDropDowns()
        {
            // Unlike the other calls, this runs synchronously and returns the whole DataSet. Its
            // only parameter is the session's org or 0.
            return clConnObj.getDataSet("[sHospitalization].[pAssignDoctorDropDownGet]", P("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile?.OrgId ?? 0));
        }

        /// <summary>
        /// Shared by both list methods. Search fields are passed as they stand, apart from the
        /// organisation fallback.
        /// </summary>
        private async Task<List<HospitalzationAssignDoctor>> ListGet(string procedure, HospitalzationAssignDoctor search)
        {
            return (await clConnObj.ExecuteSQLAsync<HospitalzationAssignDoctor>(procedure, CommandType.StoredProcedure,
                P("@rId", SqlDbType.Int, search.Id), P("@rOrgId", SqlDbType.Int, search.OrgId > 0 ? search.OrgId : SecuritySession.UserProfile?.OrgId ?? 0),
                P("@rAssignTypeId", SqlDbType.BigInt, search.AssignTypeId), P("@rAssignSubTypeId", SqlDbType.BigInt, search.AssignSubTypeId),
                P("@rDoctorEmployeeId", SqlDbType.BigInt, search.DoctorEmployeeId), P("@rDesignationId", SqlDbType.BigInt, search.DesignationId),
                P("@rBusinessId", SqlDbType.BigInt, search.BusinessId), P("@rSubBusinessId", SqlDbType.BigInt, search.SubBusinessId),
                P("@rLocationId", SqlDbType.BigInt, search.LocationId), P("@rSubLocationId", SqlDbType.BigInt, search.SubLocationId),
                P("@rStateId", SqlDbType.BigInt, search.StateId), P("@rIsObsolete", SqlDbType.Bit, search.IsObsolete))).ToList();
        }

        private async Task<long> Save(string procedure, HospitalzationAssignDoctor data)
        {
            string id = await clConnObj.ExecuteSQLScalarAsync(procedure, CommandType.StoredProcedure,
                P("@rId", SqlDbType.Int, data.Id), P("@rOrgId", SqlDbType.Int, data.OrgId),
                P("@rAssignTypeId", SqlDbType.BigInt, data.AssignTypeId), P("@rAssignSubTypeId", SqlDbType.BigInt, data.AssignSubTypeId),
                P("@rDoctorEmployeeId", SqlDbType.BigInt, data.DoctorEmployeeId), P("@rDesignationId", SqlDbType.BigInt, data.DesignationId),
                P("@rBusinessId", SqlDbType.BigInt, data.BusinessId), P("@rSubBusinessId", SqlDbType.BigInt, data.SubBusinessId),
                P("@rLocationId", SqlDbType.BigInt, data.LocationId), P("@rSubLocationId", SqlDbType.BigInt, data.SubLocationId),
                P("@rStateId", SqlDbType.BigInt, data.StateId), P("@rIsObsolete", SqlDbType.Bit, data.IsObsolete),
                P("@rUserId", SqlDbType.BigInt, data.Id > 0 ? data.UpdatedUserId : data.CreatedUserId));
            // A null or non-numeric answer gives 0. Any numeric answer, whether an id or a status
            // code, comes back unchanged.
            return long.TryParse(id, out long result) ? result : 0;
        }
    }
}
