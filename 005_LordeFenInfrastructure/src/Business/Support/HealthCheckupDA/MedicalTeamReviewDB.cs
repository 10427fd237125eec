/*
 * Supplies the medical-team review screens with data. It provides status dropdown items read by
 * inline SQL from the status master table, provider and round-group lookups as DataSets, the
 * filtered review list, and the approve/reject write. Each call builds a fresh clConn. On an
 * exception it logs and returns the empty default created at the top of the method: an empty list,
 * an empty DataSet or 0. The review list takes its organisation from the signed-in session, while
 * the lookups and the write take it from their argument.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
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
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class MedicalTeamReviewDB
    {
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public MedicalTeamReviewDB(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, IConfiguration _configuration)
        {
            strConnectionString = _strConnectionString;
            configuration = _configuration;
        }
        /// <summary>
        /// A new clConn is created on each access, so no connection object is kept between calls.
        /// </summary>
        private clConn clConnObj => new(strConnectionString);

        /// <summary>
        /// Returns the non-obsolete statuses of one status type as dropdown items. The query
        /// aliases Id and Title as Value and Text to match SelectListItem's property names. NOLOCK
        /// reads without waiting on locks, at the cost of possibly seeing uncommitted rows.
        /// </summary>
        public async Task<List<SelectListItem>> GetStatusDropdownList(int StatusTypeId)
        {
            List<SelectListItem> selectListItems = new();
            string spQueryString = "Select Id as Value, Title as Text from sCommon.tStatusMaster  WITH (NOLOCK) where IsObsolete = @rIsObsolete and StatusTypeId = @rStatusTypeId";
            try
            {
                // The value 0 is passed as its string form to an Int parameter, matching
                // rows whose IsObsolete is zero.
                var StatusResult = await clConnObj.ExecuteSQLAsync<SelectListItem>(spQueryString, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, StatusTypeId.ToString()));
                selectListItems = StatusResult.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return selectListItems;
        }

        /// <summary>
        /// Runs pConfirmByProviderListGet for the argument's OrgId and Status and returns its
        /// tables unchanged.
        /// </summary>
        public async Task<DataSet> LoadProviderMaster(SetupGroupWiseProvider ProviderUserInObj)
        {
            DataSet LoadProviderMaster = new DataSet();
            string spQueryString = "[sSupport].[pConfirmByProviderListGet]";
            try
            {
                LoadProviderMaster = await clConnObj.getDataSetAsync(spQueryString, CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ProviderUserInObj.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rStatus", SqlDbType.Int, ProviderUserInObj.Status.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return LoadProviderMaster;
        }
        /// <summary>
        /// Loads round-group dropdown data for the argument's OrgId. The local variable is named
        /// LoadProviderMaster but holds the round-group result.
        /// </summary>
        public async Task<DataSet> LoadRoundGroupMaster(MedicalTeamReview MedicalTeamReviewInObj)
        {
            DataSet LoadProviderMaster = new DataSet();
            string spQueryString = "[sSupport].[pRoundGroupDrpGet]";
            try
            {
                LoadProviderMaster = await clConnObj.getDataSetAsync(spQueryString, CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, MedicalTeamReviewInObj.OrgId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return LoadProviderMaster;

        }
        /// <summary>
        /// Fetches review rows filtered by provider, round group, employee code and name, status
        /// and the organisational ids. OrgId is read from the session rather than from the
        /// argument.
        /// </summary>
        public async Task<List<MedicalTeamReview>> GetMedicalTeamReviewList(MedicalTeamReview medicalTeamReview)
        {
            List<MedicalTeamReview> medicalTeamReviewMasters = new();
            string spQueryString = "[sSupport].[pMedicalTeamReviewListGet]";
            try
            {
                var medicalTeamReviewResult = await clConnObj.ExecuteSQLAsync<MedicalTeamReview>(spQueryString, CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                 clConnObj.GetSqlParam("@rProviderId", SqlDbType.BigInt, medicalTeamReview.ProviderId.ToString()),
                 clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.BigInt, medicalTeamReview.RoundGroupId.ToString()),
                 clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, medicalTeamReview.EmployeeCode.ToString()),
                 clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, medicalTeamReview.EmployeeName.ToString()),
                 clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, medicalTeamReview.StatusId.ToString()),
                 clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, medicalTeamReview.SectorId),
                 clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, medicalTeamReview.VerticalId),
                 clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, medicalTeamReview.CompanyGroupId),
                 clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, medicalTeamReview.CompanyId),
                 clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, medicalTeamReview.GradeId),
                 clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, medicalTeamReview.FunctionId),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, medicalTeamReview.StoreLocationId));
                medicalTeamReviewMasters = medicalTeamReviewResult.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return medicalTeamReviewMasters;
        }
        /// <summary>
        /// Sends strXML with StatusId, CreatedUserId and OrgId to the approve/reject procedure and
        /// returns the single value it produces as an int.
        /// </summary>
        public async Task<int> ApproveRejectByMedicalTeam(MedicalTeamReview MedicalTeamReviewInObj)
        {
            int Status = 0;
            string spQueryString = "[sSupport].[pApproveRejectByMedicalTeam]";
            try
            {
                var result = await clConnObj.ExecuteSQLScalarAsync(spQueryString, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rstrXML", SqlDbType.NVarChar, MedicalTeamReviewInObj.strXML),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, MedicalTeamReviewInObj.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, MedicalTeamReviewInObj.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, MedicalTeamReviewInObj.OrgId.ToString())
                   );

                // Convert.ToInt32 turns a null scalar into 0 and throws on DBNull or non-numeric
                // text. Such a throw is caught below and leaves Status at 0, so an empty result
                // and a failure both return 0.
                Status = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Status;
        }
    }
}
