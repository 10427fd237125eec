/*
 * Serves provider-side health-checkup screens: dashboard counts, employee and appointment lists
 * filtered by provider, date range and status, a bulk status change, and a missing-test report.
 * Each is backed by one stored procedure called through clConn. Filters arrive as
 * ProviderAppointmentFilter, AHCDashboard, ProviderAppointment or ExaminationDiagnosis objects,
 * while LoadSearchCount takes organisation and user from SecuritySession. For the bulk status
 * update, the private GetXmlString helper packs the id list into an XML string sent as one
 * NVarChar parameter. LoadSearchCount and ChangeProviderAppointmentStatus log and rethrow; the
 * list and DataSet readers log and return empty results.
 */
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static LordeFen.Core.Business.Support.HealthCheckupBE.ProviderMaster;

namespace LordeFen.Infrastructure.Framework.HealthCheckupDA
{
    public class ProviderAppointmentDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// A new clConn is built from the injected options on every access, so no helper instance
        /// outlives a call.
        /// </summary>
        private Core.Common.clConn clConnObj { get { return new Core.Common.clConn(strConnectionString); } }

        public ProviderAppointmentDB(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Gets the dashboard count tables for a sub-location, provider and round group, scoped to
        /// the session's organisation and user. The tables are returned in a new DataSet with each
        /// name prefixed by Provider_, so a table named Table becomes Provider_Table.
        /// </summary>
        public async Task<DataSet> LoadSearchCount(AHCDashboard aHCDashboard)
        {
            DataSet ds = new DataSet();

            try
            {
                // SubLocationId is bound as @rStoreLocationId and RoundGroupId as @rSetupGroupId.
                SqlParameter[] sqlParameters = new SqlParameter[] 
                    { 
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, aHCDashboard.SubLocationId.ToString()),
                              clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                              clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, aHCDashboard.ProviderId.ToString()),
                              clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, aHCDashboard.RoundGroupId.ToString()),
                    };
                DataSet sqlDS = await clConnObj.getDataSetAsync("[sExamination].[pProviderCountGet_New]", CommandType.StoredProcedure, sqlParameters);

