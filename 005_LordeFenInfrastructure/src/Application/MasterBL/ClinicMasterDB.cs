/*
 * Saves, lists and deletes clinics and the doctor detail rows attached to each clinic, using six
 * stored procedures run through a clConn built from the injected connection-string options. Every
 * method catches and logs its own exceptions, so callers never see them. Instead they get 0, an
 * empty list or an empty string. The doctor details go to the database as one JSON array in a
 * single parameter, not one row at a time. InsertDoctorDetailsBulk is a thin int-keyed entry point
 * into that same upsert.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core.Application.MasterBE;
namespace LordeFen.Infrastructure.Application.MasterBL
{
    public class ClinicMasterDB
    {
        /// <summary>
        /// This options object is the only state the class keeps. It is passed to every clConn
        /// created below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// A new clConn is constructed on every read of this property, including once per
        /// GetSqlParam argument.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public ClinicMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #region  Constants
        /// <summary>
        /// A single add-update procedure both inserts and updates a clinic, and another does the
        /// same for doctor detail rows.
        /// </summary>
        const string _ClinicMasterAddUpdate = "sCommon.pClinicMasterAddUpdate";
        const string _ClinicMasterGet = "sCommon.pClinicMasterGet";
        const string _ClinicMasterDelete = "sCommon.pClinicMasterDelete";
        const string _ClinicDoctorDetailGet = "sCommon.pClinicDoctorDetailGet";
        const string _ClinicDoctorDetailDelete = "sCommon.pClinicDoctorDetailDelete";
        const string _ClinicDoctorDetailAddUpdate = "sCommon.pClinicDoctorDetailAddUpdate";
        #endregion

        /// <summary>
        /// Sends the clinic's identity, location, audit user ids, address and contact fields in one
        /// call. Returns the scalar as an int. Result starts at 0 and stays 0 when the call throws,
        /// so a caller gets 0 both for a logged exception and for a null scalar.
        /// </summary>
        public async Task<int> SaveClinic(ClinicMaster clinicMaster)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _ClinicMasterAddUpdate,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, clinicMaster.LocationId.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, clinicMaster.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, clinicMaster.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, clinicMaster.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, clinicMaster.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, clinicMaster.Title),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, clinicMaster.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, clinicMaster.CreatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, clinicMaster.UpdatedUserId.ToString()),
                            clConnObj.GetSqlParam("@rAddressId", SqlDbType.Int, clinicMaster.AddressId.ToString()),
                            clConnObj.GetSqlParam("@rContactId", SqlDbType.Int, clinicMaster.ContactId.ToString()),
                            clConnObj.GetSqlParam("@rCityId", SqlDbType.Int, clinicMaster.CityId.ToString()),
                            clConnObj.GetSqlParam("@rStreetOne", SqlDbType.NVarChar, clinicMaster.StreetOne),
                            clConnObj.GetSqlParam("@rStreetTwo", SqlDbType.NVarChar, clinicMaster.StreetTwo),
                            clConnObj.GetSqlParam("@rStreetThree", SqlDbType.NVarChar, clinicMaster.StreetThree),
                            clConnObj.GetSqlParam("@rStreetFour", SqlDbType.NVarChar, clinicMaster.StreetFour),
                            clConnObj.GetSqlParam("@rPinCode", SqlDbType.NVarChar, clinicMaster.PinCode),
                            clConnObj.GetSqlParam("@rEmail", SqlDbType.NVarChar, clinicMaster.Email),
                            clConnObj.GetSqlParam("@rTelephoneNumber", SqlDbType.NVarChar, clinicMaster.TelephoneNumber),
                            clConnObj.GetSqlParam("@rMobilePhoneNumber", SqlDbType.NVarChar, clinicMaster.MobilePhoneNumber),
                            clConnObj.GetSqlParam("@rFaxNo", SqlDbType.Int, clinicMaster.FaxNo.ToString()),
                            clConnObj.GetSqlParam("@rCountryId", SqlDbType.Int, clinicMaster.CountryId.ToString()),
                            clConnObj.GetSqlParam("@rStateId", SqlDbType.Int, clinicMaster.StateId.ToString()),
                            clConnObj.GetSqlParam("@rPrimaryEmail", SqlDbType.NVarChar, clinicMaster.PrimaryEmail),
                            clConnObj.GetSqlParam("@rSecondaryEmail", SqlDbType.NVarChar, clinicMaster.SecondaryEmail),
                            clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, clinicMaster.AreaId.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// Filters by org, id, code and title taken from the passed clinic. Because the list starts
        /// empty, a thrown exception gives an empty list instead of null.
        /// </summary>
        public async Task<List<ClinicMaster>> GetAllClinics(ClinicMaster clinicMaster)
        {
            List<ClinicMaster> ClinicList = new List<ClinicMaster>();
            try
            {
                ClinicList = (await clConnObj.ExecuteSQLAsync<ClinicMaster>
                            (_ClinicMasterGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, clinicMaster.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, clinicMaster.Id.ToString()),
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, clinicMaster.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, clinicMaster.Title))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return ClinicList;
        }

        /// <summary>
        /// Returns the delete procedure's scalar as an int, or 0 if the call throws.
        /// </summary>
        public async Task<int> DeleteRecord(int orgId, int id)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _ClinicMasterDelete,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString())));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// The clinicMasterId string is passed untouched as the value of an Int parameter. The list
        /// starts empty, so a failure gives an empty list.
        /// </summary>
        public async Task<List<DoctorDetailBE>> GetAllClinicsDetails(string clinicMasterId)
        {
            List<DoctorDetailBE> DoctorList = new List<DoctorDetailBE>();
            try
            {
                DoctorList = (await clConnObj.ExecuteSQLAsync<DoctorDetailBE>
                            (_ClinicDoctorDetailGet,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rClinicMasterId", SqlDbType.Int, clinicMasterId))).ToList();
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return DoctorList;
        }

        /// <summary>
        /// Deletes one doctor detail row by id, which arrives as a string. Returns the scalar as an
        /// int, or 0 on an exception.
        /// </summary>
        public async Task<int> DeleteClinicDetailRecord(string id)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(
                            _ClinicDoctorDetailDelete,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, id)));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }

        /// <summary>
        /// Turns the int id into a string, for example 12 becomes "12", and hands off to
        /// UpsertDoctorDetailsBulk. Result and error handling are unchanged.
        /// </summary>
        public async Task<string> InsertDoctorDetailsBulk(int clinicMasterId, List<DoctorDetailBE> doctorDetails)
        {
            return await UpsertDoctorDetailsBulk(clinicMasterId.ToString(), doctorDetails);
        }

        /// <summary>
        /// Returns Convert.ToString of the scalar. A null scalar becomes an empty string, and a
        /// thrown exception also leaves the result empty.
        /// </summary>
        public async Task<string> UpsertDoctorDetailsBulk(string clinicMasterId, List<DoctorDetailBE> doctorDetails)
        {
            string Result = string.Empty;
            try
            {
                // A null doctorDetails is swapped for an empty list, so the procedure receives
                // "[]" rather than "null". Every item is serialised into one NVarChar value, so
                // the whole batch goes in a single round trip.
                Result = Convert.ToString(await clConnObj.ExecuteSQLScalarAsync(
                            _ClinicDoctorDetailAddUpdate,
                            CommandType.StoredProcedure,
                            clConnObj.GetSqlParam("@rClinicMasterId", SqlDbType.Int, clinicMasterId),
                            clConnObj.GetSqlParam("@rDoctorDetails", SqlDbType.NVarChar, JsonConvert.SerializeObject(doctorDetails ?? new List<DoctorDetailBE>()))));
            }
            catch (Exception Exp)
            {
                Log.Error(Exp, Exp.Message);
            }
            return Result;
        }
    }
}
