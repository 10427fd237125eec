/*
 * Reads employee health dashboard data for the HR module: vaccinations, fitness history, injuries,
 * prescriptions, examinations, habits, family-member visits, certificates, alerts and the user's
 * saved dashlet layout. Each public method builds its parameters and runs either a stored
 * procedure or inline parameterized SQL through a clConn helper. It returns either a raw DataSet
 * or a list of typed rows. The only shared state is the injected connection-string options, so
 * calls need no particular order and each one stands alone. Every method except LoadReportDropDown
 * logs a failure through Serilog and returns an empty DataSet, empty list or empty string instead
 * of throwing.
 */
namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Transactions;
	using Core;
	using Core.Business.Support.VaccinationBE;
	using Core.Business.Support.MyDashboardBE;
	using Microsoft.Data.SqlClient;
	using LordeFen.Core.Business.ClinicalInformationBE;
	using LordeFen.SessionHelper;
	using Serilog;
	using System.Text;
	using System.Data;
	using Core.Business.Hrm.EmployeeBE;
	using Microsoft.AspNetCore.Mvc.Rendering;

	/// <summary>
	/// Data-access class for the employee detail dashboard; it holds no per-request state beyond
	/// the connection options, so one instance can serve any number of calls.
	/// </summary>
	public class EmployeeDetailDashboardDB
	{ 
		/// <summary>
		/// Connection-string options handed to every clConn this class creates; this is the only
		/// field.
		/// </summary>
		private readonly Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionString;
		public EmployeeDetailDashboardDB(Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> _strConnectionString)
		{
			this.strConnectionString = _strConnectionString;
		}
		/// <summary>
		/// Each read of this property constructs a fresh clConn from the stored options. A single
		/// method therefore creates several instances: one for the execute call and one for each
		/// GetSqlParam call in its argument list.
		/// </summary>
		public Core.Common.clConn clConnObj
		{
			get
			{
				return new Core.Common.clConn(strConnectionString);
			}
		}
		/// <summary>
		/// Returns the vaccination log dashboard data for one employee, scoped by organization and
		/// store location, as whatever result sets the procedure produces. On any exception the
		/// empty DataSet created up front is returned, so callers cannot tell a failure from an
		/// employee with no data.
		/// </summary>
		public async Task<DataSet> GetVaccinationLogDashboardData(long EmployeeId, int OrgId, int StoreLocationId)
		{
			DataSet ds = new DataSet();
			try
			{
				string xSQLText = "[sSupport].[pVaccineLogDashboardGet]";
				// Every numeric argument is passed as a string and typed by the SqlDbType given
				// beside it. OrgId goes in as SmallInt, so its value must fit that range.
				ds = await clConnObj.getDataSetAsync(xSQLText, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()), 
				clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString()));
			}
			catch (System.Exception e)
			{
				Serilog.Log.Error(e, e.Message);
			}
			return ds;
		}
		/// <summary>
		/// Maps each row of the vaccine status procedure onto VaccinationStatus. Every filter is
		/// copied from the argument object, which must be non-null. The result is an empty list if
		/// the query fails.
		/// </summary>
		public async Task<List<VaccinationStatus>> GetVaccinePendingDetail(VaccinationStatus vaccinationstatus)
		{
			List<VaccinationStatus> VaccinationLogMasterDataList = new List<VaccinationStatus>();
			string xSQLStr = "[sSupport].[pVaccineStatusGet]";
			try
			{
				// MultiCode is the only filter passed through without ToString, so a null there
				// reaches the helper unchanged.
				IEnumerable<VaccinationStatus> result = await clConnObj.ExecuteSQLAsync<VaccinationStatus>(xSQLStr, CommandType.StoredProcedure,
						clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, vaccinationstatus.OrgId.ToString()),
						clConnObj.GetSqlParam("@rReportTypeId", SqlDbType.SmallInt, vaccinationstatus.ReportTypeId.ToString()),
						clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, vaccinationstatus.StatusId.ToString()),
						clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.BigInt, vaccinationstatus.EmployeeTypeId.ToString()),
						clConnObj.GetSqlParam("@rVaccineId", SqlDbType.Int, vaccinationstatus.VaccineId.ToString()),
						clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, vaccinationstatus.DepartmentId.ToString()),
						clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, vaccinationstatus.StoreLocationId.ToString()),
						 clConnObj.GetSqlParam("@rMulCode", System.Data.SqlDbType.NVarChar, vaccinationstatus.MultiCode));
				// The sequence is materialized here, inside the try. Any error raised while
				// enumerating the rows is also caught and logged.
				VaccinationLogMasterDataList = result.ToList();
			}
			catch (System.Exception e)
			{
				Serilog.Log.Error(e, e.Message);
			}
			return VaccinationLogMasterDataList;
		}
		/// <summary>
		/// Counts the doses an employee has received, grouped by vaccine title and vaccine type
		/// title. The inline SQL returns one row per pair with its TotalDose.
		/// </summary>
		public async Task<DataSet> GetVaccinationDoseCount(long EmployeeId, int OrgId)
		{
			DataSet ds = new DataSet();
			// COUNT(VL.VaccineDate) skips NULL dates. Three logs for one vaccine and type, one
			// with no date, give TotalDose 2. The left join to examinations plus
			// ISNULL(E.IsCancel,0) = 0 keeps logs with no examination and drops only those tied to
			// a cancelled one. Only non-obsolete vaccines and logs whose participant joins to an
			// employee row are counted.
			string xSQLText = @" select VM.Title as Vaccine,VTM.Title as VaccineType, Count(VL.VaccineDate) as TotalDose from sSupport.tVaccineLog VL Inner join sSupport.tVaccineDoseMaster VDM on VDM.Id = VL.VaccineDoseId Inner join sSupport.tVaccineTypeDetail VTD on VTD.Id = VDM.VaccineTypeDetailId inner join sSupport.tVaccineTypeMaster VTM on VTM.Id=VTD.VaccineTypeMasterId inner join sSupport.tVaccineMaster VM on VM.Id = VTM.VaccineMasterId inner join sHrm.tEmployeeMaster EM on EM.Id = VL.ParticipantSourceId  Left join sExamination.tExamination E ON E.Id = VL.SourceId  where VL.ParticipantSourceId > 0 AND VM.IsObsolete = 0 and EM.Id = @rEmployeeId and VL.OrgId = @rOrgId and ISNULL(E.IsCancel,0) = 0  Group By VM.Title ,VTM.Title";
			try
			{
				ds = await clConnObj.getDataSetAsync(xSQLText, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()), 
				clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.BigInt, EmployeeId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}		
		/// <summary>
		/// Loads fitness history for one employee code, from a fixed start of 1900-01-01 up to the
		/// caller's ToDate. Only ToDate and OrgId vary besides the code.
		/// </summary>
		public async Task<DataSet> GetFitnessLog(ExaminationFitnessHistory fitnessHistory)
		{
			DataSet ds = new DataSet();
			try
			{
				string xSQLText = "[sExamination].[pFitnessLogDashboardGet]";
				// ToDate is sent as a yyyy-MM-dd string, so its time of day is dropped.
				// IsUnderObservation is always bound to false, which ToString turns into the text
				// "False" before it is typed as Bit.
				ds = await clConnObj.getDataSetAsync(xSQLText, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, fitnessHistory.OrgId.ToString()), 
				clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, "1900-01-01"),
				clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, fitnessHistory.ToDate.ToString("yyyy-MM-dd")),
				clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, fitnessHistory.EmployeeCode),clConnObj.GetSqlParam("@rIsUnderObservation", System.Data.SqlDbType.Bit, false.ToString()));
			}
			catch (System.Exception e)
			{
				Serilog.Log.Error(e, e.Message);
			}
			return ds;
		}
		/// <summary>
		/// Fetches the injury list for one employee code, filtered by location, main type and setup
		/// identifiers supplied by the caller. On failure it returns an empty DataSet.
		/// </summary>
		public async Task<DataSet> GetOPDInjuryDetail(string EmployeeCode, int OrgId, int StoreLocationId, int MaintypeId, int SetupId)
		{
			DataSet ds = new DataSet();
			try
			{
				ds = await clConnObj.getDataSetAsync("[sExamination].[pDashboardInjuryList]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
				clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
				clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, MaintypeId.ToString()),
				clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, EmployeeCode),
				clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}
		/// <summary>
		/// Runs the current prescription-detail procedure for one employee.
		/// GetPrescriptionDetailArchiveEmployeewise takes the same three arguments against the
		/// archive procedure.
		/// </summary>
		public async Task<DataSet> GetPrescriptionDetailEmployeewise(long EmployeeId, int OrgId, int StoreLocationId)
		{
			DataSet ds = new DataSet();
			try
			{
				ds = await clConnObj.getDataSetAsync("[sExamination].[pGetAllPrescriptionDetails]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
				clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
				clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}
		
		/// <summary>
		/// Lists at most ten recent examinations of the employee's family members, with each
		/// member's name, relationship and setup title.
		/// </summary>
		public async Task<DataSet> GetExaminationDependentDetail(long EmployeeId, int OrgId, int StoreLocationId)
		{
			DataSet ds = new DataSet();
			try
			{
				StringBuilder sb = new StringBuilder();
				// Top 10 together with the later ORDER BY E.Id DESC keeps the ten highest
				// examination ids, not the ten latest dates.
				sb.Append (" select Top 10 ExaminationDate,EFD.Name, EFD.RelationShipId, RM.Title as Relation, SM.Title as Setup from");
				sb.Append (" sExamination.tExamination E");
				// Family-member examinations are recognised by ParticipantSourceTypeId 1001, with
				// the participant id pointing at the family-detail row rather than the employee.
				sb.Append (" inner join sHrm.tEmployeeFamilyDetails EFD on E.ParticipantSourceId = EFD.Id and E.ParticipantSourceTypeId = 1001");
				sb.Append (" inner join sCommon.tRelationshipMaster RM on EFD.RelationshipId = RM.Id");
				sb.Append (" inner join sExamination.tSetupMaster SM on E.SetupId = SM.Id");
				// E.SetupId != @rSetupId leaves out examinations under one setup.
				// E.StoreLocationId limits results to the given location.
				sb.Append (" where EFD.EmployeeId = @rEmployeeId and E.SetupId != @rSetupId and EFD.OrgId = @rOrgId and E.StoreLocationId = @rStoreLocationId");
				sb.Append (" Order by E.Id Desc");

				ds = await clConnObj.getDataSetAsync(sb.ToString(), CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
				clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
				clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, IdHelper.GetIntIdForOrg(OrgId, (int)IdHelper.CommonType.Setup_Employee).ToString()),
				clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.NVarChar, EmployeeId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}

		/// <summary>
		/// Lists all of the employee's own examinations in the organization with setup, subtype,
		/// department, status and sub-location titles, newest setup start date first.
		/// </summary>
		public async Task<DataSet> GetExaminationDetail(long EmployeeId, int OrgId, int StoreLocationId)
		{
			DataSet ds = new DataSet();
			try
			{
				StringBuilder sb = new StringBuilder();
				// Names are joined with ISNULL, so a missing part becomes blank instead of nulling
				// the whole value. FirstName 'A' with no last name gives "A ". ST.Id is returned
				// twice, as MaintypeId and as SubType.
				sb.Append (" select E.Id as ExaminationId,E.ExaminationDate,ST.Title as MainType, ST.Id as MaintypeId, S.Id as SetupId,S.Title,E.StoreLocationId,SLM.Title as SubLocation, M.Code, ISNULL(M.FirstName, '') + ' ' + ISNULL(M.LastName, '') AS EmployeeName, ST.Id as  SubType ,ODM.Title as Department,SM.Title as Status ");
				sb.Append (" from sHrm.tEmployeeMaster  M ");
				// ParticipantSourceTypeId 95 selects examinations whose participant is an employee
				// row. The family-member queries use 1001 instead.
				sb.Append (" inner join sExamination.tExamination E on M.Id = E.ParticipantSourceId AND ParticipantSourceTypeId = 95 ");
				sb.Append (" inner join sExamination.tSetupMaster S on E.SetupId = S.Id ");
				sb.Append (" INNER JOIN sExamination.tSubTypeMaster ST ON S.SubTypeId = ST.Id ");
				sb.Append (" INNER JOIN sExamination.tSetupGroupMaster SG ON SG.Id = S.SetupGroupId");
				// Department, status and sub-location are left joins, so an examination missing
				// any of them still appears with a NULL title. Setup, subtype and setup group are
				// inner joins, so a broken link there hides the row.
				sb.Append (" left join sCommon.tOrganizationDepartmentMaster ODM on E.OrganizationDepartmentId = ODM.Id");
				sb.Append (" left join sExamination.tStatusMaster SM on E.StatusId = SM.Id");
				sb.Append (" Left join sIp.tStoreLocationMaster SLM on SLM.Id =  E.StoreLocationId");
				// Examinations whose subtype has MainTypeId 8 are excluded. Ordering is by the
				// setup's FromDate, not by the examination date.
				sb.Append (" where M.Id = @rEmployeeId and ST.MainTypeId <> 8 and E.OrgId = @rOrgId order by  S.FromDate  desc");
		
				ds = await clConnObj.getDataSetAsync(sb.ToString(), CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
				clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
				clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.NVarChar, EmployeeId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}
		/// <summary>
		/// Returns the detailed view data for a single examination id. Callers usually take the
		/// ExaminationId column produced by the examination-list queries.
		/// </summary>
		public async Task<DataSet> GetEmployeeOPDDetail(long ExaminationId)
		{
			DataSet ds = new DataSet();
			try
			{
				ds = await clConnObj.getDataSetAsync("[sExamination].[pMobGetEmployeeExaminationViewDatas]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}
		/// <summary>
		/// Returns habit entries across all of an employee's examinations.
		/// GetExaminationWiseHabitDetail is its per-examination counterpart. Both send OrgId as
		/// BigInt.
		/// </summary>
		public async Task<DataSet> GetEmployeeHabitDetail(int OrgId, long EmployeeId)
		{
			DataSet ds = new DataSet();
			try
			{
				ds = await clConnObj.getDataSetAsync("[sExamination].[pHabitListEmployeewiseGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString()),
				clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, OrgId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}
				/// <summary>
				/// Same shape as GetEmployeeHabitDetail, but keyed on one examination id instead of
				/// the employee.
				/// </summary>
				public async Task<DataSet> GetExaminationWiseHabitDetail(int OrgId, long ExaminationId)
		{
			DataSet ds = new DataSet();
			try
			{
				ds = await clConnObj.getDataSetAsync("[sExamination].[pHabitListGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),
				clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, OrgId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}
		/// <summary>
		/// Lists every appointment booked for the employee's family members at one store location,
		/// newest appointment id first. Unlike the dependent-examination query it has no row limit
		/// and no setup exclusion.
		/// </summary>
		public async Task<DataSet> GetAppointmentDependentDetail(long EmployeeId, int OrgId, int StoreLocationId)
		{
			DataSet ds = new DataSet();
			try
			{
				StringBuilder sb = new StringBuilder();
				sb.Append (" select A.AppointmentNumber, EFD.Name, EFD.RelationShipId, RM.Title as Relation, SM.Title as Setup from");
				sb.Append (" sAppointment.tAppointment A");
				// PatientSourceTypeId 1001 marks appointments whose patient is a family-detail
				// row, matching the examination query's participant rule.
				sb.Append (" inner join sHrm.tEmployeeFamilyDetails EFD on A.PatientSourceId = EFD.Id and A.PatientSourceTypeId = 1001");
				sb.Append (" inner join sCommon.tRelationshipMaster RM on EFD.RelationshipId = RM.Id");
				sb.Append (" inner join sExamination.tSetupMaster SM on A.SetupId = SM.Id");
				sb.Append (" where EFD.EmployeeId = @rEmployeeId and EFD.OrgId = @rOrgId and A.StoreLocationId = @rStoreLocationId");
				sb.Append (" Order by A.Id Desc");

				ds = await clConnObj.getDataSetAsync(sb.ToString(), CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
				clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
				clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.NVarChar, EmployeeId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}
		/// <summary>
		/// Fetches organization-wide employee health summaries filtered by location, blood group,
		/// report, employee type, status and user. GetCommonDetailStateWise is the same idea keyed
		/// on state and city text.
		/// </summary>
		public async Task<DataSet> GetCommonDetailLocationWise(PrivilegeHealthDetail privilegeHealth)
		{
			DataSet ds = new DataSet();
			try
			{
				string xSQLText = "[sHrm].[pEmployeeCommonDetailLocationWiseDetails]";
				ds = await clConnObj.getDataSetAsync(xSQLText, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, privilegeHealth.OrgId.ToString()),
				clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, privilegeHealth.LocationId.ToString()),
				clConnObj.GetSqlParam("@rBloodGroupId", System.Data.SqlDbType.Int, privilegeHealth.BloodGroupId.ToString()),
				 clConnObj.GetSqlParam("@rReportId", System.Data.SqlDbType.Int, privilegeHealth.ReportId),
				 clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, privilegeHealth.EmployeeTypeId),
				 clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, privilegeHealth.StatusId.ToString()),
				 clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, privilegeHealth.UserId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}
		/// <summary>
		/// State-wise variant. State and City are passed as nvarchar strings, while the remaining
		/// filters match the location-wise call.
		/// </summary>
		public async Task<DataSet> GetCommonDetailStateWise(PrivilegeHealthDetail privilegeHealth)
		{
			DataSet ds = new DataSet();
			try
			{
				string xSQLText = "[sHrm].[pEmployeeCommonDetailStateWiseDetails]";
				ds = await clConnObj.getDataSetAsync(xSQLText, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, privilegeHealth.OrgId.ToString()),
				clConnObj.GetSqlParam("@rState", System.Data.SqlDbType.NVarChar, privilegeHealth.State),
				clConnObj.GetSqlParam("@rCity", SqlDbType.NVarChar, privilegeHealth.City),
				clConnObj.GetSqlParam("@rBloodGroupId", System.Data.SqlDbType.Int, privilegeHealth.BloodGroupId.ToString()), 
				clConnObj.GetSqlParam("@rReportId", System.Data.SqlDbType.Int, privilegeHealth.ReportId.ToString()),
				clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, privilegeHealth.EmployeeTypeId.ToString()), 
				clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, privilegeHealth.UserId.ToString()),
				clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, privilegeHealth.StatusId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}
		/// <summary>
		/// Loads the dashlets for the signed-in user, read from SecuritySession, under the
		/// occupational-health dashlet type. This method and OnPostSaveDashlet use the same user
		/// and type pair, so a layout saved by one is what the other reads back.
		/// </summary>
		public async Task<List<MyDashboard.GetDashletlist>> DashletDataBind()
		{
			List<MyDashboard.GetDashletlist> result = new List<MyDashboard.GetDashletlist>();
			try
			{
				// SecuritySession.UserProfile must be populated, because a missing profile throws
				// inside the try and yields an empty list.
				result = (await clConnObj.ExecuteSQLAsync<MyDashboard.GetDashletlist>("sSecurity.pUserDashletGet", CommandType.StoredProcedure,
					clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
					clConnObj.GetSqlParam("@rDashletTypeMasterId", SqlDbType.Int, ((int)Core.Common.Common.DashletType.OccupationHealthDashlet).ToString()))).ToList();
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return result;
		}
		/// <summary>
		/// Saves the user's dashlet choices, sent as an XML string, and returns the procedure's
		/// scalar result. It returns an empty string when the call throws, so callers should treat
		/// "" as not saved.
		/// </summary>
		public async Task<string> OnPostSaveDashlet(string RoleDashletImportDetailXml)
		{
			string FinalResult = "";
			try
			{
				FinalResult = await clConnObj.ExecuteSQLScalarAsync("sSecurity.pUserDashletUpdate", CommandType.StoredProcedure,
				 clConnObj.GetSqlParam("@rRoleDashletImpXml", SqlDbType.NVarChar, RoleDashletImportDetailXml),
				 clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
				 clConnObj.GetSqlParam("@rDashletTypeMasterId", SqlDbType.Int, ((int)Core.Common.Common.DashletType.OccupationHealthDashlet).ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return FinalResult;
		}
		/// <summary>
		/// Lists issued certificates for one employee, optionally bounded by issue dates, for both
		/// the issuing store location and the employee's own store location.
		/// </summary>
		public async Task<List<LordeFen.Core.Business.ClinicalInformationBE.LetterIssue>> CertificateAllListGet(LordeFen.Core.Business.ClinicalInformationBE.LetterIssue letterIssueSearchData)
		{
			string xSQLStr = "[sExamination].[pCertificateAllListGet]";
			List<LordeFen.Core.Business.ClinicalInformationBE.LetterIssue> CertificateAllList = new List<LordeFen.Core.Business.ClinicalInformationBE.LetterIssue>();
			try
			{
				IEnumerable<LordeFen.Core.Business.ClinicalInformationBE.LetterIssue> result = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.ClinicalInformationBE.LetterIssue>(xSQLStr, CommandType.StoredProcedure,
						clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, letterIssueSearchData.EmployeeId.ToString()),
						clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, letterIssueSearchData.OrgId.ToString()),
						clConnObj.GetSqlParam("@rIssueFromDate", SqlDbType.DateTime, letterIssueSearchData.IssueFromDate!=DateTime.MinValue ? Core.Common.Common.ConvertDateToString(letterIssueSearchData.IssueFromDate) : null),
						clConnObj.GetSqlParam("@rIssueToDate", SqlDbType.DateTime, letterIssueSearchData.IssueToDate!=DateTime.MinValue ? Core.Common.Common.ConvertDateToString(letterIssueSearchData.IssueToDate) : null),
						clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, letterIssueSearchData.StoreLocationId.ToString()),
						clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, letterIssueSearchData.EmployeeStoreLocationId.ToString()));
						CertificateAllList = result.ToList();
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return CertificateAllList;
		}
		
		/// <summary>
		/// Builds report dropdown items from the report format group table. The column aliases
		/// Value and Text match SelectListItem's properties.
		/// </summary>
		public async Task<List<SelectListItem>> LoadReportDropDown()
		{
			try
			{
				// The query is restricted to a fixed set of four group ids and to rows whose
				// IsObsolete equals the bound value, sorted by title.
				string xSQLString = $"select Id as Value , Title as Text from sCommon.tReportFormatGroupMaster where IsObsolete = @rIsObsolete and Id in (3,4,7,8) order by Title";
				// This overload of GetSqlParam takes an extra size argument before the value.
				// IsObsolete is bound to false.
				return (await clConnObj.ExecuteSQLAsync<SelectListItem>(xSQLString, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), 
				clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
				// Unlike every other method here, the exception is rethrown after logging, so
				// callers must handle database errors themselves.
				throw;
			}
		}
		/// <summary>
		/// Uses the same employee-examination query as GetExaminationDetail but returns the setup's
		/// StoreLocationId rather than the examination's. It has no sub-location join or
		/// SubLocation column.
		/// </summary>
		public async Task<DataSet> GetComplianceReportDetail(long EmployeeId, int OrgId, int StoreLocationId)
		{
			DataSet ds = new DataSet();
			try
			{
				StringBuilder sb = new StringBuilder();
				sb.Append (" select E.Id as ExaminationId,E.ExaminationDate,ST.Title as MainType, ST.Id as MaintypeId, S.Id as SetupId,S.Title,S.StoreLocationId, M.Code, ISNULL(M.FirstName, '') + ' ' + ISNULL(M.LastName, '') AS EmployeeName, ST.Id as  SubType ,ODM.Title as Department,SM.Title as Status ");
				sb.Append (" from sHrm.tEmployeeMaster  M ");
				sb.Append (" inner join sExamination.tExamination E on M.Id = E.ParticipantSourceId AND ParticipantSourceTypeId = 95 ");
				sb.Append (" inner join sExamination.tSetupMaster S on E.SetupId = S.Id ");
				sb.Append (" INNER JOIN sExamination.tSubTypeMaster ST ON S.SubTypeId = ST.Id ");
				sb.Append (" INNER JOIN sExamination.tSetupGroupMaster SG ON SG.Id = S.SetupGroupId");
				sb.Append (" left join sCommon.tOrganizationDepartmentMaster ODM on E.OrganizationDepartmentId = ODM.Id");
				sb.Append (" left join sExamination.tStatusMaster SM on E.StatusId = SM.Id");
				sb.Append (" where M.Id = @rEmployeeId and ST.MainTypeId <> 8 and E.OrgId = @rOrgId order by  S.FromDate  desc");
		
				ds = await clConnObj.getDataSetAsync(sb.ToString(), CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
				clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
				clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.NVarChar, EmployeeId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}
		/// <summary>
		/// Archive counterpart of GetPrescriptionDetailEmployeewise, calling the archive
		/// prescription procedure with the same parameters.
		/// </summary>
		public async Task<DataSet> GetPrescriptionDetailArchiveEmployeewise(long EmployeeId, int OrgId, int StoreLocationId)
		{
			DataSet ds = new DataSet();
			try
			{
				ds = await clConnObj.getDataSetAsync("[sExamination].[pGetAllPrescriptionArchiveDetails]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
				clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
				clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}
		/// <summary>
		/// Identical to GetExaminationDetail except that it reads from the archive examination
		/// table. The result columns, and so any consumer of either DataSet, line up.
		/// </summary>
		public async Task<DataSet> GetExaminationDetailforArchive(long EmployeeId, int OrgId, int StoreLocationId)
		{
			DataSet ds = new DataSet();
			try
			{
				StringBuilder sb = new StringBuilder();
				sb.Append (" select E.Id as ExaminationId,E.ExaminationDate,ST.Title as MainType, ST.Id as MaintypeId, S.Id as SetupId,S.Title,E.StoreLocationId,SLM.Title as SubLocation, M.Code, ISNULL(M.FirstName, '') + ' ' + ISNULL(M.LastName, '') AS EmployeeName, ST.Id as  SubType ,ODM.Title as Department,SM.Title as Status ");
				sb.Append (" from sHrm.tEmployeeMaster  M ");
				// The table name is spelled tArchieveExamination in the database. Changing the
				// spelling here would make the query fail, and the error would be logged and an
				// empty DataSet returned.
				sb.Append (" inner join sExamination.tArchieveExamination E on M.Id = E.ParticipantSourceId AND ParticipantSourceTypeId = 95 ");
				sb.Append (" inner join sExamination.tSetupMaster S on E.SetupId = S.Id ");
				sb.Append (" INNER JOIN sExamination.tSubTypeMaster ST ON S.SubTypeId = ST.Id ");
				sb.Append (" INNER JOIN sExamination.tSetupGroupMaster SG ON SG.Id = S.SetupGroupId");
				sb.Append (" left join sCommon.tOrganizationDepartmentMaster ODM on E.OrganizationDepartmentId = ODM.Id");
				sb.Append (" left join sExamination.tStatusMaster SM on E.StatusId = SM.Id");
				sb.Append (" Left join sIp.tStoreLocationMaster SLM on SLM.Id =  E.StoreLocationId");
				sb.Append (" where M.Id = @rEmployeeId and ST.MainTypeId <> 8 and E.OrgId = @rOrgId order by  S.FromDate  desc");
		
				ds = await clConnObj.getDataSetAsync(sb.ToString(), CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
				clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
				clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.NVarChar, EmployeeId.ToString()));
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return ds;
		}
		/// <summary>
		/// Returns the SMS history shown on the dashboard's alert tab. It reuses LetterIssue as
		/// both the argument and the row type, and reads only EmployeeId and OrgId from the
		/// argument.
		/// </summary>
		public async Task<List<LordeFen.Core.Business.ClinicalInformationBE.LetterIssue>> AlertTabAllListGetDetails(LordeFen.Core.Business.ClinicalInformationBE.LetterIssue AlertTabAllList)
		{
			string xSQLStr = "[sExamination].[pSMSHistoryGetfordashboard]";
			List<LordeFen.Core.Business.ClinicalInformationBE.LetterIssue> AlertTabAllListGet = new List<LordeFen.Core.Business.ClinicalInformationBE.LetterIssue>();
			try
			{
				IEnumerable<LordeFen.Core.Business.ClinicalInformationBE.LetterIssue> result = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.ClinicalInformationBE.LetterIssue>(xSQLStr, CommandType.StoredProcedure,
						clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, AlertTabAllList.EmployeeId.ToString()),
						clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, AlertTabAllList.OrgId.ToString()));
						AlertTabAllListGet = result.ToList();
			}
			catch (System.Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return AlertTabAllListGet;
		}
	}
}
