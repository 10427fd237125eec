/*
 * Loads status, provider and round-group choices, lists templates under review, and records
 * approve or reject decisions, each through one query or stored procedure run via clConn.
 * Parameters are sent as strings with explicit SQL types. Every method catches any exception, logs
 * it, and returns its starting value: an empty list, an empty DataSet with no tables, or 0. Both
 * template list queries take the organisation from the current SecuritySession profile, not from
 * the passed object. The other methods that send an org id take it from their arguments.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class TemplateReviewDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Static, so the value read by the most recent construction is shared by every instance
        /// and by any other code reading TemplateReviewDB.StorageConnection.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public TemplateReviewDB(IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration)
        {
            strConnectionString = _strConnectionString;
            configuration = _configuration;
            // Reads the appSettings:StorageConnection key on each construction. If the key is
            // missing, the indexer yields null and the static is overwritten with null.
            StorageConnection = configuration["appSettings:StorageConnection"];
        }
        /// <summary>
        /// Returns a new clConn on every access, so the parameter builders and the execute call in
        /// each method do not share an instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public async Task<List<SelectListItem>> GetStatusDropdownList(int StatusTypeId)
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            // Aliases Id and Title to Value and Text so each row maps onto the SelectListItem
            // properties of those names. Only statuses of the requested status type that are not
            // marked obsolete are returned.
            string strQry = @"Select Id as Value, Title as Text from sCommon.tStatusMaster where IsObsolete = @rIsObsolete and StatusTypeId = @rStatusTypeId";
            try
            {
                var exammasterdata = await clConnObj.ExecuteSQLAsync<SelectListItem>(strQry, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()), clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, StatusTypeId.ToString()) });
                selectListItems = exammasterdata.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }
        public async Task<DataSet> LoadProviderMaster(SetupGroupWiseProvider ProviderUserInObj)
        {
            // Starts as an empty DataSet with no tables, which is what callers get back if the
            // procedure call throws, so Tables.Count must be checked before reading.
            DataSet ResultDataset = new DataSet();
            string spName = "[sSupport].[pConfirmByProviderListGet]";
            try
            {
                ResultDataset = await clConnObj.getDataSetAsync(spName, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ProviderUserInObj.OrgId.ToString()), clConnObj.GetSqlParam("@rStatus", SqlDbType.Int, ProviderUserInObj.Status.ToString()) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ResultDataset;
        }

        /// <summary>
        /// Like LoadProviderMaster, this returns an empty DataSet when the call fails, and only the
        /// org id is sent.
        /// </summary>
        public async Task<DataSet> LoadRoundGroupMaster(TemplateReview TemplateReviewInObj)
        {
            DataSet ResultDataset = new DataSet();
            string spName = "[sSupport].[pRoundGroupDrpGet]";
            try
            {
                ResultDataset = await clConnObj.getDataSetAsync(spName, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TemplateReviewInObj.OrgId.ToString()) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ResultDataset;
        }

        public async Task<List<TemplateReview>> GetTemplateReviewList(TemplateReview templateReview)
        {
            List<TemplateReview> templateReviewMasters = new List<TemplateReview>();
            string spName = "[sSupport].[pTemplateReviewListGet]";
            try
            {
                // The org id comes from the current SecuritySession profile, not from
                // templateReview.OrgId, so this argument cannot select another organisation.
                var examhistorymasterdata = await clConnObj.ExecuteSQLAsync<TemplateReview>(spName, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.BigInt, templateReview.RoundGroupId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, templateReview.StatusId.ToString()),
                                    clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar, templateReview.Type.ToString()),
                                                    clConnObj.GetSqlParam("@rImportStatus", SqlDbType.NVarChar, templateReview.ImportStatus.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, templateReview.FromDate == DateTime.MinValue ? "1900-01-01" : templateReview.FromDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, templateReview.ToDate == DateTime.MinValue ? DateTime.Now.ToString("yyyy-MM-dd") : templateReview.ToDate.ToString("yyyy-MM-dd"))

                 });
                // ToList copies the mapped rows. If the call throws, the list stays empty and the
                // error is only logged.
                templateReviewMasters = examhistorymasterdata.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return templateReviewMasters;
        }
        public async Task<int> ApproveRejectTemplate(TemplateReview TemplateReviewInObj)
        {
            int Result = 0;
            string spName = "[sSupport].[pApproveRejectTemplate]";
            try
            {
                string strResult = await clConnObj.ExecuteSQLScalarAsync(spName, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rstrXML", SqlDbType.NVarChar, TemplateReviewInObj.strXML),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, TemplateReviewInObj.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,TemplateReviewInObj.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,TemplateReviewInObj.OrgId.ToString()),

                });

                // Convert.ToInt32 turns a null scalar into 0 and throws FormatException on
                // non-numeric text, which the catch also leaves as 0. A result of 0 therefore
                // covers both no result and failure.
                Result = System.Convert.ToInt32(strResult);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        public async Task<DataSet> GetProviderDocumentUploadAndExaminationPending(int providerId, short orgId)
        {
            DataSet resultDataSet = new DataSet();
            try
            {

                string spName = "[sSupport].[pGetProviderDocumentUploadAndExaminationPending]";
                // orgId arrives as a short but is sent as an Int parameter. The result is a raw
                // DataSet whose table layout is set by the procedure.
                resultDataSet = await clConnObj.getDataSetAsync(spName, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, providerId.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()) });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return resultDataSet;
        }

        public async Task<List<TemplateReview>> GetTemplateReviewListAppscreen(TemplateReview templateReview)
        {
            List<TemplateReview> templateReviewMasters = new List<TemplateReview>();
            string spName = "[sSupport].[pTemplateReviewListAppointscreenGet]";
            try
            {
                // Takes the same filters as GetTemplateReviewList plus ProviderId, which is sent
                // as NVarChar. No date range is passed, so this procedure gets no period
                // restriction.
                var examhistorymasterdata = await clConnObj.ExecuteSQLAsync<TemplateReview>(spName, CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.BigInt, templateReview.RoundGroupId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, templateReview.StatusId.ToString()),
                                    clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar, templateReview.Type.ToString()),
                                                    clConnObj.GetSqlParam("@rImportStatus", SqlDbType.NVarChar, templateReview.ImportStatus.ToString()),
                                                                    clConnObj.GetSqlParam("@rProviderId", SqlDbType.NVarChar, templateReview.ProviderId.ToString()),


                });
                templateReviewMasters = examhistorymasterdata.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return templateReviewMasters;
        }
    }
}
