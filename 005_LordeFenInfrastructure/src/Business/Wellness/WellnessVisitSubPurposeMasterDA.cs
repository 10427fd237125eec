/*
 * Maintains visit sub-purpose master records, each tied to a parent visit purpose, through the
 * stored procedures named in the constants below. Save and delete map the procedure's integer to a
 * status code and message pair, while get, list and the two dropdown loaders log and rethrow
 * failures. The purpose dropdown filters by status and organisation, and the sub-purpose dropdown
 * adds the parent purpose id as a further filter. Saves take the organisation from the signed-in
 * user's SecuritySession profile. Reference checks go to CommonUtilityDB with the sub-purpose
 * table enum.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc.Rendering;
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
    public class WellnessVisitSubPurposeMasterDA
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public WellnessVisitSubPurposeMasterDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Creates a new clConn on each access, so no helper is shared between calls or within one
        /// method.
        /// </summary>
        private clConn ClConnObj => new clConn(_strConnectionString);

        private const string _pVisitSubPurposeMasterAddUpdate = "[sWellness].[pVisitSubPurposeMasterAddUpdate]";
        private const string _pVisitSubPurposeMasterDelete = "[sWellness].[pVisitSubPurposeMasterDelete]";
        private const string _pVisitSubPurposeMasterGet = "[sWellness].[pVisitSubPurposeMasterGet]";
        private const string _pVisitSubPurposeMasterGetList = "[sWellness].[pVisitSubPurposeMasterGetList]";
        private const string _pGetWellnessVisitPurposeDropdown = "[sWellness].[pGetWellnessVisitPurposeDropdown]";
        private const string _pGetWellnessVisitSubPurposeDropdown = "[sWellness].[pGetWellnessVisitSubPurposeDropdown]";

        /// <summary>
        /// Sends the sub-purpose together with its parent VisitPurposeId. OrgId comes from
        /// SecuritySession, not from the entity.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateVisitSubPurposeMaster(WellnessVisitSubPurposeMaster wellnessVisitSubPurposeMaster)
        {
            int statusCode = 0;
            string result;

            try
            {
                object execResult = await ClConnObj.ExecuteSQLScalarAsync(
                    _pVisitSubPurposeMasterAddUpdate,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int, wellnessVisitSubPurposeMaster.Id.ToString()),
                        ClConnObj.GetSqlParam("@rVisitPurposeId", SqlDbType.Int, wellnessVisitSubPurposeMaster.VisitPurposeId.ToString()),
                        ClConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, wellnessVisitSubPurposeMaster.Code),
                        ClConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, wellnessVisitSubPurposeMaster.Title),
                        ClConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, wellnessVisitSubPurposeMaster.IsObsolete.ToString()),
                        ClConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                        ClConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, wellnessVisitSubPurposeMaster.CreatedUserId.ToString())
                    });

                // Convert.ToInt32 of a null object yields 0, which falls through to "Error in
                // Saving"; a DBNull value would throw and reach the catch instead.
                statusCode = Convert.ToInt32(execResult);

                // Positive means success, -101 no record, -102 a duplicate code and -103 a
                // duplicate name. For example, -103 returns (-103, "Name already exist"), and any
                // other value, including 0, returns "Error in Saving".
                if (statusCode > 0)
                    result = "Success";
                else if (statusCode == -101)
                    result = "No record found!!!";
                else if (statusCode == -102)
                    result = "Code already exist";
                else if (statusCode == -103)
                    result = "Name already exist";
                else
                    result = "Error in Saving";
            }
            catch (Exception ex)
            {
                // statusCode is still 0 here, since an exception from the call or from the
                // conversion happens before it is assigned.
                result = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }

            return new Tuple<int, string>(statusCode, result);
        }

        /// <summary>
        /// Deletes by id, maps the result to a message, then removes a cached list entry for the
        /// current organisation.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteVisitSubPurposeMaster(int Id)
        {
            int statusCode = 0;
            // Created per call and used only for the key removal after the delete.
            IAppCache cache = new CachingService();
            string result;

            try
            {
                object deleteResult = await ClConnObj.ExecuteSQLScalarAsync(
                    _pVisitSubPurposeMasterDelete,
                    CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id)
                    });

                statusCode = Convert.ToInt32(deleteResult);

                if (statusCode > 0)
                    result = "Success";
                else if (statusCode == -101)
                    result = "No record found!!!";
                else
                    result = "Error in Deleting";

                // The key is the organisation id followed by "_GetVisitPurposeMasterList"; for org
                // 7 it is "7_GetVisitPurposeMasterList". Removal is skipped when the delete call
                // throws.
                string key = $"{SecuritySession.UserProfile.OrgId}_GetVisitPurposeMasterList";
                cache.Remove(key);
            }
            catch (Exception ex)
            {
                // A failure in the cache step leaves the converted statusCode in place but
                // replaces the message with this text.
                result = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }

            return new Tuple<int, string>(statusCode, result);
        }

        /// <summary>
        /// Returns a default instance when the procedure yields no data set, no table or no rows.
        /// Otherwise it copies Id, VisitPurposeId, Code, Title and IsObsolete from the first row.
        /// </summary>
        public async Task<WellnessVisitSubPurposeMaster> GetVisitSubPurposeMaster(int Id)
        {
            var wellnessVisitSubPurposeMaster = new WellnessVisitSubPurposeMaster();

            try
            {
                var scalarResult = await ClConnObj.getDataSetAsync(_pVisitSubPurposeMasterGet, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id)
                    }
                );

                // The checks short-circuit left to right, so Tables and Rows are read only after
                // the data set is known to exist and to hold a table.
                if (scalarResult != null && scalarResult.Tables.Count>0 && scalarResult.Tables[0].Rows.Count > 0)
                {
                    wellnessVisitSubPurposeMaster.Id = Convert.ToInt32(scalarResult.Tables[0].Rows[0]["Id"]);
                    wellnessVisitSubPurposeMaster.VisitPurposeId = Convert.ToInt32(scalarResult.Tables[0].Rows[0]["VisitPurposeId"]);
                    wellnessVisitSubPurposeMaster.Code = Convert.ToString(scalarResult.Tables[0].Rows[0]["Code"]);
                    wellnessVisitSubPurposeMaster.Title = Convert.ToString(scalarResult.Tables[0].Rows[0]["Title"]);
                    wellnessVisitSubPurposeMaster.IsObsolete = Convert.ToBoolean(scalarResult.Tables[0].Rows[0]["IsObsolete"]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrows after logging, so the caller receives the original exception rather
                // than an empty instance.
                throw;
            }

            return wellnessVisitSubPurposeMaster;
        }

        /// <summary>
        /// Filters by the parent VisitPurposeId, Code and Title from the passed entity; no
        /// organisation id is sent.
        /// </summary>
        public async Task<List<WellnessVisitSubPurposeMaster>> GetVisitSubPurposeMasterList(WellnessVisitSubPurposeMaster wellnessVisitSubPurposeMaster)
        {
            List<WellnessVisitSubPurposeMaster> lstVisitPurposeMaster;

            try
            {
                lstVisitPurposeMaster = (await ClConnObj.ExecuteSQLAsync<WellnessVisitSubPurposeMaster>(
                    _pVisitSubPurposeMasterGetList, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        ClConnObj.GetSqlParam("@rVisitPurposeId",SqlDbType.Int,wellnessVisitSubPurposeMaster.VisitPurposeId.ToString()),
                        ClConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,wellnessVisitSubPurposeMaster.Code),
                       ClConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,wellnessVisitSubPurposeMaster.Title),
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
        /// Loads purposes as SelectListItem entries, filtered by SearchStatusId and OrgId taken
        /// from the passed entity; the entity's other fields are not used.
        /// </summary>
        public async Task<List<SelectListItem>> GetWellnessVisitPurposeDropdown(WellnessVisitSubPurposeMaster wellnessVisitSubPurposeMaster)
        {
            List<SelectListItem> lstPuroposeList;
            try
            {
                lstPuroposeList = (await ClConnObj.ExecuteSQLAsync<SelectListItem>(
                    _pGetWellnessVisitPurposeDropdown, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        ClConnObj.GetSqlParam("@rStatusId",SqlDbType.SmallInt,wellnessVisitSubPurposeMaster.SearchStatusId.ToString()),
                        ClConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,wellnessVisitSubPurposeMaster.OrgId.ToString())
                    })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lstPuroposeList;
        }

        /// <summary>
        /// Takes the same status and organisation filters as the purpose dropdown and also passes
        /// VisitPurposeId to narrow the result to one parent purpose.
        /// </summary>
        public async Task<List<SelectListItem>> GetWellnessVisitSubPurposeDropdown(WellnessVisitSubPurposeMaster wellnessVisitSubPurposeMaster)
        {
            List<SelectListItem> lstPuroposeList;
            try
            {
                lstPuroposeList = (await ClConnObj.ExecuteSQLAsync<SelectListItem>(
                    _pGetWellnessVisitSubPurposeDropdown, CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        ClConnObj.GetSqlParam("@rVisitPurposeId",SqlDbType.Int,wellnessVisitSubPurposeMaster.VisitPurposeId.ToString()),
                        ClConnObj.GetSqlParam("@rStatusId",SqlDbType.SmallInt,wellnessVisitSubPurposeMaster.SearchStatusId.ToString()),
                        ClConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,wellnessVisitSubPurposeMaster.OrgId.ToString())
                    })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lstPuroposeList;
        }

        /// <summary>
        /// Checks references to this sub-purpose row through CommonUtilityDB, using the sub-purpose
        /// table enum, the entity's OrgId and its Id as the row id. There is no try block, so
        /// errors reach the caller.
        /// </summary>
        public async Task<bool> IsReffered(WellnessVisitSubPurposeMaster wellnessVisitSubPurposeMaster)
        {
            CommonUtilityDB Refobj = new CommonUtilityDB(_strConnectionString);
            CommonUtility comUtility = new CommonUtility { TableEnumValue = TableEnum.mstWellnessVisitSubPurpose, IsScreenNameReturn = true, OrgId = wellnessVisitSubPurposeMaster.OrgId, TableRowId = Convert.ToInt32(wellnessVisitSubPurposeMaster.Id) };
            return await Refobj.CheckForReferalIntigrity(comUtility);
        }
    }
}
