/*
 * Reads and writes accommodation type master records and the employees responsible for each type,
 * with each public method calling one stored procedure in the sSupport schema. Save and delete
 * methods read a single scalar status from the procedure and turn it into a (status code, message)
 * tuple; they log any exception and do not rethrow it. The two read methods log and then rethrow,
 * so their callers see the failure. Saving packs the responsible entries into one XML string
 * through getXml, so the header and its child rows reach the procedure in a single call. Loading
 * one record reads two result tables: the header first, then the responsible rows.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.AccommodationBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
namespace LordeFen.Infrastructure.Business.Support.AccommodationDA
{
    /// <summary>
    /// Holds only the connection options, so an instance carries no per-call state between calls.
    /// </summary>
    public class AccomTypeMasterDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Expression-bodied property, so every access builds a new clConn from the stored options;
        /// one method call therefore creates one instance for the execute call and one for each
        /// GetSqlParam.
        /// </summary>
        private clConn clConnObj => new (_strConnectionString);
        public AccomTypeMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        #region Accommodation Type Master

        #region Save Accommodation Type Master
        /// <summary>
        /// Create or Update Accommodation Type Master
        /// </summary>
        /// <param name="accommodationTypeMaster"></param>
        /// <returns></returns>
        public async Task<Tuple<int, string>> CreateorUpdateAccomTypeMaster(AccommodationTypeMaster accommodationTypeMaster)
        {
            // Stays 0 when the procedure call throws, so a failed call returns 0 with the catch
            // block's message.
            int statusCode = 0;
            String Msg = string.Empty;
            try
            {
                // The header fields and @rResponsibleXml go together, so the procedure receives
                // the type and all of its responsible rows at once.
                var oResult = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAccommodationTypeMasterAddUpdate]", CommandType.StoredProcedure,
                                    [
                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, accommodationTypeMaster.Id),
                                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, accommodationTypeMaster.Code),
                                        clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, accommodationTypeMaster.Name),
                                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,accommodationTypeMaster.IsObsolete.ToString()),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,accommodationTypeMaster.OrgId.ToString()),

                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,accommodationTypeMaster.StoreLocationId),
                                        clConnObj.GetSqlParam("@rResponsibleXml", SqlDbType.NVarChar, getXml(accommodationTypeMaster.AccomResponsible)),
                                        
                                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, accommodationTypeMaster.CreatedUserId.ToString()),

                                    ]);

                // Convert.ToInt32 maps a null scalar to 0, which falls through to "Error in
                // Saving". For example, a return of 42 gives (42, "Success"), -102 gives (-102,
                // "Code already exist"), and -5 gives (-5, "Error in Saving").
                statusCode = Convert.ToInt32(oResult);
                if (statusCode > 0)
                    Msg = "Success";
                else if (statusCode == -101)
                    Msg = "No record found!!!";
                else if (statusCode == -102)
                    Msg = "Code already exist";
                else if (statusCode == -103)
                    Msg = "Name already exist";
                else
                    Msg = "Error in Saving";
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers must check the status code and
                // cannot catch anything from this method.
                Msg = "Something went wrong, Please contact to administrator";
                Serilog.Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, Msg);
        }
        #endregion


        #region Delete Accommodation Type Master

        /// <summary>
        /// Delete Accommodation Type Master
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async Task<Tuple<int, string>> DeleteAccomTypeMaster(int Id,int OrgId,int StorelocationId)
        {
            int statusCode = 0;
            String Msg = string.Empty;
             
            try
            {
                // The Id is matched together with OrgId and StoreLocationId, so a record is only
                // deleted within the given organisation and store location.
                var oResult = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAccommodationTypeMasterDelete]", CommandType.StoredProcedure,
                                    [
                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StorelocationId),
                                    ]);
                statusCode = Convert.ToInt32(oResult);
                // Only -101 gets its own message here; every other result of zero or below becomes
                // "Error in Deleting".
                if (statusCode > 0)
                    Msg = "Success";
                else if (statusCode == -101)
                    Msg = "No record found!!!";
                else
                    Msg = "Error in Deleting";
            }
            catch (Exception ex)
            {
                Msg = "Request failure, please contact to system administrator.";
                Serilog.Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, Msg);
        }
        #endregion

        #region Delete Accommodation Type Responsible

        /// <summary>
        /// Delete Accommodation Type Responsible
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async Task<Tuple<int, string>> DeleteAccomTypeResponsible(int Id,int TypeId)
        {
            int statusCode = 0;
            String Msg = string.Empty;
             
            try
            {
                // Removes a single responsible row, identified by its own Id and the Id of the
                // type that owns it.
                var oResult = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAccommodationTypeResponsibleDelete]", CommandType.StoredProcedure,
                                    [
                                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                        clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, TypeId),
                                    ]);
                // Uses the same status mapping as DeleteAccomTypeMaster: positive means success
                // and -101 means not found.
                statusCode = Convert.ToInt32(oResult);
                if (statusCode > 0)
                    Msg = "Success";
                else if (statusCode == -101)
                    Msg = "No record found!!!";
                else
                    Msg = "Error in Deleting";
            }
            catch (Exception ex)
            {
                Msg = "Request failure, please contact to system administrator.";
                Serilog.Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, Msg);
        }
        #endregion

        #region Get Accommodation Type Master List
        /// <summary>
        /// Get Accommodation Type Master List 
        /// </summary>
        /// <param name="accommodationTypeMaster"></param>
        /// <returns></returns>
        public async Task<List<AccommodationTypeMaster>> GetAccommodationTypeMasterList(AccommodationTypeMaster accommodationTypeMaster)
        {
            List<AccommodationTypeMaster> lstaccommodationTypeMaster = new List<AccommodationTypeMaster>();
            try
            {
                // Code, Name, OrgId and StoreLocationId are passed as filters, and the result is
                // copied into a List before it is returned.
                lstaccommodationTypeMaster = (await clConnObj.ExecuteSQLAsync<AccommodationTypeMaster>("[sSupport].[pAccommodationTypeMasterGetList]", CommandType.StoredProcedure,
                                [
                                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, accommodationTypeMaster.Code),
                                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, accommodationTypeMaster.Name),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (int)accommodationTypeMaster.OrgId),
                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, accommodationTypeMaster.StoreLocationId),
                                ])).ToList();
            }
            catch (Exception ex)
            {
                // Unlike the save and delete methods, this logs and rethrows, so callers get the
                // original exception and no list.
                Serilog.Log.Error(ex, ex.Message);
                lstaccommodationTypeMaster = null;
                throw;
            }
            return lstaccommodationTypeMaster;
        }
        #endregion

        #region Get Accommodation Type Master
        /// <summary>
        /// Get Accommodation Type Master
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async Task<AccommodationTypeMaster?> GetAccommodationTypeMaster(int Id,int OrgId,int StorelocationId)
        {
            // Starts as an empty object, so when the first table has no rows the caller still gets
            // a non-null result whose Id is 0 and whose responsible list may be empty. Checking
            // Id, not null, detects a missing record in that case.
            AccommodationTypeMaster accommodationTypeMaster = new AccommodationTypeMaster();
            try
            {
                var oResult = await clConnObj.getDataSetAsync("[sSupport].[pAccommodationTypeMasterGet]", CommandType.StoredProcedure,
                                [
                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StorelocationId),
                                ]);

                // Null is returned only when the procedure yields no DataSet or a DataSet with no
                // tables.
                if (oResult != null && oResult.Tables.Count > 0)
                {
                    if (oResult.Tables[0].Rows.Count > 0)
                    {
                        accommodationTypeMaster.Id = Convert.ToInt32(oResult.Tables[0].Rows[0]["Id"]);
                        accommodationTypeMaster.Code = Convert.ToString(oResult.Tables[0].Rows[0]["Code"]);
                        accommodationTypeMaster.Name = Convert.ToString(oResult.Tables[0].Rows[0]["Name"]);
                        accommodationTypeMaster.IsObsolete = Convert.ToBoolean(oResult.Tables[0].Rows[0]["IsObsolete"]);
                        // OrgId is read as a 16-bit value, so a stored value outside -32768..32767
                        // raises OverflowException, which is logged and rethrown.
                        accommodationTypeMaster.OrgId = Convert.ToInt16(oResult.Tables[0].Rows[0]["OrgId"]);
                        accommodationTypeMaster.StoreLocationId = Convert.ToInt32(oResult.Tables[0].Rows[0]["StoreLocationId"]);
                    }
                    // The list is replaced rather than appended to. A second table must exist
                    // whenever the first one does, because Tables[1] is read without checking
                    // Tables.Count.
                    accommodationTypeMaster.AccomResponsible=new List<AccommodationTypeResponsible>();
                    for (int i = 0; i < oResult.Tables[1].Rows.Count; i++)
                    {
                        AccommodationTypeResponsible oAccommodationTypeResponsible = new AccommodationTypeResponsible();
                        // Each row of the second table becomes one AccommodationTypeResponsible.
                        // The numeric columns must not be DBNull, because Convert.ToInt32 and
                        // Convert.ToInt64 throw on DBNull, while the string columns become empty
                        // strings.
                        oAccommodationTypeResponsible.Id = Convert.ToInt32(oResult.Tables[1].Rows[i]["Id"]);
                        oAccommodationTypeResponsible.TypeId = Convert.ToInt32(oResult.Tables[1].Rows[i]["TypeId"]);
                        oAccommodationTypeResponsible.EmployeeId = Convert.ToInt64(oResult.Tables[1].Rows[i]["EmployeeId"]);
                        oAccommodationTypeResponsible.EmployeeCode = Convert.ToString(oResult.Tables[1].Rows[i]["EmployeeCode"]);
                        oAccommodationTypeResponsible.EmployeeName = Convert.ToString(oResult.Tables[1].Rows[i]["EmployeeName"]);
                        oAccommodationTypeResponsible.DepartmentId = Convert.ToInt32(oResult.Tables[1].Rows[i]["DepartmentId"]);
                        oAccommodationTypeResponsible.DepartmentName = Convert.ToString(oResult.Tables[1].Rows[i]["DepartmentName"]);
                        accommodationTypeMaster.AccomResponsible.Add(oAccommodationTypeResponsible);
                    }
                }
                else
                    accommodationTypeMaster = null;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return accommodationTypeMaster;
        }
        #endregion

    #region XML binding for responsible

    /// <summary>
    /// Builds a root AccomTypeResponsibles element with one self-closing AccomTypeResponsible
    /// element per entry, using single-quoted attributes. For example, one entry with Id 0, TypeId
    /// 5, EmployeeId 900 and IsObsolete false gives
    /// &lt;AccomTypeResponsibles&gt;&lt;AccomTypeResponsible Id='0' TypeId='5' EmployeeId='900'
    /// IsObsolete='False' /&gt;&lt;/AccomTypeResponsibles&gt;. An empty list gives just the opening
    /// and closing root tags.
    /// </summary>
    private string getXml(List<AccommodationTypeResponsible> accommodationTypeResponsibles)
        {
            string strXML = string.Empty;
            strXML += "<AccomTypeResponsibles>";
            // The list must not be null: reading Count on null throws NullReferenceException,
            // which CreateorUpdateAccomTypeMaster catches and returns as status 0 with its failure
            // message.
            for (int i = 0; i < accommodationTypeResponsibles.Count; i++)
            {
                strXML = strXML + "<AccomTypeResponsible Id='" + accommodationTypeResponsibles[i].Id + "'";
                strXML = strXML + " TypeId='" + accommodationTypeResponsibles[i].TypeId + "'";
                strXML = strXML + " EmployeeId='" + accommodationTypeResponsibles[i].EmployeeId + "'";
                // bool.ToString writes True or False with a capital letter, so the procedure
                // reading this XML receives those words rather than 1 or 0.
                strXML = strXML + " IsObsolete='" + accommodationTypeResponsibles[i].IsObsolete + "'";
                strXML += " />";
            }
            strXML += "</AccomTypeResponsibles>";
            return strXML;
        }
        #endregion
    }

    #endregion
}
