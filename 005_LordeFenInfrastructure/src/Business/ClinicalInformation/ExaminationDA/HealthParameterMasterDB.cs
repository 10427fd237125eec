/*
 * Reads and writes examination health-index data and runs scheduled bulk jobs through stored
 * procedures, each call going through a clConn built from the injected connection strings. Saving
 * a health-index parameter takes two steps: the master row is written first, and its returned id
 * is passed to the detail overload, which writes one row per list entry. ProcessBulkOperation
 * loads one queued bulk record and runs each requested database step. It records an overall status
 * for the run and a status for each step before and after that step, and it may finish with an MHI
 * score update. ScheduleTipsSendMail builds tips mail for each schedule entry and sends it through
 * SendAlertRecipient using the configured mail provider. The health-index add and get methods log
 * errors, swallow them and return a fallback value, while the bulk-operation and schedule lookups
 * log and rethrow.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Business.FrontOfficeBE.ExaminationBE;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
	/// <summary>
	/// Data-access class whose methods each open their own clConn and call a single stored
	/// procedure or a short fixed sequence of them, passing every value as a typed SqlParameter
	/// built by GetSqlParam.
	/// </summary>
	public class HealthParameterMasterDB
	{
		/// <summary>
		/// Names of the sExamination stored procedures used by the health-index methods; the bulk,
		/// schedule and delete methods pass their procedure names inline.
		/// </summary>
		private const string _HealthIndexAdd = "sExamination.pHealthIndexValueAdd";
		private const string _DiagnosisPartialAdd = "sExamination.pDiagnosisPartialValueAdd";
		private const string _GetCountHealthAnalysis = "sExamination.pCountHealthIndexGet";
		private const string _GetTotalHealthIndexGet = "sExamination.pTotalHealthIndexGet";

		private const string _HealthIndexParameterMasterAdd = "sExamination.pHealthIndexParameterMasterAdd";
		private const string _HealthIndexParameterDetailAdd = "sExamination.pHealthIndexParameterDetailAdd";
		private const string _HealthIndexParameterMasterGet = "sExamination.pHealthIndexParameterMasterGet";
		private const string _HealthIndexParameterDetailGet = "sExamination.pHealthIndexParameterDetailGet";
		/// <summary>
		/// Connection settings passed to every helper object this class builds, including clConn,
		/// Helper, ProgramMHIScoreDA, Common and SendAlertRecipient.
		/// </summary>
		readonly IOptions<ConnectionStrings> strConnectionString;
		private readonly IConfiguration configuration;
		/// <summary>
		/// Each read of this property constructs a new clConn, so no connection helper is kept
		/// between calls; the other helper properties below follow the same pattern and return a
		/// fresh instance per access.
		/// </summary>
		private LordeFen.Core.Common.clConn clConnObj
		{

			get { return new LordeFen.Core.Common.clConn(strConnectionString); }
		}
		private CircularDB CircularServiceClient
		{
			get { return new CircularDB(strConnectionString); }
		}
		private LordeFen.Core.Helper helperObj
		{
			get { return new LordeFen.Core.Helper(strConnectionString); }
		}
		private readonly IOptions<AppSettings> appSetting;
		public readonly IWebHostEnvironment environment;
		/// <summary>
		/// Used only at the end of ProcessBulkOperation, when the MHI-score-with-publish setting is
		/// on and both the completed and published steps succeeded.
		/// </summary>
		private ProgramMHIScoreDA _programMHIScoreDA
		{
			get { return new ProgramMHIScoreDA(this.strConnectionString); }
		}
		/// <summary>
		/// Both arguments are kept for the life of the object; the configuration is read again
		/// later for appSettings:DefaultOrgId by the bulk and tips jobs.
		/// </summary>
		public HealthParameterMasterDB(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration)
		{
			strConnectionString = _strConnectionString;
			configuration = _configuration;
			// Binds the appSettings section into AppSettings and wraps it as IOptions so it can be
			// handed to SendAlertRecipient when tips mail is sent.
			appSetting = Options.Create(_configuration.GetSection("appSettings").Get<AppSettings>());
		}

		/// <summary>
		/// Runs the health-index value procedure for one setup over an optional date range and
		/// returns its scalar as the new key, or -1 when there is no positive result.
		/// </summary>
		public async Task<long> CreateHealthIndexAdd(int SetupId, DateTime? FromDate, DateTime? ToDate)
		{
			long Result = 0;
			try
			{
				// Both dates go through Common.ConvertDateToStringNull before being sent as
				// DateTime parameters, so a null from-date or to-date is passed on to that helper
				// rather than rejected here.
				Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_HealthIndexAdd, CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
					clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToStringNull(FromDate)),
					clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToStringNull(ToDate))
					));
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			// A caught exception leaves Result at 0, so errors and non-positive scalars collapse
			// to -1; for example, a scalar of 0 returns -1 while a scalar of 17 returns 17.
			if (Result > 0)
			{
				return Result;
			}
			return -1;
		}

		/// <summary>
		/// Same contract as CreateHealthIndexAdd but against the diagnosis partial procedure: a
		/// positive scalar is returned, and anything else, including a logged exception, becomes
		/// -1.
		/// </summary>
		public async Task<long> CreateDiagnosisPartialAdd(int SetupId, DateTime? FromDate, DateTime? ToDate)
		{
			long Result = 0;
			try
			{
				Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_DiagnosisPartialAdd, CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
					clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToStringNull(FromDate)),
					clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToStringNull(ToDate))
					));
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			if (Result > 0)
			{
				return Result;
			}
			return -1;
		}

		/// <summary>
		/// Runs the health-index count procedure filtered by setup, type, sub-type, main type,
		/// setup group and store location; on error it returns the empty list created up front, so
		/// callers cannot tell a failure from a query with no rows.
		/// </summary>
		public async Task<List<HealthIndexParameter>> GetCountHealthAnalysis(int SetupId, int TypeId, int SubTypeId, int MainTypeId, int SetupGroupId, int StoreLocationId)
		{
			List<HealthIndexParameter> HealthIndexParameterDataList = new List<HealthIndexParameter>();
			try
			{
				// Passes the GridId/Id name pair to customMapper for HealthIndexParameter before
				// the query, so the result rows are materialised with that mapping.
				clConnObj.customMapper<HealthIndexParameter>(new Dictionary<string, string>
				{
					{ "GridId", "Id" },
				});
				HealthIndexParameterDataList = (await clConnObj.ExecuteSQLAsync<HealthIndexParameter>(_GetCountHealthAnalysis, CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
					clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, TypeId.ToString()),
					clConnObj.GetSqlParam("@rSubTypeId", SqlDbType.Int, SubTypeId.ToString()),
					clConnObj.GetSqlParam("@rSetup", SqlDbType.NVarChar, ""),
					clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar, ""),
					clConnObj.GetSqlParam("@rSubType", SqlDbType.NVarChar, ""),
					clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, MainTypeId.ToString()),
					clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupId.ToString()),
					clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString())
					)).ToList();
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return HealthIndexParameterDataList;
		}

		public async Task<List<HealthIndexParameter>> GetTotalHealthIndexGet(int SetupId, int TypeId, int MainTypeId, int SetupGroupId, int StoreLocationId)
		{
			List<HealthIndexParameter> HealthIndexParameterDataList = new List<HealthIndexParameter>();
			try
			{
				// Three name pairs are registered here, against one in the count query, because
				// the total procedure's rows are mapped onto the indicator name and earned-points
				// properties as well.
				clConnObj.customMapper<HealthIndexParameter>(new Dictionary<string, string>
				{
					{ "GridId", "Id" },
					{ "IndicatorName", "HealthIndicatorName" },
					{ "EarnedPoints", "EarnedPoint" },
				});
				HealthIndexParameterDataList = (await clConnObj.ExecuteSQLAsync<HealthIndexParameter>(_GetTotalHealthIndexGet, CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
					clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, TypeId.ToString()),
					clConnObj.GetSqlParam("@rSetup", SqlDbType.NVarChar, ""),
					clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar, ""),
					clConnObj.GetSqlParam("@rSubType", SqlDbType.NVarChar, ""),
					clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, MainTypeId.ToString()),
					clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupId.ToString()),
					clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString())
					)).ToList();
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return HealthIndexParameterDataList;
		}

		/// <summary>
		/// Saves a parameter master row and then its detail rows, returning the master id on full
		/// success and -200 otherwise.
		/// </summary>
		public async Task<long> CreateHealthIndexParameterAdd(List<HealthIndexParameter> HealthIndexParameterDataList, HealthIndexParameter HealthIndexParameterData)
		{
			long Result = 0;
			long HealthIndexParameterStatusCode = 0;
			int Count = 0;
			try
			{
				// Count is the starting sequence value handed to the detail writer: 1 when the
				// master Id is 0 and 2 when it is non-zero, so an existing master's first detail
				// row is sent with @rCount 2.
				if (HealthIndexParameterData.Id == 0)
				{
					Count = 1;
				}
				else
				{
					Count = 2;
				}
				// The creating user and org come from SecuritySession.UserProfile, not from the
				// data object, so this call depends on a session user profile being present.
				Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_HealthIndexParameterMasterAdd, CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rId", SqlDbType.Int, HealthIndexParameterData.Id.ToString()),
					clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, HealthIndexParameterData.Code),
					clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, HealthIndexParameterData.Name),
					clConnObj.GetSqlParam("@rHealthIndexParameterTypeId", SqlDbType.Int, HealthIndexParameterData.HealthIndexParameterTypeId),
					clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, HealthIndexParameterData.IsDelete.ToString()),
					clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
					clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())

					));

				// Details are written only under a positive master id; a non-positive id sets the
				// status code to 1, but the final check still fails on Result and yields -200.
				if (Result > 0)
				{
					HealthIndexParameterStatusCode = await CreateHealthIndexParameterAdd(HealthIndexParameterDataList, Result, Count);
				}
				else
				{
					HealthIndexParameterStatusCode = 1;
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			// Both the master id and the detail result must be positive; for example, master 42
			// with a last detail result of 0 returns -200, and a detail list that is empty also
			// ends in -200 because the detail overload then returns 0.
			if (Result > 0 && HealthIndexParameterStatusCode > 0)
			{
				return Result;
			}
			return -200;
		}
		/// <summary>
		/// Writes each detail row under the given master id and returns the scalar of the last row
		/// written, or -200 when a row reports -200 or any call throws.
		/// </summary>
		public async Task<long> CreateHealthIndexParameterAdd(List<HealthIndexParameter> HealthIndexParameterDataList, long HealthIndexParameterId, int Count)
		{
			long Result = 0;
			try
			{
				foreach (HealthIndexParameter HealthIndexParameterData in HealthIndexParameterDataList)
				{
					// For a master saved with Id 0 and three detail rows, @rCount is sent as 1, 2
					// and 3; with a non-zero master Id it would be 2, 3 and 4.
					Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_HealthIndexParameterDetailAdd, CommandType.StoredProcedure,
					   clConnObj.GetSqlParam("@rCount", SqlDbType.Int, Count.ToString()),
					   clConnObj.GetSqlParam("@rId", SqlDbType.Int, HealthIndexParameterData.HealthIndexParameterDetailId.ToString()),
					   clConnObj.GetSqlParam("@rHealthIndexParameterId", SqlDbType.Int, HealthIndexParameterId.ToString()),
					   clConnObj.GetSqlParam("@rFieldName", SqlDbType.NVarChar, HealthIndexParameterData.FieldName),
					   clConnObj.GetSqlParam("@rFromValue", SqlDbType.NVarChar, HealthIndexParameterData.FromValue),
					   clConnObj.GetSqlParam("@rToValue", SqlDbType.NVarChar, HealthIndexParameterData.ToValue),
					   clConnObj.GetSqlParam("@rPoints", SqlDbType.Int, HealthIndexParameterData.Points),
					   clConnObj.GetSqlParam("@rDiagnosisRemark", SqlDbType.NVarChar, HealthIndexParameterData.DiagnosisRemark),
					   clConnObj.GetSqlParam("@rGenderId", SqlDbType.SmallInt, HealthIndexParameterData.GenderId.ToString()),
					   clConnObj.GetSqlParam("@rIsDelete", SqlDbType.Int, HealthIndexParameterData.IsObsolete.ToString()),
					   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())

					   ));
					// A -200 from the procedure stops the loop at once, so later rows are not sent
					// and rows already written stay in the database.
					if (Result == -200)
					{
						break;
					}
					Count++;
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				// Any exception is logged and turned into -200, which the master overload treats
				// as a failed save.
				Result = -200;
			}

			return Result;
		}

		public async Task<List<HealthIndexParameter>> GetHealthIndexParameterMaster(HealthIndexParameter HealthIndexParameterDataobject)
		{
			List<HealthIndexParameter> HealthIndexParameterDataList = new List<HealthIndexParameter>();
			try
			{
				IEnumerable<HealthIndexParameter> HealthIndexParameterDataobj = await clConnObj.ExecuteSQLAsync<HealthIndexParameter>(_HealthIndexParameterMasterGet, CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, HealthIndexParameterDataobject.OrgId.ToString()),
					clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, HealthIndexParameterDataobject.Code),
					clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, HealthIndexParameterDataobject.Name),
					clConnObj.GetSqlParam("@rHealthIndexParameterTypeId", SqlDbType.Int, HealthIndexParameterDataobject.HealthIndexParameterTypeId.ToString()),
					clConnObj.GetSqlParam("@rIsWildCardSearch", SqlDbType.Bit, HealthIndexParameterDataobject.IsWildCardSearch.ToString())
					);
				HealthIndexParameterDataList = HealthIndexParameterDataobj.ToList();
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return HealthIndexParameterDataList;
		}

		/// <summary>
		/// Returns the detail rows of one master, mapping the result's Id column through
		/// customMapper with HealthIndexParameterDetailId so each row carries its detail id; on
		/// error it returns an empty list.
		/// </summary>
		public async Task<List<HealthIndexParameter>> GetHealthIndexParameterDetail(int HealthIndexParameterId)
		{
			List<HealthIndexParameter> HealthIndexParameterDataList = new List<HealthIndexParameter>();
			try
			{
				clConnObj.customMapper<HealthIndexParameter>(new Dictionary<string, string>
				{
					{ "Id", "HealthIndexParameterDetailId" },
				});
				HealthIndexParameterDataList = (await clConnObj.ExecuteSQLAsync<HealthIndexParameter>(_HealthIndexParameterDetailGet, CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar, HealthIndexParameterId)
					)).ToList();
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return HealthIndexParameterDataList;
		}

		/// <summary>
		/// Runs one queued bulk operation end to end and always returns the empty list created
		/// here, since nothing is ever added to it.
		/// </summary>
		public async Task<List<HealthIndexParameter>> ProcessBulkOperation(int processId = 0)
		{
			// The org id is parsed outside the try block, so a missing or non-numeric
			// appSettings:DefaultOrgId throws straight to the caller without logging.
			int orgId = int.Parse(this.configuration.GetSection("appSettings:DefaultOrgId").Value);
			int Id = 0;
			List<HealthIndexParameter> HealthIndexParameterDataList = new List<HealthIndexParameter>();
			try
			{
				// A processId of 0 makes the lookup send today's date as @rProcessedDate; any
				// other id sends it with a null date.
				LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail processBulkOperationData = await GetBulkOperationProcessDetail(processId, orgId);

				// No matching row gives null, and the method returns without touching any status.
				if (processBulkOperationData != null)
				{
					// The Id is saved before any step runs so the catch block can still mark this
					// run even though the loaded object is out of scope there.
					Id = processBulkOperationData.Id;
					// Only a record whose ProcessedStatus is 1 is processed; for any other value
					// nothing is run or updated.
					if (processBulkOperationData.ProcessedStatus == 1)
					{
						// The overall status is set to 2 before any step runs, so a run that
						// throws midway is left at 2 until the catch block writes 4.
						await UpdateStatus(processBulkOperationData, orgId, 2);
						//Generate Diagnosis for all
						int generateAll = -1;
						int historyUpdateAll = -1;
						int trackerUpdateAll = -1;
						int healthIndexUpdateAll = -1;
						int completed = -1;
						int published = -1;

						// Each step result starts at -1, meaning not requested, and is set to 0
						// when its flag is 1; the step number (1 here) is marked 2 before the work
						// and 3 only when the result is at least 0, and an exception from the step
						// goes to the catch block instead.
						if (processBulkOperationData.GenerateAll == 1)
						{
							generateAll = 0;
							await UpdateIndividaulStatus(Id, 1, 2, orgId);
							generateAll = await DiagnosisGenerateAllDetail(processBulkOperationData);
							if (generateAll >= 0)
							{
								await UpdateIndividaulStatus(Id, 1, 3, orgId);
							}
						}
						// Step number 2 runs the history update with the same mark-before and
						// mark-after pattern.
						if (processBulkOperationData.HistoryUpdate == 1) //Update Historical DAta for All
						{
							historyUpdateAll = 0;
							await UpdateIndividaulStatus(Id, 2, 2, orgId);
							historyUpdateAll = await GetHistoryUpdateDetail(processBulkOperationData);
							if (historyUpdateAll >= 0)
							{
								await UpdateIndividaulStatus(Id, 2, 3, orgId);
							}
						}
						// Step number 3 runs both tracker procedures through
						// GetTrackerUpdateDetail.
						if (processBulkOperationData.TrackerUpdate == 1) //Update both Employee Tracker
						{
							trackerUpdateAll = 0;
							await UpdateIndividaulStatus(Id, 3, 2, orgId);
							trackerUpdateAll = await GetTrackerUpdateDetail(processBulkOperationData);
							if (trackerUpdateAll >= 0)
							{
								await UpdateIndividaulStatus(Id, 3, 3, orgId);
							}
						}
						// Step number 4 runs the health-index value procedure, which is sent no
						// org id.
						if (processBulkOperationData.HealthIndexUpdate == 1) //Insert/Update Health Index Value
						{
							healthIndexUpdateAll = 0;
							await UpdateIndividaulStatus(Id, 4, 2, orgId);
							healthIndexUpdateAll = await GetHealthIndexDetail(processBulkOperationData);
							if (healthIndexUpdateAll >= 0)
							{
								await UpdateIndividaulStatus(Id, 4, 3, orgId);
							}
						}

						if (processBulkOperationData.Completed == 1) //update Completed Diagnosis
						{
							completed = 0;
							await UpdateIndividaulStatus(Id, 5, 2, orgId);
							// Step number 5 calls the status update with isPublished false, and
							// step 6 below calls the same procedure with true, so the two flags
							// differ only in that parameter.
							completed = await BulkDiagnosisStatusUpdate(processBulkOperationData, false); //Bulk Diagnosis Update CompletedOn and Published
							if (completed >= 0)
							{
								await UpdateIndividaulStatus(Id, 5, 3, orgId);
							}
						}
						if (processBulkOperationData.Published == 1)//Complete  and Published Diagnosis
						{
							published = 0;
							await UpdateIndividaulStatus(Id, 6, 2, orgId);
							published = await BulkDiagnosisStatusUpdate(processBulkOperationData, true); //Bulk Diagnosis Update CompletedOn and Published
							if (published >= 0)
							{
								await UpdateIndividaulStatus(Id, 6, 3, orgId);
							}
						}
						// The overall status becomes 3 when any step result differs from -1; if no
						// flag was set, or every requested step returned exactly -1, it stays 2.
						if (generateAll != -1 || historyUpdateAll != -1 || trackerUpdateAll != -1 || healthIndexUpdateAll != -1 || completed != -1 || published != -1)
						{
							await UpdateStatus(processBulkOperationData, orgId, 3);
						}
						//Get Config Update MHI Score and Category wise with Publish 
						bool isAllowtoUpdateMHIScoreWithPublish = false;
						// A missing or unparsable setting leaves the flag false, since TryParse
						// writes false on failure.
						bool.TryParse(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Examination.UpdateMHICategoryAndScoreWIthPublish"), out isAllowtoUpdateMHIScoreWithPublish);
						if (isAllowtoUpdateMHIScoreWithPublish)
						{
							// The MHI update needs both the completed and the published flags and
							// both step results at 0 or above; for example, completed 0 with
							// published 4 qualifies, while a request without the completed step
							// does not.
							if (processBulkOperationData.Completed == 1 && processBulkOperationData.Published == 1 && completed >= 0 && published >= 0)
							{
								BulkMHIFromAHCAutomationIn bulkMHIFromAHCAutomationIn = new BulkMHIFromAHCAutomationIn();
								bulkMHIFromAHCAutomationIn.SetupGroupId = processBulkOperationData.SetupGroupId;
								bulkMHIFromAHCAutomationIn.SetupId = processBulkOperationData.SetupId;
								bulkMHIFromAHCAutomationIn.StoreLocationId = processBulkOperationData.StoreLocationId;
								bulkMHIFromAHCAutomationIn.OrgId = (short)orgId;
								bulkMHIFromAHCAutomationIn.UserId = 0;
								bulkMHIFromAHCAutomationIn.InsertType = 15;
								bulkMHIFromAHCAutomationIn.LocationId = processBulkOperationData.LocationId;
								bulkMHIFromAHCAutomationIn.SetupGroupId = processBulkOperationData.SetupGroupId;
								bulkMHIFromAHCAutomationIn.InProgress = processBulkOperationData.InProgress;
								await this._programMHIScoreDA.UpdatMHIScoreFromAHCAutomation(bulkMHIFromAHCAutomationIn, 2);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// When the record was loaded, a new object carrying only its Id is used to set the
				// overall status to 4; its other fields, such as InProgress, keep their defaults.
				// An exception thrown by that status write is not caught here.
				if (Id > 0)
				{
					LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail processBulkOperationData = new LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail();
					processBulkOperationData.Id = Id;
					await UpdateStatus(processBulkOperationData, orgId, 4);
				}
				Log.Error(ex, ex.Message);
			}
			return HealthIndexParameterDataList;
		}

		/// <summary>
		/// Returns the first row of the bulk-process lookup, or null when the procedure returns
		/// none; errors are logged and rethrown.
		/// </summary>
		public async Task<LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail> GetBulkOperationProcessDetail(int processId, int orgId)
		{
			LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail processBulkOperationData = new LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail();
			try
			{
				processBulkOperationData = (await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail>("[sExamination].[pBulkOperationProcessGet]", CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
					clConnObj.GetSqlParam("@rProcessId", SqlDbType.Int, processId.ToString()),
					clConnObj.GetSqlParam("@rProcessedDate", SqlDbType.Date, processId == 0 ? LordeFen.Core.Common.Common.ConvertDateToStringNull(DateTime.Now) : null))).FirstOrDefault();
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				throw;
			}
			return processBulkOperationData;
		}
		/// <summary>
		/// Runs the generate-all diagnosis procedure for the record's org, setup group, setup and
		/// in-progress flag and returns its scalar as an int; errors are logged and rethrown.
		/// </summary>
		public async Task<int> DiagnosisGenerateAllDetail(LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail bulkOperationProcessDetail)
		{
			int result = 0;
			try
			{
				result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationDiagnosisGenerateAll]", CommandType.StoredProcedure,
						clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bulkOperationProcessDetail.OrgId.ToString()),
						clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, bulkOperationProcessDetail.SetupGroupId.ToString()),
						clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, bulkOperationProcessDetail.SetupId.ToString()),
						clConnObj.GetSqlParam("@rInProgress", SqlDbType.Bit, bulkOperationProcessDetail.InProgress.ToString())));
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				throw;
			}
			return result;
		}
		/// <summary>
		/// Runs the bulk health-index value procedure with setup group, setup and in-progress flag
		/// only, with no org parameter; errors are logged and rethrown.
		/// </summary>
		public async Task<int> GetHealthIndexDetail(LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail bulkOperationProcessDetail)
		{
			int result = 0;
			try
			{
				result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationHealthIndexValue]", CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, bulkOperationProcessDetail.SetupGroupId.ToString()),
					clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, bulkOperationProcessDetail.SetupId.ToString()),
					clConnObj.GetSqlParam("@rInProgress", SqlDbType.Bit, bulkOperationProcessDetail.InProgress.ToString())
				));
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				throw;
			}
			return result;
		}

		/// <summary>
		/// Runs the bulk history update for the record's setup group, setup, org and in-progress
		/// flag and returns the procedure's scalar; errors are logged and rethrown.
		/// </summary>
		public async Task<int> GetHistoryUpdateDetail(LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail processBulkOperationObj)
		{
			int result = 0;
			try
			{
				result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationHistoryUpdateAll]", CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, processBulkOperationObj.SetupGroupId.ToString()),
					clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, processBulkOperationObj.SetupId.ToString()),
					clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, processBulkOperationObj.OrgId.ToString()),
					clConnObj.GetSqlParam("@rInProgress", SqlDbType.Bit, processBulkOperationObj.InProgress.ToString())));
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				throw;
			}
			return result;
		}
		public async Task<int> GetTrackerUpdateDetail(LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail processBulkOperationObj)
		{
			int Result = 0;
			try
			{
				string returnStatus = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pDiagnosisTrackerEmployeeUpdateALL]", CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, processBulkOperationObj.ExaminationTypeId.ToString()),
					clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, processBulkOperationObj.OrgId.ToString()),
					clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, processBulkOperationObj.SetupGroupId.ToString()),
					clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, processBulkOperationObj.SetupId.ToString()),
					clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, processBulkOperationObj.StoreLocationId.ToString()),
					clConnObj.GetSqlParam("@rInProgress", SqlDbType.Bit, processBulkOperationObj.InProgress.ToString())
				);
				// The result is taken before the second call, so its value cannot change what this
				// method returns; a non-numeric scalar throws here and the second procedure never
				// runs.
				Result = Convert.ToInt32(returnStatus);
				// The second procedure always gets @rIsAll true; its scalar is converted and
				// discarded, but a conversion or database error still propagates through the
				// rethrow below.
				Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pLSDTrackerEmployeeUpdateBulk]", CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, processBulkOperationObj.OrgId.ToString()),
					clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, processBulkOperationObj.ExaminationTypeId.ToString()),
					clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, processBulkOperationObj.SetupGroupId.ToString()),
					clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, processBulkOperationObj.SetupId.ToString()),
					clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, processBulkOperationObj.StoreLocationId.ToString()),
					clConnObj.GetSqlParam("@rIsAll", SqlDbType.Bit, true.ToString()),
					clConnObj.GetSqlParam("@rInProgress", SqlDbType.Bit, processBulkOperationObj.InProgress.ToString())
				));
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				throw;
			}
			return Result;
		}
		public async Task<int> BulkDiagnosisStatusUpdate(LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail bulkOperationProcessDetail, bool isPublished)
		{
			int result = 0;
			try
			{
				result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationDiagnosisStatusUpdate]", CommandType.StoredProcedure,
						clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, bulkOperationProcessDetail.OrgId.ToString()),
						clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, bulkOperationProcessDetail.SetupGroupId.ToString()),
						clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, bulkOperationProcessDetail.SetupId.ToString()),
						clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, "0"),
						clConnObj.GetSqlParam("@rIsPublished", SqlDbType.Bit, isPublished.ToString()),
						clConnObj.GetSqlParam("@rInProgress", SqlDbType.Bit, bulkOperationProcessDetail.InProgress.ToString())));
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				throw;
			}
			return result;
		}
		/// <summary>
		/// Writes the overall status of a bulk record and returns true only when the procedure's
		/// scalar is exactly the string "1"; ProcessBulkOperation passes 2 before the steps, 3
		/// after them and 4 on failure.
		/// </summary>
		public async Task<bool> UpdateStatus(LordeFen.Core.Business.FrontOfficeBE.ExaminationBE.BulkOperationProcessDetail bulkOperationProcessDetail, int orgId, short statusId)
		{
			bool Result = false;
			try
			{
				string returnStatus = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationDetailAddUpdate]", CommandType.StoredProcedure,
						clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
						clConnObj.GetSqlParam("@rId", SqlDbType.Int, bulkOperationProcessDetail.Id),
						clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, "1"),
						clConnObj.GetSqlParam("@rProcessedStatus", SqlDbType.TinyInt, statusId.ToString()),
						clConnObj.GetSqlParam("@rInProgress", SqlDbType.Bit, bulkOperationProcessDetail.InProgress.ToString()));
				// Any other scalar, including "01" or a null result, gives false without an
				// exception, so callers must check the return value to detect a status write that
				// was refused.
				if (returnStatus == "1")
				{
					Result = true;
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				throw;
			}
			return Result;
		}

		/// <summary>
		/// Here processId is the step number (1 to 6 in ProcessBulkOperation), not the bulk process
		/// id, and id is the bulk record's Id; it returns true only for a scalar of "1".
		/// </summary>
		public async Task<bool> UpdateIndividaulStatus(int id, int processId, short statusId, int orgId)
		{
			bool Result = false;
			try
			{
				string returnStatus = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pBulkOperationProcessStatusUpdate]", CommandType.StoredProcedure,
						clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId),
						clConnObj.GetSqlParam("@rProcessId", SqlDbType.Int, processId),
						clConnObj.GetSqlParam("@rStatusId", SqlDbType.TinyInt, statusId.ToString()),
						clConnObj.GetSqlParam("@rId", SqlDbType.Int, id));
				if (returnStatus == "1")
				{
					Result = true;
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				throw;
			}
			return Result;
		}

		/// <summary>
		/// Deletes a parameter master by id and returns the procedure's scalar as an int, or 0 when
		/// the call throws.
		/// </summary>
		public async Task<int> DeleteRecord(int id)
		{
			int ReturnExpenseDate = 0;
			try
			{
				ReturnExpenseDate = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync("sExamination.pHealthIndexParameterMasterDelete", CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString())));
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return ReturnExpenseDate;
		}
		/// <summary>
		/// Runs the employee tracking count procedure with no parameters, returning true on
		/// completion and false after logging an exception.
		/// </summary>
		public async Task<bool> SetEmployeeCountLog()
		{
			try
			{
				await clConnObj.ExecuteNonQuerySQLAsync("sHrm.pSetemployeetrackingcount");
				return true;
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return false;
		}
		 /// <summary>
		 /// Sends tips mail for each schedule entry and returns the entries it loaded; a single try
		 /// surrounds the whole loop, so an error on one entry stops every later entry.
		 /// </summary>
		 public async Task<List<AutoScheduleTipsDetail>> ScheduleTipsSendMail()
        {
            var _Commonobj = new LordeFen.Core.Common.Common(strConnectionString);
			// As in ProcessBulkOperation, the org id is parsed before the try block, so a missing
			// or non-numeric setting throws to the caller.
			int orgId = int.Parse(configuration.GetSection("appSettings:DefaultOrgId").Value);
			List<AutoScheduleTipsDetail> AutoScheduleTipsDetailList = new List<AutoScheduleTipsDetail>();
            try
            {
                // GetScheduleTipsDetail rethrows, and the exception is caught below; in that case
                // the empty list created above is returned.
                AutoScheduleTipsDetailList = await GetScheduleTipsDetail(orgId);

                foreach (AutoScheduleTipsDetail item in AutoScheduleTipsDetailList)
                {
                    //Get the tips template
                    DataSet DS = await clConnObj.getDataSetAsync("[sExamination].[pAutoScheduleTipsEmailTemplate]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, item.ExaminationTypeId),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, item.SetupGroupId),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, item.SetupId),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, item.StoreLocationId),
                        clConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.VarChar, item.EmployeeIds),
                        clConnObj.GetSqlParam("@rLanguagePreferenceId", SqlDbType.Int, "5"));

                    // Rows are processed only when Common.CheckDsIsNull accepts the template set;
                    // otherwise the entry is skipped with no mail sent.
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(DS))
                    {
                        for (int i = 0; i < DS.Tables[0].Rows.Count; i++)
                        {
                            // Each row's MsgText is replaced by its string form, and its Subject
                            // is overwritten with the fixed tips subject for every recipient.
                            DS.Tables[0].Rows[i]["MsgText"] = DS.Tables[0].Rows[i]["MsgText"].ToString();
                            DS.Tables[0].Rows[i]["Subject"] = " Diagnosis Tips ";
                        }
                        //Get Mail Config Details
                        int Id = 0;
                        int MailTypeId = 0;
                        DataSet MailConfigDS = new DataSet();
                        IDictionary<string, int> MConfig = null;
                        // The mail provider setting is read again for every schedule entry rather
                        // than once per run, so a setting change takes effect between entries.
                        String GetUserConfigResult = this.helperObj.GetUserConfigurationValueDirect(orgId, 0, "Alert.EMailProvider", 0).ToString();
                        if (GetUserConfigResult != null)
                        {
                            MConfig = _Commonobj.CheckMailConfiguration(GetUserConfigResult);
                            // MailTypeId and Id come from the dictionary returned by
                            // CheckMailConfiguration; a missing key or non-numeric value throws
                            // and ends the whole loop.
                            MailTypeId = int.Parse(MConfig["MailTypeId"].ToString());
                            Id = int.Parse(MConfig["Id"].ToString());
                            MailConfigDS = await _Commonobj.GetMailConfiguration((orgId.ToString()), MailTypeId, Id);
                        }
                        //Send 
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(MailConfigDS))
                        {
                            // Only the first row of the mail configuration set is used, so every
                            // recipient of this entry shares the same server, port, credentials
                            // and SSL flag.
                            int SMTPPort = int.Parse(MailConfigDS.Tables[0].Rows[0]["SMTPPort"].ToString());
                            string FromMail = MailConfigDS.Tables[0].Rows[0]["FromMail"].ToString();
                            string SendPassword = MailConfigDS.Tables[0].Rows[0]["SendPassword"].ToString();
                            string SendUserName = MailConfigDS.Tables[0].Rows[0]["SendUserName"].ToString();
                            string SMTPServer = MailConfigDS.Tables[0].Rows[0]["SMTPServer"].ToString();
                            string APIKey = MailConfigDS.Tables[0].Rows[0]["APIKey"].ToString();
                            string SecretKey = MailConfigDS.Tables[0].Rows[0]["SecretKey"].ToString();
                            bool IsEnable = Convert.ToBoolean(MailConfigDS.Tables[0].Rows[0]["EnableSSL"].ToString());

                            for (int i = 0; i < DS.Tables[0].Rows.Count; i++)
                            {
                                string CompanyEmail = DS.Tables[0].Rows[i]["EmailId"].ToString();
                                // DBNull.ToString() returns an empty string, so rows whose EmailId
                                // is null or empty are skipped and get neither mail nor a log
                                // entry.
                                if (CompanyEmail != string.Empty)
                                {
                                    // A new SendAlertRecipient is created for each recipient; the
                                    // mail is sent first and the email log written afterwards, so
                                    // a send that throws leaves no log entry.
                                    SendAlertRecipient NotificationServiceClient = new SendAlertRecipient(this.strConnectionString, this.appSetting);
                                    string EMailAction = "";
                                    await NotificationServiceClient.SendExternalEmail(Id, CompanyEmail, FromMail, " Diagnosis Tips ", DS.Tables[0].Rows[i]["MsgText"].ToString(), "", "", EMailAction, APIKey, SecretKey, SMTPPort, SMTPServer, SendPassword, true, IsEnable, SendUserName);
                                    await NotificationServiceClient.CreateEmailLogs(CompanyEmail, DS.Tables[0].Rows[i]["MsgText"].ToString(), " Diagnosis Tips ", "Custom", 17, orgId, 0, 0, 0);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return AutoScheduleTipsDetailList;
        }

        /// <summary>
        /// Loads the tips schedule entries for one org; errors are logged and rethrown so
        /// ScheduleTipsSendMail decides how to handle them.
        /// </summary>
        public async Task<List<AutoScheduleTipsDetail>> GetScheduleTipsDetail(int orgId)
		{
			List<AutoScheduleTipsDetail> AutoScheduleTipsDetailList = new List<AutoScheduleTipsDetail>();
			try
			{
				AutoScheduleTipsDetailList = (await clConnObj.ExecuteSQLAsync<AutoScheduleTipsDetail>("[sExamination].[pGetScheduleTipsDetail]", CommandType.StoredProcedure,
				   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()))
				   ).ToList();

			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				throw;
			}
			return AutoScheduleTipsDetailList;
		}
		/// <summary>
		/// Runs the auto-inactivate-user procedure for the given inactivity threshold and org;
		/// errors are logged and not rethrown.
		/// </summary>
		public async Task AutoInActiveUserAsync(int days, int orgId)
		{
			// A threshold of 0 or less returns at once without calling the database, so zero or
			// negative values never reach the procedure.
			if (days <= 0)
			{
				return;
			}
			try
			{
				await clConnObj.ExecuteNonQuerySQLAsync("[sSecurity].[pAutoInActiveUser]", clConnObj.GetSqlParam("@InactiveDays", SqlDbType.Int, days),
					clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, orgId));
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
		}
	}
}
