/*
 * Runs the examination module's stored procedures through clConn for four jobs: saving and reading
 * health-index parameter masters with their detail rows, fetching health-index counts and totals,
 * driving a queued bulk operation, and emailing scheduled diagnosis tips. Each method wraps its
 * database call in try/catch. Some log the error and return an empty list or a sentinel such as
 * -1, -200 or 0, while the bulk-operation helpers log and rethrow so that ProcessBulkOperation can
 * mark the whole run as failed. Master rows are saved before their details, because the new master
 * id becomes the parent id of every detail row.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using LordeFen.Infrastructure.Business.FrontOfficeDA.ExaminationDA;
using LordeFen.Core.Business.FrontOfficeBE.ExaminationBE;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Core.Business.FrontOfficeBE.SecurityBE;
using LordeFen.Infrastructure.Business.FrontOfficeDA.SecurityDA;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class HealthParameterMasterDB
    {
        /// <summary>
        /// Connection options handed to every clConn, CircularDB, Helper and ProgramMHIScoreDA
        /// built by the properties below, and to the mail helpers in ScheduleTipsSendMail.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Kept so that ProcessBulkOperation and ScheduleTipsSendMail can read
        /// appSettings:DefaultOrgId when they run.
        /// </summary>
        private readonly IConfiguration configuration;
        /// <summary>
        /// Wrapped settings passed to SendAlertRecipient when tip emails go out.
        /// </summary>
        private readonly IOptions<AppSettings> appSetting;
        public readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment environment;

        /// <summary>
        /// Stored procedure names for the health-index value and partial-diagnosis writes and for
        /// the count and total reads below.
        /// </summary>
        const string _HealthIndexAdd = "sExamination.pHealthIndexValueAdd";
        const string _DiagnosisPartialAdd = "sExamination.pDiagnosisPartialValueAdd";
        const string _GetCountHealthAnalysis = "sExamination.pCountHealthIndexGet";
        const string _GetTotalHealthIndexGet = "sExamination.pTotalHealthIndexGet";

        /// <summary>
        /// Stored procedure names for saving and reading parameter master rows and their detail
        /// rows.
        /// </summary>
        const string _HealthIndexParameterMasterAdd = "sExamination.pHealthIndexParameterMasterAdd";
        const string _HealthIndexParameterDetailAdd = "sExamination.pHealthIndexParameterDetailAdd";
        const string _HealthIndexParameterMasterGet = "sExamination.pHealthIndexParameterMasterGet";
        const string _HealthIndexParameterDetailGet = "sExamination.pHealthIndexParameterDetailGet";


        public HealthParameterMasterDB(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration)
        {
            strConnectionString = _strConnectionString;
            configuration = _configuration;
            // Binds the appSettings section once, at construction. If the section is missing, a
            // default AppSettings object is used, so appSetting never wraps null.
            appSetting = Options.Create(_configuration.GetSection("appSettings").Get<AppSettings>() ?? new AppSettings());
        }
        /// <summary>
        /// Each access builds a new clConn, so two uses inside one method, such as customMapper
        /// followed by ExecuteSQLAsync, run on separate instances. The next three properties
        /// likewise build a fresh object on every access.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }
        CircularDB CircularServiceClient { get { return new CircularDB(strConnectionString); } }
        Core.Helper helperObj { get { return new Core.Helper(strConnectionString); } }
        ProgramMHIScoreDA _programMHIScoreDA { get { return new ProgramMHIScoreDA(strConnectionString); } }
        /// <summary>
        /// Returns the scalar from pHealthIndexValueAdd as a long when it is positive, and -1
        /// otherwise. Because the try only logs, a thrown error leaves Result at 0 and also ends as
        /// -1. The two dates are passed as nullable values, so either bound of the range may be
        /// left out.
        /// </summary>
        public async Task<long> CreateHealthIndexAdd(int SetupId, DateTime? FromDate, DateTime? ToDate)
        {
            long Result = 0;

            try
            {
                // The scalar arrives as a string. Convert.ToInt64 turns a null string into 0,
                // which then falls through to -1, while non-numeric text throws and is logged.
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_HealthIndexAdd, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToStringNull(FromDate)),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToStringNull(ToDate)),
                }));
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }

            if (Result > 0)
            {
                return Result;
            }

            return -1;
        }

        /// <summary>
        /// Same shape as CreateHealthIndexAdd, but calls pDiagnosisPartialValueAdd. A positive
        /// scalar is returned unchanged, and zero, a negative value or an exception all become -1.
        /// </summary>
        public async Task<long> CreateDiagnosisPartialAdd(int SetupId, DateTime? FromDate, DateTime? ToDate)
        {
            long Result = 0;

            try
            {
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_DiagnosisPartialAdd, CommandType.StoredProcedure, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToStringNull(FromDate)),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToStringNull(ToDate)),
                }));
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }

            if (Result > 0)
            {
                return Result;
            }

            return -1;
        }

        public async Task<List<HealthIndexParameter>> GetCountHealthAnalysis(int SetupId, int TypeId, int SubTypeId, int MainTypeId, int SetupGroupId, int StoreLocationId)
        {
            List<HealthIndexParameter> HealthIndexParameterDataList = new List<HealthIndexParameter>();

            try
            {
                // Registers the GridId/Id column-to-property pair with customMapper before the
                // rows are read into HealthIndexParameter.
                Dictionary<string, string> propMapping = new Dictionary<string, string>
                {
                    { "GridId", "Id" },
                };
                clConnObj.customMapper<HealthIndexParameter>(propMapping);

                HealthIndexParameterDataList = (await clConnObj.ExecuteSQLAsync<HealthIndexParameter>(_GetCountHealthAnalysis, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                        clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, TypeId.ToString()),
                        clConnObj.GetSqlParam("@rSubTypeId", SqlDbType.Int, SubTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetup", SqlDbType.NVarChar, ""),
                        clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar, ""),
                        clConnObj.GetSqlParam("@rSubType", SqlDbType.NVarChar, ""),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                    })).ToList();
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }

            return HealthIndexParameterDataList;
        }

        /// <summary>
        /// Reads total health-index rows with the same filters as GetCountHealthAnalysis, except
        /// that no sub-type id is sent. Errors are logged and give an empty list.
        /// </summary>
        public async Task<List<HealthIndexParameter>> GetTotalHealthIndexGet(int SetupId, int TypeId, int MainTypeId, int SetupGroupId, int StoreLocationId)
        {
            List<HealthIndexParameter> HealthIndexParameterDataList = new List<HealthIndexParameter>();

            try
            {
                // Three name pairs go to customMapper here: GridId/Id,
                // IndicatorName/HealthIndicatorName and EarnedPoints/EarnedPoint.
                Dictionary<string, string> propMapping = new Dictionary<string, string>
                {
                    { "GridId", "Id" },
                    { "IndicatorName", "HealthIndicatorName" },
                    { "EarnedPoints", "EarnedPoint" },
                };
                clConnObj.customMapper<HealthIndexParameter>(propMapping);

                HealthIndexParameterDataList = (await clConnObj.ExecuteSQLAsync<HealthIndexParameter>(_GetTotalHealthIndexGet, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                        clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, TypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetup", SqlDbType.NVarChar, ""),
                        clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar, ""),
                        clConnObj.GetSqlParam("@rSubType", SqlDbType.NVarChar, ""),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, MainTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),

                    })).ToList();
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }

            return HealthIndexParameterDataList;
        }



        /// <summary>
        /// Saves a parameter master row and then all of its detail rows. The master id is returned
        /// only when both the master scalar and the last detail scalar are positive, and -200 is
        /// returned in every other case. Creator and org are taken from
        /// SecuritySession.UserProfile, not from HealthIndexParameterData.
        /// </summary>
        public async Task<long> CreateHealthIndexParameterAdd(List<HealthIndexParameter> HealthIndexParameterDataList, HealthIndexParameter HealthIndexParameterData)
        {
            long Result = 0;
            long HealthIndexParameterStatusCode = 0;
            int Count = 0;
            try
            {
                // Count is the starting @rCount for the detail rows. It is 1 when the master is
                // new (Id 0) and 2 when an existing master is being updated.
                if (HealthIndexParameterData.Id == 0)
                {
                    Count = 1;
                }
                else
                {
                    Count = 2;
                    
                }

                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_HealthIndexParameterMasterAdd, CommandType.StoredProcedure, new SqlParameter[]
                     {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, HealthIndexParameterData.Id.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, HealthIndexParameterData.Code),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, HealthIndexParameterData.Name),
                        clConnObj.GetSqlParam("@rHealthIndexParameterTypeId", SqlDbType.Int, HealthIndexParameterData.HealthIndexParameterTypeId),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, HealthIndexParameterData.IsDelete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        
                     }));
                // Detail rows are written only after the master returned an id, because that id
                // becomes each detail's @rHealthIndexParameterId.
                if (Result > 0)
                {
                    HealthIndexParameterStatusCode = await CreateHealthIndexParameterAdd(HealthIndexParameterDataList, Result, Count);
                }
                else
                {
                    // A status of 1 has no effect on the result here: with Result at 0 or below,
                    // the final check still fails and -200 is returned.
                    HealthIndexParameterStatusCode = 1;
                }

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }

            // Example: the master returns 57 and the last detail returns 1, so 57 is returned. If
            // the detail list is empty, the detail overload returns 0 and the result is -200.
            if (Result > 0 && HealthIndexParameterStatusCode > 0)
            {
                return Result;
            }

            return -200;

        }


        /// <summary>
        /// Writes each detail row through pHealthIndexParameterDetailAdd under the given master id
        /// and returns the scalar from the last row written. It returns 0 when the list is empty
        /// and -200 when an exception is caught. Count is a copy, so incrementing it does not
        /// change the caller's value.
        /// </summary>
        public async Task<long> CreateHealthIndexParameterAdd(List<HealthIndexParameter> HealthIndexParameterDataList, long HealthIndexParameterId, int Count)
        {
            long Result = 0;
            try
            {
                foreach (HealthIndexParameter HealthIndexParameterData in HealthIndexParameterDataList)
                {
                    // Each row sends its own HealthIndexParameterDetailId as @rId. Its IsObsolete
                    // flag is sent as @rIsDelete, and org comes from the session profile.
                    Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_HealthIndexParameterDetailAdd, CommandType.StoredProcedure, new SqlParameter[]
                         {   
                             clConnObj.GetSqlParam("@rCount", SqlDbType.Int, Count.ToString()),
                             clConnObj.GetSqlParam("@rId", SqlDbType.Int, HealthIndexParameterData.HealthIndexParameterDetailId.ToString()),
                             clConnObj.GetSqlParam("@rHealthIndexParameterId", SqlDbType.Int, HealthIndexParameterId.ToString()),
                             clConnObj.GetSqlParam("@rFieldName", SqlDbType.NVarChar, HealthIndexParameterData.FieldName),
                             clConnObj.GetSqlParam("@rFromValue", SqlDbType.NVarChar, HealthIndexParameterData.FromValue),
                             clConnObj.GetSqlParam("@rToValue", SqlDbType.NVarChar, HealthIndexParameterData.ToValue),
                             clConnObj.GetSqlParam("@rPoints", SqlDbType.Int, HealthIndexParameterData.Points),
                             clConnObj.GetSqlParam("@rGenderId", SqlDbType.SmallInt, HealthIndexParameterData.GenderId.ToString()),
                             clConnObj.GetSqlParam("@rIsDelete", SqlDbType.Int, HealthIndexParameterData.IsObsolete.ToString()),
                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())


                         }));
                    // A row that returns -200 stops the loop, and later rows are not sent. Rows
                    // already written stay written.
                    if (Result == -200)
                    {
                        break;
                    }
                    // Example: for a new master with three rows, @rCount is 1, 2 and 3. For an
                    // existing master it is 2, 3 and 4.
                    Count = Count + 1;
                }
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                Result = -200;
            }

            return Result;
        }


        /// <summary>
        /// Searches master rows by org, code, title and type, with IsWildCardSearch passed through
        /// as the procedure's match flag. No custom mapping is registered before this read. Errors
        /// give an empty list.
        /// </summary>
        public async Task<List<HealthIndexParameter>> GetHealthIndexParameterMaster(HealthIndexParameter HealthIndexParameterDataobject)
        {
            List<HealthIndexParameter> HealthIndexParameterDataList = new List<HealthIndexParameter>();

            try
            {


                IEnumerable<HealthIndexParameter> HealthIndexParameterResults = await clConnObj.ExecuteSQLAsync<HealthIndexParameter>(_HealthIndexParameterMasterGet, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexParameterDataobject.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, HealthIndexParameterDataobject.Code),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, HealthIndexParameterDataobject.Name),
                        clConnObj.GetSqlParam("@rHealthIndexParameterTypeId", SqlDbType.Int, HealthIndexParameterDataobject.HealthIndexParameterTypeId.ToString()),
                        clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, HealthIndexParameterDataobject.IsWildCardSearch.ToString()),
                        

                    });

                HealthIndexParameterDataList = HealthIndexParameterResults.ToList();
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }

            return HealthIndexParameterDataList;
        }


        /// <summary>
        /// Reads the detail rows of one master. The id is sent as NVarChar, and the Id column is
        /// paired with HealthIndexParameterDetailId so that detail ids can be told apart from
        /// master ids.
        /// </summary>
        public async Task<List<HealthIndexParameter>> GetHealthIndexParameterDetail(int HealthIndexParameterId)
        {
            List<HealthIndexParameter> HealthIndexParameterDataList = new List<HealthIndexParameter>();

            try
            {
                Dictionary<string, string> propMapping = new Dictionary<string, string>
                {
                    { "Id", "HealthIndexParameterDetailId" },

                };
                clConnObj.customMapper<HealthIndexParameter>(propMapping);

                HealthIndexParameterDataList = (await clConnObj.ExecuteSQLAsync<HealthIndexParameter>(_HealthIndexParameterDetailGet, CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar, HealthIndexParameterId),
                        
                        

                    })).ToList();
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }

            return HealthIndexParameterDataList;
        }
        /// <summary>
        /// Runs one queued bulk operation. It loads the row, moves it from status 1 to 2, runs each
        /// requested step in a fixed order, records step status, then sets the row to 3, or to 4 if
        /// an exception escapes. Step numbers sent to UpdateIndividaulStatus are: 1 generate all, 2
        /// history update, 3 tracker update, 4 health-index update, 5 completed and 6 published.
        /// </summary>
        public async Task<List<HealthIndexParameter>> ProcessBulkOperation(int processId = 0)
        {
            // Parsed before the try, so a missing or non-numeric DefaultOrgId throws to the
            // caller, and no status is written.
            int orgId = int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value);
            int Id = 0;
            var HealthIndexParameterDataList = new List<HealthIndexParameter>();
            try
            {


                // With the default processId of 0, the lookup is filtered by today's date instead
                // of by a specific process id.
                var processBulkOperationData = await GetBulkOperationProcessDetail(processId, orgId);

                if (processBulkOperationData != null)
                {
                    Id = processBulkOperationData.Id;
                    // Only a row in status 1 is processed. A row in any other status, or no row at
                    // all, leaves the database untouched.
                    if (processBulkOperationData.ProcessedStatus == 1)
                    {
                        await UpdateStatus(processBulkOperationData.Id, orgId, 2);

                        // -1 marks a step that was not requested. A requested step is set to 0
                        // before it runs and then holds the scalar the step returned.
                        int generateAll = -1;
                        int historyUpdateAll = -1;
                        int trackerUpdateAll = -1;
                        int healthIndexUpdateAll = -1;
                        int completed = -1;
                        int published = -1;

                        //Genrate ALL START
                        if (processBulkOperationData.GenerateAll == 1)
                        {
                            // Every step follows the same pattern: mark the step status 2, run it,
                            // and mark status 3 only if its scalar is 0 or more. A negative scalar
                            // leaves the step at 2 and the next step still runs. An exception
                            // skips all later steps.
                            generateAll = 0;
                            await UpdateIndividaulStatus(Id, 1, 2, orgId);
                            generateAll = await DiagnosisGenerateAllDetail(processBulkOperationData.SetupGroupId, processBulkOperationData.SetupId, processBulkOperationData.OrgId);

                            if (generateAll >= 0)
                            {
                                await UpdateIndividaulStatus(Id, 1, 3, orgId);
                            }
                        }
                        //Genrate ALL END


                        //Whole History Update START
                        if (processBulkOperationData.HistoryUpdate == 1)
                        {
                            historyUpdateAll = 0;
                            await UpdateIndividaulStatus(Id, 2, 2, orgId);
                            historyUpdateAll = await GetHistoryUpdateDetail(processBulkOperationData.SetupGroupId, processBulkOperationData.SetupId, processBulkOperationData.OrgId);
                            if (historyUpdateAll >= 0)
                            {
                                await UpdateIndividaulStatus(Id, 2, 3, orgId);
                            }
                        }
                        //Whole History Update  END


                        //Tracker Update for Employee START
                        if (processBulkOperationData.TrackerUpdate == 1)
                        {
                            trackerUpdateAll = 0;
                            await UpdateIndividaulStatus(Id, 3, 2, orgId);
                            // The tracker step receives the whole process row, because it also
                            // needs ExaminationTypeId and StoreLocationId.
                            trackerUpdateAll = await GetTrackerUpdateDetail(processBulkOperationData);
                            if (trackerUpdateAll >= 0)
                            {
                                await UpdateIndividaulStatus(Id, 3, 3, orgId);
                            }
                        }
                        //Tracker Update for Employee END


                        //HealthIndex Update Details START
                        if (processBulkOperationData.HealthIndexUpdate == 1)
                        {
                            healthIndexUpdateAll = 0;
                            await UpdateIndividaulStatus(Id, 4, 2, orgId);
                            // Unlike the other steps, the health-index step is not given an org
                            // id.
                            healthIndexUpdateAll = await GetHealthIndexDetail(processBulkOperationData.SetupGroupId, processBulkOperationData.SetupId);
                            if (healthIndexUpdateAll >= 0)
                            {
                                await UpdateIndividaulStatus(Id, 4, 3, orgId);
                            }
                        }
                        //HealthIndex Update Details END


                        //Automate Diagnosis  START
                        if (processBulkOperationData.Completed == 1)
                        {
                            completed = 0;
                            await UpdateIndividaulStatus(Id, 5, 2, orgId);
                            // Steps 5 and 6 run the same procedure. The isPublished flag selects
                            // between them: false for the completed step and true for the
                            // published step.
                            completed = await BulkDiagnosisStatusUpdate(processBulkOperationData.SetupGroupId, processBulkOperationData.SetupId, false, processBulkOperationData.OrgId);
                            if (completed >= 0)
                            {
                                await UpdateIndividaulStatus(Id, 5, 3, orgId);
                            }
                        }
                        //Automate Diagnosis  END


                        //Publish Completed Diagnosis  START
                        if (processBulkOperationData.Published == 1)
                        {
                            published = 0;
                            await UpdateIndividaulStatus(Id, 6, 2, orgId);
                            published = await BulkDiagnosisStatusUpdate(processBulkOperationData.SetupGroupId, processBulkOperationData.SetupId, true, processBulkOperationData.OrgId);
                            if (published >= 0)
                            {
                                await UpdateIndividaulStatus(Id, 6, 3, orgId);
                            }
                        }
                        //Publish Completed Diagnosis  END




                        if (generateAll != -1 || historyUpdateAll != -1 || trackerUpdateAll != -1
                                        || healthIndexUpdateAll != -1 || completed != -1
                                        || published != -1)
                        {
                            await UpdateStatus(processBulkOperationData.Id, orgId, 3);
                        }


                        // TryParse leaves the flag false when the configuration value is missing
                        // or is not a boolean, so the MHI score update is skipped.
                        bool blnWSCategoryAutomationOnPublish = false;
                        bool.TryParse(ConfigurationHelper.GetUserConfigurationValue("Examination.UpdateMHICategoryAndScoreWIthPublish"), out blnWSCategoryAutomationOnPublish);
                        // The MHI update runs only when the setting is on and both the completed
                        // and published steps were requested and returned 0 or more.
                        if (blnWSCategoryAutomationOnPublish && processBulkOperationData.Completed == 1 && processBulkOperationData.Published == 1
                            && completed >= 0 && published >= 0)
                        {
                            BulkMHIFromAHCAutomationIn bmIn = new BulkMHIFromAHCAutomationIn();
                            bmIn.SetupGroupId = processBulkOperationData.SetupGroupId;
                            bmIn.SetupId = processBulkOperationData.SetupId;
                            bmIn.StoreLocationId = processBulkOperationData.StoreLocationId;
                            // This uses the org id from configuration, while the step calls above
                            // use the org id stored on the process row.
                            bmIn.OrgId = (short)orgId;
                            bmIn.UserId = 0;
                            bmIn.InsertType = 15; // Published, Completed Diagnosis
                            bmIn.LocationId = processBulkOperationData.LocationId;
                            bmIn.SetupGroupId = processBulkOperationData.SetupGroupId;
                            await _programMHIScoreDA.UpdatMHIScoreFromAHCAutomation(bmIn, 2);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Id is set only after a row was found, so a failure during the lookup itself
                // writes no status 4. UpdateStatus can itself throw here, before the error is
                // logged.
                if (Id > 0)
                    await UpdateStatus(Id, orgId, 4);
                Log.Error(exc, exc.Message);
            }
            return HealthIndexParameterDataList;

        }
        public async Task<BulkOperationProcessDetail> GetBulkOperationProcessDetail(int processId, int orgId)
        {
            try
            {

                var HealthIndexParameterResults = await clConnObj.ExecuteSQLAsync<BulkOperationProcessDetail>("[sExamination].[pBulkOperationProcessGet]", CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rProcessId", SqlDbType.Int, processId.ToString()),
                        clConnObj.GetSqlParam("@rProcessedDate", SqlDbType.Date, (processId==0?Core.Common.Common.ConvertDateToStringNull(DateTime.Now):null)),

                    });
                return HealthIndexParameterResults.FirstOrDefault();
            }

            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
        }

        /// <summary>
        /// Runs the generate-all step for a setup group and setup and returns its scalar as an int.
        /// A null scalar becomes 0. Errors are logged and rethrown so that ProcessBulkOperation can
        /// mark the run as failed.
        /// </summary>
        public async Task<int> DiagnosisGenerateAllDetail(int setupGroupId, int setupId, int orgId)
        {
            int healthIndexUpdateAll = 0;
            try
            {
                healthIndexUpdateAll = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationDiagnosisGenerateAll]", CommandType.StoredProcedure, new SqlParameter[]
                    {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, setupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, setupId.ToString()),

                    }));
            }

            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }

            return healthIndexUpdateAll;

        }
        /// <summary>
        /// Runs the health-index recalculation for a setup group and setup and returns its scalar.
        /// Errors are logged and rethrown.
        /// </summary>
        public async Task<int> GetHealthIndexDetail(int setupGroupId, int setupId)
        {
            int healthIndexUpdateAll = 0;
            try
            {
                healthIndexUpdateAll = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationHealthIndexValue]", CommandType.StoredProcedure, new SqlParameter[]
                    {

                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, setupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, setupId.ToString()),

                    }));
            }

            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }

            return healthIndexUpdateAll;

        }
        /// <summary>
        /// Runs the history update for a setup group, setup and org and returns its scalar. Errors
        /// are logged and rethrown.
        /// </summary>
        public async Task<int> GetHistoryUpdateDetail(int setupGroupId, int setupId, int orgId)
        {
            int historyUpdateAll = 0;
            try
            {
                historyUpdateAll = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationHistoryUpdateAll]", CommandType.StoredProcedure, new SqlParameter[]
                    {

                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, setupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, setupId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    }));
            }

            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }

            return historyUpdateAll;

        }

        /// <summary>
        /// Runs two tracker procedures in order and returns the first one's scalar. The second
        /// procedure's scalar is converted and then discarded. Because both calls share one try, an
        /// error in the second is rethrown even after the first has succeeded.
        /// </summary>
        public async Task<int> GetTrackerUpdateDetail(BulkOperationProcessDetail processBulkOperationObj)
        {

            int Result = 0;
            try
            {
                string tempresult = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pDiagnosisTrackerEmployeeUpdateALL]"
                    , CommandType.StoredProcedure, new SqlParameter[]
                        {

                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, processBulkOperationObj.ExaminationTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, processBulkOperationObj.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, processBulkOperationObj.SetupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, processBulkOperationObj.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, processBulkOperationObj.StoreLocationId.ToString()),
                        });
                // A null scalar becomes 0, which ProcessBulkOperation counts as success.
                // Non-numeric text throws a FormatException.
                Result = Convert.ToInt32(tempresult);
                // The bulk tracker procedure always gets @rIsAll set to true, plus the same main
                // type, org, setup group, setup and store location as the first call.
                Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pLSDTrackerEmployeeUpdateBulk]", CommandType.StoredProcedure, new SqlParameter[]
                    {

                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, processBulkOperationObj.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, processBulkOperationObj.ExaminationTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, processBulkOperationObj.SetupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, processBulkOperationObj.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, processBulkOperationObj.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rIsAll", SqlDbType.Bit,true.ToString()),
                        }));
            }

            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }


            return Result;


        }

        public async Task<int> BulkDiagnosisStatusUpdate(int setupGroupId, int setupId, bool isPublished, int orgId)
        {
            int Result = 0;
            try
            {
                Result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationDiagnosisStatusUpdate]"
                    , CommandType.StoredProcedure, new SqlParameter[]
                        {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, setupGroupId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, setupId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, 0.ToString()),
                        clConnObj.GetSqlParam("@rIsPublished", SqlDbType.Bit, isPublished.ToString()),
                        }));
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }


            return Result;


        }

        /// <summary>
        /// Writes the overall status of a bulk-operation row, with the creating user fixed at 1.
        /// ProcessBulkOperation uses status 2 on start, 3 after the steps and 4 on an exception.
        /// The result is true only when the scalar is exactly "1", and the callers in this file
        /// ignore it.
        /// </summary>
        public async Task<bool> UpdateStatus(int id, int orgId, short statusId)
        {
            bool Result = false;

            try
            {
                string tempresult = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationDetailAddUpdate]"
                   , CommandType.StoredProcedure, new SqlParameter[]
                       {

                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, id),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, 1.ToString()),
                        clConnObj.GetSqlParam("@rProcessedStatus", SqlDbType.TinyInt, statusId.ToString())
                       });
                if (tempresult == "1")
                {
                    Result = true;
                }
            }

            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }

            return Result;
        }


        /// <summary>
        /// Writes the status of one step. id is the bulk-operation row, and processId is the step
        /// number 1 to 6, not a process row id. The result is true only when the scalar is exactly
        /// "1". Errors are logged and rethrown.
        /// </summary>
        public async Task<bool> UpdateIndividaulStatus(int id, int processId, short statusId, int orgId)
        {
            bool Result = false;

            try
            {
                string tempresult = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationProcessStatusUpdate]"
                   , CommandType.StoredProcedure, new SqlParameter[]
                       {

                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
                        clConnObj.GetSqlParam("@rProcessId", SqlDbType.Int, processId),
                        clConnObj.GetSqlParam("@rStatusId", SqlDbType.TinyInt, statusId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, id)
                       });
                if (tempresult == "1")
                {
                    Result = true;
                }
            }

            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }

            return Result;
        }

        /// <summary>
        /// Deletes a parameter master by id and returns the procedure's scalar as an int. A caught
        /// error also gives 0, which cannot be told apart from a scalar of 0.
        /// </summary>
        public async Task<int> DeleteRecord(int id)
        {
            int ReturnExpenseDate = 0;

            try
            {
                ReturnExpenseDate = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sExamination.pHealthIndexParameterMasterDelete", CommandType.StoredProcedure, new SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString())
                   }));
            }

            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }

            return ReturnExpenseDate;
        }        
        /// <summary>
        /// Runs the employee-tracking count procedure with no parameters. The result is true if it
        /// completed and false if it threw, with the error logged.
        /// </summary>
        public async Task<bool> SetEmployeeCountLog()
        {
            bool result;
            try
            {
                await clConnObj.ExecuteNonQuerySQLAsync("sHrm.pSetemployeetrackingcount");
                result = true;

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Sends scheduled diagnosis-tip emails. For each schedule row it builds the message rows,
        /// loads the mail settings, then sends one email and writes one email log for each
        /// recipient with an address. Any exception ends the whole loop, so later schedule rows are
        /// skipped, but the schedule list is still returned.
        /// </summary>
        public async Task<List<AutoScheduleTipsDetail>> ScheduleTipsSendMail()
        {
            Core.Common.Common _Commonobj = new Core.Common.Common(strConnectionString, null);
            // Parsed before the try, so a missing or non-numeric DefaultOrgId reaches the caller
            // instead of being logged.
            int orgId = int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value);

            var AutoScheduleTipsDetailList = new List<AutoScheduleTipsDetail>();
            try
            {
     
                // GetScheduleTipsDetail rethrows, and the catch below logs the error, so a failed
                // read returns an empty list.
                AutoScheduleTipsDetailList = await GetScheduleTipsDetail(orgId);

                foreach (var AutoScheduleTipsDetailObj in AutoScheduleTipsDetailList)
                {
                    // Language preference 5 is sent on every call. The employee ids from the
                    // schedule row are passed as text to the template procedure.
                    DataSet DS = await clConnObj.getDataSetAsync("[sExamination].[pAutoScheduleTipsEmailTemplate]", CommandType.StoredProcedure, new SqlParameter[]
                    {
                     clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, AutoScheduleTipsDetailObj.ExaminationTypeId),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                     clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, AutoScheduleTipsDetailObj.SetupGroupId),
                     clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, AutoScheduleTipsDetailObj.SetupId),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, AutoScheduleTipsDetailObj.StoreLocationId),
                     clConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.VarChar, AutoScheduleTipsDetailObj.EmployeeIds),
                     clConnObj.GetSqlParam("@rLanguagePreferenceId", SqlDbType.Int, 5.ToString()),
                    });

                    if (Core.Common.Common.CheckDsIsNull(DS))
                    {
                        // Each MsgText is stored back in its string form, and every Subject is
                        // replaced by the fixed tips subject.
                        for (int i = 0; i < DS.Tables[0].Rows.Count; i++)
                        {
                            DS.Tables[0].Rows[i]["MsgText"] = DS.Tables[0].Rows[i]["MsgText"].ToString();
                            DS.Tables[0].Rows[i]["Subject"] = " Diagnosis Tips ";
                        }

                        int Id = 0;
                        int mailTypeId = 0;

                        DataSet dsMail = new DataSet();

                        IDictionary<string, int> idIntDic = null;
                        // Mail settings are looked up again for each schedule row. If the provider
                        // value is null, dsMail stays an empty DataSet and the send block below is
                        // skipped.
                        string Alert_EMailProvider = helperObj.GetUserConfigurationValueDirect(orgId, 0, "Alert.EMailProvider", 0).ToString();
                        if (Alert_EMailProvider != null)
                        {

                            idIntDic = _Commonobj.CheckMailConfiguration(Alert_EMailProvider);
                            // A dictionary without the MailTypeId or Id key throws
                            // KeyNotFoundException, which ends the loop through the outer catch.
                            mailTypeId = idIntDic["MailTypeId"];
                            Id = idIntDic["Id"];
                            dsMail = await _Commonobj.GetMailConfiguration(orgId.ToString(), mailTypeId, Id);
                        }

                        if (Core.Common.Common.CheckDsIsNull(dsMail))
                        {
                            // int.Parse and bool.Parse throw on a blank or malformed SMTPPort or
                            // EnableSSL value, which also ends the whole loop.
                            int SMTPPort = int.Parse(dsMail.Tables[0].Rows[0]["SMTPPort"].ToString());
                            string FromMail = dsMail.Tables[0].Rows[0]["FromMail"].ToString();
                            string SendPassword = dsMail.Tables[0].Rows[0]["SendPassword"].ToString();
                            string SendUserName = dsMail.Tables[0].Rows[0]["SendUserName"].ToString();
                            string SMTPServer = dsMail.Tables[0].Rows[0]["SMTPServer"].ToString();
                            string APIKey = dsMail.Tables[0].Rows[0]["APIKey"].ToString();
                            string SecretKey = dsMail.Tables[0].Rows[0]["SecretKey"].ToString();
                            bool IsEnable = bool.Parse(dsMail.Tables[0].Rows[0]["EnableSSL"].ToString());


                            for (int i = 0; i < DS.Tables[0].Rows.Count; i++)
                            {
                                string CompanyEmail = DS.Tables[0].Rows[i]["EmailId"].ToString();
                                // A DBNull EmailId turns into an empty string through ToString, so
                                // that row gets no email and no log.
                                if (CompanyEmail != string.Empty)
                                {
                                    SendAlertRecipient NotificationServiceClient = new SendAlertRecipient(strConnectionString, appSetting);
                                    string strAttachmentIds = "";

                                    // The subject sent is the fixed tips text, not the row's
                                    // Subject column. The Id from the mail configuration is passed
                                    // as the first argument.
                                    await NotificationServiceClient.SendExternalEmail(Id, CompanyEmail, FromMail, " Diagnosis Tips ", DS.Tables[0].Rows[i]["MsgText"].ToString()
                                    , "", "", strAttachmentIds, APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, true, IsEnable, SendUserName);
                                    // The log is written after the send call returns, with
                                    // "Custom" and 17 passed as given and three trailing zeros.
                                    await NotificationServiceClient.CreateEmailLogs(CompanyEmail, DS.Tables[0].Rows[i]["MsgText"].ToString(), " Diagnosis Tips ", "Custom", 17, orgId, 0, 0, 0);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
            }


            return AutoScheduleTipsDetailList;

        }




        /// <summary>
        /// Reads the schedule rows for one org. Errors are logged and rethrown to
        /// ScheduleTipsSendMail.
        /// </summary>
        public async Task<List<AutoScheduleTipsDetail>> GetScheduleTipsDetail(int orgId)
        {


            var AutoScheduleTipsDetailList = new List<AutoScheduleTipsDetail>();
            try
            {


                AutoScheduleTipsDetailList = (await clConnObj.ExecuteSQLAsync<AutoScheduleTipsDetail>("[sExamination].[pGetScheduleTipsDetail]", CommandType.StoredProcedure, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                })).ToList();

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return AutoScheduleTipsDetailList;
        }

		/// <summary>
		/// Calls pAutoInActiveUser with a day threshold and an org id. A zero or negative days
		/// value returns without touching the database. Errors are logged and not rethrown, so
		/// callers see no failure.
		/// </summary>
		public async Task AutoInActiveUserAsync(int days, int orgId)
		{
			if (days <= 0)
            {
				return;
			}

			try
			{

				await clConnObj.ExecuteNonQuerySQLAsync("[sSecurity].[pAutoInActiveUser]", new SqlParameter[] {
						clConnObj.GetSqlParam("@InactiveDays", SqlDbType.Int, days),
						clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, orgId),
					});
			}

			catch (Exception exc)
			{
				Log.Error(exc, exc.Message);
			}

		}
	}
}