                foreach (System.Data.DataTable item in sqlDS.Tables)
                {
                    item.TableName = "Provider_" + item.TableName;
                    // A DataTable that already belongs to sqlDS cannot be added to a second
                    // DataSet without ADO.NET throwing, hence the Copy. The rename is applied to
                    // the original first, so the copy carries the prefixed name.
                    ds.Tables.Add(item.Copy());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike the list readers in this class, this method lets failures reach the
                // caller after logging.
                throw;
            }
            return ds;
        }

        /// <summary>
        /// Lists employees for the provider dashboard, sending user, store location, provider,
        /// organisation and round group from the filter. IsFlag is passed as an Int whose meaning
        /// rests with the procedure. Returns an empty list if the call fails.
        /// </summary>
        public async Task<List<ProviderAppointmentDTO>> GetProviderEmployeeList(ProviderAppointmentFilter providerAppointmentFilter)
        {
            List<ProviderAppointmentDTO> providerAppointment = new List<ProviderAppointmentDTO>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<ProviderAppointmentDTO>("[sExamination].[pProviderDashBoardEmployeeGet]", CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, providerAppointmentFilter.UserId.ToString()),
                              clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, providerAppointmentFilter.StoreLocationId.ToString()),
                              clConnObj.GetSqlParam("@rProviderId", SqlDbType.BigInt, providerAppointmentFilter.ProviderId.ToString()),
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerAppointmentFilter.OrgId.ToString()),
                              clConnObj.GetSqlParam("@IsFlag", SqlDbType.Int, providerAppointmentFilter.IsFlag.ToString()),
                              clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, providerAppointmentFilter.RoundGroupId.ToString()));
                providerAppointment = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return providerAppointment;
        }

        /// <summary>
        /// Sets one StatusId on many appointments in a single call. ProviderAppointmentIds is
        /// serialised by GetXmlString and sent as text, CreatedUserId is reused as the updating
        /// user, and the returned scalar goes through Convert.ToInt32, where a null scalar gives 0.
        /// A null id list throws inside GetXmlString, and every error is logged and rethrown.
        /// </summary>
        public async Task<int> ChangeProviderAppointmentStatus(ProviderAppointment providerAppointmentAddIn)
        {
            int result = 0;
            string strStoredProcName = "[sSupport].[pBulkProviderAppointmentStatusUpdate]";
            try
            {
                var ids = this.GetXmlString(providerAppointmentAddIn.ProviderAppointmentIds);
                result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(strStoredProcName, CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rProviderAppointmentIds", SqlDbType.NVarChar, ids),
                                clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, providerAppointmentAddIn.StatusId.ToString()),
                                clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.SmallInt, providerAppointmentAddIn.CreatedUserId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, providerAppointmentAddIn.OrgId.ToString())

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
        /// Lists a provider's appointments between FromDate and EndDate; the dates are turned into
        /// text by Common.ConvertDateToString before being bound as DateTime. Null CodeLike,
        /// EmployeeCode and EmployeeName values are sent as empty strings, so the procedure never
        /// receives null for them. Failures yield an empty list.
        /// </summary>
        public async Task<List<ProviderAppointmentDTO>> ProviderWiseAppointmentListGet(ProviderAppointmentFilter providerAppointmentFilter)
        {
            List<ProviderAppointmentDTO> providerAppointment = new List<ProviderAppointmentDTO>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<ProviderAppointmentDTO>("[sSupport].[pProviderWiseAppointmentListGet]", CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToString(providerAppointmentFilter.FromDate)),
                              clConnObj.GetSqlParam("@rEndDate", SqlDbType.DateTime, Common.ConvertDateToString(providerAppointmentFilter.EndDate)),
                              clConnObj.GetSqlParam("@rCodeLike", SqlDbType.VarChar, providerAppointmentFilter.CodeLike ?? string.Empty),
                              clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, providerAppointmentFilter.EmployeeCode ?? string.Empty),
                              clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.VarChar, providerAppointmentFilter.EmployeeName ?? string.Empty),
                              clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, providerAppointmentFilter.StatusId.ToString()),
                              clConnObj.GetSqlParam("@rProviderId", SqlDbType.BigInt, providerAppointmentFilter.ProviderId.ToString()),
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerAppointmentFilter.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, providerAppointmentFilter.RoundGroupId.ToString()));
                providerAppointment = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return providerAppointment;
        }

        /// <summary>
        /// A dashboard variant filtered by date range, TimelineId, status and provider. TimelineId
        /// is handed to GetSqlParam as it is, without the ToString used for the other numbers.
        /// </summary>
        public async Task<List<ProviderAppointmentDTO>> ProviderDashboardListGet(ProviderAppointmentFilter providerAppointmentFilter)
        {
            List<ProviderAppointmentDTO> providerAppointment = new List<ProviderAppointmentDTO>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<ProviderAppointmentDTO>("[sSupport].[pProviderDashboardListGet]", CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToString(providerAppointmentFilter.FromDate)),
                              clConnObj.GetSqlParam("@rEndDate", SqlDbType.DateTime, Common.ConvertDateToString(providerAppointmentFilter.EndDate)),
                              clConnObj.GetSqlParam("@rTimelineId", SqlDbType.Int, providerAppointmentFilter.TimelineId),
                              clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, providerAppointmentFilter.StatusId.ToString()),
                              clConnObj.GetSqlParam("@rProviderId", SqlDbType.BigInt, providerAppointmentFilter.ProviderId.ToString()),
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerAppointmentFilter.OrgId.ToString()));
                providerAppointment = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return providerAppointment;
        }

        /// <summary>
        /// Builds the XML sent by the bulk status update, one self-closing element per id with the
        /// id in a quoted attribute. For ids 5 and 7 the result is &lt;Table&gt;, then
        /// &lt;ProviderAppointmentId ProviderAppointmentId = '5' /&gt; and
        /// &lt;ProviderAppointmentId ProviderAppointmentId = '7' /&gt;, then &lt;/Table&gt;, each
        /// on its own CRLF-terminated line. An empty list still produces the Table wrapper with no
        /// children.
        /// </summary>
        private string GetXmlString(List<int> appointmentIds)
        {
            StringBuilder sb = new StringBuilder();
            string tabelName = "ProviderAppointmentId";
            sb.Append("<Table>\r\n");
            if (appointmentIds.Count > 0)
            {
                foreach (var emp in appointmentIds)
                {
                    sb.Append("<" + tabelName + " ");
                    sb.Append("ProviderAppointmentId = '" + emp.ToString() + "' ");
                    sb.Append("/>\r\n");
                }
            }
            sb.Append("</Table>");
            return sb.ToString();
        }

        public async Task<List<ProviderAppointmentDTO>> ProviderWiseAppointmentListGetForBUlkUpload(ProviderAppointmentFilter providerAppointmentFilter)
        {
            List<ProviderAppointmentDTO> providerAppointment = new List<ProviderAppointmentDTO>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<ProviderAppointmentDTO>("[sSupport].[pProviderWiseAppointmentListGetForUpload]", CommandType.StoredProcedure,
                              clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Common.ConvertDateToString(providerAppointmentFilter.FromDate)),
                              clConnObj.GetSqlParam("@rEndDate", SqlDbType.DateTime, Common.ConvertDateToString(providerAppointmentFilter.EndDate)),
                              clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, providerAppointmentFilter.EmployeeCode ?? string.Empty),
                              clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.VarChar, providerAppointmentFilter.EmployeeName ?? string.Empty),
                              clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, providerAppointmentFilter.StatusId.ToString()),
                              clConnObj.GetSqlParam("@rProviderId", SqlDbType.BigInt, providerAppointmentFilter.ProviderId.ToString()),
                              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerAppointmentFilter.OrgId.ToString()),
                              clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, providerAppointmentFilter.RoundGroupId.ToString()));
                providerAppointment = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return providerAppointment;
        }
        /// <summary>
        /// Returns the procedure's tables for one setup group and provider taken from
        /// ExaminationDiagnosis. On error, the empty DataSet created up front comes back after
        /// logging.
        /// </summary>
        public async Task<DataSet> GetMissingParameterTestList(ExaminationDiagnosis examinationDiagnosis)
        {
			DataSet ds = new DataSet();
			try
			{
				ds = await clConnObj.getDataSetAsync("[sExamination].[pGetMissingParameterTest]", CommandType.StoredProcedure,
								clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.BigInt, examinationDiagnosis.SetupGroupId.ToString()),
								clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, examinationDiagnosis.ProviderId.ToString()));
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex.Message);
			}
			return ds;
		}
    }
}
