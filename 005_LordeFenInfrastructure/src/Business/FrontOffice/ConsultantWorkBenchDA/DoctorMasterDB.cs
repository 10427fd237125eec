/*
 * Data access for the doctor master. It reads, searches, adds or modifies, and removes doctor
 * rows, and saves and reads each doctor's store locations, all through stored procedures. Each
 * call builds its parameters with the clConn returned by clConnObj, passing nearly every value as
 * text. The one exception is the signature, which is built by this class's own byte[] overload.
 * InsertUpdateDoctorMaster decides between add and modify from DoctorId, then passes the id it
 * gets back to CreateDoctorStoreLocation. Every method logs an exception through Serilog and
 * rethrows it unchanged.
 */
#region NameSpaces...
using Microsoft.Extensions.Options;
using LordeFen.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.FrontOfficeBE;
#endregion

namespace LordeFen.Infrastructure.Business.FrontOffice.ConsultantWorkBenchDA
{
    public class DoctorMasterDB
    {

        /// <summary>
        /// Connection options from configuration. They are kept only so that clConnObj can wrap
        /// them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #region Constructor...
        public DoctorMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;

        }
        /// <summary>
        /// Builds a new clConn on every read, so each GetSqlParam call and each execute call below
        /// works on its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #endregion

        /// <summary>
        /// To Delete Doctor Master Data
        /// </summary>
        /// <param name="DoctorId"></param>
        /// <returns></returns>
        public async Task<int> DeleteDoctorMasterData(int DoctorId)
        {
            int DeleteResult = 0;

            // Removal goes through a shared procedure that takes a table name and a row id.
            // int.Parse throws if the returned text is not an integer, and that exception is
            // logged and rethrown like any other.
            try
            {
                //Procedure to call
                string strProcedureName = "sCommon.pRecordRemove";

                //Execute the stored procedure
                DeleteResult = int.Parse(await clConnObj.ExecuteSQLScalarAsync(strProcedureName, CommandType.StoredProcedure,

                    #region Parameters List
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sCwb.tDoctorMaster"),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, DoctorId.ToString())
                    #endregion
                    ));
            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }

            return DeleteResult;

        }

        /// <summary>
        /// To Get Doctor Details Data
        /// </summary>
        /// <returns></returns>
        public async Task<Doctor> GetDoctorDetails(long EmployeeId, int OrgId)
        {
            // This empty instance is replaced by the FirstOrDefault result below. When no row
            // matches, the caller gets the default of Doctor, not this object.
            Doctor DoctorDetailsData = new Doctor();

            // Uses the same procedure as the search. Here search is off, the name is empty, and
            // department and speciality are zero, so the row is picked by the employee id sent as
            // @rId.
            try
            {
                //Procedure to call
                string strProcedureName = "sCwb.pDoctorMasterGet";

                //Execute the stored procedure
                DoctorDetailsData = (await clConnObj.ExecuteSQLAsync<Doctor>(strProcedureName, CommandType.StoredProcedure,

                    #region Parameters List
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rSpecialityId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rIsSearch", SqlDbType.Bit, "0"),
                    clConnObj.GetSqlParam("@rDoctorName", SqlDbType.VarChar, ""),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmployeeId.ToString())
                    #endregion
                )).FirstOrDefault();



            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return DoctorDetailsData;
        }

        /// <summary>
        /// To Get Doctor Master By Seach
        /// </summary>
        /// <param name="DoctorData"></param>
        /// <returns></returns>
        public async Task<List<Doctor>> GetDoctorDetailsBySearch(Doctor DoctorData)
        {
            List<Doctor> DoctorDetailsData = new List<Doctor>();

            // Search mode sends the Bit parameter as the text "True", along with the doctor's name
            // and a zero id. Every row the procedure returns goes back as a list.
            try
            {

                //Procedure to call
                string strProcedureName = "sCwb.pDoctorMasterGet";

                //Execute the stored procedure
                DoctorDetailsData = (await clConnObj.ExecuteSQLAsync<Doctor>(strProcedureName, CommandType.StoredProcedure,

                    #region Parameters List
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DoctorData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rSpecialityId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rIsSearch", SqlDbType.Bit, "True"),
                    clConnObj.GetSqlParam("@rDoctorName", SqlDbType.VarChar, DoctorData.DoctorName),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, "0")
                    #endregion
                )).ToList();

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return DoctorDetailsData;

        }

