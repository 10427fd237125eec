/*
 * Fetches sickness summary figures from four [sExamination] stored procedures, grouped by
 * location, by sickness, by employee and by type. Each method sends the organisation, the date
 * range, the user and a set of string filter values, then maps the returned rows into a typed
 * list. That list is wrapped in a result object carrying StatusCode and StatusMessage. The codes
 * are 1 when rows came back, 3 when the call succeeded with no rows, and -1 when an exception was
 * logged. The only state the service keeps is the injected options, from which a clConn helper is
 * rebuilt on each clConnObj read.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    public class SicknessSummaryService
    {
        /// <summary>
        /// Connection-string options injected at construction; every database call derives its
        /// helper from these.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public SicknessSummaryService(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns a new clConn on each read, so within one ExecuteSQLAsync call, each GetSqlParam
        /// argument and the execute call itself use different helper instances built from the same
        /// options.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }
        public async Task<SicknessSummaryList> GetLocationWiseSicknessCountList(SicknessSummaryIn SicknessSummaryInObj)
        {
            SicknessSummaryList SicknessSummaryListObj = new SicknessSummaryList();
            SicknessSummaryOut SicknessSummaryOutObject = new SicknessSummaryOut();
            List<SicknessSummaryOut> lstSicknessSummaryDataObject = new List<SicknessSummaryOut>();

            string strStoredProcedure = "[sExamination].[pMobSicknessSummary]";

            try
            {
                // Both dates are formatted as yyyy-MM-dd before being bound as DateTime, so only
                // the date part reaches the parameter and a ToDate holding 18:45 loses its time.
                // The sector, vertical, company group, company, grade and function filters are
                // passed through as strings without change.
                lstSicknessSummaryDataObject = (await clConnObj.ExecuteSQLAsync<SicknessSummaryOut>(strStoredProcedure, CommandType.StoredProcedure,
                                                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SicknessSummaryInObj.OrgId.ToString()),
                                                                 clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, (SicknessSummaryInObj.FromDate.ToString("yyyy-MM-dd"))),
                                                                 clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, (SicknessSummaryInObj.ToDate.ToString("yyyy-MM-dd"))),
                                                                 clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SicknessSummaryInObj.UserId.ToString()),
                                                                 clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, SicknessSummaryInObj.SectorId),
                                                                 clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, SicknessSummaryInObj.VerticalId),
                                                                 clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, SicknessSummaryInObj.CompanyGroupId),
                                                                 clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, SicknessSummaryInObj.CompanyId),
                                                                 clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, SicknessSummaryInObj.GradeId),
                                                                 clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, SicknessSummaryInObj.FunctionId),
                                                                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, SicknessSummaryInObj.strStoreLocationId))).ToList();
                // The success fields are filled before the empty check below, which can then
                // overwrite the status while the empty list stays attached.
                SicknessSummaryListObj.StatusCode = 1;
                SicknessSummaryListObj.StatusMessage = "Success";
                SicknessSummaryListObj.SicknessSummaryLocationOut = lstSicknessSummaryDataObject;
            }
            catch (Exception Ex)
            {
                // On any exception the list property is never assigned, so the caller sees -1 and
                // whatever default the result type gives that property.
                Log.Error(Ex, Ex.Message);
                SicknessSummaryListObj.StatusCode = -1;
                SicknessSummaryListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return SicknessSummaryListObj;
            }

            // An empty result keeps the list but changes the status: zero rows end with StatusCode
            // 3 and "No Record Found", while two rows keep StatusCode 1 and "Success".
            if (lstSicknessSummaryDataObject.Count <= 0)
            {
                SicknessSummaryListObj.StatusCode = 3;
                SicknessSummaryListObj.StatusMessage = "No Record Found";
                return SicknessSummaryListObj;
            }
            return SicknessSummaryListObj;

        }
        public async Task<SicknessSummaryList> GetSicknessWiseSicknessCountList(SicknessSummaryIn SicknessSummaryInObj)
        {
            SicknessSummaryList SicknessSummaryListObj = new SicknessSummaryList();
            List<SicknessSummaryOut> lstSicknessSummaryListDataObject = new List<SicknessSummaryOut>();
            SicknessSummaryOut SicknessSummaryOutObject = new SicknessSummaryOut();
            string strStoredProcedure = "[sExamination].[pMobSicknessSummaryList]";
            try
            {
                // Parameter names must match the procedure's declared names. Here
                // @rstoreLocationId and @rstrStoreLocationId differ only by the str prefix, so
                // swapping them would send the string list into an Int parameter.
                lstSicknessSummaryListDataObject = (await clConnObj.ExecuteSQLAsync<SicknessSummaryOut>(strStoredProcedure, CommandType.StoredProcedure,
                                                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SicknessSummaryInObj.OrgId.ToString()),
                                                                 clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, (SicknessSummaryInObj.FromDate.ToString("yyyy-MM-dd"))),
                                                                 clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, (SicknessSummaryInObj.ToDate.ToString("yyyy-MM-dd"))),
                                                                 clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SicknessSummaryInObj.UserId.ToString()),
                                                                 clConnObj.GetSqlParam("@rstoreLocationId", SqlDbType.Int, SicknessSummaryInObj.StoreLocationId.ToString()),
                                                                 clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, SicknessSummaryInObj.TypeId.ToString() == null ? "0" : SicknessSummaryInObj.TypeId.ToString()),
                                                                 clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, SicknessSummaryInObj.CauseId.ToString() == null ? "0" : SicknessSummaryInObj.CauseId.ToString()),
                                                                 clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, SicknessSummaryInObj.SectorId),
                                                                 clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, SicknessSummaryInObj.VerticalId),
                                                                 clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, SicknessSummaryInObj.CompanyGroupId),
                                                                 clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, SicknessSummaryInObj.CompanyId),
                                                                 clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, SicknessSummaryInObj.GradeId),
                                                                 clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, SicknessSummaryInObj.FunctionId),
                                                                 clConnObj.GetSqlParam("@rStateId", SqlDbType.VarChar, SicknessSummaryInObj.StateId),
                                                                 clConnObj.GetSqlParam("@rstrStoreLocationId", SqlDbType.VarChar, SicknessSummaryInObj.strStoreLocationId))).ToList();
                SicknessSummaryListObj.StatusCode = 1;
                SicknessSummaryListObj.StatusMessage = "Success";
                SicknessSummaryListObj.SicknessSummarySicknessOut = lstSicknessSummaryListDataObject;
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                SicknessSummaryListObj.StatusCode = -1;
                SicknessSummaryListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return SicknessSummaryListObj;
            }

            // Same empty-result rule as the location query: zero rows turn the success status into
            // 3, while SicknessSummarySicknessOut still holds the empty list.
            if (lstSicknessSummaryListDataObject.Count <= 0)
            {
                SicknessSummaryListObj.StatusCode = 3;
                SicknessSummaryListObj.StatusMessage = "No Record Found";
                return SicknessSummaryListObj;
            }
            return SicknessSummaryListObj;

        }
        /// <summary>
        /// Employee-level rows from [sExamination].[pMobSicknessSummaryEmployeeList], stored in
        /// SicknessSummaryEmployeeOut. It binds the same fifteen parameters, in the same order, as
        /// the sickness-wise query.
        /// </summary>
        public async Task<SicknessSummaryList> GetEmployeeWiseSicknessCountList(SicknessSummaryIn SicknessSummaryInObj)
        {
            SicknessSummaryList SicknessSummaryListObj = new SicknessSummaryList();
            List<SicknessSummaryEmpListOut> lstSicknessSummaryListDataObject = new List<SicknessSummaryEmpListOut>();
            SicknessSummaryEmpListOut SicknessSummaryOutObject = new SicknessSummaryEmpListOut();

            string strStoredProcedure = "[sExamination].[pMobSicknessSummaryEmployeeList]";

            try
            {
                // Rows are mapped to SicknessSummaryEmpListOut rather than SicknessSummaryOut, so
                // the procedure's columns must line up with that type's properties.
                lstSicknessSummaryListDataObject = (await clConnObj.ExecuteSQLAsync<SicknessSummaryEmpListOut>(strStoredProcedure, CommandType.StoredProcedure,
                                                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SicknessSummaryInObj.OrgId.ToString()),
                                                                 clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, (SicknessSummaryInObj.FromDate.ToString("yyyy-MM-dd"))),
                                                                 clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, (SicknessSummaryInObj.ToDate.ToString("yyyy-MM-dd"))),
                                                                 clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SicknessSummaryInObj.UserId.ToString()),
                                                                 clConnObj.GetSqlParam("@rstoreLocationId", SqlDbType.Int, SicknessSummaryInObj.StoreLocationId.ToString()),
                                                                 clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, SicknessSummaryInObj.TypeId.ToString() == null ? "0" : SicknessSummaryInObj.TypeId.ToString()),
                                                                 clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, SicknessSummaryInObj.CauseId.ToString() == null ? "0" : SicknessSummaryInObj.CauseId.ToString()),
                                                                 clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, SicknessSummaryInObj.SectorId),
                                                                 clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, SicknessSummaryInObj.VerticalId),
                                                                 clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, SicknessSummaryInObj.CompanyGroupId),
                                                                 clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, SicknessSummaryInObj.CompanyId),
                                                                 clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, SicknessSummaryInObj.GradeId),
                                                                 clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, SicknessSummaryInObj.FunctionId),
                                                                 clConnObj.GetSqlParam("@rStateId", SqlDbType.VarChar, SicknessSummaryInObj.StateId),
                                                                 clConnObj.GetSqlParam("@rstrStoreLocationId", SqlDbType.VarChar, SicknessSummaryInObj.strStoreLocationId))).ToList();
                // Only SicknessSummaryEmployeeOut is filled here; this method leaves the location
                // and sickness list properties of SicknessSummaryList untouched.
                SicknessSummaryListObj.StatusCode = 1;
                SicknessSummaryListObj.StatusMessage = "Success";
                SicknessSummaryListObj.SicknessSummaryEmployeeOut = lstSicknessSummaryListDataObject;
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                SicknessSummaryListObj.StatusCode = -1;
                SicknessSummaryListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return SicknessSummaryListObj;
            }

            if (lstSicknessSummaryListDataObject.Count <= 0)
            {
                SicknessSummaryListObj.StatusCode = 3;
                SicknessSummaryListObj.StatusMessage = "No Record Found";
                return SicknessSummaryListObj;
            }
            return SicknessSummaryListObj;

        }
        public async Task<ExaminationSummaryTypeWiseOut> GetLocationWiseSicknessCountListTypeWise(SicknessSummaryIn SicknessSummaryInObj)
        {
            ExaminationSummaryTypeWiseOut SicknessSummaryTypeWiseObj = new ExaminationSummaryTypeWiseOut();
            List<ExaminationSummaryTypeWise> lstExaminationSummaryTypeWise = new List<ExaminationSummaryTypeWise>();
            string strStoredProcedure = "[sExamination].[pMobSicknessSummaryTypeWise]";
            try
            {
                // FilterTypeId is the one filter that only this procedure takes; like OrgId, its
                // integer value is sent as text for an Int parameter.
                lstExaminationSummaryTypeWise = (await clConnObj.ExecuteSQLAsync<ExaminationSummaryTypeWise>(strStoredProcedure, CommandType.StoredProcedure,
                                                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SicknessSummaryInObj.OrgId.ToString()),
                                                                 clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, (SicknessSummaryInObj.FromDate.ToString("yyyy-MM-dd"))),
                                                                 clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, (SicknessSummaryInObj.ToDate.ToString("yyyy-MM-dd"))),
                                                                 clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SicknessSummaryInObj.UserId.ToString()),
                                                                 clConnObj.GetSqlParam("@rSectorId", SqlDbType.VarChar, SicknessSummaryInObj.SectorId),
                                                                 clConnObj.GetSqlParam("@rVerticalId", SqlDbType.VarChar, SicknessSummaryInObj.VerticalId),
                                                                 clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.VarChar, SicknessSummaryInObj.CompanyGroupId),
                                                                 clConnObj.GetSqlParam("@rCompanyId", SqlDbType.VarChar, SicknessSummaryInObj.CompanyId),
                                                                 clConnObj.GetSqlParam("@rGradeId", SqlDbType.VarChar, SicknessSummaryInObj.GradeId),
                                                                 clConnObj.GetSqlParam("@rFunctionId", SqlDbType.VarChar, SicknessSummaryInObj.FunctionId),
                                                                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.VarChar, SicknessSummaryInObj.strStoreLocationId),
                                                                 clConnObj.GetSqlParam("@rStateId", SqlDbType.VarChar, SicknessSummaryInObj.StateId),
                                                                 clConnObj.GetSqlParam("@rFilterTypeId", SqlDbType.Int, SicknessSummaryInObj.FilterTypeId.ToString()))).ToList();
                SicknessSummaryTypeWiseObj.StatusCode = 1;
                SicknessSummaryTypeWiseObj.StatusMessage = "Success";
                SicknessSummaryTypeWiseObj.ExaminationData = lstExaminationSummaryTypeWise;
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                SicknessSummaryTypeWiseObj.StatusCode = -1;
                SicknessSummaryTypeWiseObj.StatusMessage = "Request failure, please contact to system administrator.";
                return SicknessSummaryTypeWiseObj;
            }

            // Three outcomes are possible. Zero rows give StatusCode 3 with an empty
            // ExaminationData. An exception gives -1 with ExaminationData never assigned. Any rows
            // keep StatusCode 1.
            if (lstExaminationSummaryTypeWise.Count <= 0)
            {
                SicknessSummaryTypeWiseObj.StatusCode = 3;
                SicknessSummaryTypeWiseObj.StatusMessage = "No Record Found";
                return SicknessSummaryTypeWiseObj;
            }

            return SicknessSummaryTypeWiseObj;
        }
    }
}
