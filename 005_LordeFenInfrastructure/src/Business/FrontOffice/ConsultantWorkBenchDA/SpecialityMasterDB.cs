/*
 * Reads and writes speciality master records, and the clinical department list they link to, by
 * calling stored procedures through clConn. Every public method follows the same shape: build
 * string parameters, run the procedure, log any exception with Serilog and rethrow it unchanged.
 * ModifySpeciality is the only method that checks a rule before writing; marking a speciality
 * obsolete first asks Common.CanObsolete and stops if that is refused.
 */
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using Serilog;
using LordeFen.Core;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Application.MasterBE;

namespace LordeFen.Infrastructure.Business.FrontOffice.ConsultantWorkBenchDA
{
    public class SpecialityMasterDB
    {
        /// <summary>
        /// Connection settings shared by the class; they are handed to each new clConn and Common
        /// instance.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public SpecialityMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        private const string _CreateSpeciality = "sCwb.pSpecialityMasterAdd";
        private const string _GetAvailableDepartments = "sCommon.pClinicalDepartmentMasterGet";
        private const string _GetAvailableSpecialites = "sCwb.pSpecialityMasterGet";
        private const string _UpdateSpeciality = "sCwb.pSpecialityMasterModify";
        /// <summary>
        /// Each read of this property builds a new clConn, so a method that calls the procedure and
        /// builds several parameters creates several instances.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Also rebuilt on every read; used only for the obsolete check in ModifySpeciality.
        /// </summary>
        private Common commonObj
        {
            get
            {
                return new Common(strConnectionString);
            }
        }

        public async Task CreateSpeciality(Speciality speciality, int loggedInUser)
        {
            try
            {
                // The scalar result is discarded, so callers learn of failure only through the
                // rethrown exception. All values are passed as strings, with IsObsolete giving
                // "True" or "False".
                await clConnObj.ExecuteSQLScalarAsync(_CreateSpeciality, CommandType.StoredProcedure, new[]
                               {
                        clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,speciality.Title),
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,speciality.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,loggedInUser.ToString()),
                        clConnObj.GetSqlParam("@rClinicalDepartmentId",SqlDbType.VarChar,speciality.ClinicalDepartmentId.ToString()),
                        });
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
        }
        /// <summary>
        /// Deletes through the shared record remover by naming the speciality table and the row id.
        /// The returned count is whatever the procedure returns as its scalar.
        /// </summary>
        public async Task<int> DeleteSpecialityMasterData(int SpecialityId)
        {
            int rowsAffected = 0;
            try
            {
                string response = await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, new[]
                            {
                        clConnObj.GetSqlParam("@rTableName",SqlDbType.VarChar,"sCwb.tSpecialityMaster"),
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,SpecialityId.ToString()),
                        });
                // Int32.Parse throws if the scalar is null or not numeric; that exception is
                // logged and rethrown like a database error.
                rowsAffected = Int32.Parse(response);
            }
            catch (Exception sqlEx)
            {
                Log.Error(sqlEx, sqlEx.Message);
                throw;
            }
            return rowsAffected;
        }

        public async Task<List<Speciality>> GetAvailableSpecialites(string searchString)
        {
            List<Speciality> AvailableSpecialites = null;
            try
            {
                // The search text is sent as the title parameter. The result set is mapped to
                // Speciality objects and copied into a list.
                AvailableSpecialites = (await clConnObj.ExecuteSQLAsync<Speciality>(_GetAvailableSpecialites, CommandType.StoredProcedure, new[]
                               {
                        clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,searchString),
                        })).ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return AvailableSpecialites;
        }

        public async Task<List<DepartmentInfo>> GetAvailableDepartments()
        {
            List<DepartmentInfo> AvailableDepartments = null;
            try
            {
                AvailableDepartments = (await clConnObj.ExecuteSQLAsync<DepartmentInfo>(_GetAvailableDepartments, CommandType.StoredProcedure, new[]
                               {
                        clConnObj.GetSqlParam("@rId",SqlDbType.VarChar,"0"),
                        })).ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return AvailableDepartments;
        }

        public async Task ModifySpeciality(Speciality speciality, int loggedInUser)
        {
            try
            {
                // The check runs only when the record is being made obsolete; reviving it or
                // editing its title goes straight to the update.
                if (speciality.IsObsolete)
                {
                    ObsoleteItem oDst = new ObsoleteItem();
                    oDst.Id = speciality.Id;
                    oDst.TableName = "sCwb.tSpecialityMaster";
                    // Status starts as false, so if CanObsolete leaves it false the change is
                    // refused.
                    oDst.Status = false;
                    // .Result blocks the calling thread until the check completes, even though the
                    // method is async.
                    oDst = commonObj.CanObsolete(oDst).Result;
                    if (oDst.Status == false)
                    {
                        // Thrown inside the try, so it is logged and then rethrown, and the update
                        // below never runs.
                        throw new KeyNotFoundException("CannotObsolete");
                    }

                }

                // The update runs with the editing user id recorded, once any obsolete check has
                // passed.
                await clConnObj.ExecuteSQLScalarAsync(_UpdateSpeciality, CommandType.StoredProcedure, new[]
                {
                            clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,speciality.Title),
                            clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,speciality.IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rUpdatedUserID",SqlDbType.BigInt,loggedInUser.ToString()),
                            clConnObj.GetSqlParam("@rId",SqlDbType.Int,speciality.Id.ToString()),
                            clConnObj.GetSqlParam("@rClinicalDepartmentId",SqlDbType.Int,speciality.ClinicalDepartmentId.ToString()),
                            });

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
        }
    }
}