        /// <summary>
        /// To Create/Modify Doctor Master
        /// </summary>
        /// <param name="DoctorData"></param>
        /// <returns></returns>
        public async Task<long> InsertUpdateDoctorMaster(Doctor DoctorData, DataTable dt)
        {
            // Stays 0 unless a value comes back. Convert.ToInt64 also maps a null scalar to 0,
            // which skips the store-location step.
            long Id = 0;
            string SPName = string.Empty;
            try
            {
                // A DoctorId of 0 selects the add procedure; any other value modifies that row. In
                // the modify branch the @rId ternary always yields DoctorId's text, because
                // DoctorId is nonzero there.
                if (DoctorData.DoctorId == 0)
                {
                    //Procedure to call
                    SPName = "sCwb.pDoctorMasterAdd";

                    //Execute the stored procedure
                    Id = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(SPName, CommandType.StoredProcedure,

                        #region Parameters List
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DoctorData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCreatedByUserId", SqlDbType.BigInt, DoctorData.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rMedicalregistrationNo", SqlDbType.VarChar, DoctorData.MedicalregistrationNo),
                        GetSqlParam("@rDoctorSign", SqlDbType.VarBinary, DoctorData.DoctorSign),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, DoctorData.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rIsWellness", SqlDbType.Bit, DoctorData.IsWellness.ToString())
                        #endregion
                   ));
                }
                else
                {
                    //Procedure to call
                    SPName = "sCwb.pDoctorMasterModify";

                    //Execute the stored procedure
                    Id = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(SPName, CommandType.StoredProcedure,

                        #region Parameters List
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DoctorData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCreatedByUserId", SqlDbType.BigInt, DoctorData.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rMedicalregistrationNo", SqlDbType.VarChar, DoctorData.MedicalregistrationNo),
                        GetSqlParam("@rDoctorSign", SqlDbType.VarBinary, DoctorData.DoctorSign),
                        clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, DoctorData.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, DoctorData.DoctorId != 0 ? DoctorData.DoctorId.ToString() : "0"),
                        clConnObj.GetSqlParam("@rIsWellness", SqlDbType.Bit, DoctorData.IsWellness.ToString())
                        #endregion
                   ));
                }


                // Store locations are written only after a positive id is returned. If that write
                // throws, the doctor row is already saved but the exception propagates, so the
                // caller never receives the id.
                if (Id > 0)
                {
                    CreateDoctorStoreLocation(Id, dt);
                }

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }

            return Id;
        }
        public void CreateDoctorStoreLocation(long Result, DataTable dt)
        {
            string SPName = string.Empty;
            try
            {
                string LocationValues = "";

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    LocationValues = LocationValues + dt.Rows[i]["StoreLocationId"]?.ToString() + ",";
                }
                //Procedure to call
                SPName = "sCwb.pDoctorMasterStoreLocationAdd";

                //Execute the stored procedure
                clConnObj.ExecuteNonQuerySQL(SPName,

                    #region Parameters List
                    clConnObj.GetSqlParam("@rLocations", SqlDbType.VarChar, LocationValues),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, Result.ToString()));
                #endregion

            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }


        }
        /// <summary>
        /// Returns the whole DataSet that the location procedure produces for this employee id.
        /// </summary>
        public async Task<DataSet> GetLocations(long EmployeeId)
        {
            DataSet ds = new DataSet();
            string SPName = string.Empty;
            try
            {
                //Procedure to call
                SPName = "sCwb.pDoctorMasterStoreLocationGet";



                ds = await clConnObj.getDataSetAsync(SPName, CommandType.StoredProcedure,

                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString())
                    );
            }
            catch (Exception ex)
            {
                //Handles the error & Logs the error
                Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }

        #region Public SQL Parameters ...
        /// <summary>
        /// To Convert Binary Data
        /// </summary>
        public SqlParameter GetSqlParam(string Name, SqlDbType Type, byte[] Value)
        {
            // Sets the parameter's type explicitly and uses the byte array as its value. Both the
            // add and modify calls use it for the doctor signature.
            SqlParameter sqlparam = new SqlParameter(Name, Type) { Value = Value };

            return sqlparam;
        }
        #endregion Public SQL Parameters ...
    }
}
