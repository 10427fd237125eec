/*
 * Saves, deletes and reads validation request types and their responsible employees by calling
 * stored procedures in the sSupport schema through clConn. Each write method turns the procedure's
 * scalar result into an integer status code and a message, and returns both as a tuple. A type and
 * its responsibles are saved in one call: the responsibles are serialized to XML by getXml. The
 * single-record read fills the type from one result table and its responsibles from a second. Each
 * write catches and logs every exception; both reads log the exception and rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.AccommodationBE;
using LordeFen.Core.Common;
using LordeFen.Core;
using Serilog;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework.UtilityBE;

namespace LordeFen.Infrastructure.Business.Support.AccommodationDA
{
    public class ValidationRequestTypeMasterDB
    {
        /// <summary>
        /// Connection settings injected at construction. They feed every clConn built by clConnObj
        /// and the CommonUtilityDB built in IsReffered.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public ValidationRequestTypeMasterDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// Each read of this property builds a new clConn from the stored options. A single call
        /// below reads it several times, once for the execute call and once for each parameter.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }
        }

        /// <summary>
        /// Create or Update Validation Request Type
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateValidationRequestTypeMaster(ValidationRequestTypeMaster valReqTypeMaster)
        {
            // Starts at 0 and is set only after the procedure returns and its value converts. If
            // either step throws, the caller gets status 0 with the catch message.
            int statusCode = 0;
            string result=string.Empty;
            try
            {
                String strReturnValue;
                
                // The type fields and the XML of all its responsibles go in one procedure call.
                // getXml runs while the arguments are built, inside the try, so a failure there is
                // also caught.
                strReturnValue = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pValidationRequestTypeMasterAddUpdate]",
                                                              CommandType.StoredProcedure,
                                                              clConnObj.GetSqlParam("@rId", SqlDbType.Int, valReqTypeMaster.Id),
                                                              clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, valReqTypeMaster.Code),
                                                              clConnObj.GetSqlParam("@rName", SqlDbType.VarChar, valReqTypeMaster.Name),
                                                              clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, valReqTypeMaster.IsObsolete.ToString()),
                                                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, valReqTypeMaster.OrgId.ToString()),
                                                              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, valReqTypeMaster.StoreLocationId),
                                                              clConnObj.GetSqlParam("@rResponsibleXml",SqlDbType.NVarChar,getXml(valReqTypeMaster.ValReqResponsible)),
                                                              clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, valReqTypeMaster.CreatedUserId.ToString()));
                    // Positive means saved. -101, -102 and -103 select specific messages, and any
                    // other value, 0 included, gives "Error in Saving". For example, 12 gives
                    // "Success" and -102 gives "Code already exist".
                    statusCode = Convert.ToInt32(strReturnValue);
                    if (statusCode > 0)
                        result = "Success";
                    else if (statusCode == -101)//Not found
                        result = "No record found!!!";
                    else if (statusCode == -102) //duplicate code
                        result = "Code already exist";
                    else if (statusCode == -103) //duplicate Name
                        result = "Name already exist";
                    else
                        result = "Error in Saving";
                
            }
            catch (Exception ex)
            {
                // Any failure from the call, the parameter building or the conversion ends here.
                // The method then returns normally instead of throwing, and statusCode keeps its
                // last assigned value.
                result = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode,result);
        }

        /// <summary>
        /// Delete/Remove Validation Request Type
        /// </summary>
        public async Task<Tuple<int,string>> DeleteValidationRequestTypeMaster(int Id,int OrgId,int StorelocationId)
        {
            int statusCode = 0;
            string result = string.Empty;
            try
            {
                String strReturnValue;
                
                    // Deletes a type, matched on id together with organisation and store location.
                    strReturnValue = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pValidationRequestTypeMasterDelete]",
                                                                  CommandType.StoredProcedure,
                                                                  clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                                                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                                                                  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StorelocationId));
                    // Same status scheme as the save, without the duplicate codes: a positive
                    // value gives "Success", -101 gives "No record found!!!", and anything else
                    // gives "Error in Deleting".
                    statusCode = Convert.ToInt32(strReturnValue);
                    if (statusCode > 0)
                        result = "Success";
                    else if (statusCode == -101)//Not found
                        result = "No record found!!!";
                    else
                        result = "Error in Deleting";
                
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into a failure tuple with status 0, so callers
                // must check the status rather than catch.
                result = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, result);
        }

        /// <summary>
        /// Delete/Remove Validation Request Responsible
        /// </summary>
        public async Task<Tuple<int,string>> DeleteValidationRequestTypeResponsible(int Id,int TypeId)
        {
            int statusCode = 0;
            string result = string.Empty;

            try
            {
                String strReturnValue;
                
                    // Removes one responsible row, identified by its own id and its parent type
                    // id.
                    strReturnValue = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pValidationRequestResponsibleDelete]",
                                                                  CommandType.StoredProcedure,
                                                                  clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                                                  clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, TypeId));
                    // Positive means deleted, -101 means not found, and every other value reads as
                    // a delete error.
                    statusCode = Convert.ToInt32(strReturnValue);
                    if (statusCode > 0)
                        result = "Success";
                    else if (statusCode == -101)//Not found
                        result = "No record found!!!";
                    else
                        result = "Error in Deleting";
                
            }
            catch (Exception ex)
            {
                result = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, result);
        }

        /// <summary>
        /// Get list of Validation Request Type
        /// </summary>
        /// <param name="valReqTypeMaster"></param>
        /// <returns></returns>
        public async Task<List<ValidationRequestTypeMaster>> GetValidationRequestTypeMasterList(ValidationRequestTypeMaster valReqTypeMaster)
        {
            var ValidationRequestTypeMasterList = new List<ValidationRequestTypeMaster>();
            try
            {
                // Filters by code, name, organisation and store location. The procedure's rows are
                // mapped straight onto ValidationRequestTypeMaster items and collected into a
                // list.
                ValidationRequestTypeMasterList = (await clConnObj.ExecuteSQLAsync<ValidationRequestTypeMaster>("[sSupport].[pValidationRequestTypeMasterGetList]",
                                                      CommandType.StoredProcedure,
                                                      clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, valReqTypeMaster.Code),
                                                      clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, valReqTypeMaster.Name),
                                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (int)valReqTypeMaster.OrgId),
                                                      clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, valReqTypeMaster.StoreLocationId))).ToList<ValidationRequestTypeMaster>();
            }
            catch (Exception ex)
            {
                // Unlike the write methods, this read logs the exception and rethrows it, so the
                // caller sees the exception and gets no list.
                Log.Error(ex, ex.Message);
                ValidationRequestTypeMasterList = null;
                throw;
            }
            return ValidationRequestTypeMasterList;
        }

        /// <summary>
        /// Get Validation Request Type
        /// </summary>
        public async Task<ValidationRequestTypeMaster> GetValidationRequestTypeMaster(int Id, int OrgId, int StorelocationId)
        {
            // Starts as an empty object. It is returned with default field values when the first
            // table has no rows but the result set exists.
            var valRequestTypeMaster = new ValidationRequestTypeMaster();
            try
            {
                // The result set is read by position. The first table holds the type itself and
                // the second its responsible employees.
                var dataSetValidationRequestType = await clConnObj.getDataSetAsync("[sSupport].[pValidationRequestTypeMasterGet]",
                                                    CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StorelocationId));

                // A null result, or one with no tables, makes the method return null instead of an
                // object.
                if (dataSetValidationRequestType is not null && dataSetValidationRequestType.Tables.Count > 0)
                {
                        // Only the first row of the first table is used. Any further rows are
                        // ignored.
                        if (dataSetValidationRequestType.Tables[0].Rows.Count > 0)
                        {
                            valRequestTypeMaster.Id = Convert.ToInt32(dataSetValidationRequestType.Tables[0].Rows[0]["Id"]);
                            valRequestTypeMaster.Code = Convert.ToString(dataSetValidationRequestType.Tables[0].Rows[0]["Code"]);
                            valRequestTypeMaster.Name = Convert.ToString(dataSetValidationRequestType.Tables[0].Rows[0]["Name"]);
                            valRequestTypeMaster.IsObsolete = Convert.ToBoolean(dataSetValidationRequestType.Tables[0].Rows[0]["IsObsolete"]);
                            // OrgId is converted with ToInt16, so the stored value must fit in a
                            // 16-bit integer or the conversion throws and the exception is
                            // rethrown.
                            valRequestTypeMaster.OrgId = Convert.ToInt16(dataSetValidationRequestType.Tables[0].Rows[0]["OrgId"]);
                            valRequestTypeMaster.StoreLocationId = Convert.ToInt32(dataSetValidationRequestType.Tables[0].Rows[0]["StoreLocationId"]);
                        }
                        // The responsible list is always created here, even when the type row is
                        // missing. Callers then get an empty list rather than null when there are
                        // no responsibles.
                        valRequestTypeMaster.ValReqResponsible = new List<ValidationRequestTypeResponsible>();
                        // This indexes Tables[1] directly, so any non-empty result set must carry
                        // a second table for this loop to run.
                        for (int i = 0; i < dataSetValidationRequestType.Tables[1].Rows.Count; i++)
                        {
                            var responsible = new ValidationRequestTypeResponsible();
                            responsible.Id = Convert.ToInt32(dataSetValidationRequestType.Tables[1].Rows[i]["Id"]);
                            responsible.TypeId = Convert.ToInt32(dataSetValidationRequestType.Tables[1].Rows[i]["TypeId"]);
                            responsible.EmployeeId = Convert.ToInt64(dataSetValidationRequestType.Tables[1].Rows[i]["EmployeeId"]);
                            responsible.EmployeeCode = Convert.ToString(dataSetValidationRequestType.Tables[1].Rows[i]["EmployeeCode"]);
                            responsible.EmployeeName = Convert.ToString(dataSetValidationRequestType.Tables[1].Rows[i]["EmployeeName"]);
                            responsible.DepartmentId = Convert.ToInt32(dataSetValidationRequestType.Tables[1].Rows[i]["DepartmentId"]);
                            responsible.DepartmentName = Convert.ToString(dataSetValidationRequestType.Tables[1].Rows[i]["DepartmentName"]);
                            valRequestTypeMaster.ValReqResponsible.Add(responsible);
                        }
                }
                else
                    valRequestTypeMaster = null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return valRequestTypeMaster;
        }

        /// <summary>
        /// Get the Xml value for using the Validation Request Responsibles
        /// </summary>
        private string getXml(List<ValidationRequestTypeResponsible> valReqTypeResponsibles)
        {
            // Builds a root element with one self-closing child per responsible, each carrying Id,
            // TypeId, EmployeeId and IsObsolete as single-quoted attributes. For one item with Id
            // 3, TypeId 7, EmployeeId 42 and IsObsolete false, the output is
            // <ValidateRequestTypeResponsibles><ValidateRequestTypeResponsible Id='3' TypeId='7'
            // EmployeeId='42' IsObsolete='False' /></ValidateRequestTypeResponsibles>.
            String strRetXML = string.Empty;

            strRetXML += "<ValidateRequestTypeResponsibles>";
            // An empty list yields only the opening and closing root tags. A null list throws when
            // Count is read.
            for (int i = 0; i < valReqTypeResponsibles.Count; i++)
            {
                strRetXML += "<ValidateRequestTypeResponsible Id='" + valReqTypeResponsibles[i].Id.ToString() + "'";
                strRetXML += " TypeId='" + valReqTypeResponsibles[i].TypeId.ToString() + "'";
                strRetXML += " EmployeeId='" + valReqTypeResponsibles[i].EmployeeId.ToString() + "'";
                // bool.ToString writes "True" or "False" with a capital letter, and this is the
                // text the procedure receives.
                strRetXML += " IsObsolete='" + valReqTypeResponsibles[i].IsObsolete.ToString() + "'";
                strRetXML += " />";
            }
            strRetXML += "</ValidateRequestTypeResponsibles>";
            return strRetXML;
        }

        /// <summary>
        /// Asks CommonUtilityDB whether the given type's row is referenced elsewhere, and returns
        /// its boolean answer unchanged.
        /// </summary>
        public async Task<bool> IsReffered(ValidationRequestTypeMaster ValidationRequestTypeMaster)
        {
            CommonUtilityDB objCommonUtilityDB = new CommonUtilityDB(_strConnectionString);
            CommonUtility Obj = new CommonUtility();
            // The request names the table through the enum and sets IsScreenNameReturn to true
            // before the check is made.
            Obj.TableEnumValue = Core.Framework.DatabaseBE.TableEnum.ValidationRequestTypeMaster;
            Obj.IsScreenNameReturn = true;
            // Only the type's organisation and row id identify the record here. Store location is
            // not passed to the check.
            Obj.OrgId = Convert.ToInt32(ValidationRequestTypeMaster.OrgId);
            Obj.TableRowId = Convert.ToInt32(ValidationRequestTypeMaster.Id);
            return await objCommonUtilityDB.CheckForReferalIntigrity(Obj);
        }
    }
}
