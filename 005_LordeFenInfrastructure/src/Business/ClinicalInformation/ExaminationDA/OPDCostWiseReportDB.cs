/*
 * Provides data access for the OPD cost-wise report. It loads the store locations the session user
 * is linked to, runs the consolidated cost and count stored procedures with filters taken from an
 * OPDCostWiseReport, and builds the per-category detail table that btnDownload_Click returns for
 * export. PrintHtmlReportForDetails turns any such DataTable into an HTML table string. Every
 * query gets its connection helper from the clConnObj property, which builds a new clConn from the
 * injected connection strings each time it is read. The user, organisation and location ids come
 * from SessionHelper.SecuritySession.UserProfile, so a signed-in session profile must exist before
 * any method is called.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Has no state of its own beyond the injected options, so one instance can serve any number of
    /// calls; each method reads the session profile at the moment it runs.
    /// </summary>
    public class OPDCostWiseReportDB
    {
        /// <summary>
        /// Kept only so that clConnObj can pass it to every new clConn it creates.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public OPDCostWiseReportDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property constructs a fresh clConn. A single statement that names
        /// clConnObj once for the query and again for each GetSqlParam therefore works with several
        /// separate clConn instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                var _strConnectionString = strConnectionString;
                return new clConn(_strConnectionString);
            }
        }

        /// <summary>
        /// Gets the Id and Title of every store location linked to the session user through
        /// sSecurity.tUserLocation. Only rows in the session organisation that are not obsolete and
        /// have both the IsActiveHealth and IsOPDSetup flags set are kept, sorted by title. If the
        /// query throws, the error is logged and the empty list created above is returned, so the
        /// caller cannot tell a failure from a user with no locations.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadStoreLocationDropDownList()
        {
            List<CommonIDTitle<int, string>> ds = new List<CommonIDTitle<int, string>>();
            try
            {
                #region Create SQL Statment

                String SQL = string.Empty;

                // User and organisation ids are bound as parameters, so the statement text stays
                // the same for every user.
                SQL = "SELECT Id,Title from sIp.tStoreLocationMaster SLM" +
                      "  INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id" +
                      " WHERE UL.UserId =@rUserId AND SLM.OrgId=@rOrgId  AND SLM.IsObsolete=0 AND SLM.IsActiveHealth=1 AND SLM.IsOPDSetup = 1" +
                      " ORDER BY SLM.Title";

                #endregion Create SQL Statment

                // Values reach GetSqlParam as text together with the SqlDbType the column expects;
                // the ids are turned into strings here for that reason.
                ds = (await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(SQL, CommandType.Text,
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                // Swallows the exception after logging; ds keeps whatever it held before the
                // failing await, which is the empty list.
                Log.Error(ex, ex.Message);
            }
            return ds;
        }


        /// <summary>
        /// Runs the unqualified procedure Consolidatedcost. Every demographic filter is fixed at
        /// zero or empty text, so only the date range, StoreLocationId and LocationId from the
        /// argument narrow the result, together with the session user and organisation. Unlike
        /// LoadCostAndCount, LocationId here comes from the argument and not from the session
        /// profile, and the organisation id is declared Int rather than BigInt.
        /// </summary>
        public async Task<DataTable> LoadOPDCostWiseReportSearchList(OPDCostWiseReport oPDCostWiseReport)
        {
            DataSet List = new DataSet();
            try
            {
                // Dates are sent as text in year/month/day order with slashes, under the DateTime
                // type; 1900/01/01 is the value written in the fallback branch of each date
                // expression.
                List = await clConnObj.getDataSetAsync("Consolidatedcost", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rGenderId", SqlDbType.SmallInt, "0"),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, "0"),
                clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar, string.Empty),
                clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, string.Empty),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, string.Empty),
                clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, !string.IsNullOrEmpty(oPDCostWiseReport.FromDate.ToString()) ? oPDCostWiseReport.FromDate.ToString("yyyy/MM/dd") : Convert.ToDateTime("1900/01/01").ToString("yyyy/MM/dd")),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, !string.IsNullOrEmpty(oPDCostWiseReport.ToDate.ToString()) ? oPDCostWiseReport.ToDate.ToString("yyyy/MM/dd") : Convert.ToDateTime("1900/01/01").ToString("yyyy/MM/dd")),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, oPDCostWiseReport.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, oPDCostWiseReport.LocationId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));

            }
            catch (Exception ex)
            {
                // Logged only; execution continues to the return below with whatever List holds.
                Log.Error(ex, ex.Message);
            }
            // Only the first result set is returned; any further tables the procedure produces are
            // dropped.
            return List.Tables[0];
        }

        /// <summary>
        /// Calls sExamination.pOPDConsolidatedcostandCount with every filter on the argument.
        /// Numeric ids are sent as their string form. A null AgeFrom becomes the text 0, while a
        /// null AgeTo or EmployeeCode becomes empty text. Store location comes from the argument,
        /// but LocationId comes from the session profile.
        /// </summary>
        public async Task<DataTable> LoadCostAndCount(OPDCostWiseReport oPDCostWiseReport)
        {
            DataSet List = new DataSet();
            try
            {
                // The parameter order and names here match LoadtoalCostAndCountSummary exactly. A
                // new filter has to be added to both methods to keep the grid and the dashboard
                // figures in step.
                List = await clConnObj.getDataSetAsync("[sExamination].[pOPDConsolidatedcostandCount]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, oPDCostWiseReport.ParticipantTypeId.ToString() != null ? oPDCostWiseReport.ParticipantTypeId.ToString() : "0"),
                clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, oPDCostWiseReport.CaseCauseId.ToString() != null ? oPDCostWiseReport.CaseCauseId.ToString() : "0"),
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, oPDCostWiseReport.DepartmentGroupId.ToString() != null ? oPDCostWiseReport.DepartmentGroupId.ToString() : "0"),
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, oPDCostWiseReport.DepartmentId.ToString() != null ? oPDCostWiseReport.DepartmentId.ToString() : "0"),
                clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, oPDCostWiseReport.GradeId.ToString() != null ? oPDCostWiseReport.GradeId.ToString() : "0"),
                clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, oPDCostWiseReport.DesignationId.ToString() != null ? oPDCostWiseReport.DesignationId.ToString() : "0"),
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, oPDCostWiseReport.EmployeeTypeId.ToString() != null ? oPDCostWiseReport.EmployeeTypeId.ToString() : "0"),
                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, oPDCostWiseReport.CompanyId.ToString() != null ? oPDCostWiseReport.CompanyId.ToString() : "0"),
                clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, oPDCostWiseReport.ContractorId.ToString() != null ? oPDCostWiseReport.ContractorId.ToString() : "0"),
                clConnObj.GetSqlParam("@rGenderId", SqlDbType.SmallInt, oPDCostWiseReport.GenderId.ToString() != null ? oPDCostWiseReport.GenderId.ToString() : "0"),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, oPDCostWiseReport.StatusId.ToString() != null ? oPDCostWiseReport.StatusId.ToString() : "0"),
                clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar, oPDCostWiseReport.AgeFrom != null ? oPDCostWiseReport.AgeFrom : "0"),
                clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, oPDCostWiseReport.AgeTo != null ? oPDCostWiseReport.AgeTo : string.Empty),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, oPDCostWiseReport.EmployeeCode != null ? oPDCostWiseReport.EmployeeCode : string.Empty),
                clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, oPDCostWiseReport.JobTitleId.ToString() != null ? oPDCostWiseReport.JobTitleId.ToString() : "0"),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, oPDCostWiseReport.FunctionId.ToString() != null ? oPDCostWiseReport.FunctionId.ToString() : "0"),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, !string.IsNullOrEmpty(oPDCostWiseReport.FromDate.ToString()) ? oPDCostWiseReport.FromDate.ToString("yyyy/MM/dd") : Convert.ToDateTime("1900/01/01").ToString("yyyy/MM/dd")),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, !string.IsNullOrEmpty(oPDCostWiseReport.ToDate.ToString()) ? oPDCostWiseReport.ToDate.ToString("yyyy/MM/dd") : Convert.ToDateTime("1900/01/01").ToString("yyyy/MM/dd")),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, oPDCostWiseReport.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()));

            }
            catch (Exception ex)
            {
                // Logged and swallowed, as in the other procedure calls; the method still goes on
                // to read the first table.
                Log.Error(ex, ex.Message);
            }
            return List.Tables[0];
        }

        /// <summary>
        /// Sends the same parameter set as LoadCostAndCount to
        /// sExamination.pOPDConsolidatedcostAndCountDashboard, so both methods see identical
        /// filtering and differ only in the procedure that shapes the result.
        /// </summary>
        public async Task<DataTable> LoadtoalCostAndCountSummary(OPDCostWiseReport oPDCostWiseReport)
        {
            DataSet List = new DataSet();
            try
            {
                // OrgId, UserId and LocationId are all declared BigInt and are taken from the
                // session profile, not from the argument.
                List = await clConnObj.getDataSetAsync("[sExamination].[pOPDConsolidatedcostAndCountDashboard]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, oPDCostWiseReport.ParticipantTypeId.ToString() != null ? oPDCostWiseReport.ParticipantTypeId.ToString() : "0"),
                clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, oPDCostWiseReport.CaseCauseId.ToString() != null ? oPDCostWiseReport.CaseCauseId.ToString() : "0"),
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, oPDCostWiseReport.DepartmentGroupId.ToString() != null ? oPDCostWiseReport.DepartmentGroupId.ToString() : "0"),
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, oPDCostWiseReport.DepartmentId.ToString() != null ? oPDCostWiseReport.DepartmentId.ToString() : "0"),
                clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, oPDCostWiseReport.GradeId.ToString() != null ? oPDCostWiseReport.GradeId.ToString() : "0"),
                clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, oPDCostWiseReport.DesignationId.ToString() != null ? oPDCostWiseReport.DesignationId.ToString() : "0"),
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, oPDCostWiseReport.EmployeeTypeId.ToString() != null ? oPDCostWiseReport.EmployeeTypeId.ToString() : "0"),
                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, oPDCostWiseReport.CompanyId.ToString() != null ? oPDCostWiseReport.CompanyId.ToString() : "0"),
                clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, oPDCostWiseReport.ContractorId.ToString() != null ? oPDCostWiseReport.ContractorId.ToString() : "0"),
                clConnObj.GetSqlParam("@rGenderId", SqlDbType.SmallInt, oPDCostWiseReport.GenderId.ToString() != null ? oPDCostWiseReport.GenderId.ToString() : "0"),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.SmallInt, oPDCostWiseReport.StatusId.ToString() != null ? oPDCostWiseReport.StatusId.ToString() : "0"),
                clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.NVarChar, oPDCostWiseReport.AgeFrom != null ? oPDCostWiseReport.AgeFrom : "0"),
                clConnObj.GetSqlParam("@rAgeTo", SqlDbType.NVarChar, oPDCostWiseReport.AgeTo != null ? oPDCostWiseReport.AgeTo : string.Empty),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, oPDCostWiseReport.EmployeeCode != null ? oPDCostWiseReport.EmployeeCode : string.Empty),
                clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, oPDCostWiseReport.JobTitleId.ToString() != null ? oPDCostWiseReport.JobTitleId.ToString() : "0"),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, oPDCostWiseReport.FunctionId.ToString() != null ? oPDCostWiseReport.FunctionId.ToString() : "0"),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, !string.IsNullOrEmpty(oPDCostWiseReport.FromDate.ToString()) ? oPDCostWiseReport.FromDate.ToString("yyyy/MM/dd") : Convert.ToDateTime("1900/01/01").ToString("yyyy/MM/dd")),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, !string.IsNullOrEmpty(oPDCostWiseReport.ToDate.ToString()) ? oPDCostWiseReport.ToDate.ToString("yyyy/MM/dd") : Convert.ToDateTime("1900/01/01").ToString("yyyy/MM/dd")),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, oPDCostWiseReport.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()));

            }
            catch (Exception ex)
            {
                // On failure the error goes to the Serilog log and the caller receives whatever
                // the first table holds.
                Log.Error(ex, ex.Message);
            }
            return List.Tables[0];
        }

        /// <summary>
        /// Turns the hidden-field values hfFromDate, hfToDate, hfStoreLocation and hfType into a
        /// date range, a store location id and a category, then returns the detail rows for that
        /// category. Each category returns from its own branch, so at most one query runs after the
        /// store lookup. Unlike the other methods, nothing here is inside a try block, so database
        /// errors reach the caller. The method returns null when hfType matches none of the handled
        /// categories.
        /// </summary>
        public async Task<DataTable> btnDownload_Click(OPDCostWiseReport oPDCostWiseReport)
        {
            // Stays 0 when hfStoreLocation is empty or names no location linked to the user. Every
            // later query then filters on store location id 0.
            long StorelocationId = 0;
            var FromDate = "";
            var ToDate = "";
            // A supplied range is used only when both hidden dates are present, non-empty and not
            // equal to the text a default DateTime prints in that format. Otherwise the open
            // MinValue..MaxValue range below is used.
            if (oPDCostWiseReport.hfFromDate != null && oPDCostWiseReport.hfToDate != null && oPDCostWiseReport.hfFromDate != "" && oPDCostWiseReport.hfToDate != "" && oPDCostWiseReport.hfFromDate != "01/01/0001 12:00:00 AM" && oPDCostWiseReport.hfToDate != "01/01/0001 12:00:00 AM")
            {
                // Convert.ToDateTime parses with the current culture, and the result is rewritten
                // as day, three-letter month and four-digit year. Later branches parse this text
                // again before putting it into SQL.
                FromDate = Convert.ToDateTime(oPDCostWiseReport.hfFromDate).ToString("dd-MMM-yyyy");
                ToDate = Convert.ToDateTime(oPDCostWiseReport.hfToDate).ToString("dd-MMM-yyyy");
            }
            else
            {
                // The MinValue text produced here is the marker that each category branch compares
                // FromDate against to decide whether to add a date clause.
                FromDate = Convert.ToDateTime(DateTime.MinValue).ToString("dd-MMM-yyyy");
                ToDate = Convert.ToDateTime(DateTime.MaxValue).ToString("dd-MMM-yyyy");
            }

            // Resolves the store location from its title, limited to locations linked to the
            // session user in the session organisation. Unlike the dropdown query, it does not
            // check the obsolete, active or OPD flags. When several rows share the title, the
            // first row's id is used.
            if (oPDCostWiseReport.hfStoreLocation != null && oPDCostWiseReport.hfStoreLocation != "")
            {
                String SQL = "select SLM.id from sIp.tStoreLocationMaster SLM" +
                      "  INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id" +
                      " where SLM.Title=@rTitle AND UL.UserId =@rUserId AND SLM.OrgId=@rOrgId";
                // Only the first table of the result is read; an empty table leaves
                // StorelocationId at 0.
                DataTable dt = (await clConnObj.getDataSetAsync(SQL, CommandType.Text,
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, oPDCostWiseReport.hfStoreLocation),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()))).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    StorelocationId = Convert.ToInt64(dt.Rows[0][0]);
                }
            }
            // The participant type id is only read by the stored-procedure branch for Employee,
            // oth and Dep near the end of the method. The other categories build their own SQL and
            // ignore it.
            int ParticipantTypeId = 0;
            // Each category text maps to a fixed id: Employee to 95, oth to 1009 and Dep to 1001.
            // Because the checks are separate ifs on one string, at most one of them matches, and
            // any other value leaves the id at 0.
            if (oPDCostWiseReport.hfType == "Employee")
            {
                ParticipantTypeId = 95;
            }
            if (oPDCostWiseReport.hfType == "oth")
            {
                ParticipantTypeId = 1009;
            }
            if (oPDCostWiseReport.hfType == "Dep")
            {
                ParticipantTypeId = 1001;
            }
            // Lists expense entries for the resolved store location that have a positive amount.
            // Each row shows the expense date as day/month/year text, the expense group title
            // reached through the subgroup master, and the amount rounded to two decimals.
            if (oPDCostWiseReport.hfType == "OtherExpance")
            {
                string dd = "";
                // The date filter is left off whenever the range above fell back to the open
                // MinValue..MaxValue range.
                if (FromDate != Convert.ToDateTime(DateTime.MinValue).ToString("dd-MMM-yyyy"))
                {
                    // Both ends are inclusive, and the column is compared with the literal date
                    // text. A time part stored in ExpenseDate would therefore fall outside the
                    // upper bound, unless it is midnight.
                    dd = " And SA.ExpenseDate >= '" + Convert.ToDateTime(FromDate).ToString("dd-MMM-yyyy") + "'  And SA.ExpenseDate <= '" + Convert.ToDateTime(ToDate).ToString("dd-MMM-yyyy") + "'";
                }
                //used for other expance repot
                String SQL = " select CONVERT(VARCHAR(10),SA.ExpenseDate,103) as 'Expense Date',EG.Title as 'Expense Group',isnull(convert(decimal(18,2),Amount),0) as 'Amount' from sAccounting.tExpense SA" +
                  "   INNER JOIN  sAccounting.tExpenseSubGroupMaster ESGM on SA.ExpenseGroupId=ESGM.Id" +
                  "   INNER JOIN sAccounting.tExpenseGroupMaster EG	ON ESGM.ExpenseGroupId = EG.Id" +
                  "  where SA.StoreLocationId = '" + StorelocationId.ToString() + "'" +
                  "  and Amount > 0 " + dd +
                  "";

                // No parameters are passed; the store id and the dates are already part of the
                // statement text.
                DataTable dt = (await clConnObj.getDataSetAsync(SQL, CommandType.Text)).Tables[0];

                return dt;

            }
            // Values stock issued from the resolved store to first-aid points (source type 120).
            // Net quantity per batch is the batch quantity minus the returns summed per issue
            // batch, and it is priced at the item's WeightedAverageCost for the issuing store, or
            // at 1 when no planning row exists. For example, a batch of 10 with 3 returned at cost
            // 2.50 gives 7 × 2.50 = 17.50.
            if (oPDCostWiseReport.hfType == "FirstAid")
            {
                string dd = "";
                if (FromDate != Convert.ToDateTime(DateTime.MinValue).ToString("dd-MMM-yyyy"))
                {
                    dd = " And convert(date,SI.CreatedDateTime) >= '" + Convert.ToDateTime(FromDate).ToString("dd-MMM-yyyy") + "'  And convert(date,SI.CreatedDateTime) <= '" + Convert.ToDateTime(ToDate).ToString("dd-MMM-yyyy") + "'";
                }
                // Grouping is on the full CreatedDateTime, not on the date. Two issues made at
                // different times on the same day therefore come out as separate rows that show
                // the same Issue Date.
                String SQL = " select CONVERT(VARCHAR(10),SI.CreatedDateTime,103)  as 'Issue Date',  'First Aid' as 'Other Location Type', SIT.Title as 'Issue Type' , FAM.Title AS 'Other Location'" +
                  "   , isnull(convert(decimal(18,2),Sum(( isnull(SIB.Quantity,0) - isnull(innercount.RetQty,0 ) ) * isnull(WeightedAverageCost,1))),0) as 'First Aid Expense'" +
                  "   from sProcurement.tStockIssue SI" +
                  "   inner join sProcurement.tStockIssueDetail SIDT on SIDT.StockIssueId = SI.Id" +
                  "   left join sProcurement.tStockIssueBatch SIB on SIB.StockIssueDetailId = SIDT.Id" +
                  "   left join sIp.tStockItemPlanning SIP on SIP.StockItemId = SIDT.StockItemId" +
                  "    and SIP.StoreLocationId = SI.FromStoreLocationId" +
                  "" +
                  "   inner JOIN sCommon.tFirstAidMaster FAM ON FAM.Id = SI.OtherLocationSourceId" +
                  "       AND SI.OtherLocationSourceTypeId = 120" +
                  "" +
                  "    left join ( select sum(isnull(SRB.ReturnQuantity,0)) as 'RetQty',SRB.StockIssueBatchId" +
                  "   from  sProcurement.tStockIssueReturn SIR" +
                  "  inner join  sProcurement.tStockIssueReturnBatch  SRB on SRB.StockIssueReturnId = SIR.Id" +
                  "  group by  SRB.StockIssueBatchId) as innercount on innercount.StockIssueBatchId = SIB.Id" +
                  " " +
                  "  inner join sProcurement.tSstockIssueTypeMaster SIT on SIT.Id = SI.StockIssueTypeId" +
                  "   where SI.FromStoreLocationId =  '" + StorelocationId.ToString() + "'" +
                  "  and OtherLocationSourceTypeId is not null and OtherLocationSourceTypeId  in (120)" +
                  "  and OtherLocationSourceTypeId not in(0)" +
                  "  and  (SIDT.IssuedQuantity * isnull(WeightedAverageCost,1)) > 0 " + dd +
                  "   group by SI.CreatedDateTime, SIT.Title , FAM.Title ";

                // The first and only table holds the grouped rows; an empty table is returned
                // unchanged when nothing matches.
                DataTable dt = (await clConnObj.getDataSetAsync(SQL, CommandType.Text)).Tables[0];

                return dt;

            }
            // Follows the FirstAid query, but for other stock locations (source type 122). Cost
            // comes from tWeightedAverageCostLog rows whose source is an issue batch with
            // SourceTypeId 51, inner-joined per issue detail, so details with no matching log row
            // are left out. The amount column keeps the 'First Aid Expense' label, which gives all
            // three stock-issue categories the same column names.
            if (oPDCostWiseReport.hfType == "OtherStockissue")
            {
                string dd = "";
                if (FromDate != Convert.ToDateTime(DateTime.MinValue).ToString("dd-MMM-yyyy"))
                {
                    dd = " And convert(date,SI.CreatedDateTime) >= '" + Convert.ToDateTime(FromDate).ToString("dd-MMM-yyyy") + "'  And convert(date,SI.CreatedDateTime) <= '" + Convert.ToDateTime(ToDate).ToString("dd-MMM-yyyy") + "'";
                }
                String SQL = " select CONVERT(VARCHAR(10),SI.CreatedDateTime,103)  as 'Issue Date',  'Other Stock Location' as 'Other Location Type', SIT.Title as 'Issue Type' , FAM.Title AS 'Other Location'" +
                  "   , isnull(convert(decimal(18,2),Sum(( isnull(SIB.Quantity,0) - isnull(innercount.RetQty,0 ) ) * isnull(ABC.WeightedAverageCost,1))),0) as 'First Aid Expense'" +
                  "   from sProcurement.tStockIssue SI" +
                  "   inner join sProcurement.tStockIssueDetail SIDT on SIDT.StockIssueId = SI.Id" +
                  "   left join sProcurement.tStockIssueBatch SIB on SIB.StockIssueDetailId = SIDT.Id" +
                  "   inner join" +
                  "  (Select isnull(WeightedAverageCost,1) as 'WeightedAverageCost',SIB.StockIssueDetailId from sIp.tWeightedAverageCostLog SIPD" +
                  "   inner join sProcurement.tStockIssueBatch SIB" +
                  "  ON SIPD.SourceId = SIB.Id and SIPD.SourceTypeId = 51)" +
                  "  as ABC on ABC.StockIssueDetailId = SIDT.Id " +
                  "   inner join sProcurement.tOtherStockLocationMaster FAM ON FAM.Id = SI.OtherLocationSourceId" +
                  "  AND SI.OtherLocationSourceTypeId = 122" +
                  "" +
                  "    left join ( select sum(isnull(SRB.ReturnQuantity,0)) as 'RetQty',SRB.StockIssueBatchId" +
                  "   from  sProcurement.tStockIssueReturn SIR" +
                  "  inner join  sProcurement.tStockIssueReturnBatch  SRB on SRB.StockIssueReturnId = SIR.Id" +
                  "  group by  SRB.StockIssueBatchId) as innercount on innercount.StockIssueBatchId = SIB.Id" +
                  " " +
                  "  inner join sProcurement.tSstockIssueTypeMaster SIT on SIT.Id = SI.StockIssueTypeId" +
                  "   where SI.FromStoreLocationId =  '" + StorelocationId.ToString() + "'" +
                  "  and OtherLocationSourceTypeId is not null and OtherLocationSourceTypeId  in (122)" +
                  "  and OtherLocationSourceTypeId not in(0)" +
                  "  and  (SIDT.IssuedQuantity * isnull(WeightedAverageCost,1)) > 0 " + dd +
                  "   group by SI.CreatedDateTime, SIT.Title , FAM.Title ";

                // Executed without parameters; the store id and any date clause are already
                // embedded in the statement.
                DataTable dt = (await clConnObj.getDataSetAsync(SQL, CommandType.Text)).Tables[0];

                return dt;

            }
            // Ambulance issues (source type 121) are priced in the same way as first aid, and the
            // ambulance code is shown as the location. The ambulance master is left-joined, but
            // the WHERE clause still limits rows to source type 121.
            if (oPDCostWiseReport.hfType == "Ambulance")
            {
                string dd = "";
                if (FromDate != Convert.ToDateTime(DateTime.MinValue).ToString("dd-MMM-yyyy"))
                {
                    // Filters on the date part of CreatedDateTime, so the inclusive upper bound
                    // takes in the whole last day, unlike the plain-date comparisons in the
                    // expense branches.
                    dd = " And convert(date,SI.CreatedDateTime) >= '" + Convert.ToDateTime(FromDate).ToString("dd-MMM-yyyy") + "'  And convert(date,SI.CreatedDateTime) <= '" + Convert.ToDateTime(ToDate).ToString("dd-MMM-yyyy") + "'";
                }
                String SQL = " select CONVERT(VARCHAR(10),SI.CreatedDateTime,103)  as 'Issue Date',  'Ambulance' as 'Other Location Type', SIT.Title as 'Issue Type' " +
                    "  , FAM.AmbulanceCode AS 'Other Location' " +
                    "  ,isnull(convert(decimal(18,2),Sum(( isnull(SIB.Quantity,0) - isnull(innercount.RetQty,0 ) ) * isnull(WeightedAverageCost,1))),0) " +
                    " as 'First Aid Expense' " +
                    "  from sProcurement.tStockIssue SI " +
                    "  inner join sProcurement.tStockIssueDetail SIDT on SIDT.StockIssueId = SI.Id " +
                    "  left join sProcurement.tStockIssueBatch SIB on SIB.StockIssueDetailId = SIDT.Id " +
                    "  left join sIp.tStockItemPlanning SIP on SIP.StockItemId = SIDT.StockItemId " +
                    "   and SIP.StoreLocationId = SI.FromStoreLocationId " +
                    "" +
                    "  left JOIN sSupport.tAmbulanceMaster FAM ON FAM.Id = SI.OtherLocationSourceId " +
                    "       AND SI.OtherLocationSourceTypeId = 121 " +
                    "" +
                    "" +
                    "  inner join sProcurement.tSstockIssueTypeMaster SIT on SIT.Id = SI.StockIssueTypeId " +
                    "   left join ( select sum(isnull(SRB.ReturnQuantity,0)) as 'RetQty',SRB.StockIssueBatchId " +
                    "   from  sProcurement.tStockIssueReturn SIR " +
                    "  inner join  sProcurement.tStockIssueReturnBatch  SRB on SRB.StockIssueReturnId = SIR.Id " +
                    "  group by  SRB.StockIssueBatchId) as innercount on innercount.StockIssueBatchId = SIB.Id " +
                    "   where SI.FromStoreLocationId =  '" + StorelocationId.ToString() + "' " +
                    "  and OtherLocationSourceTypeId is not null and OtherLocationSourceTypeId  in (121) " +
                    "  and OtherLocationSourceTypeId not in(0) " +
                    "  and  (SIDT.IssuedQuantity * isnull(WeightedAverageCost,1)) > 0 " + dd +
                    "   group by SI.CreatedDateTime, SIT.Title , FAM.AmbulanceCode ";

                // Returns the grouped ambulance rows as the detail table.
                DataTable dt = (await clConnObj.getDataSetAsync(SQL, CommandType.Text)).Tables[0];

                return dt;

            }
            // Lists asset maintenance at the resolved store with a positive cost, one row per
            // maintenance record, with the asset title and the cost rounded to two decimals.
            if (oPDCostWiseReport.hfType == "MaintenenceExpance")
            {
                string dd = "";
                if (FromDate != Convert.ToDateTime(DateTime.MinValue).ToString("dd-MMM-yyyy"))
                {
                    // The date clause compares MaintenenceDate with the literal date text; it is
                    // only added when a real range was supplied.
                    dd = " And AM.MaintenenceDate >= '" + Convert.ToDateTime(FromDate).ToString("dd-MMM-yyyy") + "'  And AM.MaintenenceDate <= '" + Convert.ToDateTime(ToDate).ToString("dd-MMM-yyyy") + "'";
                }
                //used for other expance repot
                String SQL = "select  CONVERT(VARCHAR(10),MaintenenceDate,103) as 'Date',AST.Title as 'Name',isnull(convert(decimal(18,2),MaintenenceCost),0) as 'Amount'" +
                  "  from sAssetManagement.tMaintenence AM" +
                  "   inner join sAssetManagement.tAssetMaster AST on AST.id= AM.AssetId" +
                  "  where AM.StoreLocationId = '" + StorelocationId.ToString() + "'" +
                  "  and MaintenenceCost > 0 " + dd +
                  "";

                // Returns the maintenance rows with the columns Date, Name and Amount.
                DataTable dt = (await clConnObj.getDataSetAsync(SQL, CommandType.Text)).Tables[0];

                return dt;

            }
            // Lists vehicle maintenance detail lines with a positive amount at the resolved store.
            // A maintenance record with several detail lines yields one row per line, each under
            // the vehicle's title.
            if (oPDCostWiseReport.hfType == "VehicleExpance")
            {
                string dd = "";
                if (FromDate != Convert.ToDateTime(DateTime.MinValue).ToString("dd-MMM-yyyy"))
                {
                    // Filters on the header's MaintenanceDate, so every detail line of a record
                    // falls inside or outside the range together.
                    dd = " And Vm.MaintenanceDate >= '" + Convert.ToDateTime(FromDate).ToString("dd-MMM-yyyy") + "'  And Vm.MaintenanceDate <= '" + Convert.ToDateTime(ToDate).ToString("dd-MMM-yyyy") + "'";
                }

                String SQL = " select CONVERT(VARCHAR(10),MaintenanceDate,103)  as 'Date',vc.Title as 'Vehicle Name',isnull(convert(decimal(18,2),Amount),0) as Amount" +
                  "   from sSupport.tVehicleMaintenance Vm" +
                  "   inner join sSupport.tVehicleMaintenanceDetail vmd on vmd.VehicleMaintenanceId = vm.id" +
                  "   inner join sSupport.tVehicleMaster vc on vc.id= vm.VehicleId" +
                  "  where vm.StoreLocationId = '" + StorelocationId.ToString() + "'" +
                  "  and Amount > 0 " + dd +
                  "";

                // Returns one row per detail line with the columns Date, Vehicle Name and Amount.
                DataTable dt = (await clConnObj.getDataSetAsync(SQL, CommandType.Text)).Tables[0];

                return dt;

            }
            // Lists biomedical waste collections at the resolved store with a positive amount,
            // showing the vendor title matched through AgencyId.
            if (oPDCostWiseReport.hfType == "BioMedical")
            {
                string dd = "";
                if (FromDate != Convert.ToDateTime(DateTime.MinValue).ToString("dd-MMM-yyyy"))
                {
                    // The date range is applied to CollectionDate with both ends inclusive.
                    dd = " And SB.CollectionDate >= '" + Convert.ToDateTime(FromDate).ToString("dd-MMM-yyyy") + "'  And SB.CollectionDate <= '" + Convert.ToDateTime(ToDate).ToString("dd-MMM-yyyy") + "'";
                }

                String SQL = " select   CONVERT(VARCHAR(10),CollectionDate,103) as 'Date',vd.Title as 'Vendor Name'" +
                  "  ,isnull(convert(decimal(18,2),Amount,0),0) as Amount" +
                  "   from sSupport.tBioMedicalWaste SB" +
                  "  inner join sSupport.tBioMedicalVendorMaster Vd on Vd.Id=SB.AgencyId" +
                  "  where SB.StoreLocationId = '" + StorelocationId.ToString() + "'" +
                  "  and Amount > 0  " + dd +
                  "";

                // Returns the collection rows with the columns Date, Vendor Name and Amount.
                DataTable dt = (await clConnObj.getDataSetAsync(SQL, CommandType.Text)).Tables[0];

                return dt;

            }
            // Combines dispensed-medicine cost from live prescriptions, read through the
            // examination detail view, with the archived prescription tables using UNION ALL, so
            // rows present in both would appear twice. Amount is (Quantity − ReturnQuantity) ×
            // UnitCost per dispense batch; for example 5 dispensed and 1 returned at 4.00 gives
            // 16.00. Both halves require the session user to be linked to the examination's store
            // location, and the date clause is appended to each half.
            if (oPDCostWiseReport.hfType == "Medicine")
            {
                string dd = "";
                if (FromDate != Convert.ToDateTime(DateTime.MinValue).ToString("dd-MMM-yyyy"))
                {
                    // The EAED alias names the view in the first half and the archived examination
                    // table in the second, so this one clause filters ExaminationDate in both.
                    dd = " And EAED.ExaminationDate >= '" + Convert.ToDateTime(FromDate).ToString("dd-MMM-yyyy") + "'  And EAED.ExaminationDate <= '" + Convert.ToDateTime(ToDate).ToString("dd-MMM-yyyy") + "'";
                }

                // In the first half, participant type, code and name come straight from the view,
                // and only rows with a positive amount are kept; the archived half has no such
                // amount filter.
                String SQL = " SELECT  CONVERT(VARCHAR(10),ExaminationDate,103) as 'Date',EAED.ParticipantType  as 'Employee Type'" +
                  "  ,EAED.ParticipantCode as 'Participant Code'" +
                  "  ,EAED.ParticipantName as 'Participant Name'" +
                  "  ,ISNULL(convert(decimal(18,2),(DB.Quantity - DB.ReturnQuantity) * DB.UnitCost),0) as 'Amount' " +
                  "   FROM  sExamination.tPrescription P" +
                  "   INNER JOIN sExamination.tPrescriptionDetail PD ON PD.PrescriptionId = P.Id" +
                  "  INNER JOIN sPharmacy.tDispense D ON D.PrescriptionDetailId=PD.Id " +
                  "  INNER JOIN sPharmacy.tDispenseBatch DB ON DB.DispenseId = D.Id " +
                  "  INNER JOIN sExamination.vExtAllExaminationDetail EAED ON P.SourceId=EAED.ExaminationId" +
                  "  left join sHrm.tEmployeeTypeMaster ETP on ETP.id= EAED.EmployeeJobTitleId" +
                  "  INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = EAED.StoreLocationId" +
                  "  AND UL.UserId = " + SessionHelper.SecuritySession.UserProfile.UserId.ToString() +
                  "  INNER JOIN sSecurity.tUser U ON U.Id = EAED.CreatedUserId" +
                  "  where EAED.StoreLocationId = '" + StorelocationId.ToString() + "'" +
                  "  and ISNULL(convert(decimal(18,2),(DB.Quantity - DB.ReturnQuantity) * DB.UnitCost),0) > 0 " + dd +
                  "  UNION ALL " +
                  "  SELECT  CONVERT(VARCHAR(10),ExaminationDate,103) as 'Date'," +
                  "  CASE EAED.ParticipantSourceTypeId " +
                  "   WHEN 95 THEN ETP.Title " +
                  "   WHEN 1001 THEN 'Dep' " +
                  "  WHEN 1009 THEN BTM.Title " +
                  "  END as 'Employee Type' " +
                  "  , " +
                  "  CASE EAED.ParticipantSourceTypeId WHEN 95 THEN EM.Code" +
                  "  WHEN 1001 THEN EM2.Code" +
                  "  WHEN 1009 THEN BM.Code END AS 'Participant Code', " +
                  "  CASE EAED.ParticipantSourceTypeId WHEN 95 THEN EM.FirstName + ' ' + EM.LastName" +
                  "  WHEN 1001 THEN EFD.Name" +
                  "  WHEN 1009 " +
                  "  THEN CASE WHEN isnull(O.OtherName, '')  <> '' THEN O.OtherName ELSE BM.FirstName + ' ' + BM.LastName END " +
                  "  END AS 'Participant Name' " +
                  "  ,ISNULL(convert(decimal(18,2),(DB.Quantity - DB.ReturnQuantity) * DB.UnitCost),0) as 'Amount'" +
                  "  FROM  sExamination.tArchievePrescription P" +
                  "   INNER JOIN sExamination.tArchievePrescriptionDetail PD ON PD.PrescriptionId = P.Id" +
                  "  INNER JOIN sPharmacy.tArchieveDispense D ON D.PrescriptionDetailId=PD.Id" +
                  "  INNER JOIN sPharmacy.tArchieveDispenseBatch DB ON DB.DispenseId = D.Id " +
                  "  INNER JOIN sExamination.tArchieveExamination EAED ON P.SourceId=EAED.Id" +
                  "  INNER JOIN sExamination.tArchieveOPD AS O ON EAED.Id = O.ExaminationId" +
                  "  INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = EAED.StoreLocationId" +
                  "  AND UL.UserId = " + SessionHelper.SecuritySession.UserProfile.UserId.ToString() +
                  "  INNER JOIN sSecurity.tUser U ON U.Id = EAED.CreatedUserId " +
                  "  LEFT JOIN sHrm.tEmployeeMaster AS EM ON EM.Id = EAED.ParticipantSourceId AND EAED.ParticipantSourceTypeId = 95 " +
                  "  LEFT JOIN sHrm.tEmployeeFamilyDetails AS EFD ON EAED.ParticipantSourceId = EFD.Id AND EAED.ParticipantSourceTypeId = 1001 " +
                  "  LEFT JOIN sHrm.tCsrBenefiterMaster AS BM ON BM.Id = EAED.ParticipantSourceId AND EAED.ParticipantSourceTypeId = 1009 " +
                  "  LEFT JOIN sHrm.tCsrBenefiterTypeMaster AS BTM ON BTM.Id = BM.CSRBenefiterTypeId LEFT JOIN sHrm.tEmployeeMaster AS EM2 ON EM2.Id = EFD.EmployeeId " +
                  "  LEFT JOIN sHrm.tEmployeeJobDetail AS EJD ON EM.Id = EJD.EmployeeId left join sHrm.tEmployeeTypeMaster ETP on ETP.id = EJD.EmployeeTypeId" +
                  "  where EAED.StoreLocationId = @rStoreLocationId" + dd + "";

                // Only @rStoreLocationId is bound, and only the archived half uses it. The live
                // half and the user id already carry their values in the statement text.
                DataTable dt = (await clConnObj.getDataSetAsync(SQL, CommandType.Text,
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, StorelocationId.ToString()))).Tables[0];

                return dt;

            }
            // For Employee, oth and Dep, runs sExamination.pOPDConsolidatedcostDetails with the
            // mapped participant type and the resolved store id, with every other filter at zero
            // or empty. Its dates come from the argument's FromDate and ToDate in year-month-day
            // form, not from the hidden-field range computed above.
            if (oPDCostWiseReport.hfType == "Employee" || oPDCostWiseReport.hfType == "oth" || oPDCostWiseReport.hfType == "Dep")
            {
                DataSet List = await clConnObj.getDataSetAsync("[sExamination].[pOPDConsolidatedcostDetails]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.Int, ParticipantTypeId.ToString()),
                clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, string.Empty),
                clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, 0),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, 0),
                !string.IsNullOrEmpty(oPDCostWiseReport.FromDate.ToString()) ? clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, oPDCostWiseReport.FromDate.ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, DateTime.MinValue.ToString()),
                !string.IsNullOrEmpty(oPDCostWiseReport.ToDate.ToString()) ? clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, oPDCostWiseReport.ToDate.ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, DateTime.MaxValue.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, StorelocationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()));
                // Only the procedure's first result set is returned; any further tables it
                // produces are discarded.
                return List.Tables[0];

            }
            // Reached for a null, empty or unrecognised hfType, so callers must handle a null
            // table.
            return null;
        }

        /// <summary>
        /// Renders a DataTable as an HTML table string, with one header cell per column and one row
        /// per data row, in column order. Column names and cell values go through
        /// WebUtility.HtmlEncode before they are written. dt must not be null, because Rows is read
        /// first.
        /// </summary>
        public string PrintHtmlReportForDetails(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();
            if (dt.Rows.Count > 0)
            {
                // This branch runs when there is at least one row; the empty-table layout is built
                // in the else branch.
                sb.Append("<table class='table table-striped table-bordered' cellspacing='0' border='1' style='width: 100%'; border-collapse: 'collapse'>");

                sb.Append("<tr>");
                foreach (DataColumn dc in dt.Columns)
                {
                    // Header cells use the plain column names, so the SQL aliases chosen in
                    // btnDownload_Click become the visible headings.
                    sb.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</td>");
                }
                var counter = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    sb.Append("<tr>");
                    counter++;
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // Each value is read by column name and converted with ToString, so a
                        // DBNull cell prints as an empty string.
                        sb.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(dr[dc.ColumnName].ToString()) + "</td>");
                    }
                    sb.Append("</tr>");
                }
                sb.Append("</tr>");

                sb.Append("</table>");
            }
            else
            {
                // With no rows, the column headers are still shown, with a grey background and
                // larger padding, so the user can see which report came back empty.
                sb.Append("<table class='table table-striped table-bordered' cellpadding=0 cellspacing=0 style=Width:100%;>");

                sb.Append("<tr>");
                var Count = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    // The header loop also counts the columns, and the count sets how wide the
                    // message cell below must span.
                    Count++;
                    sb.Append("<td style='text-align:center;border-right-color: black;background-color:#ddd;color:black;font-style:italic;font-style:bold;padding:10pt 10pt 10pt 10pt;'>" + WebUtility.HtmlEncode(dc.ColumnName.ToString()) + "</td>");
                }
                sb.Append("<tr>");
                // Spans the whole table; for a result with three columns this writes colspan=3, so
                // the message sits under all the headers.
                sb.Append("<td colspan=" + Count + " style=text-align:center>No Record Found</td>");
                sb.Append("</tr>");

                sb.Append("</table>");
            }
            // Returns the finished markup as one string; nothing is written to a response or file
            // here.
            return sb.ToString();
        }
    }
}
