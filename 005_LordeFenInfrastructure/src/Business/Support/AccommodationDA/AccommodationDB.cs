/*
 * Reads and writes accommodation requests, their documents, action updates and history log rows by
 * calling stored procedures in the sSupport schema through clConn. There are three kinds of
 * method: writers, which turn the scalar the procedure returns into a (status code, message) pair;
 * readers, which hand back the raw DataSet; and GetAccommodationRequest, which maps rows onto an
 * AccommodationRequest. When CreateorUpdateAccommodationRequest or
 * ChangeStatusAccommodationRequest gets a positive code back, it calls InsertAccommodationLog to
 * record the action against that id. Errors are logged with Serilog. Most methods then return a
 * default value, but GetAccommodationRequest rethrows.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.AccommodationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Linq;

namespace LordeFen.Infrastructure.Business.Support.AccommodationDA
{
    public class AccommodationDB
    {
        /// <summary>
        /// Injected connection-string options. They are kept only so that each clConn can be built
        /// from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Every read of this property constructs a new clConn, so one procedure call creates
        /// several instances: one for the execute call and one for each GetSqlParam. No clConn
        /// instance is kept between calls.
        /// </summary>
        private clConn clConnObj { get { return new clConn(_strConnectionString); } }

        public AccommodationDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Runs pAccommodationRequestAddUpdate and interprets its scalar result. A positive value
        /// is the saved accommodation id and triggers a log row with SourceType 1. The known
        /// negative codes map to fixed messages. Every other value becomes "Error in Saving".
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateAccommodationRequest(AccommodationRequest accommodationRequest)
        {
            int statusCode = 0;
            string statusMessage = string.Empty;

            try
            {
                // The document list goes through getXml, which reads .Count, so a null
                // AccomRequestDocuments throws here and lands in the catch below. ActionId and
                // OrgId are cast to int. CreatedUserId is passed as a string.
                string sRes = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAccommodationRequestAddUpdate]", CommandType.StoredProcedure, new[] {

                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, accommodationRequest.Id)
                    , clConnObj.GetSqlParam("@rTypeId", SqlDbType.VarChar, accommodationRequest.TypeId)
                    , clConnObj.GetSqlParam("@rRequestRemark", SqlDbType.VarChar, accommodationRequest.RequestRemark)
                    , clConnObj.GetSqlParam("@rActionId", SqlDbType.SmallInt, (int)accommodationRequest.ActionId)
                    , clConnObj.GetSqlParam("@rExpiryDate", SqlDbType.DateTime, Common.ConvertDateToString(accommodationRequest.ExpiryDate))
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (int)accommodationRequest.OrgId)
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, accommodationRequest.StoreLocationId)
                    , clConnObj.GetSqlParam("@rRequestDocumentXml", SqlDbType.NVarChar, getXml(accommodationRequest.AccomRequestDocuments))
                    , clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, accommodationRequest.CreatedUserId.ToString())
                    
                });

                // Convert.ToInt32 turns a null scalar into 0, which falls to "Error in Saving". A
                // non-numeric string throws FormatException and is caught.
                statusCode = Convert.ToInt32(sRes);

                // Only a positive code counts as success. That code is reused as the
                // AccommodationId of the log entry.
                if (statusCode > 0)
                {
                    statusMessage = "Success";
                    Accommodation accommodation = new Accommodation();
                    accommodation.AccommodationId = statusCode;
                    accommodation.ActionId = (int)accommodationRequest.ActionId;
                    accommodation.ExpiryDate = accommodationRequest.ExpiryDate;
                    accommodation.Remark = accommodationRequest.Remark;
                    accommodation.SourceType = 1;
                    // The request's SourceId becomes the ResponsibleId stored in the log.
                    accommodation.ResponsibleId = accommodationRequest.SourceId;
                    accommodation.CreatedUserId = accommodationRequest.CreatedUserId;
                    // This call has no handler of its own, so a failure is caught below with
                    // statusCode still holding the id. For example, if the procedure returns 57
                    // and the log insert throws, the method returns (57, "Something went wrong,
                    // Please contact to administrator").
                    await InsertAccommodationLog(accommodation);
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
                else if (statusCode == -300)
                {
                    // -300 is mapped only in this method. In ChangeStatusAccommodationRequest the
                    // same code falls through to "Error in Saving".
                    statusMessage = "Prefix is not added for this location";
                }
                else
                {
                    statusMessage = "Error in Saving";
                }
            }
            catch (Exception e)
            {
                statusMessage = "Something went wrong, Please contact to administrator";
                Serilog.Log.Error(e, e.Message);
            }

            return new Tuple<int, string>(statusCode, statusMessage);
        }
        /// <summary>
        /// Same flow as CreateorUpdateAccommodationRequest, but it calls
        /// pAccommodationRequestChangeStatus with fewer parameters and no document XML, and it tags
        /// the log row with SourceType 2. Here OrgId is sent as SmallInt rather than Int.
        /// </summary>
        public async Task<Tuple<int, string>> ChangeStatusAccommodationRequest(AccommodationRequest accommodationRequest)
        {
            int statusCode = 0;
            string statusMessage = string.Empty;

            try
            {
                string sRes = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAccommodationRequestChangeStatus]", CommandType.StoredProcedure, new[] {

                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, accommodationRequest.Id)
                    , clConnObj.GetSqlParam("@rActionId", SqlDbType.SmallInt, (int)accommodationRequest.ActionId)
                    , clConnObj.GetSqlParam("@rExpiryDate", SqlDbType.DateTime, Common.ConvertDateToString(accommodationRequest.ExpiryDate))
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, (int)accommodationRequest.OrgId)
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, accommodationRequest.StoreLocationId)
                    , clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, accommodationRequest.CreatedUserId.ToString())

                });

                statusCode = Convert.ToInt32(sRes);

                if (statusCode > 0)
                {
                    statusMessage = "Success";
                    Accommodation accommodation = new Accommodation();
                    accommodation.AccommodationId = statusCode;
                    accommodation.ActionId = (int)accommodationRequest.ActionId;
                    accommodation.ExpiryDate = accommodationRequest.ExpiryDate;
                    accommodation.Remark = accommodationRequest.Remark;
                    // SourceType 2 separates log rows written by a status change from those
                    // written by create or update, which use 1.
                    accommodation.SourceType = 2;
                    accommodation.ResponsibleId = accommodationRequest.SourceId;
                    accommodation.CreatedUserId = accommodationRequest.CreatedUserId;
                    // As in the create path, an exception here leaves the positive statusCode in
                    // place and replaces the message with the generic error text.
                    await InsertAccommodationLog(accommodation);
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
            catch (Exception e)
            {
                statusMessage = "Something went wrong, Please contact to administrator";
                Serilog.Log.Error(e, e.Message);
            }

            return new Tuple<int, string>(statusCode, statusMessage);
        }

        /// <summary>
        /// Deletes a request by id, scoped by organisation and store location. It interprets the
        /// scalar the same way as the writers but writes no log entry.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteAccommodationRequest(int Id, int OrgId, int StorelocationId)
        {
            int statusCode = 0;
            string statusMessage = string.Empty;

            try
            {


                string sRes = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAccommodationRequestDelete]", CommandType.StoredProcedure, new[] {

                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id)
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId)
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StorelocationId)


                });
                // A null scalar converts to 0, which yields "Error in Deleting". Only -101 has its
                // own message.
                statusCode = Convert.ToInt32(sRes);
                if (statusCode > 0)
                {
                    statusMessage = "Success";
                }
                else
                    if (statusCode == -101)
                {
                    statusMessage = "No record found!!!";
                }
                else
                {
                    statusMessage = "Error in Deleting";
                }
            }
            catch (Exception e)
            {
                // Unlike the save methods, the delete methods use this different generic message
                // when an exception occurs.
                statusMessage = "Request failure, please contact to system administrator.";
                Serilog.Log.Error(e, e.Message);
            }
            return new Tuple<int, string>(statusCode, statusMessage);
        }
        /// <summary>
        /// Deletes one attached document, identified by its own id together with the id of the
        /// accommodation that owns it. The status codes and messages are the same as in
        /// DeleteAccommodationRequest.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteAccommodationRequestDocument(int Id, int AccommodationId)
        {
            int statusCode = 0;
            string statusMessage = string.Empty;

            try
            {


                string sRes = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pAccommodationRequestDocumentDelete]", CommandType.StoredProcedure, new[] {

                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id)
                    , clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int, AccommodationId)


                });
                statusCode = Convert.ToInt32(sRes);
                if (statusCode > 0)
                {
                    statusMessage = "Success";
                }
                else
                    if (statusCode == -101)
                {
                    statusMessage = "No record found!!!";
                }
                else
                {
                    statusMessage = "Error in Deleting";
                }
            }
            catch (Exception e)
            {
                statusMessage = "Request failure, please contact to system administrator.";
                Serilog.Log.Error(e, e.Message);
            }
            return new Tuple<int, string>(statusCode, statusMessage);
        }
        /// <summary>
        /// Passes the search filters to pAccommodationSearchGet and returns whatever tables it
        /// produces. On an exception, the empty DataSet created first is returned, so a caller
        /// cannot tell a failure from a result with no tables.
        /// </summary>
        public async Task<DataSet> GetAccommodationSearchList(Accommodation accommodation)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sSupport].[pAccommodationSearchGet]", CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rAccommodationType", SqlDbType.Int, accommodation.AccommodationType.ToString()),
                    clConnObj.GetSqlParam("@rAccommodationStatus", SqlDbType.SmallInt, accommodation.AccommodationStatus.ToString()),

                      clConnObj.GetSqlParam("@rRequestNo", SqlDbType.NVarChar, accommodation.RequestNo.ToString()),
                       clConnObj.GetSqlParam("@rDepartment", SqlDbType.Int, accommodation.DepartmentId.ToString()),
                       clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, accommodation.EmployeeCode ?? ""),
                        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, accommodation.EmployeeName ?? ""),
                          clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int, accommodation.AccommodationId.ToString()),
                          clConnObj.GetSqlParam("@rLoginEmployeeId", SqlDbType.BigInt, accommodation.ResponsibleId.ToString()),
                          clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, accommodation.CreatedUserId.ToString()),
                          clConnObj.GetSqlParam("@rSourceType", SqlDbType.SmallInt, accommodation.SourceType.ToString()),
                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, accommodation.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStorLocationId", SqlDbType.Int, accommodation.StoreLocationId.ToString()),

                });
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return ds;
        }

        /// <summary>
        /// Sends one action on an accommodation to pAccommodationActionUpdate and returns the
        /// DataSet that procedure yields. Failures are swallowed and an empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> AccommodationActionUpdate(Accommodation accommodation)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sSupport].[pAccommodationActionUpdate]", CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int, accommodation.AccommodationId.ToString()),
                     clConnObj.GetSqlParam("@rAccommodationType", SqlDbType.Int, accommodation.AccommodationType.ToString()),
                      clConnObj.GetSqlParam("@rActionId", SqlDbType.SmallInt, accommodation.ActionId.ToString()),
                       clConnObj.GetSqlParam("@rActionDate", SqlDbType.DateTime, Common.ConvertDateToString(accommodation.ActionDate)),
                       clConnObj.GetSqlParam("@rRequestRemark", SqlDbType.NVarChar, accommodation.RequestRemark ?? ""),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, accommodation.Remark ?? ""),
                        clConnObj.GetSqlParam("@rExpiryDate", SqlDbType.DateTime, Common.ConvertDateToString(accommodation.ExpiryDate)),
                          clConnObj.GetSqlParam("@rSourceType", SqlDbType.SmallInt, accommodation.SourceType.ToString()),
                          clConnObj.GetSqlParam("@rResponsibleId", SqlDbType.BigInt, accommodation.ResponsibleId.ToString()),
                          clConnObj.GetSqlParam("@rRequestDocumentXml", SqlDbType.NVarChar, accommodation.RequestDocumentXml ?? ""),
                                       clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, accommodation.CreatedUserId.ToString()),
                                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, accommodation.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStorLocationId", SqlDbType.Int, accommodation.StoreLocationId.ToString()),
                });
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return ds;
        }

        /// <summary>
        /// Loads the dropdown data for an organisation and store location. The obsolete flag is
        /// always sent as false.
        /// </summary>
        public async Task<DataSet> GetAccommodationDropdownGet(AccommodationRequest accommodationRequest)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sSupport].[pAccommodationDropdownGet]", CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "false"),
                                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, accommodationRequest.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, accommodationRequest.StoreLocationId.ToString()),

                });
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return ds;
        }
        /// <summary>
        /// Builds an AccommodationRequest from two result tables. Table 0 supplies the header
        /// fields and table 1 the documents. The result is null only when the procedure returns no
        /// tables at all.
        /// </summary>
        public async Task<AccommodationRequest?> GetAccommodationRequest(int Id, int OrgId, int StorelocationId)
        {
            AccommodationRequest accommodationRequest = new AccommodationRequest();

            try
            {


                DataSet ds = await clConnObj.getDataSetAsync("[sSupport].[pAccommodationRequestGet]", CommandType.StoredProcedure, new[] {

                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,StorelocationId)

                });
                // If any table comes back, table 1 must also exist, because it is read below
                // without a check. A single-table result throws, and the exception is logged and
                // rethrown.
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Only the first row is read. If table 0 is empty, the returned object keeps
                    // its default header values but still receives the document list.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        accommodationRequest.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"]);
                        accommodationRequest.TypeId = Convert.ToInt32(ds.Tables[0].Rows[0]["TypeId"]);
                        accommodationRequest.TypeName = Convert.ToString(ds.Tables[0].Rows[0]["TypeName"]);
                        accommodationRequest.RequestNo = Convert.ToString(ds.Tables[0].Rows[0]["RequestNo"]);
                        accommodationRequest.RequestRemark = Convert.ToString(ds.Tables[0].Rows[0]["RequestRemark"]);
                        // ActionId and OrgId are narrowed with ToInt16. A DBNull in any numeric or
                        // date column throws InvalidCastException, while DBNull in a string column
                        // becomes an empty string.
                        accommodationRequest.ActionId = Convert.ToInt16(ds.Tables[0].Rows[0]["ActionId"]);
                        accommodationRequest.ActionName = Convert.ToString(ds.Tables[0].Rows[0]["ActionName"]);
                        accommodationRequest.ExpiryDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["ExpiryDate"]);
                        accommodationRequest.OrgId = Convert.ToInt16(ds.Tables[0].Rows[0]["OrgId"]);
                        accommodationRequest.StoreLocationId = Convert.ToInt32(ds.Tables[0].Rows[0]["StoreLocationId"]);


                    }
                    // The list is created before the loop, so a request with no documents has an
                    // empty list, not a null one.
                    accommodationRequest.AccomRequestDocuments = new List<AccommodationRequestDocument>();

                    for (int iRow = 0; iRow < ds.Tables[1].Rows.Count; iRow++)
                    {
                        AccommodationRequestDocument accommodationRequestDocument = new AccommodationRequestDocument();

                        accommodationRequestDocument.Id = Convert.ToInt32(ds.Tables[1].Rows[iRow]["Id"]);
                        accommodationRequestDocument.AccommodationId = Convert.ToInt32(ds.Tables[1].Rows[iRow]["AccommodationId"]);

                        accommodationRequestDocument.FileName = Convert.ToString(ds.Tables[1].Rows[iRow]["FileName"]);

                        accommodationRequestDocument.ConfigurationTypeId = Convert.ToInt32(ds.Tables[1].Rows[iRow]["ConfigurationTypeId"]);

                        accommodationRequestDocument.IsObsolete = Convert.ToBoolean(ds.Tables[1].Rows[iRow]["IsObsolete"]);

                        accommodationRequest.AccomRequestDocuments.Add(accommodationRequestDocument);


                    }

                }
                else
                {
                    accommodationRequest = null;
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // This reader rethrows after logging, so callers must handle database errors
                // themselves.
                throw;
            }


            return accommodationRequest;
        }

        /// <summary>
        /// Writes one history row through pAccommodationLogAdd. It has no exception handling, so
        /// failures reach the caller's catch. Remark is passed without a null check.
        /// </summary>
        public async Task InsertAccommodationLog(Accommodation accommodation)
        {

            await clConnObj.ExecuteDMLSQLAsync("[sSupport].[pAccommodationLogAdd]", CommandType.StoredProcedure, new[] {

                    clConnObj.GetSqlParam("@rAccommodationId", SqlDbType.Int,accommodation.AccommodationId)
                       , clConnObj.GetSqlParam("@rActionId", SqlDbType.Int, accommodation.ActionId)
                                       , clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, accommodation.Remark)
                    , clConnObj.GetSqlParam("@rExpiryDate", SqlDbType.DateTime, Common.ConvertDateToString(accommodation.ExpiryDate))
                    , clConnObj.GetSqlParam("@rSourceType", SqlDbType.SmallInt, accommodation.SourceType)
                        , clConnObj.GetSqlParam("@rResponsibleId", SqlDbType.BigInt, accommodation.ResponsibleId.ToString())
                    , clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, accommodation.CreatedUserId.ToString())

                });

        }
        /// <summary>
        /// Serialises the documents into one XML string of self-closing elements with single-quoted
        /// attributes. For one document with Id 5, AccommodationId 12, FileName "a&amp;b.pdf",
        /// ConfigurationTypeId 3 and IsObsolete false, the result is
        /// &lt;AccomRequestDocuments&gt;&lt;AccomRequestDocument Id='5' AccommodationId='12'
        /// FileName='a&amp;amp;b.pdf' ConfigurationTypeId='3' IsObsolete='False'
        /// /&gt;&lt;/AccomRequestDocuments&gt;. An empty list gives just the opening and closing
        /// root tags.
        /// </summary>
        private string getXml(List<AccommodationRequestDocument> accommodationRequestDocuments)
        {
            string strXml = string.Empty;
            strXml = strXml + "<AccomRequestDocuments>";
            for (int iRow = 0; iRow < accommodationRequestDocuments.Count; iRow++)
            {
                strXml = strXml + "<AccomRequestDocument Id='" + accommodationRequestDocuments[iRow].Id.ToString() + "'";
                strXml = strXml + " AccommodationId='" + accommodationRequestDocuments[iRow].AccommodationId.ToString() + "'";
                // FileName is the only free-text attribute, so it is the only one escaped.
                // SecurityElement.Escape replaces the characters <, >, &, quote and apostrophe
                // with entities, which keeps the single-quoted attribute well formed.
                strXml = strXml + " FileName='" + System.Security.SecurityElement.Escape(accommodationRequestDocuments[iRow].FileName) + "'";
                strXml = strXml + " ConfigurationTypeId='" + accommodationRequestDocuments[iRow].ConfigurationTypeId.ToString() + "'";
                // bool.ToString writes "True" or "False" with a capital letter.
                strXml = strXml + " IsObsolete='" + accommodationRequestDocuments[iRow].IsObsolete.ToString() + "'";
                strXml = strXml + " />";
            }

            strXml = strXml + "</AccomRequestDocuments>";
            return strXml;
        }

        /// <summary>
        /// Fetches the documents of an accommodation together with the caller's read and delete
        /// permissions and a code for the upload storage setting. It returns null if anything
        /// fails.
        /// </summary>
        public async Task<DataSet?> GetAccommodationDocuments(long accommodationId, int OrgId)
        {
            DataSet? dsAccommodationDocuments = null;
            try
            {
                // If the configuration lookup returns null, ToString throws, and the method
                // returns null through the catch.
                var configValue = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();

                // Both permission checks use the task id TaskId.Incident.IncidentLog. The results
                // are sent as the strings "True" or "False" for bit parameters.
                bool readPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.IncidentLog, PermissionType.Read);
                bool deletePermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.IncidentLog, PermissionType.Delete);

                string sConfVal;
                // Maps the setting text to a code. "Local Drive" gives 1 and "Different Drive"
                // gives 2. Any other text, including an empty string, gives 3.
                if (configValue == "Local Drive") { sConfVal = "1"; }
                else if (configValue == "Different Drive") { sConfVal = "2"; }
                else { sConfVal = "3"; }

                // The assignment exists only to return the DataSet. The variable is not used
                // afterwards.
                return dsAccommodationDocuments = await clConnObj.getDataSetAsync("sSupport.pAccommodationDocumentsGet", CommandType.StoredProcedure, new[] {
                        clConnObj.GetSqlParam("@rAccommodationId",SqlDbType.Int,accommodationId.ToString()),
                        clConnObj.GetSqlParam("@rReadPermission",SqlDbType.Bit,readPermission.ToString()),
                        clConnObj.GetSqlParam("@rDeletePermission",SqlDbType.Bit,deletePermission.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId),
                        clConnObj.GetSqlParam("@rConfVal",SqlDbType.Int,sConfVal.ToString())
                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the history rows of an accommodation, mapped directly to AccommodationLog objects
        /// by clConn. Organisation and store location come from the current SecuritySession
        /// profile, not from parameters, so a user profile must be present in the session.
        /// </summary>
        public async Task<List<LordeFen.Core.Business.Support.AccommodationBE.AccommodationLog>?> GetAccommodationLogs(long accommodationId)
        {
            try
            {
                return (await clConnObj.ExecuteSQLAsync<AccommodationLog>("sSupport.pGetAccommodationLog", CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rAccommodationId",SqlDbType.Int,accommodationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString()),
                                    })).ToList();
            }
            catch (Exception ex)
            {
                // Any failure, including a missing session profile, is logged, and the method
                // returns null rather than an empty list.
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
    }
}
