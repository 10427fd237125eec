/*
 * Saves, deletes, reads and lists driver records through sSupport stored procedures, each call
 * building a new clConn from the injected connection strings. The save and list calls take the
 * location from SecuritySession.UserProfile rather than from the record, so both need a user
 * profile in session. Save and delete map the procedure's scalar to a status code and message and
 * turn exceptions into a failure message. The single and list reads log and rethrow. IsReffered
 * passes the driver table and row to CommonUtilityDB.CheckForReferalIntigrity and returns its
 * answer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Support.DriverBE;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
 
namespace LordeFen.Infrastructure.Business.Support.DriverDA
{
    public class DriverMasterDB
    {
 
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public DriverMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            this._strConnectionString = strConnectionString;
        }
        /// <summary>
        /// A new clConn is built on every access, so each GetSqlParam and execute call in a method
        /// uses its own instance.
        /// </summary>
        private clConn ClConnObj
        {
            get { return new clConn(_strConnectionString); }
        }
        public async Task<Tuple<int, string>> CreateorUpdateDriverMaster(DriverMaster DriverMaster)
        {
            string resultMsg = string.Empty;
            int statusCode = 0;
            try
            {
              
                // Both license dates are sent as yyyy-MM-dd text under the DateTime type, so any
                // time of day is not sent. IsObsolete goes in as "True" or "False", and the
                // numeric ids go in as text.
                string val = await ClConnObj.ExecuteSQLScalarAsync("[sSupport].[pDriverMasterAddUpdate]", CommandType.StoredProcedure, new SqlParameter[]{
                ClConnObj.GetSqlParam("@rId", SqlDbType.Int, DriverMaster.Id.ToString()),
                ClConnObj.GetSqlParam("@rCode", SqlDbType.VarChar,DriverMaster.Code),
                ClConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar,DriverMaster.Title),
                ClConnObj.GetSqlParam("@rLicenseNo", SqlDbType.VarChar,DriverMaster.LicenseNo),
                ClConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, DriverMaster.IsObsolete.ToString()),
                ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DriverMaster.OrgId.ToString()),
                ClConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                ClConnObj.GetSqlParam("@rLicenseExpiryDate", SqlDbType.DateTime, DriverMaster.LicenseExpiryDate.ToString("yyyy-MM-dd")),
                ClConnObj.GetSqlParam("@rLicenseIssueDate", SqlDbType.DateTime, DriverMaster.LicenseIssueDate.ToString("yyyy-MM-dd")),
                ClConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, DriverMaster.CreatedUserId.ToString())
               });

                // Convert.ToInt32 turns a null scalar into 0, which gives "Error in Saving".
                // Non-numeric text throws and lands in the catch. For example, -102 gives (-102,
                // "Code already exist").
                statusCode = Convert.ToInt32(val);

                if (statusCode > 0)
                {
                    resultMsg = "Success";
                }else if(statusCode ==-101)
                {
                    resultMsg = "No record found!!!";
                }else if (statusCode == -102)
                {
                    resultMsg = "Code already exist";
                }
                else if (statusCode == -103)
                {
                    resultMsg = "Name already exist";
                }
                else
                {
                    resultMsg = "Error in Saving";
                }
            }
            catch (Exception ex)
            {
                // statusCode is still 0 here, because nothing after the conversion can throw.
                resultMsg = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, resultMsg);
        }
         /// <summary>
         /// Deletes by Id within the organization. A positive result means success, -101 means no
         /// record was found, and anything else is an error. An exception leaves statusCode at 0
         /// with the failure message.
         /// </summary>
         public async Task<Tuple<int, string>> DeleteDriverMaster(int Id, int OrgId)
        {
            string resultMsg = string.Empty;
            int statusCode = 0;
            try
            {
                string val = await ClConnObj.ExecuteSQLScalarAsync("[sSupport].[pDriverMasterDelete]", CommandType.StoredProcedure,
                new SqlParameter[]{
                ClConnObj.GetSqlParam("@rId",SqlDbType.Int,Id ),
                ClConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, OrgId)
                      });
                statusCode = Convert.ToInt32(val);

                if (statusCode > 0)
                {
                    resultMsg = "Success";
                }
                else if (statusCode == -101)
                {
                    resultMsg = "No record found!!!";
                }
                else
                {
                    resultMsg = "Error in Deleting";
                }
            }
            catch (Exception ex)
            {
                resultMsg = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, resultMsg);
        }
         /// <summary>
         /// Returns an empty DriverMaster when the procedure returns no tables or no rows.
         /// </summary>
         public async Task<DriverMaster> GetDriverMaster(int Id, int OrgId)
        {
            DriverMaster DriverMaster = new DriverMaster();
            try
            {

                var ds = await ClConnObj.getDataSetAsync("[sSupport].[pDriverMasterGet]", CommandType.StoredProcedure,
                new SqlParameter[]{
                    ClConnObj.GetSqlParam("@rId",SqlDbType.Int, Id),
                    ClConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, OrgId)
                });
                // Only the first row of the first table is read, and any further rows are ignored.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DriverMaster.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"]);
                    DriverMaster.Code = Convert.ToString(ds.Tables[0].Rows[0]["Code"]);
                    DriverMaster.Title = Convert.ToString(ds.Tables[0].Rows[0]["Title"]);
                    // Nullable license columns fall back to an empty string or DateTime.MinValue.
                    // .Date drops any time of day from the stored dates.
                    DriverMaster.LicenseNo = ds.Tables[0].Rows[0]["LicenseNo"] == DBNull.Value ? string.Empty : Convert.ToString(ds.Tables[0].Rows[0]["LicenseNo"]); 
                    DriverMaster.LicenseIssueDate = ds.Tables[0].Rows[0]["LicenseIssueDate"] == DBNull.Value? DateTime.MinValue : Convert.ToDateTime(ds.Tables[0].Rows[0]["LicenseIssueDate"]).Date;
                    DriverMaster.LicenseExpiryDate = ds.Tables[0].Rows[0]["LicenseExpiryDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(ds.Tables[0].Rows[0]["LicenseExpiryDate"]).Date;
                    DriverMaster.IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"]);
                    // Convert.ToInt16 throws OverflowException for OrgId values above 32767. Code
                    // and Title become empty strings when the column is DBNull.
                    DriverMaster.OrgId = Convert.ToInt16(ds.Tables[0].Rows[0]["OrgId"]);
                }
            }
            catch (Exception ex)
            {
                // Unlike save and delete, read failures are logged and then rethrown to the
                // caller.
                Log.Error(ex, ex.Message);
                throw;
            }
  return DriverMaster; 
        }

public async Task<List<DriverMaster>> GetDriverMasterList(DriverMaster DriverMaster)
{
            try
            {
                // Filters by code, title, the session user's location and the organization.
                // ExecuteSQLAsync maps the rows to DriverMaster, and they are returned as a list.
                return (await ClConnObj.ExecuteSQLAsync<DriverMaster>("[sSupport].[pDriverMasterGetList]", CommandType.StoredProcedure,
                new SqlParameter[]{
                                
                    ClConnObj.GetSqlParam("@rCode",SqlDbType.NVarChar,DriverMaster.Code),
                                ClConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,DriverMaster.Title),
                                                ClConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                                ClConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,(int) DriverMaster.OrgId)
                               
                })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                throw;
            }
          
        }
 public async Task<Boolean> IsReffered(DriverMaster DriverMaster)
        {
            // The new CommonUtilityDB is built from the same connection options as this class.
            CommonUtilityDB CommonUtilityDBObj = new CommonUtilityDB(_strConnectionString);

            CommonUtility param = new CommonUtility();
            param.TableEnumValue = TableEnum.DriverMaster ;
            param.IsScreenNameReturn = true;
            param.OrgId = (int)DriverMaster.OrgId;
            // Id goes through Convert.ToInt32 before being widened to long for TableRowId.
            param.TableRowId = (long)Convert.ToInt32(DriverMaster.Id);
            return await CommonUtilityDBObj.CheckForReferalIntigrity(param);
        } 
    }
}
