/*
 * Gives data access for wellness visit purposes: save, delete, single get, filtered list and a
 * reference check. Every database call goes through a clConn built from the injected connection
 * options. Save and delete turn the procedure's scalar result into a status code and message, and
 * delete also evicts an organisation-scoped cached list. Get and list log and rethrow errors,
 * while save and delete catch them and return a failure message.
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
        /// <summary>
        /// Connection options from dependency injection. They are used to build clConn and
        /// CommonUtilityDB instances.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public WellnessVisitPurposeMasterDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Creates a new clConn for every access, so no connection state is shared across calls.
        /// </summary>
        private clConn ClConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        /// <summary>
        /// Adds or updates a visit purpose through one procedure and returns its code together with
        /// a message picked from it.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateVisitPurposeMaster(WellnessVisitPurposeMaster VisitPurposeMaster)
        {
            int statusCode = 0;
            string Message;
            try
            {
                string returnValue = await ClConnObj.ExecuteSQLScalarAsync("[sWellness].[pVisitPurposeMasterAddUpdate]", CommandType.StoredProcedure,
                     new SqlParameter[]{
                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int,VisitPurposeMaster.Id.ToString()),
                        ClConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,VisitPurposeMaster.Code),
                        ClConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,VisitPurposeMaster.Title),
                        ClConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,VisitPurposeMaster.IsObsolete.ToString()),
                        ClConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,SecuritySession.UserProfile.OrgId.ToString()),
                        ClConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,VisitPurposeMaster.CreatedUserId.ToString()),


                });

                // A null result converts to 0 and ends up as "Error in Saving". An unparsable
                // result throws and returns the catch message with status 0.
                statusCode = Convert.ToInt32(returnValue);
                // Positive means success, -101 means not found, -102 means duplicate code, -103
                // means duplicate name, and all other values mean a generic save error. For
                // example, -103 returns (-103, "Name already exist").
                if (statusCode > 0)
                {
                    Message = "Success";

                }
                else if (statusCode == -101)
                {
                    Message = "No record found!!!";

                }
                else if (statusCode == -102)
                {
                    Message = "Code already exist";

                }
                else if (statusCode == -103)
                {
                    Message = "Name already exist";

                }
                else
                {

                    Message = "Error in Saving";

                }
            }
            catch (Exception ex)
            {
                Message = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, Message);
        }

        /// <summary>
        /// Deletes a visit purpose by Id alone. Positive means success, -101 means not found, and
        /// any other value means a delete error.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteVisitPurposeMaster(int Id)
        {
            int statusCode = 0;

            var cache = new CachingService();
            string Message;
            try
            {
                // Only the Id is sent to the procedure, with no organisation parameter.
                string returnValue = await ClConnObj.ExecuteSQLScalarAsync("[sWellness].[pVisitPurposeMasterDelete]", CommandType.StoredProcedure, 
                    new SqlParameter[] {
                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id), });
                statusCode = Convert.ToInt32(returnValue);
                if (statusCode > 0)
                {
                    Message = "Success";

                }
                else if (statusCode == -101)
                {
                    Message = "No record found!!!";
                }
                else
                {

                    Message = "Error in Deleting";

                }
                // Evicts the session organisation's cached visit purpose list after the procedure
                // returns, whatever its code. This step is skipped if an exception occurs.
                cache.Remove(SecuritySession.UserProfile.OrgId + "_GetVisitPurposeMasterList");
            }
            catch (Exception ex)
            {
                // statusCode keeps whatever value it had when the exception was thrown, normally
                // 0.
                Message = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, Message);
        }

        /// <summary>
        /// Loads one visit purpose by Id from the first row of the first result table, mapping Id,
        /// Code, Title and IsObsolete.
        /// </summary>
        public async Task<WellnessVisitPurposeMaster> GetVisitPurposeMaster(int Id)
        {
            WellnessVisitPurposeMaster VisitPurposeMaster = new WellnessVisitPurposeMaster();
            try
            {
                var _dataset = await ClConnObj.getDataSetAsync("[sWellness].[pVisitPurposeMasterGet]", CommandType.StoredProcedure,
                    new SqlParameter[]
                    {
                        ClConnObj.GetSqlParam("@rId", SqlDbType.Int,Id),
                    });

                // The row-count check means an unknown Id returns the new default object instead
                // of throwing.
                if (_dataset != null && _dataset.Tables.Count > 0 && _dataset.Tables[0].Rows.Count > 0)
                {
                    VisitPurposeMaster.Id = Convert.ToInt32(_dataset.Tables[0].Rows[0]["Id"]);
                    VisitPurposeMaster.Code = Convert.ToString(_dataset.Tables[0].Rows[0]["Code"]);
                    VisitPurposeMaster.Title = Convert.ToString(_dataset.Tables[0].Rows[0]["Title"]);
                    VisitPurposeMaster.IsObsolete = Convert.ToBoolean(_dataset.Tables[0].Rows[0]["IsObsolete"]);

                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return VisitPurposeMaster;
        }

        /// <summary>
        /// Lists visit purposes filtered by Code and Title. Errors are logged and rethrown.
        /// </summary>
        public async Task<List<WellnessVisitPurposeMaster>> GetVisitPurposeMasterList(WellnessVisitPurposeMaster VisitPurposeMaster)
        {
            List<WellnessVisitPurposeMaster> VisitPurposeMasterList;
            try
            {
                // Only Code and Title are sent as filters, and each result row is mapped to a
                // WellnessVisitPurposeMaster.
                VisitPurposeMasterList = (await ClConnObj.ExecuteSQLAsync<WellnessVisitPurposeMaster>("[sWellness].[pVisitPurposeMasterGetList]", CommandType.StoredProcedure,
                    new SqlParameter[]{
                            ClConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, VisitPurposeMaster.Code),
                            ClConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, VisitPurposeMaster.Title)
                })).ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return VisitPurposeMasterList;
        }

        /// <summary>
        /// Asks the shared referential-integrity check whether this visit purpose row is used
        /// elsewhere, identified by table enum, organisation and row Id.
        /// </summary>
        public async Task<bool> IsReffered(WellnessVisitPurposeMaster VisitPurposeMaster)
        {
            var commonUtilityDB = new CommonUtilityDB(_strConnectionString);
            CommonUtility commonUtility = new()
            {
                TableEnumValue = TableEnum.tWellnessVisitPurposeMaster,
                IsScreenNameReturn = true,
                OrgId = VisitPurposeMaster.OrgId,
                TableRowId = Convert.ToInt32(VisitPurposeMaster.Id)
            };
            return await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
        }
    }
}
