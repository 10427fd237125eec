/*
 * Builds the parameter lists for three examination-history export queries and runs each as a
 * stored procedure, returning the resulting DataSet. ExportButton takes its organisation and store
 * location from the signed-in user's session profile and picks one of two procedures by Flag. The
 * two custom-search methods take every filter, paging included, from the search object and send
 * several id filters as VarChar text. Each method gets its connection helper through clConnObj,
 * logs any exception, and returns an empty DataSet instead of throwing.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using System.Data;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Threading.Tasks;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Its only state is the injected connection-string options, which are set once in the
    /// constructor and never changed.
    /// </summary>
    public class ExaminationAllDB
    {
        /// <summary>
        /// This options wrapper is passed unchanged to each new clConn.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public ExaminationAllDB(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property constructs a new clConn from the stored options. Every
        /// GetSqlParam call and the getDataSetAsync call in a method therefore uses its own
        /// instance; the options are the only thing they share.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
              return new clConn(this.strConnectionString);
            }
        }

        /// <summary>
        /// Exports the examination history for the session user's organisation. Code and Name on
        /// the object passed in are overwritten in place, so after the call the caller sees any
        /// null value there replaced by an empty string.
        /// </summary>
        public async Task<DataSet> ExportButton(ExaminationAll examinationAll)
        {
            DataSet ds = new DataSet();
            try
            {            
                // Null or empty Code or Name becomes an empty string, so both NVarChar parameters
                // always carry a string. For example, a null Code becomes "", while "E12" stays
                // "E12".
                examinationAll.Code = !string.IsNullOrEmpty(examinationAll.Code) ? examinationAll.Code : string.Empty;
                examinationAll.Name = !string.IsNullOrEmpty(examinationAll.Name) ? examinationAll.Name : string.Empty;

                // This is the default procedure, and every Flag value other than 1, such as 0, 2
                // or a negative number, keeps it.
                string sp = "[sExamination].[pCommonExaminationHistoryListGet]";

                if (examinationAll.Flag == 1)
                {
                    // A Flag of 1 switches to the PME history procedure with the same parameter
                    // list.
                    sp = "[sExamination].[pCommonPMEHistoryListGet]";
                }

                // OrgId and both store-location parameters come from SecuritySession.UserProfile,
                // not from examinationAll, so this query always runs for the session's
                // organisation and store. @rStoreLocationId and @rEmployeeStoreLocationId receive
                // the same value. RoundId is sent as @rSetupId and ExaminationtypeId as
                // @rMainTypeId. @rTag is fixed at 1 and is passed as an int rather than as a
                // string like the other values.
                ds = await clConnObj.getDataSetAsync(sp, CommandType.StoredProcedure,
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.BigInt, examinationAll.DepartmentId.ToString()),
                                            clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationAll.RoundId.ToString()),
                                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationAll.Code),
                                            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationAll.Name),
                                            clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, examinationAll.DesignationId.ToString()),
                                            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationAll.ExaminationtypeId.ToString()),
                                            clConnObj.GetSqlParam("@rStatusId" ,SqlDbType.Int, examinationAll.Status.ToString()),
                                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                            clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(examinationAll.FromDate)),
                                            clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, Core.Common.Common.ConvertDateToString(examinationAll.ToDate)),
                                            clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, examinationAll.HealthIndicatorId.ToString()),
                                            clConnObj.GetSqlParam("@rTag", SqlDbType.Int, 1),
                                            clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (Exception ex)
            {
                // A failed call leaves ds as the DataSet created above, so the caller receives a
                // DataSet with no tables rather than an exception.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Runs the paged custom-search export. Unlike ExportButton, the organisation, both store
        /// locations and Tag all come from the search object. ParticipantCode and ParticipantName
        /// are passed as given, without null normalisation. EmployeeTypeGroupId is passed directly
        /// rather than through ToString.
        /// </summary>
        public async Task<DataSet> ExportButtonCustomSearch(ExaminationCustomSearch examinationSearchObject)
        {
            var sp = "sExamination.pCommonExaminationHistoryListGetCustomSearch";
            DataSet ds = new DataSet();
            try
            {
                // For DepartmentId, SetupId, DesignationId, StatusId and CompanyId, a value of
                // length 0 or 1 is sent as an empty string, so a single-character value such as
                // "5" is dropped, while "5,7" or "12" is passed through. ContractorId is passed
                // whenever it is non-empty, with no length rule. Dates are sent as "yyyy/MM/dd"
                // text; a null Fromdate or Todate is sent empty. A
                // DateOfJoining of DateTime.MinValue or 1900-01-01 is treated as unset and sent
                // empty.
                ds = await clConnObj.getDataSetAsync(sp, CommandType.StoredProcedure,
                                            clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, examinationSearchObject.PageIndex.ToString()),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DepartmentId) && examinationSearchObject.DepartmentId.Length > 1 ? examinationSearchObject.DepartmentId.ToString() : string.Empty),
                                            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                                            clConnObj.GetSqlParam("@rSetupId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.SetupId) && examinationSearchObject.SetupId.Length > 1 ? examinationSearchObject.SetupId.ToString() : string.Empty),
                                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                                            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                                            clConnObj.GetSqlParam("@rDesignationId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DesignationId) && examinationSearchObject.DesignationId.Length > 1 ? examinationSearchObject.DesignationId.ToString() : ""),
                                            clConnObj.GetSqlParam("@rStatusId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.StatusId) && examinationSearchObject.StatusId.Length > 1 ? examinationSearchObject.StatusId.ToString() : ""),
                                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                                            clConnObj.GetSqlParam("@rFromdate", SqlDbType.DateTime, examinationSearchObject.Fromdate != null ? Convert.ToDateTime(examinationSearchObject.Fromdate).ToString("yyyy/MM/dd") : string.Empty),
                                            clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime, examinationSearchObject.Todate != null ? Convert.ToDateTime(examinationSearchObject.Todate).ToString("yyyy/MM/dd") : string.Empty),
                                            clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, examinationSearchObject.HealthIndicatorId.ToString()),
                                            clConnObj.GetSqlParam("@rTag", SqlDbType.Int, examinationSearchObject.Tag.ToString()),
                                            clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                                            clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.CompanyId) && examinationSearchObject.CompanyId.Length > 1 ? examinationSearchObject.CompanyId.ToString() : string.Empty),
                                            clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, examinationSearchObject.EmployeeTypeGroupId),
                                            clConnObj.GetSqlParam("@rDOJ", SqlDbType.DateTime, examinationSearchObject.DateOfJoining.Date != DateTime.MinValue.Date && examinationSearchObject.DateOfJoining.Date != new DateTime(1900, 01, 01) ? examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") : string.Empty),
                                            clConnObj.GetSqlParam("@rContractorId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.ContractorId) ? examinationSearchObject.ContractorId.ToString() : string.Empty));
            }
            catch (Exception ex)
            {
                // Failures are handled as in ExportButton: the exception is logged and the
                // table-less DataSet is returned.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        public async Task<DataSet> ExportButtonCustomSearchPMEContract(ExaminationCustomSearch examinationSearchObject)
        {
            var sp = "sExamination.pCommonExaminationHistoryPMEContractWorkerListGetCustomSearch";
            DataSet ds = new DataSet();
            try
            {
                // The length rule matches ExportButtonCustomSearch: a DepartmentId of "3" is sent
                // as "", while "3,9" is sent as "3,9". Fromdate, Todate and DateOfJoining follow
                // the same yyyy/MM/dd format and unset-date rules.
                ds = await clConnObj.getDataSetAsync(sp, CommandType.StoredProcedure,
                                            clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, examinationSearchObject.Flag.ToString()),
                                            clConnObj.GetSqlParam("@rPageIndex", SqlDbType.Int, examinationSearchObject.PageIndex.ToString()),
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examinationSearchObject.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DepartmentId) && examinationSearchObject.DepartmentId.Length > 1 ? examinationSearchObject.DepartmentId.ToString() : string.Empty),
                                            clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examinationSearchObject.MainTypeId.ToString()),
                                            clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examinationSearchObject.SetupId.ToString()),
                                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examinationSearchObject.ParticipantCode),
                                            clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examinationSearchObject.ParticipantName),
                                            clConnObj.GetSqlParam("@rDesignationId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.DesignationId) && examinationSearchObject.DesignationId.Length > 1 ? examinationSearchObject.DesignationId.ToString() : ""),
                                            clConnObj.GetSqlParam("@rStatusId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.StatusId) && examinationSearchObject.StatusId.Length > 1 ? examinationSearchObject.StatusId.ToString() : ""),
                                            clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examinationSearchObject.StoreLocationId.ToString()),
                                            clConnObj.GetSqlParam("@rFromdate", SqlDbType.DateTime, examinationSearchObject.Fromdate != null ? Convert.ToDateTime(examinationSearchObject.Fromdate).ToString("yyyy/MM/dd") : string.Empty),
                                            clConnObj.GetSqlParam("@rTodate", SqlDbType.DateTime, examinationSearchObject.Todate != null ? Convert.ToDateTime(examinationSearchObject.Todate).ToString("yyyy/MM/dd") : string.Empty),
                                            clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, examinationSearchObject.HealthIndicatorId.ToString()),
                                            clConnObj.GetSqlParam("@rTag", SqlDbType.Int, examinationSearchObject.Tag.ToString()),
                                            clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examinationSearchObject.EmployeeStoreLocationId.ToString()),
                                            clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, !string.IsNullOrEmpty(examinationSearchObject.CompanyId) && examinationSearchObject.CompanyId.Length > 1 ? examinationSearchObject.CompanyId.ToString() : string.Empty),
                                            clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, examinationSearchObject.EmployeeTypeGroupId),
                                            clConnObj.GetSqlParam("@rDOJ", SqlDbType.DateTime, examinationSearchObject.DateOfJoining.Date != DateTime.MinValue.Date && examinationSearchObject.DateOfJoining.Date != new DateTime(1900, 01, 01) ? examinationSearchObject.DateOfJoining.ToString("yyyy/MM/dd") : string.Empty));
            }
            catch (Exception ex)
            {
                // Any exception is logged and the table-less DataSet is returned, including one
                // raised while the parameter values are being built inside the try.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
    }
}
