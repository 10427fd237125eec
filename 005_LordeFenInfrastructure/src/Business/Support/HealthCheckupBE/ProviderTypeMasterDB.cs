/*
 * Saves, deletes and reads provider type records through sSupport stored procedures, and checks
 * whether a provider type row is referenced by other data. Each database call uses a new clConn
 * made from the connection options passed to the constructor, which are all the state the class
 * holds. Save and delete turn the procedure's integer into a (code, message) tuple and log
 * exceptions rather than throwing them; the single-record and list reads log and rethrow.
 * IsReffered passes the row's id and organization to CommonUtilityDB and returns its boolean
 * result.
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
    public class ProviderTypeMasterDB
    {
        /// <summary>
        /// Shared by clConnObj and the CommonUtilityDB made in IsReffered.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public ProviderTypeMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// A new clConn is built on every access to this property.
        /// </summary>
        clConn clConnObj => new clConn(_strConnectionString);

        /// <summary>
        /// Inserts or updates a provider type and maps the procedure's return code to a message.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateProviderTypeMaster(ProviderTypeMaster ProviderTypeMaster)
        {
            int statusCode = 0;
            string statusMessage = string.Empty;
            try
            {
                // IsObsolete, OrgId and CreatedUserId are sent as their ToString forms; Id and the
                // text fields are passed as they are.
                string scalarValue = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pProviderTypeMasterAddUpdate]",
                                                               CommandType.StoredProcedure,
                                                               clConnObj.GetSqlParam("@rId", SqlDbType.Int, ProviderTypeMaster.Id),
                                                               clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ProviderTypeMaster.Code),
                                                               clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ProviderTypeMaster.Title),
                                                               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ProviderTypeMaster.IsObsolete.ToString()),
                                                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ProviderTypeMaster.OrgId.ToString()),
                                                               clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ProviderTypeMaster.CreatedUserId.ToString()));

                // Null becomes 0 and reads as "Error in Saving"; non-numeric text throws and is
                // caught with statusCode still 0.
                statusCode = Convert.ToInt32(scalarValue);

                // Worked case: "7" gives 7 and "Success", "-101" gives "No record found!!!", and
                // "0" gives "Error in Saving".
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
                // Returns code 0 with this message after logging.
                statusMessage = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, statusMessage);
        }

        /// <summary>
        /// Deletes a provider type within an organization and reports the returned code as a
        /// message.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteProviderTypeMaster(int Id, int OrgId)
        {
            int statusCode = 0;
            string statusMessage = string.Empty;
            try
            {
                string scalarValue = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pProviderTypeMasterDelete]",
                                                                CommandType.StoredProcedure,
                                                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));

                // Only a positive value counts as deleted; -101 means not found, and anything else
                // is reported as a delete error.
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
                // The failure is logged and swallowed, so the caller gets code 0 and this message.
                statusMessage = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, statusMessage);
        }

        public async Task<ProviderTypeMaster> GetProviderTypeMaster(int Id, int OrgId)
        {
            ProviderTypeMaster Providertypemaster = new ProviderTypeMaster();
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("[sSupport].[pProviderTypeMasterGet]",
                                                             CommandType.StoredProcedure,
                                                             clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
                // An empty first table also yields a default object.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Values come from the first row of the first table; extra rows are ignored.
                    Providertypemaster.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"]);
                    Providertypemaster.Code = Convert.ToString(ds.Tables[0].Rows[0]["Code"]);
                    Providertypemaster.Title = Convert.ToString(ds.Tables[0].Rows[0]["Title"]);
                    Providertypemaster.IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"]);
                    // OrgId is narrowed with Convert.ToInt16, which throws OverflowException for
                    // values above 32767.
                    Providertypemaster.OrgId = Convert.ToInt16(ds.Tables[0].Rows[0]["OrgId"]);
                }
            }
            catch (Exception ex)
            {
                // Logs, then rethrows with the original stack.
                Log.Error(ex, ex.Message);
                throw;
            }
            return Providertypemaster;
        }

        /// <summary>
        /// Returns provider types matching the model's code, title and organization filters.
        /// </summary>
        public async Task<List<ProviderTypeMaster>> GetProviderTypeMasterList(ProviderTypeMaster ProviderTypeMaster)
        {
            List<ProviderTypeMaster> ProviderTypemasterList = new List<ProviderTypeMaster>();
            try
            {
                // Code and Title are sent as NVarChar here, though the save path sends them as
                // VarChar.
                ProviderTypemasterList = (await clConnObj.ExecuteSQLAsync<ProviderTypeMaster>("[sSupport].[pProviderTypeMasterGetList]",
                                                                     CommandType.StoredProcedure,
                                                                     clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ProviderTypeMaster.Code),
                                                                     clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ProviderTypeMaster.Title),
                                                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ProviderTypeMaster.OrgId)
                                                         )).ToList();
            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown rather than turned into an empty list.
                Log.Error(ex, ex.Message);
                ProviderTypemasterList = null;
                throw;
            }
            return ProviderTypemasterList;
        }

        /// <summary>
        /// Returns whether this provider type row is referenced, as decided by
        /// CommonUtilityDB.CheckForReferalIntigrity.
        /// </summary>
        public async Task<bool> IsReffered(ProviderTypeMaster ProviderTypeMaster)
        {
            CommonUtilityDB commonUtilityDBObj = new CommonUtilityDB(_strConnectionString);
            CommonUtility commonUtilityObj = new CommonUtility();
            // The enum value selects which table's references the shared check looks at.
            commonUtilityObj.TableEnumValue = TableEnum.ProviderTypeMaster;
            commonUtilityObj.IsScreenNameReturn = true;
            commonUtilityObj.OrgId = Convert.ToInt32(ProviderTypeMaster.OrgId);
            commonUtilityObj.TableRowId = Convert.ToInt32(ProviderTypeMaster.Id);
            // There is no catch here, so exceptions from the check propagate to the caller.
            return await commonUtilityDBObj.CheckForReferalIntigrity(commonUtilityObj);
        }
    }
}
