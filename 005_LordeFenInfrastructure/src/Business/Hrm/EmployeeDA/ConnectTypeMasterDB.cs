/*
 * Wraps SQL Server stored procedures for connect-type masters and for affiliated hospitals,
 * services and doctors behind async methods. Every method builds a SqlParameter array, usually
 * turning each value into a string with ToString and tagging it with a SqlDbType. It then runs one
 * procedure through the clConn helper. Insert, update and delete methods read a single scalar and
 * convert it to int, while the get methods map result rows onto ConnectTypeMaster. The one
 * ConnectTypeMaster type carries the fields for all four kinds of record, and each method reads
 * only the properties its procedure needs. Apart from the injected connection options nothing is
 * shared, and the methods can be called in any order.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
    /// <summary>
    /// Every public method catches all exceptions itself, so a caller sees a failure only as a 0
    /// result or an empty list, with the details written to the Serilog log.
    /// </summary>
    public class ConnectTypeMasterDB
    {
        /// <summary>
        /// The only field, set once by the constructor and read each time clConnObj builds a new
        /// clConn.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// The first three names point at the sHrm connect-type add, modify and get procedures,
        /// used by InsertConnectTypeMaster, UpdateConnectTypeMaster and
        /// GetConnectTypeMasterDetails.
        /// </summary>
        const string _InsertEmployeeDesignationMasterData = "sHrm.pConnectTypeMasterAdd";
        const string _UpdateEmployeeDesignationMasterData = "sHrm.pConnectTypeMasterModify";
        const string _GetEmployeeDesignationMasterData = "sHrm.pConnectTypeMasterGet";
        /// <summary>
        /// The rest point at sSupport procedures for affiliated hospitals, doctors and services;
        /// the delete methods further down give their procedure names inline instead.
        /// </summary>
        const string _InsertAffiliatedHospitalMasterData = "sSupport.pAffiliatedHospitalMasterAdd";
        const string _GetAffiliatedHospitalMasterData = "sSupport.pAffiliatedHospitalMasterGet";
        const string _InsertAffiliatedDoctorData = "sSupport.pAffiliatedDoctorAdd";
        const string _GetAffiliatedDoctorrData = "sSupport.pAffiliatedDoctorGet";
        const string _InsertAffiliatedServiceMasterData = "sSupport.pAffiliatedServiceMasterAdd";
        const string _GetAffiliatedHospitalServiceData = "sSupport.pAffiliatedHospitalServiceMasterGet";
        /// <summary>
        /// Used For Get The DB Connection String
        /// </summary>
        private clConn clConnObj => new(strConnectionString);


        /// <summary>
        /// Db Constructor Using Get The DB Connection String
        /// </summary>
        /// <param name="_strConnectionString"></param>
        public ConnectTypeMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            // Stored as given; no connection is opened here, only later when a method reads
            // clConnObj.
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Adds a connect-type row for the given organisation and returns the procedure's scalar as
        /// an int, or 0 when that scalar is null or any step throws.
        /// </summary>
        public async Task<int> InsertConnectTypeMaster(int orgId, ConnectTypeMaster ConnectTypeMaster)
        {
            // Stays 0 if anything before the assignment below throws, and that 0 is what the
            // caller receives as the failure value.
            int ReturnValue = 0;
            try
            {
                // Each mention of clConnObj creates a new clConn from the stored options, so this
                // statement builds one for the execute call and one per parameter. A null
                // reference among the model properties read here throws during array construction,
                // before the procedure runs, and the catch turns that into a 0 result.
                var data = await clConnObj.ExecuteSQLScalarAsync(_InsertEmployeeDesignationMasterData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,ConnectTypeMaster.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,ConnectTypeMaster.Title.ToString()),
                    clConnObj.GetSqlParam("@rHealthCounsellingMainTypeId", SqlDbType.BigInt,ConnectTypeMaster.HealthCounsellingMainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,ConnectTypeMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,ConnectTypeMaster.CreatedUserId.ToString()),
                    });

                // Convert.ToInt32 turns a null scalar into 0 and throws on a value it cannot
                // convert, which the catch below also absorbs.
                ReturnValue = Convert.ToInt32(data);

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller cannot tell a failure from
                // a procedure that really returned 0.
                Log.Error(ex, ex.Message);
            }
            // The same zero-on-failure contract holds for every insert, update and delete method
            // below.
            return ReturnValue;
        }
        /// <summary>
        /// Insert Affiliated Hospital Master Details
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="ConnectTypeMaster"></param>
        /// <returns></returns>
        public async Task<int> InsertAffiliatedHospitalMaster(int orgId, ConnectTypeMaster ConnectTypeMaster)
        {
            // 0 doubles as the failure value, as in InsertConnectTypeMaster.
            int ReturnValue = 0;
            try
            {
                // Sends @rId along with the address, contact, timing, cash-less, website, e-mail
                // and service fields, so the caller fills Id on the model as well. Every
                // reference-typed property read here must be non-null for its ToString call to
                // succeed.
                var data = await clConnObj.ExecuteSQLScalarAsync(_InsertAffiliatedHospitalMasterData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,ConnectTypeMaster.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,ConnectTypeMaster.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,ConnectTypeMaster.Title.ToString()),
                    clConnObj.GetSqlParam("@rStreetOne", SqlDbType.NVarChar,ConnectTypeMaster.StreetOne.ToString()),
                    clConnObj.GetSqlParam("@rStreetTwo", SqlDbType.NVarChar,ConnectTypeMaster.StreetTwo.ToString()),
                    clConnObj.GetSqlParam("@rStreetThree", SqlDbType.NVarChar,ConnectTypeMaster.StreetThree.ToString()),
                    clConnObj.GetSqlParam("@rCity", SqlDbType.NVarChar,ConnectTypeMaster.City.ToString()),
                    clConnObj.GetSqlParam("@rZipCode", SqlDbType.NVarChar,ConnectTypeMaster.ZipCode.ToString()),
                    clConnObj.GetSqlParam("@rContactNo", SqlDbType.NVarChar,ConnectTypeMaster.ContactNo.ToString()),
                    clConnObj.GetSqlParam("@rTimings", SqlDbType.NVarChar,ConnectTypeMaster.Timings.ToString()),
                    clConnObj.GetSqlParam("@rSpeciality", SqlDbType.NVarChar,ConnectTypeMaster.Speciality.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar,ConnectTypeMaster.Remark.ToString()),
                    clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int,ConnectTypeMaster.CountryId.ToString()),
                    clConnObj.GetSqlParam("@rStateId", SqlDbType.Int,ConnectTypeMaster.StateId.ToString()),
                    clConnObj.GetSqlParam("@rIsCashLess", SqlDbType.Bit,ConnectTypeMaster.IsCashLess.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,ConnectTypeMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,ConnectTypeMaster.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rwebsite", SqlDbType.NVarChar,ConnectTypeMaster.website.ToString()),
                    clConnObj.GetSqlParam("@rEmail", SqlDbType.NVarChar,ConnectTypeMaster.Email.ToString()),
                    clConnObj.GetSqlParam("@rAffiliatedServiceId", SqlDbType.Int,ConnectTypeMaster.AffiliatedServiceId.ToString())
                    });

                // A null scalar becomes 0, and conversion failures are logged and also give 0.
                ReturnValue = Convert.ToInt32(data);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }
        /// <summary>
        /// Insert Affiliated Service Master Details
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="ConnectTypeMaster"></param>
        /// <returns></returns>
        public async Task<int> InsertAffiliatedServiceMaster(int orgId, ConnectTypeMaster ConnectTypeMaster)
        {
            int ReturnValue = 0;
            try
            {
                // The @rColorCode parameter is filled from the model's Remark property, so a
                // caller who wants to send a colour code for a service places it in Remark.
                var data = await clConnObj.ExecuteSQLScalarAsync(_InsertAffiliatedServiceMasterData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,ConnectTypeMaster.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,ConnectTypeMaster.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,ConnectTypeMaster.Title.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,ConnectTypeMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,ConnectTypeMaster.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rColorCode", SqlDbType.NVarChar,ConnectTypeMaster.Remark.ToString())
                    });

                // Same conversion and failure handling as the other insert methods.
                ReturnValue = Convert.ToInt32(data);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }
        /// <summary>
        /// Insert Affiliated Doctor Details
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="ConnectTypeMaster"></param>
        /// <returns></returns>
        public async Task<int> InsertAffiliatedDoctor(int orgId, ConnectTypeMaster ConnectTypeMaster)
        {
            int ReturnValue = 0;
            try
            {
                // Ties the doctor to a hospital through AffiliatedHospitalId. The doctor's name
                // travels in Title, and no @rCode parameter is sent.
                var data = await clConnObj.ExecuteSQLScalarAsync(_InsertAffiliatedDoctorData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,ConnectTypeMaster.Id.ToString()),
                    clConnObj.GetSqlParam("@rAffiliatedHospitalId", SqlDbType.Int,ConnectTypeMaster.AffiliatedHospitalId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,ConnectTypeMaster.Title.ToString()),
                    clConnObj.GetSqlParam("@rContactNo", SqlDbType.NVarChar,ConnectTypeMaster.ContactNo.ToString()),
                    clConnObj.GetSqlParam("@rSpeciality", SqlDbType.NVarChar,ConnectTypeMaster.Speciality.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar,ConnectTypeMaster.Remark.ToString())
                    });

                // Returns 0 on a null scalar or on any exception, as elsewhere.
                ReturnValue = Convert.ToInt32(data);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }
        /// <summary>
        /// Update ConnectTypeMaster Details
        /// </summary>
        /// <param name="ConnectTypeMaster"></param>
        /// <returns></returns>
        public async Task<int> UpdateConnectTypeMaster(ConnectTypeMaster ConnectTypeMaster)
        {
            int ReturnValue = 0;
            try
            {
                // No organisation id is sent, so the row is chosen by @rId alone, bound here as
                // BigInt. UpdatedUserId is sent where the insert sends CreatedUserId.
                var data = await clConnObj.ExecuteSQLScalarAsync(_UpdateEmployeeDesignationMasterData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,ConnectTypeMaster.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,ConnectTypeMaster.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,ConnectTypeMaster.Title.ToString()),
                    clConnObj.GetSqlParam("@rHealthCounsellingMainTypeId", SqlDbType.BigInt,ConnectTypeMaster.HealthCounsellingMainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,ConnectTypeMaster.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt,ConnectTypeMaster.UpdatedUserId.ToString())
                    });
                // A null scalar converts to 0, the same value the catch leaves on failure.
                ReturnValue = Convert.ToInt32(data);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnValue;
        }
        /// <summary>
        /// Looks up connect-type rows for an organisation filtered by id, code, title and main type
        /// id. Code and Title are passed without ToString, so a null Code or Title does not throw
        /// within this method.
        /// </summary>
        public async Task<List<ConnectTypeMaster>> GetConnectTypeMasterDetails(int orgId, int ConnectTypeMasterId,
            string Code, string Title, long HealthCounsellingMainTypeId)
        {
            // Returned unchanged, still empty, if the call or the list conversion throws, which
            // looks the same to a caller as finding no matches.
            List<ConnectTypeMaster> ConnectTypeMasterList = new List<ConnectTypeMaster>();
            try
            {
                // The result replaces the empty list only if both the await and ToList complete.
                ConnectTypeMasterList = (await clConnObj.ExecuteSQLAsync<ConnectTypeMaster>(_GetEmployeeDesignationMasterData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, ConnectTypeMasterId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                    clConnObj.GetSqlParam("@rHealthCounsellingMainTypeId", SqlDbType.BigInt, HealthCounsellingMainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title)
                    })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Never null: either the fetched rows or the empty list created above.
            return ConnectTypeMasterList;
        }

        /// <summary>
        /// Get AffiliatedHospital Master Details
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="ConnectTypeMaster"></param>
        /// <returns></returns>
        public async Task<List<ConnectTypeMaster>> GetAffiliatedHospitalMasterDetails(int orgId, ConnectTypeMaster ConnectTypeMaster)
        {
            // Same empty-list-on-failure contract as GetConnectTypeMasterDetails.
            List <ConnectTypeMaster> ConnectTypeMasterList = new List<ConnectTypeMaster>();
            try
            {
                // Filters by code, title, country, state and service taken from the model. Code
                // and Title go through ToString here, so unlike GetConnectTypeMasterDetails they
                // must be non-null.
                var data = await clConnObj.ExecuteSQLAsync<ConnectTypeMaster>(_GetAffiliatedHospitalMasterData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ConnectTypeMaster.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,ConnectTypeMaster.Title.ToString()),
                    clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, ConnectTypeMaster.CountryId.ToString()),
                    clConnObj.GetSqlParam("@rStateId", SqlDbType.Int,ConnectTypeMaster.StateId.ToString()),
                    clConnObj.GetSqlParam("@rAffiliatedServiceId", SqlDbType.Int, ConnectTypeMaster.AffiliatedServiceId.ToString())
                    });
                ConnectTypeMasterList = data.ToList();
            }
            catch (Exception ex)
            {
                // Logging only; the empty list from above is what gets returned.
                Log.Error(ex, ex.Message);
            }
            return ConnectTypeMasterList;
        }

        /// <summary>
        /// Returns affiliated hospital service rows for an organisation, filtered by the model's
        /// Code and Title only. As with the other getters, an exception yields an empty list.
        /// </summary>
        public async Task<List<ConnectTypeMaster>> GetAffiliatedHospitalServiceDetails(int orgId, ConnectTypeMaster ConnectTypeMaster)
        {
            List<ConnectTypeMaster> ConnectTypeMasterList = new List<ConnectTypeMaster>();
            try
            {
                ConnectTypeMasterList = (await clConnObj.ExecuteSQLAsync<ConnectTypeMaster>(_GetAffiliatedHospitalServiceData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ConnectTypeMaster.Code.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,ConnectTypeMaster.Title.ToString())
                    })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ConnectTypeMasterList;
        }
        /// <summary>
        /// Returns doctors for an organisation filtered by AffiliatedHospitalId and Title, the same
        /// two fields InsertAffiliatedDoctor writes alongside contact, speciality and remark.
        /// </summary>
        public async Task<List<ConnectTypeMaster>> GetAffiliatedDoctorDetails(int orgId, ConnectTypeMaster ConnectTypeMaster)
        {
            List<ConnectTypeMaster> ConnectTypeMasterList = new List<ConnectTypeMaster>();
            try
            {
                var data = await clConnObj.ExecuteSQLAsync<ConnectTypeMaster>(_GetAffiliatedDoctorrData, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rAffiliatedHospitalId", SqlDbType.Int,ConnectTypeMaster.AffiliatedHospitalId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,ConnectTypeMaster.Title.ToString())
                    
                    });
                // Materialised into a list only after the await succeeds; otherwise the empty list
                // stands.
                ConnectTypeMasterList = data.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ConnectTypeMasterList;
        }
        /// <summary>
        /// Delete Connect Type Data
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async Task<int> DeleteConnectType(int Id)
        {
            // 0 is both the failure value and whatever the procedure returns when it reports 0.
            int ReturnCode = 0;
            try
            {
                // Removal goes through the shared sCommon.pRecordRemove procedure, which is given
                // the target table by name. No organisation id is sent, so the row is picked by Id
                // alone.
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()
                    ),
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sSupport.tHealthCounsellingTypeMaster")
                }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
        /// <summary>
        /// Deletes one affiliated hospital by Id within an organisation and returns the procedure's
        /// scalar as an int, 0 on a null scalar or any logged exception.
        /// </summary>
        public async Task<int> DeleteAffiliatedHospitalMaster(int OrgId, int Id)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sSupport.pDeleteAffiliatedHospitalMaster", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()
                    ),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString())
                }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
        /// <summary>
        /// Same shape as DeleteAffiliatedHospitalMaster, sending Id and OrgId to the service delete
        /// procedure.
        /// </summary>
        public async Task<int> DeleteAffiliatedServiceMaster(int OrgId, int Id)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sSupport.pDeleteAffiliatedServiceMaster", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()
                    ),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString())
                }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
        /// <summary>
        /// Same shape again, sending Id and OrgId to the doctor delete procedure.
        /// </summary>
        public async Task<int> DeleteAffiliatedDoctorMaster(int OrgId, int Id)
        {
            int ReturnCode = 0;
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sSupport.pDeleteAffiliatedDoctor", CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()
                    ),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString())
                }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Stays 0 whenever the call throws, matching the other delete methods.
            return ReturnCode;
        }
    }
}
