/*
 * Saves, deletes and reads health package records through stored procedures in the sSupport
 * schema, and lists active package types for the organization of the current session. Each public
 * method builds SQL parameters from its model or arguments, runs one command through a clConn from
 * the clConnObj property, and shapes the result. Save and delete turn the integer the procedure
 * returns into a (code, message) tuple and log instead of throwing, while the single-record and
 * list reads log and rethrow. The connection options given to the constructor are the only state
 * the class keeps, though the dropdown query also reads the organization from
 * SecuritySession.UserProfile.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupBE
{
    public class HealthPackageMasterDB
    {
        /// <summary>
        /// Held for the life of the instance and used only to build clConn objects on demand.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public HealthPackageMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Expression-bodied, so every access constructs a new clConn from the stored options, and
        /// one method call may create several of them.
        /// </summary>
        clConn clConnObj => new clConn(_strConnectionString);

        /// <summary>
        /// Inserts or updates one package in a single procedure call and reports the outcome as a
        /// status code with a message, never as an exception.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateHealthPackageMaster(HealthPackageMaster HealthPackageMaster)
        {
            int statusCode = 0;
            string statusMessage = string.Empty;
            try
            {
                // RoundGroupId on the model is sent as @rSetupGroupId, the same column
                // GetHealthPackageMaster reads back into RoundGroupId, so both names must change
                // together.
                string scalarValue = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pHealthPackageMasterAddUpdate]",
                                                               CommandType.StoredProcedure,
                                                               clConnObj.GetSqlParam("@rId", SqlDbType.Int, HealthPackageMaster.Id),
                                                               clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, HealthPackageMaster.Code),
                                                               clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, HealthPackageMaster.Title),
                                                               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, HealthPackageMaster.IsObsolete.ToString()),
                                                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthPackageMaster.OrgId.ToString()),
                                                               clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, HealthPackageMaster.CreatedUserId.ToString()),
                                                               clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, HealthPackageMaster.Remark),
                                                               clConnObj.GetSqlParam("@rFromAge", SqlDbType.VarChar, HealthPackageMaster.FromAge),
                                                               clConnObj.GetSqlParam("@rToAge", SqlDbType.VarChar, HealthPackageMaster.ToAge),
                                                               clConnObj.GetSqlParam("@rHealthPackageTypeId", SqlDbType.Int, HealthPackageMaster.HealthPackageTypeId.ToString()),
                                                               clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, HealthPackageMaster.RoundGroupId.ToString()));

                // Convert.ToInt32 turns a null scalar into 0, which falls to "Error in Saving"; a
                // non-numeric string throws FormatException, caught below with statusCode still 0.
                statusCode = Convert.ToInt32(scalarValue);

                // Worked case: the procedure returns "-102", statusCode becomes -102 and the
                // message is "Code already exist"; any positive value counts as success.
                if (statusCode > 0)
                {
                    statusMessage = "Success";
                }
                else if (statusCode == -101)
                {
                    statusMessage = "No record found!!!";
                }
                else if (statusCode == -102)
                {
                    statusMessage = "Code already exist";
                }
                else if (statusCode == -103)
                {
                    statusMessage = "Name already exist";
                }
                else if (statusCode == -104)
                {
                    statusMessage = "Age Range Already Exist.";
                }
                else
                {
                    // Reached for 0 and for any negative code not listed above, such as -105.
                    statusMessage = "Error in Saving";
                }
            }
            catch (Exception ex)
            {
                // An exception leaves statusCode at 0, the same code as a plain save failure, so
                // only the message tells the two apart.
                statusMessage = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, statusMessage);
        }

        /// <summary>
        /// Deletes a package scoped to an organization, mapping the returned code the same way as
        /// the save path, with -101 the only named failure.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteHealthPackageMaster(int Id, int OrgId)
        {
            int statusCode = 0;
            string statusMessage = string.Empty;
            try
            {
                string scalarValue =await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pHealthPackageMasterDelete]",
                                                                CommandType.StoredProcedure,
                                                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));

                // A null scalar becomes 0 and gives "Error in Deleting"; a non-numeric one throws
                // into the catch below.
                statusCode = Convert.ToInt32(scalarValue);
                if (statusCode > 0)
                {
                    statusMessage = "Success";
                }
                else if (statusCode == -101) { statusMessage = "No record found!!!"; }
                else { statusMessage = "Error in Deleting"; }
            }
            catch (Exception ex)
            {
                // Swallows the exception after logging and returns code 0 with this message.
                statusMessage = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, statusMessage);
        }

        /// <summary>
        /// Reads one package by id and organization, filling a new model from the first row of the
        /// first result table.
        /// </summary>
        public async Task<HealthPackageMaster> GetHealthPackageMaster(int Id, int OrgId)
        {
            HealthPackageMaster HealthPackagemaster = new HealthPackageMaster();
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("[sSupport].[pHealthPackageMasterGet]",
                                                             CommandType.StoredProcedure,
                                                             clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
                // A table with zero rows, for example when no record matches, leaves the
                // empty model to be returned.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is used; any further rows are ignored.
                    HealthPackagemaster.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"]);
                    HealthPackagemaster.Code = Convert.ToString(ds.Tables[0].Rows[0]["Code"]);
                    HealthPackagemaster.Title = Convert.ToString(ds.Tables[0].Rows[0]["Title"]);
                    // Convert.ToInt32 and Convert.ToBoolean throw InvalidCastException on a
                    // database null, which reaches the catch and is rethrown.
                    HealthPackagemaster.IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"]);
                    // Convert.ToInt16 throws OverflowException for an OrgId above 32767.
                    HealthPackagemaster.OrgId = Convert.ToInt16(ds.Tables[0].Rows[0]["OrgId"]);
                    HealthPackagemaster.HealthPackageTypeId = Convert.ToInt32(ds.Tables[0].Rows[0]["HealthPackageTypeId"]);
                    HealthPackagemaster.RoundGroupId = Convert.ToInt32(ds.Tables[0].Rows[0]["SetupGroupId"]);
                    HealthPackagemaster.Remark= Convert.ToString(ds.Tables[0].Rows[0]["Remark"]);
                    // Convert.ToString of a database null yields an empty string, so missing ages
                    // come back as "" rather than null.
                    HealthPackagemaster.FromAge = Convert.ToString(ds.Tables[0].Rows[0]["FromAge"]);
                    HealthPackagemaster.ToAge = Convert.ToString(ds.Tables[0].Rows[0]["ToAge"]);
                }
            }
            catch (Exception ex)
            {
                // The bare throw rethrows with the original stack after logging.
                Log.Error(ex, ex.Message);
                throw;
            }
            return HealthPackagemaster;
        }

        /// <summary>
        /// Returns the packages the list procedure yields for the model's code, title,
        /// organization, type and group filters.
        /// </summary>
        public async Task<List<HealthPackageMaster>> GetHealthPackageMasterList(HealthPackageMaster HealthPackageMaster)
        {
            List<HealthPackageMaster> HealthPackagemasterList = new List<HealthPackageMaster>();
            try
            {
                // Unlike the save path, Code and Title go as NVarChar and the ids are passed
                // without ToString.
                HealthPackagemasterList = (await clConnObj.ExecuteSQLAsync<HealthPackageMaster>("[sSupport].[pHealthPackageMasterGetList]",
                                                                     CommandType.StoredProcedure,
                                                                     clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, HealthPackageMaster.Code),
                                                                     clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, HealthPackageMaster.Title),
                                                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthPackageMaster.OrgId),
                                                                     clConnObj.GetSqlParam("@rHealthPackageTypeId", SqlDbType.Int, HealthPackageMaster.HealthPackageTypeId),
                                                                     clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, HealthPackageMaster.RoundGroupId)
                                                         )).ToList();
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so callers see the exception rather than an empty list.
                Log.Error(ex, ex.Message);
                HealthPackagemasterList = null;
                throw;
            }
            return HealthPackagemasterList;
        }

        #region dropdownlist
        /// <summary>
        /// Builds the package type choices as HealthPackageMaster items, taking the organization
        /// from the session rather than a parameter.
        /// </summary>
        public async Task<List<HealthPackageMaster>> HealthPackageTypeDropDownList()
        {
            List<HealthPackageMaster> selectListItems = new List<HealthPackageMaster>();
            try
            {
                // Only Id and Title are selected, only rows with IsObsolete false are kept, and
                // NOLOCK reads without taking shared locks, so uncommitted rows can appear.
                string sql = "select Id, Title from sSupport.tHealthPackageTypeMaster " +
                             " WITH (NOLOCK) where OrgId = @rOrgId and IsObsolete = @rIsObsolete";

                // SecuritySession.UserProfile must already be set; if reading it throws, the catch
                // below returns an empty list.
                var listItems = await clConnObj.ExecuteSQLAsync<HealthPackageMaster>(sql, CommandType.Text,
                                                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                selectListItems = listItems.ToList();


            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, leaving the empty list created at the
                // start.
                Log.Error(ex, ex.Message);

            }
            return selectListItems;
        }

        #endregion

    }
}
