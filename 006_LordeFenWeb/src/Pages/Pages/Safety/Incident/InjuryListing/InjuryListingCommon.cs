/*
 * Acts as the data and mail layer for the injury and incident pages. Each public method builds
 * SqlParameter objects and runs a stored procedure or text query through a clConn, on either the
 * general connection (clConnObj) or the safety connection (clSafetyConnObj). It then maps the rows
 * to models with clConn's typed ExecuteSQLAsync or with the private reflection mapper
 * MapDataTableToObject. Save methods send document lists as table-valued parameters and read
 * output parameters back afterwards. SendMail and SendMailForRevised chain the lookup methods for
 * recipients, mail settings, templates and detail rows, fill the placeholders, then send and log.
 * Many methods read user, org and location from SessionHelper.SecuritySession, so they need a
 * populated session.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Azure.Storage.Blobs;
using Azure.Storage.Sas;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using System.Text.Json;
using System.Reflection;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.InjuryListing
{
    /// <summary>
    /// Holds only the injected options and configuration and keeps no per-request data. Each
    /// connection or helper property below returns a new object on every read, so the options are
    /// the only thing calls share.
    /// </summary>
    public class InjuryListingCommon
    {
        private readonly IOptions<AppSettings> appSetting;
        /// <summary>
        /// Options behind clConnObj, helperObj, the Common mail objects and SendAlertRecipient. The
        /// sExamination procedures, the event template query and the external user email query run
        /// on this connection.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Options behind clSafetyConnObj, which runs the sSafe and sSafeCommon procedures and the
        /// text queries on the sSafe tables.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strSafetyConnectionString;
        /// <summary>
        /// Read only by GetViewURL, which takes the blob storage connection string from the
        /// AppSettings:StorageConnection key.
        /// </summary>
        public IConfiguration Configuration { get; }
        public InjuryListingCommon(IOptions<ConnectionStrings> _strConnectionString, IOptions<ConnectionStrings> _strSafetyConnectionString,
            IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            strSafetyConnectionString = _strSafetyConnectionString;
            Configuration = configuration;
        }
        /// <summary>
        /// Builds a new clConn on every access. A method that calls GetSqlParam and then
        /// ExecuteSQLAsync through this property therefore works with two separate instances, and
        /// nothing held by one is seen by the other.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Same pattern as clConnObj but bound to the safety connection options. It is private, so
        /// code outside the class reaches the safety database only through the methods here.
        /// </summary>
        private clConn clSafetyConnObj { get { return new clConn(strSafetyConnectionString); } }
        /// <summary>
        /// A fresh Helper on the general connection on each access. It is used only to read the
        /// org's Alert.EMailProvider setting before mail is sent.
        /// </summary>
        private Helper helperObj { get { return new Helper(strConnectionString); } }

        /// <summary>
        /// Returns the configured fields of one injury record, with dropdown options prepared for
        /// the view. Field type 1 gets a fixed Yes/No list and type 2 gets options built from its
        /// comma-separated FieldList. Every other type passes through untouched. Rows keep the
        /// order the procedure returned them in. An id of zero or below skips the database entirely
        /// and yields an empty list.
        /// </summary>
        public async Task<List<InjuryListingGridModel?>> GetInjuryListingFields(long id)
        {
            List<InjuryListingGridModel?> _injuryListingGridModelObj = new List<InjuryListingGridModel?>();
            // Receives every row after its options are built and is the list the method returns.
            List<InjuryListingGridModel?> _injuryListingGridModelObj_New = new List<InjuryListingGridModel?>();
            if (id > 0)
            {
                const string _Mysafetyguid = "[sExamination].[pGetInjuryListingFields]";
                var parameters = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id.ToString())
                };
                // A null result leaves the list empty, so the loop below does nothing and an empty
                // list comes back.
                var data = await clConnObj.ExecuteSQLAsync<InjuryListingGridModel>(_Mysafetyguid, CommandType.StoredProcedure, parameters);
                if (data != null)
                {
                    _injuryListingGridModelObj = data.ToList();
                }

                // Load the dropdown list values based on the FieldTypeId and FieldList
                foreach (var item in _injuryListingGridModelObj)
                {
                    // Only these two types get ddlFieldList, FieldListId and FieldListText set
                    // here. Rows of other types keep whatever the procedure mapped into them.
                    if (item.FieldTypeId == 1 || item.FieldTypeId == 2)
                    {

                        if (item.FieldTypeId == 1)
                        {
                            // Option values are fixed: 0 for the placeholder, 1 for Yes and 2 for
                            // No. The Selected test is an exact, case-sensitive string comparison,
                            // so a stored response of "yes" in lower case leaves nothing
                            // preselected.
                            var dropdownList = new List<SelectListItem>()
                          {
                              new SelectListItem() { Text = "-Select-",Value = "0" },
                              new SelectListItem() { Text = "Yes",Value = "1",Selected = item.IncidentFieldResponse == "Yes"?true:false },
                              new SelectListItem() { Text = "No",Value = "2",Selected = item.IncidentFieldResponse == "No"?true:false},
                          };
                            item.ddlFieldList = dropdownList;
                        }
                        else if (item.FieldTypeId == 2)
                        {
                            // Split keeps spaces and empty pieces. "Low,Medium,High" gives three
                            // options, while "Low, High" gives "Low" and " High" with a leading
                            // space, and a response must match a piece character for character to
                            // be chosen. FieldList has to be non-null on type 2 rows, because
                            // Split is called on it directly.
                            string[] value = item.FieldList.Split(',');
                            var dropdownList = new List<SelectListItem>()
                          {
                              new SelectListItem() { Text = "-Select-",Value = "0" }
                          };
                            // Option values are 1-based positions in FieldList, not stored ids.
                            // For "Low,Medium,High" the values are 1, 2 and 3, so reordering the
                            // list text changes which value stands for which answer.
                            for (int i = 0; i < value.Length; i++)
                            {
                                dropdownList.Add(new SelectListItem()
                                {
                                    Text = value[i].ToString(),
                                    Value = (i + 1).ToString(),
                                    Selected = item.IncidentFieldResponse == value[i].ToString() ? true : false,
                                });
                            }
                            item.ddlFieldList = dropdownList;
                        }


                        // A second pass over the finished list, for both types. The first option
                        // whose Text equals the stored response is marked, and its Value and Text
                        // are copied to FieldListId and FieldListText. For response "Medium" in
                        // the list above, FieldListId becomes "2". An empty response, or text not
                        // in the list, leaves those two fields as they were loaded.
                        if (!String.IsNullOrEmpty(item.IncidentFieldResponse))
                        {
                            // FirstOrDefault means duplicate option texts resolve to the earliest
                            // one for FieldListId, even though the option loop may already have
                            // marked every duplicate as selected.
                            var response = item.ddlFieldList.FirstOrDefault(x => x.Text == item.IncidentFieldResponse);
                            if (response != null)
                            {
                                response.Selected = true;
                                item.FieldListId = response.Value;
                                item.FieldListText = response.Text;
                            }
                        }
                    }
                    // Every row is added whatever its type, so the output has exactly one entry
                    // per row the procedure returned.
                    _injuryListingGridModelObj_New.Add(item);
                }


            }

            return _injuryListingGridModelObj_New;
        }

        /// <summary>
        /// Looks up the site path for an id on the general connection and maps the first row of the
        /// first result set into SafetySiteModel. It returns null when there is no DataSet or no
        /// tables, and also when the first table has no rows, since FirstOrDefault then gives null.
        /// On an exception it logs and returns the empty model created at the start, so the caller
        /// gets a non-null object with default values.
        /// </summary>
        public async Task<SafetySiteModel?> GetSiteFullPath(long Id)
        {
            SafetySiteModel? injuryModel = new SafetySiteModel();
            try
            {
                const string _Mysafetyguid = "[sExamination].[pGetSiteFullPath]";
                var parameters = new SqlParameter[]
                {
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString()),
                };

                var dataSet = await clConnObj.getDataSetAsync(_Mysafetyguid, CommandType.StoredProcedure, parameters);

                // Check if the DataSet is null or empty
                if (dataSet == null || dataSet.Tables.Count == 0)
                {
                    return null;
                }

                injuryModel = MapDataTableToObject<SafetySiteModel>(dataSet.Tables[0])?.FirstOrDefault();
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return injuryModel;
        }


        /// <summary>
        /// Reflection mapper shared by the DataSet-based readers. For each row it creates a new T
        /// and copies every column whose name matches a public instance property, skipping DBNull
        /// so that property keeps its default. Values are assigned as they come from the row, so
        /// the column type must fit the property type; a string column cannot fill an int property,
        /// and SetValue throws. Columns with no matching property are ignored, and an empty table
        /// gives an empty list.
        /// </summary>
        private List<T> MapDataTableToObject<T>(DataTable table) where T : new()
        {
            List<T> result = new List<T>();
            // Only public instance properties take part. A property without a setter makes
            // SetValue throw as soon as a column of the same name is present.
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (DataRow row in table.Rows)
            {
                T obj = new T();
                foreach (var prop in properties)
                {
                    // Both tests are needed. The column test stops row[...] from throwing for
                    // properties the result set does not carry, and the DBNull test stops a
                    // database null from being written into the property.
                    if (table.Columns.Contains(prop.Name) && row[prop.Name] != DBNull.Value)
                    {
                        prop.SetValue(obj, row[prop.Name]);
                    }
                }
                result.Add(obj);
            }

            return result;
        }


        /// <summary>
        /// Fills the site dropdown for the signed-in user's location and organisation, both taken
        /// from the session. Any exception, including an absent session profile, is logged and
        /// leaves the empty list, so the dropdown gets no sites instead of an error.
        /// </summary>
        public async Task<List<SafetySiteModel?>> GetSiteDropdown()
        {
            List<SafetySiteModel?> siteData = new List<SafetySiteModel?>();
            try
            {
                const string _Mysafetyguid = "[sSafe].[sp_GetSafetySiteDropdownNew]";
                var parameters = new SqlParameter[]
                {
            clSafetyConnObj.GetSqlParam("@LocationId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.LocationId.ToString()),
            clSafetyConnObj.GetSqlParam("@OrgId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.OrgId)
                };
                var data = await clSafetyConnObj.ExecuteSQLAsync<SafetySiteModel>(_Mysafetyguid, CommandType.StoredProcedure, parameters);
                siteData = data.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return siteData;
        }

        /// <summary>
        /// Runs the procedure with the injury id and the session user id and hands its DataSet back
        /// as it is; the caller reads the tables. On failure the method returns the empty DataSet
        /// created first, which has no tables, so callers must check the table count before
        /// indexing.
        /// </summary>
        public async Task<DataSet> IncidentInformationNewFromHealth(long Id)
        {
            DataSet ds = new DataSet();
            try
            {
                const string _Mysafetyguid = "[sSafe].[sp_AddUpdateIncidentInformationNewFromHealth]";
                var parameters = new SqlParameter[]
                    {
                        clSafetyConnObj.GetSqlParam("@rInjuryId", SqlDbType.BigInt, Id.ToString()),
                        clSafetyConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                    };

                ds = await clSafetyConnObj.getDataSetAsync(_Mysafetyguid, CommandType.StoredProcedure, parameters);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Lists the injured persons of a report for the doctor view, from the safety database.
        /// Errors are logged and give an empty list.
        /// </summary>
        public async Task<List<EmpList>> GetEmployeeList(long ReportId)
        {
            List<EmpList> EmpList = new List<EmpList>();
            try
            {
                var query = "[sSafe].[sp_GetInjuredPersonListForDoctor]";
                var parameters = new SqlParameter[]
                 {
                    clSafetyConnObj.GetSqlParam("@rReportId", SqlDbType.BigInt, ReportId.ToString()),
                 };
                var data = await clSafetyConnObj.ExecuteSQLAsync<EmpList>(query, CommandType.StoredProcedure, parameters);
                EmpList = data.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return EmpList;
        }

        /// <summary>
        /// Works like GetEmployeeList but calls the traffic procedure and maps into TrafficEmpList.
        /// The two differ only in procedure and row type.
        /// </summary>
        public async Task<List<TrafficEmpList>> GetTrafficEmployeeList(long ReportId)
        {
            List<TrafficEmpList> EmpList = new List<TrafficEmpList>();
            try
            {
                var query = "[sSafe].[sp_TrafficGetInjuredPersonListForDoctor]";
                var parameters = new SqlParameter[]
                 {
                    clSafetyConnObj.GetSqlParam("@rReportId", SqlDbType.BigInt, ReportId.ToString()),
                 };
                var data = await clSafetyConnObj.ExecuteSQLAsync<TrafficEmpList>(query, CommandType.StoredProcedure, parameters);
                EmpList = data.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return EmpList;
        }

        /// <summary>
        /// Feeds the disability level dropdown. The SQL aliases Id and Name to Value and Text so
        /// the typed mapper can fill SelectListItem directly, and only rows with IsActive = 1
        /// appear. There is no try block, so connection or query errors reach the caller.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDisabilityLevel()
        {
            var query = "SELECT Id as Value,Name as Text from [sSafe].[tDisabilityLevelMaster] Where IsActive = 1";
            var data = await clSafetyConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text);
            return data.ToList();
        }
        /// <summary>
        /// Saves a doctor's rest advice for one victim in a single procedure call and returns the
        /// generated id and report code from output parameters. Scalar fields go in as named
        /// parameters and the document list as a table-valued parameter. Nothing is caught here, so
        /// a database error reaches the caller and no tuple is returned.
        /// </summary>
        public async Task<(long result,string reportCode)> AddOrUpdateRestAdvisedByDoctorAsync(RestAdvisedByDoc restAdvisedByDoc)
        {
            // Only AffectedBodyParts is turned into DBNull when it is null; every other value is
            // passed exactly as the model holds it.
            var parameters = new List<SqlParameter>
            {
                new SqlParameter("@Id", restAdvisedByDoc.Id),
                new SqlParameter("@VictimDetailId",restAdvisedByDoc.VictimDetailId),
                new SqlParameter("@EmployeeId", restAdvisedByDoc.EmployeeId),
                new SqlParameter("@ReportId", restAdvisedByDoc.ReportId),
                new SqlParameter("@InjuryManagementId",restAdvisedByDoc.InjuryManagementId),
                new SqlParameter("@InjurySummary",restAdvisedByDoc.InjurySummary),
                new SqlParameter("@InjuryAt",restAdvisedByDoc.InjuryAt),
                new SqlParameter("@InjuryClassification",restAdvisedByDoc.InjuryClassification),
                new SqlParameter("@NoOfRestDays",restAdvisedByDoc.NoOfRestDays),
                new SqlParameter("@AffectedBodyParts", restAdvisedByDoc.AffectedBodyParts ?? (object)DBNull.Value),
                new SqlParameter("@RankOfAccident",restAdvisedByDoc.RankOfAccident),
                new SqlParameter("@InjuryDetails",restAdvisedByDoc.InjuryDetails),
                new SqlParameter("@InjuredBodyParts",restAdvisedByDoc.InjuredBodyParts),
                new SqlParameter("@MedicalTreatmentDetails",restAdvisedByDoc.MedicalTreatmentDetails),
                new SqlParameter("@CommentByDoctor", restAdvisedByDoc.CommentByDoctor),
                new SqlParameter("@InfoConfirmByCMO", restAdvisedByDoc.InfoConfirmByCMO),
                new SqlParameter("@CreatedDateTime",restAdvisedByDoc.CreatedDateTime),
                new SqlParameter("@CreatedUserId",restAdvisedByDoc.CreatedUserId),
                new SqlParameter("@UpdatedDateTime",restAdvisedByDoc.UpdatedDateTime),
                new SqlParameter("@UpdatedUserId",restAdvisedByDoc.UpdatedUserId),
                new SqlParameter("@InDraft",restAdvisedByDoc.InDraft),
                new SqlParameter("@IsFatal", restAdvisedByDoc.IsFatal),
                new SqlParameter("@DisabilityLevelId", restAdvisedByDoc.DisabilityLevelId),
                new SqlParameter("@FatalRemarks", restAdvisedByDoc.FatalRemarks),
                new SqlParameter
                {
                    ParameterName = "@Result",
                    SqlDbType = SqlDbType.Int,
                    Direction = ParameterDirection.Output
                },
                new SqlParameter
                {
                    ParameterName = "@ReportCode",
                    SqlDbType = SqlDbType.NVarChar,
                    Size = 150,
                    Direction = ParameterDirection.Output
                }
            };

            // Create the DataTable to pass as a TVP
            var dataTable = new DataTable();
            // Rows.Add below fills columns by position. The values passed must follow this Id,
            // Name, FileUrl, VictimDetailId order, which must also match the column order of
            // [sSafe].[DoctorDocumentsTableType], because SQL Server matches table-valued
            // parameter columns by ordinal.
            dataTable.Columns.Add("Id", typeof(int));
            dataTable.Columns.Add("Name", typeof(string));
            dataTable.Columns.Add("FileUrl", typeof(string));
            dataTable.Columns.Add("VictimDetailId", typeof(long));

            // InvestigationDocs must be non-null. An empty list still sends the parameter as a
            // table with no rows, so the procedure receives zero documents and not an absent
            // argument.
            foreach (var doc in restAdvisedByDoc.InvestigationDocs)
            {
                dataTable.Rows.Add(
                    doc.Id,
                    doc.Name,
                    doc.FileUrl,
                    doc.VictimDetailId
                );
            }

            // Create the TVP parameter
            var investigationDocsParam = new SqlParameter("@InvestigationDocs", SqlDbType.Structured)
            {
                TypeName = "[sSafe].[DoctorDocumentsTableType]",
                Value = dataTable
            };

            // The structured parameter joins the same list as the output parameters. That one list
            // is sent to the procedure and is also searched by name afterwards for the results.
            parameters.Add(investigationDocsParam);


            // Once this completes, @Result and @ReportCode are looked up in the parameter list by
            // name to build the returned tuple.
            await clSafetyConnObj.ExecuteNonQueryStoredProcedureAsync("[sSafe].[sp_AddUpdateRestAdvisedByDoctorNew]", parameters);
            // @Result is declared Int and widened to long for the tuple. The procedure has to
            // assign it, because a DBNull output makes Convert.ToInt64 throw InvalidCastException.
            // Convert.ToString on the next line turns a DBNull report code into an empty string.
            long GenId =  Convert.ToInt64(parameters.First(p => p.ParameterName == "@Result").Value);
        string reportCode = Convert.ToString(parameters.First(p => p.ParameterName == "@ReportCode").Value);

            return (GenId, reportCode);
        }

        /// <summary>
        /// Marks the doctor's rest advice as submitted and returns the scalar the procedure
        /// selects, converted to long. The update time is sent as text to whole seconds, so
        /// 10:15:30.750 arrives as 10:15:30. A failure is logged and returns 0, and a null scalar
        /// also converts to 0.
        /// </summary>
        public async Task<long> FinalSubmitRestAdvisedByDoctor(FinalSubmitDoctor finalSubmitDoctor)
        {
            long ReportId = 0;
            try
            {
                const string _Mysafetyguid = "[sSafe].[sp_SubmitRestAdvisedByDoctorNew]";
                var parameters = new SqlParameter[]
                    {
                        clSafetyConnObj.GetSqlParam("@rReportId", SqlDbType.BigInt, finalSubmitDoctor.ReportId.ToString()),
                        clSafetyConnObj.GetSqlParam("@rLogId", SqlDbType.BigInt, finalSubmitDoctor.LogId.ToString()),
                        clConnObj.GetSqlParam("@ActionId", SqlDbType.Int, finalSubmitDoctor.ActionId.ToString()),
                        clSafetyConnObj.GetSqlParam("@UpdatedDateTime", SqlDbType.DateTime, finalSubmitDoctor.UpdatedDateTime.ToString("yyyy-MM-dd HH:mm:ss")),
                        clSafetyConnObj.GetSqlParam("@UpdatedUserId", SqlDbType.BigInt, finalSubmitDoctor.UpdatedUserId.ToString()),
                    };
                // The scalar comes back as text. Non-numeric text makes Convert.ToInt64 throw
                // FormatException, which the catch logs before 0 is returned.
                string data = await clSafetyConnObj.ExecuteSQLScalarAsync(_Mysafetyguid, CommandType.StoredProcedure, parameters);
                ReportId = Convert.ToInt64(data);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReportId;
        }

        /// <summary>
        /// Loads the read-only incident view from one procedure that returns several result sets in
        /// a fixed order: incident header, doctor summaries, gemba rows, victims and
        /// countermeasures. It returns null when there is no DataSet or no tables. The procedure
        /// must return at least these five result sets in this order, since each one is reached by
        /// index.
        /// </summary>
        public async Task<InspectionViewDetails> GetIncidentInformationViewDetails(long reportId)
        {
            const string _Mysafetyguid = "[sSafe].[sp_GetIncidentInformationViewDetails]";
            var parameters = new SqlParameter[]
                    {
                        clSafetyConnObj.GetSqlParam("@RPId", SqlDbType.BigInt, reportId.ToString()),
                    };
            var dataSet = await clSafetyConnObj.getDataSetAsync(_Mysafetyguid, CommandType.StoredProcedure, parameters);

            // Check if the DataSet is null or empty
            if (dataSet == null || dataSet.Tables.Count == 0)
            {
                return null;
            }


            // Map the DataTables to the corresponding models
            var result = new InspectionViewDetails();

            // Only the first row of table 0 becomes IncidentInfo. An empty header table leaves it
            // null while the lists below are still filled.
            result.IncidentInfo = MapDataTableToObject<IncidentInformation>(dataSet.Tables[0])?.FirstOrDefault();
            if (dataSet.Tables[1] != null)
            {
                // Each list keeps every row of its table. A table with no rows gives an empty
                // list, not null.
                result.restAdvisedByDoctorSummaries = MapDataTableToObject<RestAdvisedByDoctorSummary>(dataSet.Tables[1])?.ToList();
            }

            if (dataSet.Tables[2] != null)   // genbaDetails
            {
                result.gembaDetails = MapDataTableToObject<GembaDetail>(dataSet.Tables[2])?.ToList();
            }

            if (dataSet.Tables[3] != null)   // VictimDetail
            {
                result.VictimDetails = MapDataTableToObject<VictimDetail>(dataSet.Tables[3])?.ToList();
            }

            if (dataSet.Tables[4] != null)   // CounterMeasures
            {
                result.CounterMeasures = MapDataTableToObject<ViewCounterMeasure>(dataSet.Tables[4])?.ToList();
            }

            return result;
        }

        /// <summary>
        /// Builds the gemba view. Table 1 supplies the single header row, mapped to
        /// GenbaAllDetails, and table 0 supplies the detail rows, attached as genbaDetailsList, so
        /// the procedure must return at least two result sets in that order. It returns null when
        /// there is no DataSet, no tables or no header row; in the last case the detail rows are
        /// dropped.
        /// </summary>
        public async Task<GenbaAllDetails> GetAllGenbaDetails(long reportId)
        {
            const string _Mysafetyguid = "[sSafe].[sp_GetAllGenbaDetails]";
            var parameters = new SqlParameter[]
                    {
                        clSafetyConnObj.GetSqlParam("@ReportId", SqlDbType.BigInt, reportId.ToString()),
                    };
            var dataSet = await clSafetyConnObj.getDataSetAsync(_Mysafetyguid, CommandType.StoredProcedure, parameters);

            // Check if the DataSet is null or empty
            if (dataSet == null || dataSet.Tables.Count == 0)
            {
                return null;
            }


            // Map the DataTables to the corresponding models
            var result = MapDataTableToObject<GenbaAllDetails>(dataSet.Tables[1])?.FirstOrDefault();
            if (result != null && dataSet.Tables[0] != null)
            {
                result.genbaDetailsList = MapDataTableToObject<GenbaDetailsList>(dataSet.Tables[0]);
            }

            return result;
        }


        /// <summary>
        /// Reads back what AddOrUpdateRestAdvisedByDoctorAsync saves. The first row of table 0
        /// becomes the RestAdvisedByDoc and, when a second table exists, its rows become
        /// InvestigationDocs. With only one table, InvestigationDocs keeps its initial value. It
        /// returns null when there is no DataSet, no tables or no header row.
        /// </summary>
        public async Task<RestAdvisedByDoc?> GetRestAdviseByDoctorDetailsById(long victimDetailId)
        {
            const string _Mysafetyguid = "[sSafe].[sp_GetRestAdvisebyDoctorDetailsByIdNew]";
            var parameters = new SqlParameter[]
                    {
                    clSafetyConnObj.GetSqlParam("@VictimDetailId", SqlDbType.BigInt, victimDetailId.ToString()),
                    };
            var dataSet = await clSafetyConnObj.getDataSetAsync(_Mysafetyguid, CommandType.StoredProcedure, parameters);

            // Check if the DataSet is null or empty
            if (dataSet == null || dataSet.Tables.Count == 0)
            {
                return null;
            }

            RestAdvisedByDoc result = MapDataTableToObject<RestAdvisedByDoc>(dataSet.Tables[0])?.FirstOrDefault();
            if (result != null && dataSet.Tables.Count > 1)
            {
                result.InvestigationDocs = MapDataTableToObject<DoctorDocs>(dataSet.Tables[1])?.ToList();
            }
            return result;
        }
        /// <summary>
        /// Parameterised text query on the incident table. When no incident has that id,
        /// FirstOrDefault returns the default of the model type, which is null for a class.
        /// </summary>
        public async Task<InjuryAtAndClassification> GetInjuryAtAndClassification(long ReportId)
        {
            var query = "SELECT InjuryAt, InjuryClassfication FROM [sSafe].[tIncidentInformation] WHERE Id = @ReportId";
            var parameters = new SqlParameter[]
            {
               clSafetyConnObj.GetSqlParam("@ReportId", SqlDbType.BigInt, ReportId.ToString())
            };
            var data = await clSafetyConnObj.ExecuteSQLAsync<InjuryAtAndClassification>(query, CommandType.Text, parameters);
            return data.FirstOrDefault();
        }


        /// <summary>
        /// Saves the root cause and countermeasure record of a report and returns the id and report
        /// code from output parameters. Most nullable fields become DBNull when they are null.
        /// Unlike the rest advice save, a failing call is caught and its message logged, and the
        /// output parameters are still read afterwards. If they were never filled, their Value is
        /// null, which Convert turns into 0 and an empty string.
        /// </summary>
        public async Task<(long result, string reportCode)> SaveUpdateGembaRecord(RootCauseModel rootCauseModel)
        {
            var parameters = new List<SqlParameter>
                {
                    new SqlParameter("@Id", (object)rootCauseModel.Id ?? DBNull.Value),
                    new SqlParameter("@RootCause", rootCauseModel.RootCause ?? (object)DBNull.Value),
                    new SqlParameter("@Countermeasures", rootCauseModel.Countermeasures ?? (object)DBNull.Value),
                    new SqlParameter("@Signature", rootCauseModel.Signature ?? (object)DBNull.Value),
                    new SqlParameter("@GembaBy", rootCauseModel.GembaBy),
                    new SqlParameter("@ReportId", rootCauseModel.ReportId),
                    new SqlParameter("@LogId", rootCauseModel.LogId),
                    new SqlParameter("@IncidentAt", (object)rootCauseModel.IncidentAt ?? DBNull.Value),
                    new SqlParameter("@InjuryClassification", (object)rootCauseModel.InjuryClassification ?? DBNull.Value),
                    new SqlParameter("@ReportedToGovernmet", (object)rootCauseModel.ReportedToGovernment ?? DBNull.Value),
                    new SqlParameter("@ConfirmationOfRepeatAccidentByPlantSafety", (object)rootCauseModel.ConfirmationOfRepeatAccidentByPlantSafety ?? DBNull.Value),
                    new SqlParameter("@RADate", (object)rootCauseModel.RADate ?? DBNull.Value),
                    new SqlParameter("@RAEquipmentProcessNameNo", rootCauseModel.RAEquipmentProcessNameNo ?? (object)DBNull.Value),
                    new SqlParameter("@RAIncidentDepartment", rootCauseModel.RAIncidentDepartment ?? (object)DBNull.Value),
                    new SqlParameter("@RALocation", rootCauseModel.RALocation ?? (object)DBNull.Value),
                    new SqlParameter("@RepeatAccidentDescription", rootCauseModel.RepeatAccidentDescription ?? (object)DBNull.Value),
                    new SqlParameter("@GovermentReportRemarks", rootCauseModel.GovermentReportRemarks ?? (object)DBNull.Value),
                    new SqlParameter("@CreatedByDateTime", (object)rootCauseModel.CreatedByDateTime ?? DBNull.Value),
                    new SqlParameter("@UpdatedByDateTime", (object)rootCauseModel.UpdatedByDateTime ?? DBNull.Value),
                    new SqlParameter("@CreatedByUserId", (object)rootCauseModel.CreatedByUserId ?? DBNull.Value),
                    new SqlParameter("@UpdatedByUserId", (object)rootCauseModel.UpdatedByUserId ?? DBNull.Value),
                    new SqlParameter("@InjuryCauseWise", (object)rootCauseModel.InjuryCauseWise ?? DBNull.Value),
                    new SqlParameter("@ReportHandlerId", rootCauseModel.ReportHandlerId),
                    new SqlParameter("@ActionId", rootCauseModel.ActionId),
                    new SqlParameter("@SendBackStage", rootCauseModel.SendBackStage),
                    new SqlParameter("@SendBackComment", rootCauseModel.SendBackComment),
                    new SqlParameter
                    {
                        ParameterName = "@Result",
                        SqlDbType = SqlDbType.Int,
                        Direction = ParameterDirection.Output
                    },
                    new SqlParameter
                    {
                        ParameterName = "@ReportCode",
                        SqlDbType = SqlDbType.NVarChar,
                        Size = 150,
                        Direction = ParameterDirection.Output
                    }
                };
            // Create the DataTable to pass as a TVP
            var dataTable = new DataTable();
            // Three positional columns for dbo.InvestigationDocumentsTableType. Unlike the doctor
            // document type there is no VictimDetailId column, and the values given to Rows.Add
            // must keep this same order.
            dataTable.Columns.Add("Id", typeof(int));
            dataTable.Columns.Add("Name", typeof(string));
            dataTable.Columns.Add("FileUrl", typeof(string));

            // InvestigationDocs must be non-null; an empty list sends an empty table.
            foreach (var doc in rootCauseModel.InvestigationDocs)
            {
                dataTable.Rows.Add(
                    doc.Id,
                    doc.Name,
                    doc.FileUrl
                );
            }

            // Create the TVP parameter
            var investigationDocsParam = new SqlParameter("@InvestigationDocs", SqlDbType.Structured)
            {
                TypeName = "dbo.InvestigationDocumentsTableType",
                Value = dataTable
            };

            parameters.Add(investigationDocsParam);

            try
            {
               await clSafetyConnObj.ExecuteNonQueryStoredProcedureAsync("[sSafe].[sp_SaveUpdateGembaRecordNew]", parameters);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message.ToString());
            }
            long GenId = Convert.ToInt64(parameters.First(p => p.ParameterName == "@Result").Value);
            string reportCode = Convert.ToString(parameters.First(p => p.ParameterName == "@ReportCode").Value);

            return (GenId, reportCode);
        }


        /// <summary>
        /// Lists the revisit and unfit history of one victim, in the order the procedure returns
        /// it. There is no try block, so errors reach the caller.
        /// </summary>
        public async Task<List<RevisitUnfitLog?>> GetRevisitUnfitLogByVictimId(long VictimId)
        {
            List<RevisitUnfitLog?> EmpList = new List<RevisitUnfitLog?>();
            var query = "[sSafe].[sp_GetRevisitUnfitLogByVictimId]";
            var parameters = new SqlParameter[]
             {
            clSafetyConnObj.GetSqlParam("@VictimDetailId", SqlDbType.BigInt, VictimId.ToString()),
             };
            var data = await clSafetyConnObj.ExecuteSQLAsync<RevisitUnfitLog>(query, CommandType.StoredProcedure, parameters);
            EmpList = data.ToList();
            return EmpList;
        }

        /// <summary>
        /// Returns the first row of the procedure's first table as a RevisitInjuredPerson, or null
        /// when there is no DataSet, no tables or no rows. Any further tables are ignored.
        /// </summary>
        public async Task<RevisitInjuredPerson> GetReportRevisitInjuredDetailsById(long VictimId)
        {
            const string _Mysafetyguid = "[sSafe].[sp_GetRevisitInjuredDetailsByIdNew]";
            var parameters = new SqlParameter[]
                    {
                    clSafetyConnObj.GetSqlParam("@VictimDetailId", SqlDbType.BigInt, VictimId.ToString()),
                    };
            var dataSet = await clSafetyConnObj.getDataSetAsync(_Mysafetyguid, CommandType.StoredProcedure, parameters);

            // Check if the DataSet is null or empty
            if (dataSet == null || dataSet.Tables.Count == 0)
            {
                return null;
            }

            RevisitInjuredPerson result = MapDataTableToObject<RevisitInjuredPerson>(dataSet.Tables[0])?.FirstOrDefault();
            return result;
        }

        /// <summary>
        /// Saves a revisit of an injured person and returns the new id, the report code and whether
        /// the procedure changed the accident rank. The updating user and org come from the
        /// session. The timestamp is the server's local DateTime.Now, not a value from the model.
        /// Nullable dates, status, rest days and fitness status become DBNull when they are null.
        /// </summary>
        public async Task<(long result, string reportCode, bool isRankUpdated)> AddOrUpdateRevisitInjuredPersonAsync(RevisitInjuredPerson revisitInjuredPerson)
        {
            var parameters = new List<SqlParameter>
                {
                new SqlParameter("@VictimDetailId", revisitInjuredPerson.VictimDetailId),
                new SqlParameter("@ReportId", revisitInjuredPerson.ReportId),
                new SqlParameter("@IsFatal", revisitInjuredPerson.IsFatal),
                new SqlParameter("@FatalRemark", revisitInjuredPerson.FatalRemark),
                new SqlParameter("@RevisitResumeDutyDate", revisitInjuredPerson.RevisitResumeDutyDate ?? (object)DBNull.Value),
                new SqlParameter("@RevisitIsLeftOrg", revisitInjuredPerson.RevisitIsLeftOrg),
                new SqlParameter("@RevisitLeftOrgDate", revisitInjuredPerson.RevisitLeftOrgDate ?? (object)DBNull.Value),
                new SqlParameter("@RevisitComment", revisitInjuredPerson.RevisitComment),
                new SqlParameter("@RevisitStatus", revisitInjuredPerson.RevisitStatus ?? (object)DBNull.Value),
                new SqlParameter("@NoOfRestDays", revisitInjuredPerson.NoOfRestDays ?? (object)DBNull.Value),
                new SqlParameter("@RevisitFitnessStatus", revisitInjuredPerson.RevisitFitnessStatus ?? (object)DBNull.Value),
                new SqlParameter("@UpdatedUserId", SessionHelper.SecuritySession.UserProfile.UserId),
                new SqlParameter("@OrgId", SessionHelper.SecuritySession.UserProfile.OrgId),
                new SqlParameter("@UpdatedDateTime", DateTime.Now),
                new SqlParameter
                {
                    ParameterName = "@Result",
                    SqlDbType = SqlDbType.Int,
                    Direction = ParameterDirection.Output
                },
                new SqlParameter
                {
                    ParameterName = "@ReportCode",
                    SqlDbType = SqlDbType.NVarChar,
                    Size = 150,
                    Direction = ParameterDirection.Output
                },
                new SqlParameter
                {
                    ParameterName = "@isRankUpdated",
                    SqlDbType = SqlDbType.Bit,
                    Size = 150,
                    Direction = ParameterDirection.Output
                }
                };
            // There is no try block. A database error reaches the caller, and none of the output
            // parameters are read.
            await clSafetyConnObj.ExecuteNonQueryStoredProcedureAsync("[sSafe].[sp_AddUpdateRevisitInjuredPersonNew]", parameters);
            long GenId = Convert.ToInt64(parameters.First(p => p.ParameterName == "@Result").Value);
            string reportCode = Convert.ToString(parameters.First(p => p.ParameterName == "@ReportCode").Value);
            // The bit output is read as a string and then parsed, so a true bit becomes "True" and
            // then true. The procedure must set it, because a DBNull becomes an empty string and
            // Convert.ToBoolean throws FormatException on that.
            string isRankUpdated = Convert.ToString(parameters.First(p => p.ParameterName == "@isRankUpdated").Value);

            return (GenId, reportCode, Convert.ToBoolean(isRankUpdated));
        }

        /// <summary>
        /// Calls the scalar function for the id and places its value in SelectListItem.Text, so the
        /// list holds one item per row the select yields. The id is a long and is written into the
        /// text as digits; an id of 42 produces select [sSafe].[fGetIdLevel](42) as Text.
        /// </summary>
        public async Task<List<SelectListItem?>> CheckSectionisSelected(long id)
        {
            var query = $@"select [sSafe].[fGetIdLevel]({id}) as Text";
            var data = await clSafetyConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text);

            return data.ToList();
        }

        /// <summary>
        /// Returns the victim ids of a report newest first, since Id is sorted descending, so a
        /// caller that takes the first element gets the highest id. Errors are logged and give an
        /// empty list. The method never returns null, even though its return type allows it.
        /// </summary>
        public async Task<List<long>?> GetVictimDetailIds(long reportId)
        {
            try
            {
                // SQL query to fetch Ids where reportId is present in the WHERE clause
                var query = "SELECT Id FROM [sSafe].[tVictimDetails] WHERE ReportId = @reportId ORDER BY Id DESC";

                // Parameterize the query
                var parameters = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@reportId", SqlDbType.BigInt, reportId.ToString())
                };

                // Execute the query and retrieve the Ids
                var data = await clSafetyConnObj.ExecuteSQLAsync<long>(query, CommandType.Text, parameters);

                // Convert the result to a list
                return data.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message); // Log the exception
                return new List<long>(); // Return an empty list in case of an error
            }
        }

        /// <summary>
        /// Fetches the edit history of a report. Errors are logged and give an empty list.
        /// </summary>
        public async Task<List<EditFieldHistory?>> GetOCEditFieldHistory(long rId)
        {
            List<EditFieldHistory?> listEditHistory = new List<EditFieldHistory?>();
            try
            {
                const string _Mysafetyguid = "[sSafe].[sp_GetEditHistoryLogForOccupational]";
                var parameters = new SqlParameter[]
                    {
                        clSafetyConnObj.GetSqlParam("@rReportId", SqlDbType.BigInt, rId.ToString()),
                    };
                var data = await clSafetyConnObj.ExecuteSQLAsync<EditFieldHistory>(_Mysafetyguid, CommandType.StoredProcedure, parameters);
                listEditHistory = data.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return listEditHistory;
        }



        /// <summary>
        /// Updates the first-information details of a report and returns the scalar the procedure
        /// selects as a long, or 0 after a logged failure. The incident time is sent as text to
        /// whole seconds, and an empty string is sent when IncidentDateTime has no value. The
        /// updating user is the session user, not a field of the model.
        /// </summary>
        public async Task<long> EditFIRDetails(SafetyIncidentLogInfo safetyIncidentLogInfo)
        {
            long PId = 0;
            try
            {
                string _safetyguid = "[sSafe].[sp_UpdateFIRDetailsForOccupational]";
                var Param = new SqlParameter[]
                    {
                        clSafetyConnObj.GetSqlParam("@ReportId", SqlDbType.BigInt, safetyIncidentLogInfo.Id.ToString()),
                        clSafetyConnObj.GetSqlParam("@IncidentDateTime", SqlDbType.DateTime, safetyIncidentLogInfo.IncidentDateTime.HasValue ? safetyIncidentLogInfo.IncidentDateTime.Value.ToString("yyyy-MM-dd HH:mm:ss") : ""),
                        clSafetyConnObj.GetSqlParam("@ShiftId", SqlDbType.Int, safetyIncidentLogInfo.ShiftId.ToString()),
                        clSafetyConnObj.GetSqlParam("@ProcessName", SqlDbType.NVarChar, safetyIncidentLogInfo.ProcessName),
                        clSafetyConnObj.GetSqlParam("@EquipmentName", SqlDbType.NVarChar, safetyIncidentLogInfo.EquipmentName),
                        clSafetyConnObj.GetSqlParam("@InjuryPhenomenaBasicDetails", SqlDbType.NVarChar, safetyIncidentLogInfo.InjuryPhenomenaBasicDetails),
                        clSafetyConnObj.GetSqlParam("@UpdatedUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                    };
                string data = await clSafetyConnObj.ExecuteSQLScalarAsync(_safetyguid, CommandType.StoredProcedure, Param);
                PId = Convert.ToInt64(data);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return PId;
        }

        /// <summary>
        /// Returns page data for delete requests, filtered by location, user, status, date range
        /// and partial view id. Dates are sent as yyyy-MM-dd, so any time of day on fromDate or
        /// toDate is dropped before the procedure sees it, and a null date goes as null. Errors
        /// give an empty list.
        /// </summary>
        public async Task<List<TrafficMyGembaDetailsPagination>?> GetDeleteRequestPagination(long locationId, long userId, int status, DateTime? fromDate, DateTime? toDate, int PartialViewId)
        {
            List<TrafficMyGembaDetailsPagination> IncData = new List<TrafficMyGembaDetailsPagination>();
            try
            {
                const string _Mysafetyguid = "[sSafe].[sp_GetOccupationalDeleteRequestPagination]";
                var parameters = new SqlParameter[]
                {
            clSafetyConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, locationId.ToString()),
            clSafetyConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, userId.ToString()),
            clSafetyConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, status.ToString()),
            clSafetyConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, fromDate.HasValue ? fromDate.Value.ToString("yyyy-MM-dd") : null),
            clSafetyConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, toDate.HasValue ? toDate.Value.ToString("yyyy-MM-dd") : null),
            clSafetyConnObj.GetSqlParam("@rPartialViewId", SqlDbType.Int, PartialViewId.ToString())
                };
                var data = await clSafetyConnObj.ExecuteSQLAsync<TrafficMyGembaDetailsPagination>(_Mysafetyguid, CommandType.StoredProcedure, parameters);
                IncData = data.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return IncData;
        }

        /// <summary>
        /// Records a decision on a delete request for the session user, passing the comment and
        /// ActionId through to the procedure. It returns the procedure's scalar as a long, or 0
        /// after a logged failure.
        /// </summary>
        public async Task<long> ApproveRejectDeleteRequest(DeleteFIRByDoctor deleteFIRByDoctor)
        {
            long PId = 0;
            try
            {
                string _safetyguid = "[sSafe].[sp_DeleteFIROccupational]";
                var Param = new SqlParameter[]
                    {
                        clSafetyConnObj.GetSqlParam("@ReportId", SqlDbType.BigInt, deleteFIRByDoctor.ReportId.ToString()),
                        clSafetyConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                        clSafetyConnObj.GetSqlParam("@ApprovalComment", SqlDbType.NVarChar, deleteFIRByDoctor.ApprovalComment),
                        clSafetyConnObj.GetSqlParam("@ActionId", SqlDbType.Int, deleteFIRByDoctor.ActionId.ToString()),
                    };
                string data = await clSafetyConnObj.ExecuteSQLScalarAsync(_safetyguid, CommandType.StoredProcedure, Param);
                PId = Convert.ToInt64(data);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return PId;
        }

        /// <summary>
        /// Sends one notification mail for an incident event chosen by flag. Flags 6 and 7 take the
        /// recipient and every placeholder value from the first row of result itself. All other
        /// flags read ids and the report code from that row and look up recipients; flags other
        /// than 3 then fetch detail rows to fill the template. Each step that finds no data returns
        /// quietly, so a call can send nothing without raising an error. Steps after the recipient
        /// lookup have no try block, so parse errors and absent columns reach the caller.
        /// </summary>
        public async Task SendMail(DataSet result, int flag)
        {
            LordeFen.Core.Common.Common _Commonobj = new LordeFen.Core.Common.Common(strConnectionString);
            // The org id drives both the mail provider lookup and the email log entry.
            int orgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            // CheckDsIsNull is used as a has-data test throughout this method: true lets the work
            // go on, and the negated checks below return early when it is false.
            if (LordeFen.Core.Common.Common.CheckDsIsNull(result))
            {
                string CompanyEmail = string.Empty;
                string reportCode = string.Empty, InjuryPhenomenaBasicDetails = string.Empty;
                int IncidentId = 0;
                int VictimDetailId = 0;
                if (flag != 6 && flag != 7)
                {
                    // Both ids are read only when the first table has a VictimDetailId column;
                    // otherwise they stay 0. IncidentId comes from the Result column of the first
                    // row.
                    IncidentId = result!.Tables[0].Columns.Contains("VictimDetailId") ? Convert.ToInt32(result.Tables[0].Rows[0]["Result"]) : 0;
                    VictimDetailId = result!.Tables[0].Columns.Contains("VictimDetailId") ? Convert.ToInt32(result!.Tables[0].Rows[0]["VictimDetailId"]) : 0;
                    // The report code is optional. Without the column it stays empty, and the
                    // [ReportCode] or plant placeholders are filled with an empty string in its
                    // place.
                    reportCode = result!.Tables[0].Columns.Contains("ReportCode") ? result!.Tables[0].Rows[0]["ReportCode"].ToString() : string.Empty;
                    // Flag 3 looks up recipients by victim. Every other flag looks them up by
                    // incident, and OnPostGetEmailListForSafety turns flag 1 into Type 1 and any
                    // other flag into Type 2.
                    var VietimData = flag == 3 ? await OnPostGetEmailListForRevisit(VictimDetailId) : await OnPostGetEmailListForSafety(IncidentId, flag);
                    // Both lookup methods always return a JsonResult whose Value is the DataSet
                    // they loaded. These two casts unwrap it.
                    JsonResult vietimDataJson = (JsonResult)VietimData;
                    DataSet vietimData = (DataSet)vietimDataJson.Value!;
                    if (!LordeFen.Core.Common.Common.CheckDsIsNull(vietimData))
                    {
                        return;
                    }
                    // The CompanyEmail values of all rows are joined with commas into one
                    // recipient string. Rows "A" and "B" give "A,B", and a null value leaves an
                    // empty slot between two commas.
                    var CompanyEmails = vietimData.Tables[0].AsEnumerable().Select(row => row.Field<string>("CompanyEmail")).ToList();
                    CompanyEmail = string.Join(",", CompanyEmails);
                    // No recipients means no mail and no log entry.
                    if (string.IsNullOrEmpty(CompanyEmail))
                    {
                        return;
                    }
                }
                // The org-level Alert.EMailProvider setting selects the mail account; an empty
                // value skips sending.
                var EmailId = helperObj.GetUserConfigurationValueDirect(orgId, 0, "Alert.EMailProvider").ToString();
                if (!string.IsNullOrEmpty(EmailId))
                {
                    // CheckMailConfiguration yields a MailTypeId and an Id. Together with the org,
                    // these select the full SMTP or API settings, and Id is also passed to
                    // SendExternalEmail.
                    var MailProvider = _Commonobj.CheckMailConfiguration(EmailId);
                    var MailType = int.Parse(MailProvider["MailTypeId"].ToString()!);
                    var id = int.Parse(MailProvider["Id"].ToString()!);
                    var dsMail = await _Commonobj.GetMailConfiguration(orgId.ToString(), MailType, id);
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(dsMail))
                    {
                        // Settings come from the first row only. int.Parse and bool.Parse throw on
                        // a blank or malformed SMTPPort or EnableSSL, and that exception reaches
                        // the caller.
                        var SMTPPort = int.Parse(dsMail.Tables[0].Rows[0]["SMTPPort"].ToString());
                        var FromMail = dsMail.Tables[0].Rows[0]["FromMail"].ToString();
                        var SendPassword = dsMail.Tables[0].Rows[0]["SendPassword"].ToString();
                        var SendUserName = dsMail.Tables[0].Rows[0]["SendUserName"].ToString();
                        var SMTPServer = dsMail.Tables[0].Rows[0]["SMTPServer"].ToString();
                        var APIKey = dsMail.Tables[0].Rows[0]["APIKey"].ToString();
                        var SecretKey = dsMail.Tables[0].Rows[0]["SecretKey"].ToString();
                        var IsEnable = bool.Parse(dsMail.Tables[0].Rows[0]["EnableSSL"].ToString());
                        int EventTemplateId = 0;
                        // A flag outside 1 to 7 keeps EventTemplateId at 0. The template query
                        // then looks for Id 0, and that 0 is also what the email log records if a
                        // mail goes out.
                        switch (flag)
                        {
                            case 1:
                                EventTemplateId = 95;
                                break;
                            case 2:
                                EventTemplateId = 98;//Rest Advice Occupational Injury or Disease
                                break;
                            case 3:
                                EventTemplateId = 97;//revisit of victim
                                break;
                            case 4:
                                EventTemplateId = 100;
                                break;
                            case 5:
                                EventTemplateId = 99;
                                break;
                            case 6:
                                EventTemplateId = 102;
                                break;
                            case 7:
                                EventTemplateId = 101;
                                break;
                            default:
                                break;
                        }
                        // GetEventTemplateData filters on Isautosend = 1. A template with auto
                        // send off returns no rows, and this whole branch, including the send and
                        // the log, is skipped.
                        var templateData = await GetEventTemplateData(EventTemplateId);
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(templateData))
                        {
                            string Subject = string.Empty, Body = string.Empty;
                            // Flag 1 fetches incident detail rows by IncidentId and fills the
                            // plant, time, type, person and accident placeholders. Only the first
                            // detail row is used.
                            if (flag == 1)
                            {
                                var Details = await OnPostIncidentDetailsforEmail(IncidentId);
                                JsonResult detailsData = (JsonResult)Details;
                                DataSet ds = (DataSet)detailsData.Value!;
                                if (!LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                                {
                                    return;
                                }
                                DataRow row = ds.Tables[0].Rows[0];
                                string Type = row["Type"].ToString()!;
                                string SiteName = row["SiteName"].ToString()!;
                                // The time is formatted day first with a 12-hour clock and an
                                // AM/PM marker. A DBNull IncidentDateTime makes Convert.ToDateTime
                                // throw.
                                string IncidentDateTime = Convert.ToDateTime(row["IncidentDateTime"]).ToString("dd/MM/yyyy hh:mm tt");
                                string Location = row["Location"].ToString()!;
                                string SubLocation = row["SubLocation"].ToString()!;
                                string InjuredPersonNames = row["InjuredPersonNames"].ToString()!;
                                string InjuredPersonCodes = row["InjuredPersonCodes"].ToString()!;
                                string InjuredPersonDesignation = row["InjuredPersonDesignation"].ToString()!;
                                InjuryPhenomenaBasicDetails = row["InjuryPhenomenaBasicDetails"].ToString()!;

                                Subject = templateData.Tables[0].Rows[0]["MailSubject"].ToString()!;
                                // The search text holds "&amp;" so it matches templates stored
                                // with an HTML-encoded ampersand. The inserted value uses a plain
                                // "&". For example, Location "L1", SubLocation "S2" and code "R9"
                                // give "L1 - S2 & R9".
                                Body = templateData.Tables[0].Rows[0]["Template"].ToString()!
                                    .Replace("[Plant Name &amp; No.]", $"{Location} - {SubLocation} & {reportCode}")
                                    .Replace("[Date Time]"          , IncidentDateTime)
                                    .Replace("[Incident Type]"      , Type)
                                    .Replace("[Associate Name]"     , InjuredPersonNames)
                                    .Replace("[Operation]"          , SiteName)
                                    .Replace("[E. Code]"            , InjuredPersonCodes)
                                    .Replace("[Designation]"        , InjuredPersonDesignation)
                                    .Replace("[Details of Accident]", InjuryPhenomenaBasicDetails);
                            }

                            else if (flag == 3)
                            {
                                // Flag 3 fills only [ReportCode], taken from the first table of
                                // result; any other bracketed text stays in the body as typed.
                                Subject = templateData.Tables[0].Rows[0]["MailSubject"].ToString()!;
                                Body = templateData.Tables[0].Rows[0]["Template"].ToString()!.Replace("[ReportCode]", reportCode);
                            }
                            else if (flag == 6)
                            {
                                // Flag 6 replaces the looked-up recipients with ReporterEmail from
                                // result. Result must therefore carry ReporterEmail, Action,
                                // ApproverName, ReportCode and ReporterName columns. [Action] and
                                // [ApproverName] are filled in both the subject and the body.
                                CompanyEmail = result.Tables[0].Rows[0]["ReporterEmail"].ToString()!;
                                Subject = templateData.Tables[0].Rows[0]["MailSubject"].ToString()!.Replace("[Action]", result.Tables[0].Rows[0]["Action"].ToString()!).Replace("[ApproverName]", result.Tables[0].Rows[0]["ApproverName"].ToString()!);
                                Body = templateData.Tables[0].Rows[0]["Template"].ToString()!.Replace("[ReportCode]", result.Tables[0].Rows[0]["ReportCode"].ToString()!).Replace("[Action]", result.Tables[0].Rows[0]["Action"].ToString()!).Replace("[ApproverName]", result.Tables[0].Rows[0]["ApproverName"].ToString()!).Replace("[ReporterName]", result.Tables[0].Rows[0]["ReporterName"].ToString()!);
                            }
                            else if (flag == 7)
                            {
                                // Flag 7 mails NextUserEmail from result, which must also carry
                                // ReportCode, ApproverName and NextUserName. Only the body gets
                                // placeholders; the subject is used as stored.
                                CompanyEmail = result.Tables[0].Rows[0]["NextUserEmail"].ToString()!;
                                Subject = templateData.Tables[0].Rows[0]["MailSubject"].ToString()!;
                                Body = templateData.Tables[0].Rows[0]["Template"].ToString()!.Replace("[ReportCode]", result.Tables[0].Rows[0]["ReportCode"].ToString()!).Replace("[ApproverName]", result.Tables[0].Rows[0]["ApproverName"].ToString()!).Replace("[NextUserName]", result.Tables[0].Rows[0]["NextUserName"].ToString()!);
                            }
                            else
                            {
                                // Flags 2, 4 and 5, and any flag not handled above, share one
                                // detail lookup by IncidentId and VictimDetailId. A flag other
                                // than 2, 4 or 5 on this path keeps an empty Body while Subject is
                                // still set.
                                var RestAdvise = await OnPostRestAdviseDetailsforEmail(IncidentId, VictimDetailId);
                                JsonResult detailsData = (JsonResult)RestAdvise;
                                DataSet ds = (DataSet)detailsData.Value!;
                                if (!LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                                {
                                    return;
                                }
                                DataRow row = ds.Tables[0].Rows[0];
                                string Type = row["Type"].ToString()!;
                                string SiteName = row["SiteName"].ToString()!;
                                string IncidentDateTime = Convert.ToDateTime(row["IncidentDateTime"]).ToString("dd/MM/yyyy hh:mm tt");
                                string Location = row["Location"].ToString()!;
                                string SubLocation = row["SubLocation"].ToString()!;
                                string InjuredPersonNames = row["InjuredPersonNames"].ToString()!;
                                string InjuredPersonCodes = row["InjuredPersonCodes"].ToString()!;
                                string InjuredPersonDesignation = row["InjuredPersonDesignation"].ToString()!;
                                InjuryPhenomenaBasicDetails = row["InjuryPhenomenaBasicDetails"].ToString()!;
                                // Every one of these columns must exist in the detail row for all
                                // flags on this path, even where a given template does not use it,
                                // because each is read before the flag is checked.
                                string OldRank = row["OldRank"].ToString()!;
                                string Department = row["Department"].ToString()!;
                                string RankOfAccident = row["RankOfAccident"].ToString()!;
                                string InjuryDetails = row["InjuryDetails"].ToString()!;
                                string TreatmentDetails = row["TreatmentDetails"].ToString()!;
                                string CurrentStatus = row["CurrentStatus"].ToString()!;
                                string RankAndRestDays = row["RankAndRestDays"].ToString()!;

                                Subject = templateData.Tables[0].Rows[0]["MailSubject"].ToString()!;
                                // Flag 2 puts RankAndRestDays into the rank and rest days
                                // placeholder and uses the basic details as [PreliminaryDetails].
                                if (flag == 2)
                                {
                                    Body = templateData.Tables[0].Rows[0]["Template"].ToString()!
                                    .Replace("[InjuryDate]"            , IncidentDateTime)
                                    .Replace("[AssociateName]"          , InjuredPersonNames)
                                    .Replace("[ECode]"                  , InjuredPersonCodes)
                                    .Replace("[Designation]"            , InjuredPersonDesignation)
                                    .Replace("[Location]"               , Location)
                                    .Replace("[Incident Type]"          , Type)
                                    .Replace("[OperationDivision]"      , SiteName)
                                    .Replace("[Department]"             , Department)
                                    .Replace("[PreliminaryDetails]"     , InjuryPhenomenaBasicDetails)
                                    .Replace("[InjuryDetails]"          , InjuryDetails)
                                    .Replace("[AccidentRankAndRestDays]", RankAndRestDays)
                                    .Replace("[TreatmentDetails]"       , TreatmentDetails);
                                }
                                else if (flag == 4)
                                {
                                    // Flag 4 shows the rank change, with OldRank as the earlier
                                    // rank and RankOfAccident as the revised one. It puts the
                                    // basic details under [AccidentDetails] instead of
                                    // [PreliminaryDetails].
                                    Body = templateData.Tables[0].Rows[0]["Template"].ToString()!
                                    .Replace("[InjuryDate]"          , IncidentDateTime)
                                    .Replace("[OriginalAccidentRank]", OldRank)
                                    .Replace("[RevisedAccidentRank]" , RankOfAccident)
                                    .Replace("[AssociateName]"       , InjuredPersonNames)
                                    .Replace("[ECode]"               , InjuredPersonCodes)
                                    .Replace("[Designation]"         , InjuredPersonDesignation)
                                    .Replace("[Location]"            , Location)
                                    .Replace("[Incident Type]"       , Type)
                                    .Replace("[OperationDivision]"   , SiteName)
                                    .Replace("[Department]"          , Department)
                                    .Replace("[AccidentDetails]"     , InjuryPhenomenaBasicDetails)
                                    .Replace("[InjuryDetails]"       , InjuryDetails)
                                    .Replace("[TreatmentDetails]"    , TreatmentDetails);
                                }
                                else if (flag == 5)
                                {
                                    // Flag 5 adds [CurrentStatus] and fills no rank, rest day or
                                    // treatment placeholders.
                                    Body = templateData.Tables[0].Rows[0]["Template"].ToString()!
                                    .Replace("[InjuryDate]"          , IncidentDateTime)
                                    .Replace("[AssociateName]"       , InjuredPersonNames)
                                    .Replace("[ECode]"               , InjuredPersonCodes)
                                    .Replace("[Designation]"         , InjuredPersonDesignation)
                                    .Replace("[Location]"            , Location)
                                    .Replace("[Incident Type]"       , Type)
                                    .Replace("[OperationDivision]"   , SiteName)
                                    .Replace("[Department]"          , Department)
                                    .Replace("[PreliminaryDetails]"  , InjuryPhenomenaBasicDetails)
                                    .Replace("[CurrentStatus]"       , CurrentStatus)
                                    .Replace("[InjuryDetails]"       , InjuryDetails);
                                }
                            }

                            // One send covers every recipient, since CompanyEmail holds the
                            // comma-joined list, or the single address for flags 6 and 7.
                            SendAlertRecipient NotificationServiceClient = new SendAlertRecipient(strConnectionString, appSetting);
                            string fileName = String.Empty;
                            // The send is awaited before the log is written, so a send that throws
                            // leaves no log entry and the exception reaches the caller.
                            await NotificationServiceClient.SendExternalEmail(id, CompanyEmail, FromMail, Subject, Body
                                    , fileName, string.Empty, fileName, APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, true, IsEnable, SendUserName);
                            // The log records the same recipients, body and subject that were
                            // sent, tagged "Custom" with the template id, the org and the session
                            // user.
                            await NotificationServiceClient.CreateEmailLogs(CompanyEmail, Body, Subject, "Custom", EventTemplateId, orgId, SessionHelper.SecuritySession.UserProfile.UserId, 0, 0);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Fetches the recipient list of a report for the Safety module value and the session org.
        /// The DataSet comes back wrapped in a JsonResult, and SendMail casts it back out. On error
        /// the exception is logged and the result wraps an empty DataSet.
        /// </summary>
        public async Task<IActionResult> OnPostGetEmailListForSafety(int result, int flag)
        {
            var resultDataSet = new DataSet();
            try
            {
                int ReportId = result;
                int Type = 0;
                // Flag 1 asks for Type 1 recipients; every other flag asks for Type 2.
                if (flag == 1)
                {
                    Type = 1;
                }
                else
                {
                    Type = 2;
                }
                string _safetyguid = "[sSafeCommon].[sp_GetEmailListForSafety]";
                var Param = new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@ReportId", SqlDbType.BigInt, ReportId.ToString()),
                    clSafetyConnObj.GetSqlParam("@ModuleId", SqlDbType.Int, ((int)CEnumSafety.SafetyModuleId.Safety).ToString()),
                    clSafetyConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clSafetyConnObj.GetSqlParam("@Type", SqlDbType.Int, Type.ToString())
                };
                // Whatever the procedure returns is wrapped as it is, including a DataSet with
                // zero tables.
                resultDataSet = await clSafetyConnObj.getDataSetAsync(_safetyguid, CommandType.StoredProcedure, Param);


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error fetching email list for safety: {Message}", ex.Message);

            }
            // A JsonResult is returned in every case, whether or not the query succeeded.
            return new JsonResult(resultDataSet);
        }

        /// <summary>
        /// Looks up recipients by victim and is used by SendMail for flag 3. It passes the same
        /// module and session org and has the same wrapping and error handling as
        /// OnPostGetEmailListForSafety.
        /// </summary>
        public async Task<IActionResult> OnPostGetEmailListForRevisit(int result)
        {
            var resultDataSet = new DataSet();
            try
            {
                int VictimDetailId = result;
                string _safetyguid = "[sSafeCommon].[sp_GetEmailListForSafetyFitnessStatusOHC]";
                var Param = new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@VictimDetailId", SqlDbType.BigInt, VictimDetailId.ToString()),
                    clSafetyConnObj.GetSqlParam("@ModuleId", SqlDbType.Int, ((int)CEnumSafety.SafetyModuleId.Safety).ToString()),
                    clSafetyConnObj.GetSqlParam("@OrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                };
                resultDataSet = await clSafetyConnObj.getDataSetAsync(_safetyguid, CommandType.StoredProcedure, Param);


            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, "Error fetching email list for safety: {Message}", ex.Message);

            }
            return new JsonResult(resultDataSet);
        }

        /// <summary>
        /// Loads the subject and body of one event template from the general connection, only when
        /// its Isautosend value is 1. EventId is an int, so the joined text holds only digits; 95
        /// gives WHERE Id=95 and Isautosend=1. Errors are logged and return an empty DataSet.
        /// </summary>
        public async Task<DataSet> GetEventTemplateData(int EventId)
        {
            var ds = new DataSet();
            try
            {
                // Construct SQL query
                string SQLStatement = "SELECT MailSubject, [Template] FROM [mSch].[tEventTemplate] WHERE Id=" + EventId.ToString() + " and Isautosend=1";

                // Execute query and return DataSet
                ds = await clConnObj.getDataSetAsync(SQLStatement, CommandType.Text,
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Loads the detail row for a flag 1 mail from the safety database. The incident type sent
        /// is CEnumSafety.IncidentType.Safety, and both values go as Int parameters. Errors are
        /// logged and leave an empty DataSet in the JsonResult.
        /// </summary>
        public async Task<IActionResult> OnPostIncidentDetailsforEmail(int incidentId)
        {
            var resultDataSet = new DataSet();
            try
            {
                int IncidentId = incidentId;
                string _safetyguid = "[sSafe].[sp_GetIncidentDetailsforEmail]";
                var Param = new SqlParameter[]
                {
                    clSafetyConnObj.GetSqlParam("@IncidentTypeId", SqlDbType.Int, ((int)CEnumSafety.IncidentType.Safety).ToString()),
                    clSafetyConnObj.GetSqlParam("@ReportId", SqlDbType.Int, IncidentId.ToString())
                };
                resultDataSet = await clSafetyConnObj.getDataSetAsync(_safetyguid, CommandType.StoredProcedure, Param);


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error fetching email list for safety: {Message}", ex.Message);

            }
            return new JsonResult(resultDataSet);
        }

        /// <summary>
        /// Loads the detail row for flags 2, 4 and 5, keyed by report and victim. It must carry
        /// every column that SendMail's shared branch reads. Errors leave an empty DataSet in the
        /// JsonResult.
        /// </summary>
        public async Task<IActionResult> OnPostRestAdviseDetailsforEmail(int ReportId, int VictimDetailId)
        {
            var resultDataSet = new DataSet();
            try
            {
                string _safetyguid = "[sSafe].[sp_GetRestAdviseDetailsforEmail]";
                var Param = new SqlParameter[]
                {
            clSafetyConnObj.GetSqlParam("@IncidentTypeId", SqlDbType.Int, ((int)CEnumSafety.IncidentType.Safety).ToString()),
            clSafetyConnObj.GetSqlParam("@VictimDetailId", SqlDbType.Int, VictimDetailId.ToString()),
            clSafetyConnObj.GetSqlParam("@ReportId", SqlDbType.Int, ReportId.ToString())
                };
                resultDataSet = await clSafetyConnObj.getDataSetAsync(_safetyguid, CommandType.StoredProcedure, Param);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error fetching email list for safety: {Message}", ex.Message);
            }
            return new JsonResult(resultDataSet);
        }

        /// <summary>
        /// Mails the person who confirmed an injury. It loads the injury form details, then the
        /// confirmer's company emails through GetInjuryConfirmedByDetails, then template 112 and
        /// the org's mail settings. It then fills the placeholders and sends. Each step that finds
        /// no data ends the method without sending, while a DBNull confirmer id or malformed mail
        /// settings throw to the caller.
        /// </summary>
        public async Task SendMailForRevised(long InjuryId)
        {
            LordeFen.Core.Common.Common _Commonobj = new LordeFen.Core.Common.Common(strConnectionString);
            int orgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            string CompanyEmail = string.Empty;
            var InjuryData = await OnPostInjuryDetailsforEmail(InjuryId);
            JsonResult detailsData = (JsonResult)InjuryData;
            DataSet ds = (DataSet)detailsData.Value!;
            if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
            {
                // Only the first row of the form details is used. EmployeeName, EmployeeCode,
                // Location, SubLocation and InjuryConfirmedByName feed the body.
                DataRow row = ds.Tables[0].Rows[0];
                string EmployeeName = row["EmployeeName"].ToString()!;
                string EmployeeCode = row["EmployeeCode"].ToString()!;
                string ExaminationNumber = row["ExaminationNumber"].ToString()!;

                string IncidentDateTime = string.Empty;
                if (row.Table.Columns.Contains("IncidentDateTime"))
                {
                    IncidentDateTime = Convert.ToDateTime(row["IncidentDateTime"]).ToString("dd/MM/yyyy hh:mm tt");
                }
                else if (row.Table.Columns.Contains("OPDTime"))
                {
                    IncidentDateTime = Convert.ToDateTime(row["OPDTime"]).ToString("dd/MM/yyyy hh:mm tt");
                }
                string Location = row["Location"].ToString()!;
                string SubLocation = row["SubLocation"].ToString()!;
                string Designation = row["Designation"].ToString()!;

                string InjuryConfirmedByName = row["InjuryConfirmedByName"].ToString()!;

                // InjuryConfirmedById must hold a number, because Convert.ToInt64 throws on
                // DBNull.
                var getEmails = await GetInjuryConfirmedByDetails(Convert.ToInt64(row["InjuryConfirmedById"]));
                JsonResult emaildetailsData = (JsonResult)getEmails;
                DataSet getEmailsData = (DataSet)emaildetailsData.Value!;
                if (LordeFen.Core.Common.Common.CheckDsIsNull(getEmailsData))
                {
                    // Emails are joined with commas as in SendMail, giving one recipient string.
                    var CompanyEmails = getEmailsData.Tables[0].AsEnumerable().Select(row => row.Field<string>("CompanyEmail")).ToList();
                    CompanyEmail = string.Join(",", CompanyEmails);

                    // Template 112 is returned only while its Isautosend value is 1, as
                    // GetEventTemplateData filters on it; otherwise the method ends without
                    // sending.
                    var templateData = await GetEventTemplateData(112);
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(templateData))
                    {
                        var Id = 0;
                        var MailType = 0;
                        var dsMail = new DataSet();
                        IDictionary<string, int>? MailProvider = null;
                        string emailId = helperObj.GetUserConfigurationValueDirect(orgId, 0, "Alert.EMailProvider").ToString()!;
                        if (emailId != null)
                        {
                            MailProvider = _Commonobj.CheckMailConfiguration(emailId);
                            MailType = int.Parse(MailProvider["MailTypeId"].ToString()!);
                            Id = int.Parse(MailProvider["Id"].ToString()!);
                            dsMail = await _Commonobj.GetMailConfiguration(orgId.ToString(), MailType, Id);
                        }
                        // Without mail settings rows the method ends without sending or logging.
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(dsMail))
                        {
                            var SMTPPort = int.Parse(dsMail.Tables[0].Rows[0]["SMTPPort"].ToString());
                            var FromMail = dsMail.Tables[0].Rows[0]["FromMail"].ToString();
                            var SendPassword = dsMail.Tables[0].Rows[0]["SendPassword"].ToString();
                            var SendUserName = dsMail.Tables[0].Rows[0]["SendUserName"].ToString();
                            var SMTPServer = dsMail.Tables[0].Rows[0]["SMTPServer"].ToString();
                            var APIKey = dsMail.Tables[0].Rows[0]["APIKey"].ToString();
                            var SecretKey = dsMail.Tables[0].Rows[0]["SecretKey"].ToString();
                            var IsEnable = bool.Parse(dsMail.Tables[0].Rows[0]["EnableSSL"].ToString());
                            for (int t = 0; t < templateData.Tables[0].Rows.Count; t++)
                            {
                                string? DataEmailId = CompanyEmail;
                                string? Subject = templateData.Tables[0].Rows[0]["MailSubject"].ToString()!;
                                string? Body = templateData.Tables[0].Rows[0]["Template"].ToString()!;

                                // [LocationName] joins location and sub-location as "L1 - S2" for
                                // Location "L1" and SubLocation "S2". [UserDisplayName] is the
                                // session user's full name.
                                Body = Body.Replace("[LocationName]", Location + " - " + SubLocation)
                                    .Replace("[UserDisplayName]", SessionHelper.SecuritySession.UserProfile.UserFullName)
                                    .Replace("[EmployeeName]", EmployeeName)
                                    .Replace("[EmployeeCode]", EmployeeCode)
                                    .Replace("[InjuryConfirmedByName]", InjuryConfirmedByName);

                                // An empty recipient string skips both the send and the log entry.
                                if (DataEmailId != string.Empty)
                                {
                                    SendAlertRecipient NotificationServiceClient = new SendAlertRecipient(strConnectionString, appSetting);
                                    string fileName = string.Empty;
                                    await NotificationServiceClient.SendExternalEmail(Id, DataEmailId, FromMail, Subject, Body
                                            , fileName, string.Empty, fileName, APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, true, IsEnable, SendUserName);
                                    await NotificationServiceClient.CreateEmailLogs(DataEmailId, Body, Subject, "Custom", 95, orgId, SessionHelper.SecuritySession.UserProfile.UserId, 0, 0);

                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Returns, in a JsonResult, the company emails of external user injuryConfirmedById within
        /// the session org. That user must be linked to a location configuration that an active
        /// site alert setting for module 2 and event 112 points to, for a site the assignment
        /// function returns for the session user and org. The level test splits the template's six
        /// EnableForLevel values and the setting's EnableLevels on commas and needs a shared
        /// non-zero value. Template levels "1,0,3,0,0,0" and setting levels "3" match on 3. Errors
        /// give an empty DataSet.
        /// </summary>
        public async Task<IActionResult> GetInjuryConfirmedByDetails(long injuryConfirmedById)
        {
            var ds = new DataSet();
            try
            {
                // Construct SQL query
                string SQLStatement = $@"SELECT ESC.CompanyEmail,UL.Id,ELC.LocationConfigurationId FROM [mExternalAccess].[tUserLogin] UL
                                        INNER JOIN [mExternalAccess].[tExternalUserLocationConfiguration] ELC ON ELC.ExternalUserLoginId = UL.Id
                                        INNER JOIN [mExternalAccess].[tExternalUserEmailStakeholderCompanyMapping] eSC ON eSC.UserId = UL.Id
                                        INNER JOIN[mExternalAccess].[tExternalUserEmailStakeholderCompany] esc ON esc.Id = eSC.EmailStakeholderCompanyId
                                        WHERE ELC.LocationConfigurationId IN (SELECT pl.Id FROM [mGblSftyCmmn].[tSiteEventAlertConfig] lc
                                        INNER JOIN  [mGblSftyCmmn].[fnGetSiteEventAssignToUserEmailIdsMulti]({SessionHelper.SecuritySession.UserProfile.UserId},{SessionHelper.SecuritySession.UserProfile.OrgId}) RNE ON RNE.LocationId = lc.SiteId
                                        INNER JOIN[mGblSftyCmmn].[tPersonalLocation] pl ON pl.Id = lc.PersonalLocationId
                                        WHERE lc.ModuleId = 2 AND lc.EventNameId = 112 AND lc.IsActive =1
                                        AND lc.PersonalLocationId IN (SELECT value FROM STRING_SPLIT((SELECT CONCAT(EnableForLevel1, ',', EnableForLevel2, ',', EnableForLevel3, ',', 
                                        EnableForLevel4, ',', EnableForLevel5, ',', EnableForLevel6) FROM [mSch].[tEventTemplate] WHERE Id = 112), ',') s
                                        CROSS APPLY STRING_SPLIT(lc.EnableLevels, ',') e WHERE s.value = e.value and s.value NOT IN (0)))AND UL.Id ={injuryConfirmedById} and UL.OrgId ={SessionHelper.SecuritySession.UserProfile.OrgId};";
                ds = await clConnObj.getDataSetAsync(SQLStatement, CommandType.Text,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ((long)injuryConfirmedById).ToString()));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(ds);
        }

        /// <summary>
        /// Loads the injury form details for SendMailForRevised from the general connection. The
        /// first row must hold every column that method reads.
        /// </summary>
        public async Task<IActionResult> OnPostInjuryDetailsforEmail(long InjuryId)
        {
            var resultDataSet = new DataSet();
            try
            {
                string _safetyguid = "[sExamination].[pGetInjuryFormDetailsForEmail]";
                var Param = new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@Id", SqlDbType.BigInt, InjuryId.ToString()),
                };
                resultDataSet = await clConnObj.getDataSetAsync(_safetyguid, CommandType.StoredProcedure, Param);


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Error fetching email list for safety: {Message}", ex.Message);

            }
            return new JsonResult(resultDataSet);
        }

        /// <summary>
        /// Turns a stored blob URL into a read link valid for one hour. The first path segment is
        /// the container, and the rest, URL-decoded, is the blob name. On any failure the method
        /// returns a string starting with "Error: " instead of throwing, so callers must check the
        /// text before using it as a link.
        /// </summary>
        public async Task<string> GetViewURL(string blobUrl)
        {
            try
            {
                // Parse the blob URL
                var uri = new Uri(blobUrl);
                // For the path "/docs/folder/a%20b.pdf" the segments are "/", "docs/", "folder/"
                // and "a%20b.pdf"; index 1 with its slash trimmed gives container "docs". A URL
                // with no path beyond the host has no index 1 and lands in the catch.
                var containerName = uri.Segments[1].TrimEnd('/');
                // Joining the remaining segments keeps the folder path, giving "folder/a%20b.pdf",
                // which decodes to "folder/a b.pdf". UrlDecode also turns a plus sign into a
                // space.
                var blobName = WebUtility.UrlDecode(string.Join("", uri.Segments.Skip(2))); // Decode URL-encoded blob name

                // Initialize BlobServiceClient
                string connectionString = Configuration["AppSettings:StorageConnection"];
                // Generating a SAS here needs a shared key credential, so the connection string
                // must include the account key. Otherwise GenerateSasUri throws, and the caught
                // error text is returned.
                var blobServiceClient = new BlobServiceClient(connectionString);
                var blobContainerClient = blobServiceClient.GetBlobContainerClient(containerName);
                var blobClient = blobContainerClient.GetBlobClient(blobName);

                // Generate SAS token
                string sasToken = GenerateBlobSasToken(blobClient);

                // Return URL with SAS token appended
                return $"{blobClient.Uri}?{sasToken}&ocstream=true";
            }
            catch (Exception ex)
            {
                return $"Error: {ex.Message}";
            }
        }

        /// <summary>
        /// Builds a read-only, blob-scoped SAS that expires one hour after the current UTC time.
        /// ContentType, derived from the file extension, sets the content type the service reports
        /// when the blob is read through this token.
        /// </summary>
        private string GenerateBlobSasToken(BlobClient blobClient)
        {
            var sasBuilder = new BlobSasBuilder
            {
                BlobContainerName = blobClient.BlobContainerName,
                ContentType = GetMimeType(Path.GetExtension(blobClient.Name)), // Set the Content-Type based on file extension
                BlobName = blobClient.Name,
                Resource = "b", // "b" for a blob
                ExpiresOn = DateTime.UtcNow.AddHours(1)
            };

            // Set read permissions
            sasBuilder.SetPermissions(BlobSasPermissions.Read);

            // Only the query part of the signed URI is returned; GetViewURL appends it to the blob
            // URI itself.
            return blobClient.GenerateSasUri(sasBuilder).Query;
        }

        /// <summary>
        /// Looks up a MIME type by extension, ignoring case, so ".PDF" and ".pdf" both give
        /// application/pdf. An empty extension, which Path.GetExtension returns for a name without
        /// a dot, or any unlisted one such as ".zip", falls back to application/octet-stream.
        /// </summary>
        private string GetMimeType(string fileExtension)
        {
            // Map common file extensions to MIME types
            var mimeTypes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
            {
                { ".pdf", "application/pdf" },
                { ".jpg", "image/jpeg" },
                { ".jpeg", "image/jpeg" },
                { ".png", "image/png" },
                { ".doc", "application/msword" },
                { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
                { ".xls", "application/vnd.ms-excel" },
                { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
                { ".txt", "text/plain" },
                { ".html", "text/html" },
            };

            // Default to "application/octet-stream" for unknown file types
            if (!mimeTypes.ContainsKey(fileExtension))
            {
                return "application/octet-stream";
            }

            return mimeTypes[fileExtension];
        }
    }
}
