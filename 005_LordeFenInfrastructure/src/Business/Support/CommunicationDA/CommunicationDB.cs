/*
 * Reads and writes communication records and communication type masters through stored procedures
 * and one inline query, returning raw DataSets or integer status codes from the database. Every
 * method gets a fresh clConn through the clConnObj property and builds typed SQL parameters from
 * the input object. Saving a communication runs in a fixed order: the main save procedure receives
 * the communication and its assigned employees as XML strings, and only when it returns a positive
 * id are the enrollments saved one by one against that id. Both save methods catch errors and
 * return a code with a message, while most of the read and delete methods log the error and
 * rethrow it.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.CommunicationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.CommunicationDA
{
    public class CommunicationDB
    {
        /// <summary>
        /// Connection settings kept for the object's lifetime; they are the only state the class
        /// holds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Each read constructs a new clConn from the stored options, so a single method call, with
        /// its several GetSqlParam calls, creates several instances.
        /// </summary>
        private clConn clConnObj { get { return new clConn(_strConnectionString); } }
        
        public CommunicationDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Passes Id, Code, Title and OrgId to the get procedure as filters, with Code and Title
        /// sized at 100 characters. The tables the procedure returns come back unchanged, and
        /// errors are logged and rethrown.
        /// </summary>
        public async Task<DataSet> GetCommunicationTypeMaster(CommunicationTypeMaster communicationTypeMaster)
        {
            try
            {
                return await clConnObj.getDataSetAsync("[sSupport].[pCommunicationTypeMasterGet]", CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rId", SqlDbType.Int, communicationTypeMaster.Id), 
                              clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 100, communicationTypeMaster.Code), 
                              clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, 100, communicationTypeMaster.Title),
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, communicationTypeMaster.OrgId)
                            );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); throw; }
        }

        /// <summary>
        /// Saves a communication type and turns the procedure's scalar into a code-and-message
        /// pair. An exception does not propagate: it is logged, and the pair carries code 0 with
        /// the administrator message.
        /// </summary>
        public async Task<Tuple<int,string>> SaveCommunicationTypeMaster(CommunicationTypeMaster communicationTypeMaster)
        {            
            int statusCode = 0;
            string status = string.Empty;
            try
            {                                
                var strId = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pCommunicationTypeMasterSave]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, communicationTypeMaster.Id),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, communicationTypeMaster.Code),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, communicationTypeMaster.Title),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, communicationTypeMaster.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, communicationTypeMaster.OrgId),
                        clConnObj.GetSqlParam("@rOrderNumber", SqlDbType.Int, communicationTypeMaster.OrderNumber),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, communicationTypeMaster.CreatedUserId.ToString())
                        );

                // Convert.ToInt32 turns a null scalar into 0, which falls through to "Error in
                // Saving". A returned 17 gives (17, "Success"), -102 gives (-102, "Name already
                // exist"), and any unlisted negative value such as -1 gives the generic save
                // error.
                statusCode = Convert.ToInt32(strId);
                if (statusCode > 0)  status= "Success";

                else if (statusCode == -101) status = "Code already exist";

                else if (statusCode == -102) status = "Name already exist";

                else if (statusCode == -105) status = "Error in data";

                else if (statusCode == -300) status = "Prefix is not added for this location";                

                else status = "Error in Saving";
            }
            catch (Exception ex) { status = "Something went wrong, Please contact to administrator"; Log.Error(ex, ex.Message); }

            return new Tuple<int, string>(statusCode, status);
        }

        /// <summary>
        /// Runs the delete procedure for one document and returns the tables it produces. Unlike
        /// most methods here, a failure is logged and swallowed, so the caller then receives the
        /// empty DataSet created before the call.
        /// </summary>
        public async Task<DataSet> CommunicationDocumentDelete(CommunicationDocument communicationDocument)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("sSupport.pCommunicationDocumentDelete",
                        CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, communicationDocument.Id.ToString()),
                        clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, communicationDocument.CommunicationId.ToString()));
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return ds;
        }

        /// <summary>
        /// Deletes a type master within the given organisation and returns the procedure's scalar
        /// as an int. A null scalar becomes 0, and errors are logged and rethrown.
        /// </summary>
        public async Task<int> DeleteCommunicationTypeMaster(int Id, short OrgId)
        {
            try
            {
                var strId = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pCommunicationTypeMasterDelete]", CommandType.StoredProcedure,
                                                      clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId));

                return Convert.ToInt32(strId);
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); throw; }
        }

        /// <summary>
        /// Lists the non-obsolete type masters of one organisation as Id and Title rows for a
        /// dropdown.
        /// </summary>
        public async Task<DataSet> CommunicationTypeMasterDropdownGet(short OrgId)
        {
            try
            {
                // This is the only inline SQL in the class, and its values are bound as parameters
                // instead of being joined into the text; IsObsolete is fixed at 0.
                string sql = "select Id,Title from sSupport.tCommunicationTypeMaster where IsObsolete=@rIsObsolete and OrgId=@rOrgId";

                return await clConnObj.getDataSetAsync(sql,
                       CommandType.Text,
                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId));
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); throw; }
        }

        /// <summary>
        /// Returns the filter options for one source within an organisation.
        /// </summary>
        public async Task<DataSet> CommunicationFilterDropdownGet(short orgId, short sourceId)
        {
            try
            {
                return await clConnObj.getDataSetAsync("[sSupport].[pCommunicationFilterDropdownGet]", CommandType.StoredProcedure,
                                                      clConnObj.GetSqlParam("@rSourceId", SqlDbType.SmallInt, sourceId),
                                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId));
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); throw; }
        }

        /// <summary>
        /// filterIdList travels as a single NVarChar value with no declared size, so the whole list
        /// reaches the procedure as one string.
        /// </summary>
        public async Task<DataSet> CommunicationFilterEmployeeListGet(short orgId, short sourceId,string filterIdList)
        {
            try
            {
                return await clConnObj.getDataSetAsync("[sSupport].[pCommunicationFilterEmployeeListGet]", CommandType.StoredProcedure,
                                                      clConnObj.GetSqlParam("@rSourceId", SqlDbType.SmallInt, sourceId),
                                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, orgId),
                                                      clConnObj.GetSqlParam("@rFilterId", SqlDbType.NVarChar, filterIdList));
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); throw; }
        }

        /// <summary>
        /// Searches communications by id, subject, type, view type, source type, date range and
        /// organisation. Common.ConvertDateToString turns each date into a string before it is sent
        /// as a Date parameter. This method logs ex.ToString() instead of passing the exception
        /// object, then rethrows.
        /// </summary>
        public async Task<DataSet> GetCommunicationGet(Core.Business.Support.CommunicationBE.Communication communication)
        {
            try
            {                
                return await clConnObj.getDataSetAsync("[sSupport].[pCommunicationGet]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, communication.Id),
                        clConnObj.GetSqlParam("@rSubject", SqlDbType.VarChar, 1000, communication.Subject),
                        clConnObj.GetSqlParam("@rCommunicationTypeId", SqlDbType.Int, communication.CommunicationTypeId.ToString()),
                        clConnObj.GetSqlParam("@rViewTypeId", SqlDbType.SmallInt, communication.ViewTypeId),
                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, communication.SourceTypeId),
                        clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, Common.ConvertDateToString(communication.FromDate)),
                        clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, Common.ConvertDateToString(communication.ToDate)),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, communication.OrgId)                        
                        );
            }
            catch (Exception ex) { Log.Error(ex.ToString()); throw; }
        }
        /// <summary>
        /// Fetches the detail of one communication by Id and OrgId.
        /// </summary>
        public async Task<DataSet> GetCommunicationDetail(Core.Business.Support.CommunicationBE.Communication communication)
        {
            try
            {
                return await clConnObj.getDataSetAsync("[sSupport].[pCommunicationDetailGet]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, communication.Id),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, communication.OrgId)
                        );
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); throw; }
        }

        /// <summary>
        /// Saves a communication and then its enrollments. The main procedure gets the
        /// descriptions, the organisation, the user and two XML strings, and a positive scalar from
        /// it is the communication id used for every enrollment. If the main save returns 42 and
        /// the enrollments then return 5 and -1, the result is (-1, "Error in Saving"), and the
        /// enrollment already saved is not undone here. A main result of -105 maps to "Error in
        /// data".
        /// </summary>
        public async Task<Tuple<int, string>> SaveCommunication(CommunicationSaveIn communicationSaveIn)
        {
            int statusCode = 0;
            string status = string.Empty;
            try
            {
                var strId = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pCommunicationSave]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, communicationSaveIn.Id),
                        clConnObj.GetSqlParam("@rSmallDescription", SqlDbType.NVarChar, 1000, communicationSaveIn.Communication.SmallDescription),
                        clConnObj.GetSqlParam("@rDetailDescription", SqlDbType.NVarChar, 4000, communicationSaveIn.Communication.DetailDescription),                        
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, communicationSaveIn.OrgId),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, communicationSaveIn.CreatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rCommunicationXml", SqlDbType.NVarChar, getCommunicationXml(communicationSaveIn.Communication)),
                        clConnObj.GetSqlParam("@rCommunicationAssignEmployeeXml", SqlDbType.NVarChar, getCommunicationAssignEmployeeXml(communicationSaveIn.CommunicationAssignEmployees))
                        );
                // If an exception is raised after this assignment, the returned pair keeps this
                // value. In that case a positive id can come back with the administrator message.
                statusCode = Convert.ToInt32(strId);

                if (statusCode > 0)
                {
                    // Enrollments are saved in order, each awaited before the next, under the id
                    // returned by the main save. If CommunicationEnrollments is null, the foreach
                    // throws and the catch path runs.
                    foreach (CommunicationEnrollment communicationEnrollment in communicationSaveIn.CommunicationEnrollments)
                    {
                        int enrollmentStatus = await saveCommunicationEnrollment(statusCode, communicationSaveIn.OrgId, communicationSaveIn.CreatedUserId, communicationEnrollment);
                        if (enrollmentStatus <= 0)
                        {
                            // Returns at the first enrollment that yields zero or less, skipping
                            // any enrollments after it.
                            statusCode = enrollmentStatus;
                            status = "Error in Saving";
                            return new Tuple<int, string>(statusCode, status);
                        }
                    }
                    status = "Success";
                }
                else if (statusCode == -105) status = "Error in data";

                else status = "Error in Saving";
            }
            catch (Exception ex) { status = "Something went wrong, Please contact to administrator"; Log.Error(ex, ex.Message); }

            return new Tuple<int, string>(statusCode, status);
        }

        /// <summary>
        /// Saves one enrollment under the given communication id and returns the procedure's scalar
        /// as an int. The method has no try/catch, so its errors land in SaveCommunication's
        /// handler.
        /// </summary>
        private async Task<int> saveCommunicationEnrollment(int CommunicationId, short OrgId, long CreatedUserId, CommunicationEnrollment communicationEnrollment)
        {
            var strId = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pCommunicationEnrollmentSave]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, communicationEnrollment.Id),
                        clConnObj.GetSqlParam("@rCommunicationId", SqlDbType.Int, CommunicationId),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId),
                        clConnObj.GetSqlParam("@rEnrollmentFor", SqlDbType.NVarChar, communicationEnrollment.EnrollmentFor),
                        clConnObj.GetSqlParam("@rAnswerTypeId", SqlDbType.SmallInt, communicationEnrollment.AnswerTypeId),
                        clConnObj.GetSqlParam("@rList", SqlDbType.NVarChar, communicationEnrollment.List),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, CreatedUserId.ToString())
                        );

            return Convert.ToInt32(strId);
        }

        /// <summary>
        /// Builds a one-element XML string with the communication's fields as single-quoted
        /// attributes, for example &lt;Communications&gt;&lt;Communication Id='3'
        /// CommunicationTypeId='2' ... /&gt;&lt;/Communications&gt;. Dates are formatted as
        /// yyyy-MM-dd, and the times and other values use their default ToString.
        /// </summary>
        private string getCommunicationXml(Core.Business.Support.CommunicationBE.Communication communication)
        {
            string xml = "<Communications>";
            xml += "<Communication Id='" + communication.Id.ToString() + "'";
            xml += " CommunicationTypeId='" + communication.CommunicationTypeId.ToString() + "'";
            xml += " ViewTypeId='" + communication.ViewTypeId.ToString() + "'";
            xml += " PublishDate='" + communication.PublishDate.ToString("yyyy-MM-dd") + "'";
            xml += " PublishTime='" + communication.PublishTime.ToString() + "'";
            xml += " UptoDate='" + communication.UptoDate.ToString("yyyy-MM-dd") + "'";
            xml += " UptoTime='" + communication.UptoTime.ToString() + "'";
            // SecurityElement.Escape turns quotes, ampersands and angle brackets in Subject into
            // entities, so the text cannot close the attribute or the element.
            xml += " Subject='" + System.Security.SecurityElement.Escape(communication.Subject) + "'";
            xml += " IsStopAlert='" + communication.IsStopAlert.ToString() + "'";

            xml += " />";
            xml += "</Communications>";

            return xml;
        }

        /// <summary>
        /// Writes one CommunicationAssignEmployee element per list item inside a
        /// CommunicationAssignEmployees root. An empty list gives only the empty root element, and
        /// a null list makes the foreach throw.
        /// </summary>
        private string getCommunicationAssignEmployeeXml(System.Collections.Generic.List<CommunicationAssignEmployee> communication)
        {
            string xml = "<CommunicationAssignEmployees>";
            foreach (CommunicationAssignEmployee communicationAssignEmployee in communication)
            {
                xml += "<CommunicationAssignEmployee Id='" + communicationAssignEmployee.Id.ToString() + "'";
                xml += " CommunicationId='" + communicationAssignEmployee.CommunicationId.ToString() + "'";
                xml += " SourceTypeId='" + communicationAssignEmployee.SourceTypeId.ToString() + "'";
                xml += " SourceId='" + communicationAssignEmployee.SourceId.ToString() + "'";
                xml += " AssignId='" + communicationAssignEmployee.AssignId.ToString() + "'";
                xml += " />";
            }
            xml += "</CommunicationAssignEmployees>";
            return xml;
        }
    }
}
