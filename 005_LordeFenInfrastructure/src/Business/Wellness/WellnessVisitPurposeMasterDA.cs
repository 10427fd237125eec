/*
 * Maintains visit purpose master records through stored procedures: create or update, delete,
 * fetch one, list by code and title, and check whether a record is referenced elsewhere. Save and
 * delete turn the procedure's integer result into a status code plus a user-facing message, while
 * fetch and list log and rethrow any error. The organisation used for saves and for the cache key
 * on delete comes from the signed-in user's SecuritySession profile, not from the passed entity.
 * Reference checks are delegated to CommonUtilityDB with this table's enum value.
 */
using LazyCache;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class WellnessVisitPurposeMasterDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public WellnessVisitPurposeMasterDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;

        }
        /// <summary>
        /// Builds a new clConn from the stored options on every access, so each GetSqlParam call
        /// and the execute call get their own helper.
        /// </summary>
        private clConn ClConnObj
        {
            get { return new clConn(_strConnectionString); }
        }

        /// <summary>
        /// Returns the procedure's integer paired with a message mapped from it. For example, 12
        /// gives (12, "Success"), -102 gives (-102, "Code already exist") and 0 gives (0, "Error in
        /// Saving").
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateVisitPurposeMaster(WellnessVisitPurposeMaster VisitPurposeMaster)
        {
            int StatusCode = 0;
            string Outcome = string.Empty;
            try
            {
                // OrgId is read from SecuritySession.UserProfile rather than from
                // VisitPurposeMaster.OrgId. If the session profile is unavailable, the exception
                // lands in the catch below.
                var result = await ClConnObj.ExecuteSQLScalarAsync("[sWellness].[pVisitPurposeMasterAddUpdate]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    ClConnObj.GetSqlParam("@rId", SqlDbType.Int, VisitPurposeMaster.Id.ToString()),
                    ClConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, VisitPurposeMaster.Code),
                    ClConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, VisitPurposeMaster.Title),
                    ClConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, VisitPurposeMaster.IsObsolete.ToString()),
                    ClConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString()),
                    ClConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,VisitPurposeMaster.CreatedUserId.ToString()),
                });
                StatusCode = Convert.ToInt32(result);
                if (StatusCode > 0)
                {
                    Outcome = "Success";
                }
                else if (StatusCode == -101)
                {
                    Outcome = "No record found!!!";
                }
                else if (StatusCode == -102)
                {
                    Outcome = "Code already exist";
                }
                else if (StatusCode == -103)
                {
                    Outcome = "Name already exist";
                }
                else
                {
                    Outcome = "Error in Saving";
                }
            }
            catch (Exception ex)
            {
                // StatusCode stays 0 here because any exception is raised before the conversion
                // assigns it.
                Outcome = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(StatusCode, Outcome);

        }

        /// <summary>
        /// Deletes by id only and maps the result to a message as the save does. It then drops the
        /// organisation's cached purpose list.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteVisitPurposeMaster(int Id)
        {
            int StatusCode = 0;
            IAppCache cache = new CachingService();
            string Outcome = string.Empty;
            try
            {
                var ds = await ClConnObj.ExecuteSQLScalarAsync("[sWellness].[pVisitPurposeMasterDelete]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                });
                StatusCode = Convert.ToInt32(ds);
                if (StatusCode > 0)
                {
                    Outcome = "Success";
                }
                else if (StatusCode == -101)
                {
                    Outcome = "No record found!!!";
                }
                else
                {
                    Outcome = "Error in Deleting";
                }
                // The key is the organisation id joined to the list name; for example, org 7 gives
                // "7_GetVisitPurposeMasterList". Removal runs after the status mapping and only
                // when the procedure call completed without throwing.
                string key = $"{SecuritySession.UserProfile.OrgId}_{"GetVisitPurposeMasterList"}";
                cache.Remove(key);
            }
            catch (Exception ex)
            {
                // If the exception comes from the cache step, StatusCode keeps the value already
                // converted, while the message is replaced by this failure text.
                Outcome = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(StatusCode, Outcome);
        }

        /// <summary>
        /// Fills a new instance from the first row of the first table. With no data set, no table
        /// or no rows, it returns the instance with default values.
        /// </summary>
        public async Task<WellnessVisitPurposeMaster> GetVisitPurposeMaster(int Id)
        {
            var VisitPurposeMaster = new WellnessVisitPurposeMaster();
            try
            {
                var ds = await ClConnObj.getDataSetAsync("[sWellness].[pVisitPurposeMasterGet]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                });

                if (ds != null)
                {
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        VisitPurposeMaster.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"]);
                        VisitPurposeMaster.Code = Convert.ToString(ds.Tables[0].Rows[0]["Code"]);
                        VisitPurposeMaster.Title = Convert.ToString(ds.Tables[0].Rows[0]["Title"]);
                        VisitPurposeMaster.IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"]);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike save and delete, the read methods rethrow after logging, so the caller
                // sees the original exception.
                throw;
            }
            return VisitPurposeMaster;
        }

        /// <summary>
        /// Only Code and Title from the passed entity are sent as filters; no organisation id is
        /// passed.
        /// </summary>
        public async Task<List<WellnessVisitPurposeMaster>> GetVisitPurposeMasterList(WellnessVisitPurposeMaster VisitPurposeMaster)
        {
            List<WellnessVisitPurposeMaster> lstVisitPurposeMaster;
            try
            {
                lstVisitPurposeMaster = (await ClConnObj.ExecuteSQLAsync<WellnessVisitPurposeMaster>("[sWellness].[pVisitPurposeMasterGetList]", CommandType.StoredProcedure, new SqlParameter[]
                {
                    ClConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, VisitPurposeMaster.Code),
                    ClConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, VisitPurposeMaster.Title),
                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lstVisitPurposeMaster;
        }

        /// <summary>
        /// Asks CommonUtilityDB whether the row with this entity's Id in the visit purpose table is
        /// referenced, with screen names requested and the entity's OrgId supplied. There is no try
        /// block, so errors reach the caller.
        /// </summary>
        public async Task<bool> IsReffered(WellnessVisitPurposeMaster VisitPurposeMaster)
        {
            CommonUtilityDB Refobj = new CommonUtilityDB(_strConnectionString);
            CommonUtility comUtility = new CommonUtility { TableEnumValue = TableEnum.mstWellnessVisitPurpose, IsScreenNameReturn = true, OrgId = VisitPurposeMaster.OrgId, TableRowId = Convert.ToInt32(VisitPurposeMaster.Id) };
            return await Refobj.CheckForReferalIntigrity(comUtility);
        }
    }
}
