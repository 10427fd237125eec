/*
 * Saves, deletes and reads health package type records through sSupport stored procedures, and
 * asks a shared utility whether a type row is referenced elsewhere. Every database call goes
 * through a fresh clConn built from the connection options given to the constructor, the only
 * state the class holds. Save and delete report outcomes as a (status code, message) tuple and log
 * exceptions instead of throwing them, while the single-record and list reads log and rethrow.
 * IsReffered fills a CommonUtility request with the row's table, id and organization and returns
 * the answer of CommonUtilityDB.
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
    public class HealthPackageTypeMasterDB
    {
        /// <summary>
        /// Kept so clConn and CommonUtilityDB instances can be built from the same connection
        /// settings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public HealthPackageTypeMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Each access builds a new clConn; nothing is cached between calls.
        /// </summary>
        clConn clConnObj => new clConn(_strConnectionString);

        /// <summary>
        /// Inserts or updates a package type and returns the procedure's code with a matching
        /// message.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateHealthPackageTypeMaster(HealthPackageTypeMaster HealthPackageTypeMaster)
        {
            int statusCode = 0;
            string statusMessage = string.Empty;
            try
            {
                // Sends six parameters; IsObsolete, OrgId and CreatedUserId go as strings from
                // ToString, while Id is passed unchanged.
                string scalarValue = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pHealthPackageTypeMasterAddUpdate]",
                                                               CommandType.StoredProcedure,
                                                               clConnObj.GetSqlParam("@rId", SqlDbType.Int, HealthPackageTypeMaster.Id),
                                                               clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, HealthPackageTypeMaster.Code),
                                                               clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, HealthPackageTypeMaster.Title),
                                                               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, HealthPackageTypeMaster.IsObsolete.ToString()),
                                                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthPackageTypeMaster.OrgId.ToString()),
                                                               clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, HealthPackageTypeMaster.CreatedUserId.ToString()));

                // A null scalar converts to 0; a non-numeric one throws FormatException into the
                // catch, leaving statusCode at 0.
                statusCode = Convert.ToInt32(scalarValue);

                // Example: "-103" becomes -103 with "Name already exist"; there is no -104 branch
                // here, so that code would read "Error in Saving".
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
                else
                {
                    statusMessage = "Error in Saving";
                }
            }
            catch (Exception ex)
            {
                // Code 0 is returned here as well, so callers cannot tell an exception from a
                // plain save failure by the code alone.
                statusMessage = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, statusMessage);
        }

        /// <summary>
        /// Deletes a type by id within an organization and maps the returned code to a message.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteHealthPackageTypeMaster(int Id, int OrgId)
        {
            int statusCode = 0;
            string statusMessage = string.Empty;
            try
            {
                string scalarValue = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pHealthPackageTypeMasterDelete]",
                                                                CommandType.StoredProcedure,
                                                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));

                // Positive means success, -101 means the row was not found, and 0 or any other
                // negative value gives "Error in Deleting".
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
                // The exception is logged and not rethrown.
                statusMessage = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, statusMessage);
        }

        /// <summary>
        /// Returns a default HealthPackageTypeMaster when no table or row comes back. Errors are logged
        /// and rethrown to the caller.
        /// </summary>
        public async Task<HealthPackageTypeMaster> GetHealthPackageTypeMaster(int Id, int OrgId)
        {
            HealthPackageTypeMaster HealthPackageTypemaster = new HealthPackageTypeMaster();
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("[sSupport].[pHealthPackageTypeMasterGet]",
                                                             CommandType.StoredProcedure,
                                                             clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
                // An empty result also yields a default object.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Fields come from the first row only; Convert.ToInt32 and Convert.ToBoolean
                    // throw on a database null.
                    HealthPackageTypemaster.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"]);
                    HealthPackageTypemaster.Code = Convert.ToString(ds.Tables[0].Rows[0]["Code"]);
                    HealthPackageTypemaster.Title = Convert.ToString(ds.Tables[0].Rows[0]["Title"]);
                    HealthPackageTypemaster.IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"]);
                    // Convert.ToInt16 overflows for an OrgId above 32767, and that exception is
                    // rethrown below.
                    HealthPackageTypemaster.OrgId = Convert.ToInt16(ds.Tables[0].Rows[0]["OrgId"]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return HealthPackageTypemaster;
        }

        /// <summary>
        /// Lists package types matching the model's code, title and organization via the list
        /// procedure.
        /// </summary>
        public async Task<List<HealthPackageTypeMaster>> GetHealthPackageTypeMasterList(HealthPackageTypeMaster HealthPackageTypeMaster)
        {
            List<HealthPackageTypeMaster> HealthPackageTypemasterList = new List<HealthPackageTypeMaster>();
            try
            {
                HealthPackageTypemasterList = (await clConnObj.ExecuteSQLAsync<HealthPackageTypeMaster>("[sSupport].[pHealthPackageTypeMasterGetList]",
                                                                     CommandType.StoredProcedure,
                                                                     clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, HealthPackageTypeMaster.Code),
                                                                     clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, HealthPackageTypeMaster.Title),
                                                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthPackageTypeMaster.OrgId)
                                                         )).ToList();
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so an empty list is never returned for a failed query.
                Log.Error(ex, ex.Message);
                HealthPackageTypemasterList = null;
                throw;
            }
            return HealthPackageTypemasterList;
        }

        /// <summary>
        /// Asks the shared referential-integrity check whether this type row is referenced, using
        /// the model's Id and OrgId.
        /// </summary>
        public async Task<bool> IsReffered(HealthPackageTypeMaster HealthPackageTypeMaster)
        {
            CommonUtilityDB commonUtilityDBObj = new CommonUtilityDB(_strConnectionString);
            CommonUtility commonUtilityObj = new CommonUtility();
            // The table enum picks which table's references are checked; IsScreenNameReturn is set
            // to true for the request.
            commonUtilityObj.TableEnumValue = TableEnum.HealthPackageTypeMaster;
            commonUtilityObj.IsScreenNameReturn = true;
            commonUtilityObj.OrgId = Convert.ToInt32(HealthPackageTypeMaster.OrgId);
            commonUtilityObj.TableRowId = Convert.ToInt32(HealthPackageTypeMaster.Id);
            // Not wrapped in try/catch, so any error from the check reaches the caller unlogged
            // here.
            return await commonUtilityDBObj.CheckForReferalIntigrity(commonUtilityObj);
        }

    }
}
