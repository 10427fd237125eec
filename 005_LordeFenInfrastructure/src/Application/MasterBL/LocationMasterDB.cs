/*
 * Stores, updates, lists and limit-checks an organisation's location records by calling SQL Server
 * stored procedures through clConn. Create and update share one private method that maps every
 * LocationMaster property to a named parameter and reads back a single scalar. The list query
 * sends only the organisation, id, code, title and a wildcard flag, and maps the returned rows to
 * LocationMaster objects. Every public method catches and logs its own exceptions through Serilog
 * and returns a default value instead of throwing, so callers must read the result to tell success
 * from failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Application.MasterBE;
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class LocationMasterDB
    {
        /// <summary>
        /// Options holder passed to every clConn this class builds; it is set once in the
        /// constructor and never changed.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Each read of this property constructs a new clConn, so one method call builds several
        /// instances: one to run the procedure and one for each GetSqlParam call.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public LocationMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        /// <summary>
        /// Stored procedure names in the sCommon schema; the add and modify procedures must accept
        /// the same parameter list because SaveLocationMaster sends identical parameters to both.
        /// </summary>
        const string _LocationMasterAdd = "sCommon.pLocationMasterAdd";
        const string _LocationMasterModify = "sCommon.pLocationMasterModify";
        const string _LocationMasterGet = "sCommon.pLocationMasterGet";
        const string _LocationMasterLimitCheck = "sCommon.pLocationMasterLimitCheck";
        #endregion

        /// <summary>
        /// The organisation's check of its licensed number of locations: "-104" when no more
        /// locations may be added.
        /// </summary>
        public async Task<string> CheckLocationMasterLimit(int orgId)
        {
            // Starts empty, so a failed call returns an empty string rather than the "-104" value
            // that means the limit has been reached.
            string Result = string.Empty;
            try
            {
                // Convert.ToString turns a null scalar into an empty string, so "no row returned"
                // and a caught exception look the same to the caller.
                Result = Convert.ToString(await clConnObj.ExecuteSQLScalarAsync(
                            _LocationMasterLimitCheck,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// Sends the record to the add procedure; the int returned is whatever scalar that
        /// procedure selects, or 0 on failure.
        /// </summary>
        public async Task<int> CreateLocationMaster(LocationMaster locationMaster)
        {
            return await SaveLocationMaster(_LocationMasterAdd, locationMaster);
        }

        /// <summary>
        /// Same parameter set as creation, sent to the modify procedure, so the record's Id is what
        /// tells the database which row to change.
        /// </summary>
        public async Task<int> UpdateLocationMaster(LocationMaster locationMaster)
        {
            return await SaveLocationMaster(_LocationMasterModify, locationMaster);
        }

        /// <summary>
        /// Shared by create and update; only the procedure name differs, so a parameter added here
        /// reaches both procedures.
        /// </summary>
        private async Task<int> SaveLocationMaster(string procedure, LocationMaster locationMaster)
        {
            // Stays 0 when an exception is caught, so 0 is the caller's only sign that the save
            // failed.
            int Result = 0;
            try
            {
                // Convert.ToInt32 gives 0 for a null scalar; a DBNull or non-numeric scalar
                // throws, is logged below, and also leaves 0. The nullable LocationSubGroupId is
                // passed as null text when it has no value, while the other numeric and bool
                // fields are always sent as their ToString text, for example "True" or "False".
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            procedure,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, locationMaster.Id.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, locationMaster.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rJobId", SqlDbType.Int, locationMaster.JobId.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, locationMaster.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, locationMaster.Title),
                            clConnObj.GetSqlParam("@rStreetOne", SqlDbType.NVarChar, locationMaster.StreetOne),
                            clConnObj.GetSqlParam("@rStreetTwo", SqlDbType.NVarChar, locationMaster.StreetTwo),
                            clConnObj.GetSqlParam("@rStreetThree", SqlDbType.NVarChar, locationMaster.StreetThree),
                            clConnObj.GetSqlParam("@rZipCode", SqlDbType.NVarChar, locationMaster.ZipCode),
                            clConnObj.GetSqlParam("@rPhoneNo", SqlDbType.NVarChar, locationMaster.PhoneNo),
                            clConnObj.GetSqlParam("@rFaxNo", SqlDbType.NVarChar, locationMaster.FaxNo),
                            clConnObj.GetSqlParam("@rSmallAddress1", SqlDbType.NVarChar, locationMaster.SmallAddress1),
                            clConnObj.GetSqlParam("@rSmallAddress2", SqlDbType.NVarChar, locationMaster.SmallAddress2),
                            clConnObj.GetSqlParam("@rRegistrationNumber", SqlDbType.NVarChar, locationMaster.RegistrationNumber),
                            clConnObj.GetSqlParam("@rLicenceNumber", SqlDbType.NVarChar, locationMaster.LicenceNumber),
                            clConnObj.GetSqlParam("@rEsicNumber", SqlDbType.NVarChar, locationMaster.EsicNumber),
                            clConnObj.GetSqlParam("@rEsicAddress1", SqlDbType.NVarChar, locationMaster.EsicAddress1),
                            clConnObj.GetSqlParam("@rEsicAddress2", SqlDbType.NVarChar, locationMaster.EsicAddress2),
                            clConnObj.GetSqlParam("@rNatureOfIndustry", SqlDbType.NVarChar, locationMaster.NatureOfIndustry),
                            clConnObj.GetSqlParam("@rByProduct", SqlDbType.NVarChar, locationMaster.ByProduct),
                            clConnObj.GetSqlParam("@rDangerousOperation", SqlDbType.NVarChar, locationMaster.DangerousOperation),
                            clConnObj.GetSqlParam("@rNatureOfTest", SqlDbType.NVarChar, locationMaster.NatureOfTest),
                            clConnObj.GetSqlParam("@rRowMaterialUsed", SqlDbType.NVarChar, locationMaster.RowMaterialUsed),
                            clConnObj.GetSqlParam("@rHazardousProcess", SqlDbType.NVarChar, locationMaster.HazardousProcess),
                            clConnObj.GetSqlParam("@rCmo", SqlDbType.NVarChar, locationMaster.Cmo),
                            clConnObj.GetSqlParam("@rNicNumber", SqlDbType.NVarChar, locationMaster.NicNumber),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, locationMaster.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, locationMaster.CreatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, locationMaster.UpdatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Bit, locationMaster.IsActiveHealth.ToString()),
                            clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, locationMaster.CountryId.ToString()),
                            clConnObj.GetSqlParam("@rStateId", SqlDbType.Int, locationMaster.StateId.ToString()),
                            clConnObj.GetSqlParam("@rNatureofTestNonHazardous", SqlDbType.NVarChar, locationMaster.NatureofTestNonHazardous),
                            clConnObj.GetSqlParam("@rNameOfOccupier", SqlDbType.NVarChar, locationMaster.NameOfOccupier),
                            clConnObj.GetSqlParam("@rAddressOfOccupier", SqlDbType.NVarChar, locationMaster.AddressOfOccupier),
                            clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, locationMaster.LocationSubGroupId?.ToString()),
                            clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, locationMaster.LocationMainGroupId.ToString()),
                            clConnObj.GetSqlParam("@rNameOfOrganization", SqlDbType.NVarChar, locationMaster.NameOfOrganization),
                            clConnObj.GetSqlParam("@rFormNo", SqlDbType.NVarChar, locationMaster.FormNo),
                            clConnObj.GetSqlParam("@rFormTitle", SqlDbType.NVarChar, locationMaster.FormTitle),
                            clConnObj.GetSqlParam("@rFormDetail", SqlDbType.NVarChar, locationMaster.FormDetail),
                            clConnObj.GetSqlParam("@rPreFormNo", SqlDbType.NVarChar, locationMaster.PreFormNo),
                            clConnObj.GetSqlParam("@rPreFormTitle", SqlDbType.NVarChar, locationMaster.PreFormTitle),
                            clConnObj.GetSqlParam("@rPreFormDetail", SqlDbType.NVarChar, locationMaster.PreFormDetail),
                            clConnObj.GetSqlParam("@rComprehensiveFormNo", SqlDbType.NVarChar, locationMaster.ComprehensiveFormNo),
                            clConnObj.GetSqlParam("@rComprehensiveFormTitle", SqlDbType.NVarChar, locationMaster.ComprehensiveFormTitle),
                            clConnObj.GetSqlParam("@rComprehensiveFormDetail", SqlDbType.NVarChar, locationMaster.ComprehensiveFormDetail),
                            clConnObj.GetSqlParam("@rPreComprehensiveFormNo", SqlDbType.NVarChar, locationMaster.PreComprehensiveFormNo),
                            clConnObj.GetSqlParam("@rPreComprehensiveFormTitle", SqlDbType.NVarChar, locationMaster.PreComprehensiveFormTitle),
                            clConnObj.GetSqlParam("@rPreComprehensiveFormDetail", SqlDbType.NVarChar, locationMaster.PreComprehensiveFormDetail),
                            clConnObj.GetSqlParam("@rCertifyingSurgeon", SqlDbType.NVarChar, locationMaster.CertifyingSurgeon)));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// IsWildCardSearch is passed straight to the procedure as a bit; the matching itself
        /// happens in the database, not in this method.
        /// </summary>
        public async Task<List<LocationMaster>> GetLocationMasterList(LocationMaster locationMaster, bool IsWildCardSearch)
        {
            // Pre-built empty list, so a failed query returns an empty list rather than null.
            List<LocationMaster> LocationList = new List<LocationMaster>();
            try
            {
                // The awaited result is materialised with ToList so the caller gets a concrete
                // List that can be changed.
                LocationList = (await clConnObj.ExecuteSQLAsync<LocationMaster>
                            (_LocationMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, locationMaster.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, locationMaster.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, locationMaster.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, locationMaster.Title),
                            clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, IsWildCardSearch.ToString()))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return LocationList;
        }
    }
}
