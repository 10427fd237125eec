/*
 * Reads and writes visiting-doctor records and their visit slot rows (day number plus from/to
 * times) through sAppointment stored procedures. Every method builds a SqlParameter array through
 * clConnObj, runs one procedure, and on any exception logs it with Serilog and rethrows it. Saving
 * happens in two steps: CreateVisitingDoctor stores the doctor row, then hands the id the
 * procedure returns to CreateOtherDetails, which inserts each slot. Loading by id mirrors this:
 * GetVisitingDoctorListById reads the doctor row, then GetotherStockDetail fills its
 * VisitingDoctorList from a DataSet. Apart from the injected connection options, no state carries
 * over between calls.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA
{
    public class VendorCategoryMasterDB
    {
        /// <summary>
        /// Each read constructs a new clConn from the stored options, so every GetSqlParam and
        /// Execute call in a method gets its own instance, and the class keeps no clConn field of
        /// its own.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Injected connection-string options, kept only so clConnObj can build a clConn on each
        /// access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public VendorCategoryMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// The orgId argument feeds only the doctor row; each slot row takes its OrgId from its own
        /// list item. The method returns the raw scalar when the add procedure answers -100 or
        /// -200, and otherwise returns either the slot-insert result or 1.
        /// </summary>
        public async Task<long> CreateVisitingDoctor(int orgId, VisitingDoctor VisitingDoctorObject, List<VisitingDoctor> VisitingDoctor)
        {
            long result = 0;
            long visitingDoctorId = 0;
            string strSPName = "sAppointment.pVisitingDoctorAdd";
            try
            {
                visitingDoctorId = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId.ToString()),
                        clConnObj.GetSqlParam("@rFirstName",SqlDbType.VarChar,VisitingDoctorObject.FirstName),
                        clConnObj.GetSqlParam("@rMiddleName",SqlDbType.VarChar,VisitingDoctorObject.MiddleName),
                        clConnObj.GetSqlParam("@rLastName",SqlDbType.VarChar,VisitingDoctorObject.LastName),
                        clConnObj.GetSqlParam("@rSpeciality",SqlDbType.VarChar,VisitingDoctorObject.Speciality),
                        clConnObj.GetSqlParam("@rApproxTimeToCheck",SqlDbType.Int,VisitingDoctorObject.ApproxTimeToCheck.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,VisitingDoctorObject.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,VisitingDoctorObject.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,VisitingDoctorObject.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,VisitingDoctorObject.Id.ToString())
                           }));

                // Example: a scalar of 57 with two slots returns the scalar from the second slot
                // insert, and 57 with an empty list returns 1. A scalar of -100 is returned as
                // -100. A zero or any other negative id also falls through to 1, because only the
                // two listed values are passed back unchanged.
                if (visitingDoctorId != -100 && visitingDoctorId != -200)
                {
                    if (visitingDoctorId > 0 && VisitingDoctor.Count > 0)
                    {
                        // .Result blocks this thread until every slot row has been inserted. An
                        // exception from CreateOtherDetails therefore arrives wrapped in an
                        // AggregateException, which the catch below logs and rethrows.
                        result = CreateOtherDetails(VisitingDoctor, visitingDoctorId).Result;
                    }
                    else
                    {
                        result = 1;
                    }
                }
                else
                {
                    result = visitingDoctorId;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace, so callers still see the frame
                // where the procedure call failed.
                throw;
            }
            return result;
        }

        /// <summary>
        /// Inserts slots one procedure call at a time, in list order, and links each to the parent
        /// doctor through id. result is overwritten on every pass, so only the last call's scalar
        /// is returned, and an empty list returns 0.
        /// </summary>
        private async Task<long> CreateOtherDetails(List<VisitingDoctor> VisitingDoctor, long id)
        {
            long result = 0;
            string strSPName = "sAppointment.pVisitingDoctorDetailsAdd";
            try
            {
                foreach (VisitingDoctor detail in VisitingDoctor)
                {
                    // @rOrgId comes from each item's orgId, not from the orgId given to
                    // CreateVisitingDoctor. FromTime and ToTime are sent as text in the yyyy-MM-dd
                    // HH:mm:ss pattern for DateTime parameters.
                    result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,detail.orgId.ToString()),
                        clConnObj.GetSqlParam("@rToTime",SqlDbType.DateTime,detail.ToTime.ToString("yyyy-MM-dd HH:mm:ss")),
                        clConnObj.GetSqlParam("@rFromTime",SqlDbType.DateTime,detail.FromTime.ToString("yyyy-MM-dd HH:mm:ss")),
                        clConnObj.GetSqlParam("@rIsDelete",SqlDbType.Bit,detail.IsDeleted.ToString()),
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,detail.Id.ToString()),
                        clConnObj.GetSqlParam("@rVisingDay",SqlDbType.Int,detail.VisingDay.ToString()),
                        clConnObj.GetSqlParam("@rVistingDoctorId",SqlDbType.BigInt,id.ToString())
                           }));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Returns every row the master procedure matches for the name, speciality, store location
        /// and Id filters. The organisation comes from SecuritySession.UserProfile.OrgId, sent as
        /// SmallInt, never from the argument.
        /// </summary>
        public async Task<List<VisitingDoctor>> GetVisitingDoctorList(VisitingDoctor VisitingDoctor)
        {
            List<VisitingDoctor> VisitingDoctorDataList = new List<VisitingDoctor>();
            string strSPName = "sAppointment.pVisitingDoctorMasterGet";
            try
            {
                VisitingDoctorDataList = (await clConnObj.ExecuteSQLAsync<VisitingDoctor>(strSPName, CommandType.StoredProcedure,
                  new SqlParameter[] {
                        clConnObj.GetSqlParam("@rFirstName",SqlDbType.VarChar,VisitingDoctor.FirstName),
                        clConnObj.GetSqlParam("@rMiddleName",SqlDbType.VarChar,VisitingDoctor.MiddleName),
                        clConnObj.GetSqlParam("@rLastName",SqlDbType.VarChar,VisitingDoctor.LastName),
                        clConnObj.GetSqlParam("@rSpeciality",SqlDbType.VarChar,VisitingDoctor.Speciality),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,VisitingDoctor.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,VisitingDoctor.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString())
                    })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return VisitingDoctorDataList;
        }

        /// <summary>
        /// Runs the same procedure with the same filters as GetVisitingDoctorList, but keeps only
        /// the first row and then attaches that doctor's slot rows.
        /// </summary>
        public async Task<VisitingDoctor> GetVisitingDoctorListById(VisitingDoctor VisitingDoctor)
        {
            VisitingDoctor VisitingDoctorDataList = new VisitingDoctor();
            string strSPName = "sAppointment.pVisitingDoctorMasterGet";
            try
            {
                VisitingDoctorDataList = (await clConnObj.ExecuteSQLAsync<VisitingDoctor>(strSPName, CommandType.StoredProcedure,
                  new SqlParameter[] {
                        clConnObj.GetSqlParam("@rFirstName",SqlDbType.VarChar,VisitingDoctor.FirstName),
                        clConnObj.GetSqlParam("@rMiddleName",SqlDbType.VarChar,VisitingDoctor.MiddleName),
                        clConnObj.GetSqlParam("@rLastName",SqlDbType.VarChar,VisitingDoctor.LastName),
                        clConnObj.GetSqlParam("@rSpeciality",SqlDbType.VarChar,VisitingDoctor.Speciality),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,VisitingDoctor.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,VisitingDoctor.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString())
                    })).FirstOrDefault();

                // When no doctor row matches, FirstOrDefault gives null and null is returned
                // without reading details.
                if (VisitingDoctorDataList != null)
                {
                    // Slots are looked up by the Id on the argument, not the Id on the row just
                    // returned.
                    VisitingDoctorDataList.VisitingDoctorList = await GetotherStockDetail(VisitingDoctor);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return VisitingDoctorDataList;
        }

        /// <summary>
        /// Reads only Tables[0] of the DataSet and fetches columns by name, so a column missing
        /// from the procedure's result makes the DataRow indexer throw ArgumentException.
        /// </summary>
        private async Task<List<VisitingDoctorList>> GetotherStockDetail(VisitingDoctor VisitingDoctorData)
        {
            List<VisitingDoctorList> visitingDoctorLists = new List<VisitingDoctorList>();
            string strSPName = "sAppointment.pVisitingDoctorDetailsGet";
            try
            {
                DataSet dataSet = await clConnObj.getDataSetAsync(strSPName, CommandType.StoredProcedure,
                  new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,VisitingDoctorData.Id.ToString())
                    });

                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    VisitingDoctorList detail = new VisitingDoctorList();
                    detail.Id = Convert.ToInt32(row["Id"]);
                    detail.VisingDayName = row["VisingDayName"].ToString();
                    // A DBNull in Id, VisingDay or VisitingDoctorId makes Convert.ToInt32 throw.
                    // The exception is logged and rethrown by the catch below.
                    detail.VisingDay = Convert.ToInt32(row["VisingDay"]);
                    // FromTime and ToTime are turned into text and parsed back with
                    // Convert.ToDateTime, which uses the current culture's date format.
                    detail.FromTime = Convert.ToDateTime(row["FromTime"].ToString());
                    detail.ToTime = Convert.ToDateTime(row["ToTime"].ToString());
                    detail.VisitingDoctorId = Convert.ToInt32(row["VisitingDoctorId"]);
                    visitingDoctorLists.Add(detail);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return visitingDoctorLists;
        }

        /// <summary>
        /// Deletes one doctor by id within OrgId and returns the procedure's scalar. int.Parse
        /// throws on null or non-numeric text, unlike the Convert.ToInt64 calls in the create
        /// methods, which turn a null into 0.
        /// </summary>
        public async Task<int> DeleteRecord(int id, short OrgId)
        {
            int result = 0;
            string strSPName = "sAppointment.pVisitingDoctorDelete";
            try
            {
                result = int.Parse(await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure,
                        new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,id.ToString())
                           }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return result;
        }
    }
}
