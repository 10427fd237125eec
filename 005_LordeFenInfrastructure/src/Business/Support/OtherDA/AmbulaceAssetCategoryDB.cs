/*
 * Reads and writes ambulance asset categories through stored procedures in the sSupport schema,
 * each method building its own connection helper from the injected connection strings. Save and
 * delete turn the procedure's scalar status code into a (status, message) tuple, and they log
 * exceptions instead of throwing them. The single-row and list reads log failures and rethrow them
 * to the caller. The reference check hands the row's table, organisation and id to CommonUtilityDB
 * and returns its answer.
 */
using LordeFen.Core.Business.Support.OtherBE;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using Serilog;

namespace LordeFen.Infrastructure.Business.Support.OtherDA
{
    public class AmbulaceAssetCategoryDB
    {
        /// <summary>
        /// Held for the life of the instance and passed on unchanged to every clConn and to the
        /// CommonUtilityDB used by IsReffered.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;

        public AmbulaceAssetCategoryDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// A new clConn is created on every read of this property, so the GetSqlParam calls and the
        /// execute call in one method each get separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        /// <summary>
        /// The procedure's single scalar result drives both values of the returned tuple.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateAmbulanceAssetCategory(AmbulanceAssetCategory AmbulanceAssetCategory)
        {
            #region variable declaration
            int statusCode = 0;
            string strMessage = string.Empty;
            #endregion variable declaration

            try
            {
                #region call database
                string strResult = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAmbulanceAssetCategoryAddUpdate]", CommandType.StoredProcedure,
                                       new SqlParameter[] {
                            clConnObj.GetSqlParam("@rId", SqlDbType.Int,AmbulanceAssetCategory.Id),
                             clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, AmbulanceAssetCategory.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar,AmbulanceAssetCategory.Title),
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,AmbulanceAssetCategory.IsObsolete.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,AmbulanceAssetCategory.OrgId.ToString()),
                             clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,AmbulanceAssetCategory.CreatedUserId.ToString())

                                       });
                #endregion

                #region set return data
                // A null result converts to 0 and ends in "Error in Saving". Non-numeric text
                // throws FormatException, which the catch below handles with statusCode still 0.
                statusCode = Convert.ToInt32(strResult);
                // Any positive value counts as success, for example 17 gives (17, "Success"). The
                // codes -101, -102 and -103 get their own messages, and every other non-positive
                // value, including 0, gets the generic one.
                if (statusCode > 0)
                {
                    strMessage = "Success";
                }
                else if (statusCode == -101)
                {
                    strMessage = "No record found!!!";
                }
                else if (statusCode == -102)
                {
                    strMessage = "Code already exist";
                }
                else if (statusCode == -103)
                {
                    strMessage = "Name already exist";
                }
                else
                {
                    strMessage = "Error in Saving";
                }
                #endregion set return data
            }
            #region catch section
            catch (Exception ex)
            {
                // The exception can only come from the call or the conversion, so the caller
                // receives status 0 together with this message.
                strMessage = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            #endregion catch section

            return new Tuple<int, string>(statusCode, strMessage);
        }

        public async Task<Tuple<int, string>> DeleteAmbulanceAssetCategory(int Id, int OrgId)
        {

            #region variable declaration
            int statusCode = 0;
            string strMessage = string.Empty;
            #endregion variable declaration

            try
            {
                #region call database
                // The scalar result goes straight into Convert.ToInt32, so a conversion failure
                // falls to the catch with status 0.
                statusCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAmbulanceAssetCategoryDelete]", CommandType.StoredProcedure,
                                       new SqlParameter[] { 
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)}));
                #endregion

                #region set return data
                // Same mapping as the save method, except that only -101 has a specific message
                // here.
                if (statusCode > 0)
                {
                    strMessage = "Success";
                }
                else if (statusCode == -101)
                {
                    strMessage = "No record found!!!";
                }
                else
                {
                    strMessage = "Error in Deleting";
                }
                #endregion set return data
            }
            #region catch section
            catch (Exception ex)
            {
                strMessage = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            #endregion catch section

            return new Tuple<int, string>(statusCode, strMessage);
        }

        public async Task<AmbulanceAssetCategory> GetAmbulanceAssetCategory(int Id, int OrgId)
        {
            // Created up front so that a missing row returns a non-null object with its properties
            // at their defaults, not null.
            AmbulanceAssetCategory AmbulanceAssetCategory = new AmbulanceAssetCategory();
            try
            {
                DataSet dsGetInfo = await clConnObj.getDataSetAsync("[sSupport].[pAmbulanceAssetCategoryGet]", CommandType.StoredProcedure,
                                        new SqlParameter[] { 
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)});
                // Only the first row of the first table is read; any further rows are ignored.
                if (dsGetInfo != null && dsGetInfo.Tables.Count > 0 && dsGetInfo.Tables[0].Rows.Count > 0)
                {
                    AmbulanceAssetCategory.Id = Convert.ToInt32(dsGetInfo.Tables[0].Rows[0]["Id"]);
                    AmbulanceAssetCategory.Code = Convert.ToString(dsGetInfo.Tables[0].Rows[0]["Code"]);
                    AmbulanceAssetCategory.Title = Convert.ToString(dsGetInfo.Tables[0].Rows[0]["Title"]);
                    AmbulanceAssetCategory.IsObsolete = Convert.ToBoolean(dsGetInfo.Tables[0].Rows[0]["IsObsolete"]);
                    // ToInt16 throws OverflowException for an OrgId outside -32768..32767, and
                    // that exception is logged and rethrown.
                    AmbulanceAssetCategory.OrgId = Convert.ToInt16(dsGetInfo.Tables[0].Rows[0]["OrgId"]);
                    
                }
            }
            catch (Exception ex)
            {
                // Unlike save and delete, read failures reach the caller after logging.
                Log.Error(ex, ex.Message);
                throw;
            }
            return AmbulanceAssetCategory;
        }

        public async Task<List<AmbulanceAssetCategory>> GetAmbulanceAssetCategoryList(AmbulanceAssetCategory AmbulanceAssetCategory)
        {
            List<AmbulanceAssetCategory> PriceTypes = new List<AmbulanceAssetCategory>();
            try
            {
                // ExecuteSQLAsync maps the result columns onto AmbulanceAssetCategory. Only Code,
                // Title and OrgId from the argument are sent as filters; its other properties are
                // ignored.
                PriceTypes = (await clConnObj.ExecuteSQLAsync<AmbulanceAssetCategory>("[sSupport].[pAmbulanceAssetCategoryGetList]", CommandType.StoredProcedure,
                                         new SqlParameter[] {
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,AmbulanceAssetCategory.Code),
                            clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,AmbulanceAssetCategory.Title),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,(int)AmbulanceAssetCategory.OrgId)
                                         })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                PriceTypes = null;
                throw;
            }
            return PriceTypes;
        }

        public async Task<bool> IsReffered(AmbulanceAssetCategory AmbulanceAssetCategory)
        {
            // A separate data-access object is built on the same connection options; the check
            // itself is done in CommonUtilityDB.CheckForReferalIntigrity.
            CommonUtilityDB CommonUtilityDBObj = new CommonUtilityDB(_strConnectionString);
            CommonUtility CommonUtilityObj = new CommonUtility();
            // Converting the enum to int and casting it back leaves the value unchanged, so the
            // request names this table's enum member.
            CommonUtilityObj.TableEnumValue = (TableEnum)Convert.ToInt32(TableEnum.AmbulaceAssetCategory);
            CommonUtilityObj.IsScreenNameReturn = true;
            CommonUtilityObj.OrgId = (int)AmbulanceAssetCategory.OrgId;
            // Id goes through Convert.ToInt32 and then widens to long, which is the type
            // TableRowId is set from.
            CommonUtilityObj.TableRowId = (long)Convert.ToInt32(AmbulanceAssetCategory.Id);
            return await CommonUtilityDBObj.CheckForReferalIntigrity(CommonUtilityObj);
        }
    }
}
