/*
 * Serves the OPD management dashboard: for a user, organisation, store location and date range it
 * runs SQL Server stored procedures and returns either typed lists or ready-made HTML table
 * strings. Each Task-returning method wraps its result in a status envelope that uses StatusCode 1
 * with "Success", 3 with "No Record Found", or -1 with a generic failure message. On -1 the
 * exception is logged through Serilog and not rethrown. The grouped list methods read a two-table
 * result: table 1 lists store locations and table 0 holds count rows, which are matched to a
 * location by StoreLocationId. The HTML methods pass raw result sets to getCountListHtml,
 * getCountDiseaseAnalysisListHtml, clConn.ConvertDataTableToHTML or PrintHtmlReportDesisDetails,
 * and no state is kept between calls apart from the injected connection options.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Text;

using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Core.Business.FrontOfficeBE.ExaminationBE;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Service with no per-request state of its own; everything a call needs arrives in its input
    /// object, and database access goes through helpers built fresh from the stored options.
    /// </summary>
    public class MISOPDDashboardService
    {
        /// <summary>
        /// Connection options handed to every clConn and MISOPDDashboardDB this class creates; set
        /// once in the constructor and never replaced.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read of this property constructs a new clConn from the options, so a method that
        /// reads it several times works with several separate instances; nothing here disposes
        /// them.
        /// </summary>
        public clConn clOnnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Receives the options through dependency injection; no connection is opened here, only
        /// when a method first reads clOnnObj or _MISOPDDashboardDB.
        /// </summary>
        public MISOPDDashboardService(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Like clOnnObj, each access builds a new MISOPDDashboardDB from the same options; only
        /// MISOPDDiseaseAnalysisListHtml uses it.
        /// </summary>
        private MISOPDDashboardDB _MISOPDDashboardDB { get { return new MISOPDDashboardDB(strConnectionString); } }
        /// <summary>
        /// Returns the store locations offered in the dashboard's location picker for one user and
        /// organisation; no location or date filter is sent.
        /// </summary>
        public async Task<MISOPDStoreLocationDropDownList> MISOPDStoreLocationDropDownList(MISOPDStoreLocationDropDownIn InObj)
        {
            MISOPDStoreLocationDropDownList StoreLocationDropDownListObj = new MISOPDStoreLocationDropDownList();
            MISOPDStoreLocationDropDownOut StoreLocationDropDownListOutObj = new MISOPDStoreLocationDropDownOut();
            List<MISOPDStoreLocationDropDownOut> ListStoreLocationDropDownListOutObj = new List<MISOPDStoreLocationDropDownOut>();

            // This procedure takes only @rUserId and @rOrgId, unlike the dashboard procedures
            // below, which also take a location and a date range.
            string procedure = "[sExamination].[pMobMISOPDStoreLocationDropDownList]";


            try
            {
                // Identifiers are turned into text with ToString and handed to GetSqlParam
                // together with the SqlDbType the procedure expects; the mapped rows are
                // materialised with ToList so the Count check further down can run.
                ListStoreLocationDropDownListOutObj = (await clOnnObj.ExecuteSQLAsync<MISOPDStoreLocationDropDownOut>(procedure, CommandType.StoredProcedure,
                                                                          clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()))).ToList();

                // Success is set before the emptiness check, so an empty result first gets code 1
                // and is then downgraded to 3 below.
                StoreLocationDropDownListObj.StatusCode = 1;
                StoreLocationDropDownListObj.StatusMessage = "Success";
                StoreLocationDropDownListObj.MISOPDStoreLocationDropDownOut = ListStoreLocationDropDownListOutObj;
            }
            catch (Exception ex)
            {
                // Logs the full exception, then returns at once with -1; the list property is not
                // assigned on this path, and the emptiness check below is never reached.
                Log.Error(ex, ex.Message);
                StoreLocationDropDownListObj.StatusCode = -1;
                StoreLocationDropDownListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return StoreLocationDropDownListObj;
            }

            // An empty result keeps the empty list attached but replaces the status with 3 and "No
            // Record Found"; callers must look at StatusCode, not only at whether the list is
            // present.
            if (ListStoreLocationDropDownListOutObj.Count <= 0)
            {
                StoreLocationDropDownListObj.StatusCode = 3;
                StoreLocationDropDownListObj.StatusMessage = "No Record Found";
                return StoreLocationDropDownListObj;
            }
            return StoreLocationDropDownListObj;

        }
        /// <summary>
        /// Returns per-location expense figures for a date range by mapping each row of
        /// pMobOpdDashBoardExpense onto ExpenseDetailOut.
        /// </summary>
        public async Task<ExpenseDetailList> MISOPDExpenseDetailList(ExpenseDetailIn InObj)
        {
            ExpenseDetailList ExpenseDetailListObj = new ExpenseDetailList();
            List<ExpenseDetailOut> ListExpenseDetailListOutObj = new List<ExpenseDetailOut>();

            string procedure = "[sExamination].[pMobOpdDashBoardExpense]";

            try
            {

                // Pairs each spaced, human-readable label with a property-style name without
                // spaces; both sides are kept exactly as spelled here, including "First tAid" and
                // "Maintenence".
                Dictionary<string, string> dict = new Dictionary<string, string>    {
                                                {"Medicine Expense", "MedicineExpense"  },
                                                {"First tAid", "FirstAid"  },
                                                {"Ambulance Medicine", "AmbulanceMedicine"  },
                                                {"Other Stock Issue", "OtherStockIssue"  },
                                                {"Bio-Medical Expense", "BioMedicalExpense"  },
                                                {"Vehicle Expense", "VehicleExpense"  },
                                                {"Asset Maintenence Expense", "AssetMaintenenceExpense"  },
                                                {"Other Expense", "OtherExpense"  }

                                                };

                // Hands the label pairs to clConn.customMapper for the ExpenseDetailOut type
                // before the query is run.
                clOnnObj.customMapper<ExpenseDetailOut>(dict);

                // Unlike most methods here, the dates go as VarChar of length 50 holding a
                // four-digit year, month and day joined by hyphens; the HTML variant of this same
                // procedure sends them as SqlDbType.Date instead.
                ListExpenseDetailListOutObj = (await clOnnObj.ExecuteSQLAsync<ExpenseDetailOut>(procedure, CommandType.StoredProcedure,
                                                                          clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, 50, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                                          clOnnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, 50, InObj.ToDate.ToString("yyyy-MM-dd")))).ToList();


                ExpenseDetailListObj.StatusCode = 1;
                ExpenseDetailListObj.StatusMessage = "Success";
                ExpenseDetailListObj.ExpenseDetailOut = ListExpenseDetailListOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ExpenseDetailListObj.StatusCode = -1;
                ExpenseDetailListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return ExpenseDetailListObj;
            }

            // Same empty-result rule as the dropdown: status 3 with the empty list still attached.
            if (ListExpenseDetailListOutObj.Count <= 0)
            {
                ExpenseDetailListObj.StatusCode = 3;
                ExpenseDetailListObj.StatusMessage = "No Record Found";
                return ExpenseDetailListObj;
            }
            return ExpenseDetailListObj;

        }
        /// <summary>
        /// Returns OPD visit counts per location for a date range by mapping rows of
        /// pMobOpdDashBoardOPDCount onto OPDCountDetailOut.
        /// </summary>
        public async Task<OPDCountDetailList> MISOPDCountDetailList(OPDCountDetailIn InObj)
        {
            OPDCountDetailList OPDCountDetailListObj = new OPDCountDetailList();
            List<OPDCountDetailOut> ListOPDCountDetailOutObj = new List<OPDCountDetailOut>();

            string procedure = "[sExamination].[pMobOpdDashBoardOPDCount]";


            try
            {


                // Dates are formatted as year-month-day text and typed as SqlDbType.Date; the
                // format string is fixed, so the text does not depend on the server's culture.
                ListOPDCountDetailOutObj = (await clOnnObj.ExecuteSQLAsync<OPDCountDetailOut>(procedure, CommandType.StoredProcedure,
                                                                          clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                                          clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd")))).ToList();


                OPDCountDetailListObj.StatusCode = 1;
                OPDCountDetailListObj.StatusMessage = "Success";
                OPDCountDetailListObj.OPDCountDetailOut = ListOPDCountDetailOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                OPDCountDetailListObj.StatusCode = -1;
                OPDCountDetailListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return OPDCountDetailListObj;
            }

            if (ListOPDCountDetailOutObj.Count <= 0)
            {
                OPDCountDetailListObj.StatusCode = 3;
                OPDCountDetailListObj.StatusMessage = "No Record Found";
                return OPDCountDetailListObj;
            }
            return OPDCountDetailListObj;

        }

        /// <summary>
        /// Runs the same procedure as MISOPDCountDetailList but reads the raw first result set and
        /// returns it rendered as HTML, followed by the overall total.
        /// </summary>
        public async Task<OPDCountDetailHtmlOut> MISOPDCountDetailListHtml(OPDCountDetailHtmlIn InObj)
        {
            OPDCountDetailHtmlOut OPDCountDetailHtmlOutObj = new OPDCountDetailHtmlOut();
            string procedure = "[sExamination].[pMobOpdDashBoardOPDCount]";
            try
            {
                // Only Tables[0] is read; any further result sets the procedure returns are
                // ignored.
                DataTable dtLocation = (await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                                                                          clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                                          clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd")))).Tables[0];
                // An empty first table skips rendering and falls through to status 3; HTML is
                // built only when at least one row exists.
                if (dtLocation.Rows.Count > 0)
                {
                    // The overall count is read from the "Total" column of the last row. If that
                    // column is missing, the DataRow indexer throws and the catch below returns
                    // -1.
                    string totalCount = dtLocation.Rows[dtLocation.Rows.Count - 1]["Total"].ToString();
                    // Rendering of the table itself is left to clConn.ConvertDataTableToHTML.
                    string result = clOnnObj.ConvertDataTableToHTML(dtLocation);
                    OPDCountDetailHtmlOutObj.StatusCode = 1;
                    OPDCountDetailHtmlOutObj.StatusMessage = "Success";
                    // The caller receives the markup and the total in one string, separated by an
                    // asterisk; for example, markup M and a total of 42 become "M*42". Splitting
                    // at the last asterisk recovers the total, provided the total itself contains
                    // none.
                    OPDCountDetailHtmlOutObj.Result = (result + "*" + totalCount);
                    return OPDCountDetailHtmlOutObj;
                }


                // Reached only when the query succeeded but returned no rows.
                OPDCountDetailHtmlOutObj.StatusCode = 3;
                OPDCountDetailHtmlOutObj.StatusMessage = "No Record Found";
                return OPDCountDetailHtmlOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                OPDCountDetailHtmlOutObj.StatusCode = -1;
                OPDCountDetailHtmlOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return OPDCountDetailHtmlOutObj;
            }
        }

        /// <summary>
        /// HTML counterpart of MISOPDExpenseDetailList: same procedure, with the first result set
        /// rendered and the last row's Total appended after an asterisk.
        /// </summary>
        public async Task<ExpenseDetailHtmlOut> MISOPDExpenseDetailListHtml(ExpenseDetailHtmlIn InObj)
        {
            ExpenseDetailHtmlOut ExpenseDetailHtmlOutObj = new ExpenseDetailHtmlOut();

            string procedure = "[sExamination].[pMobOpdDashBoardExpense]";
            try
            {
                // Here the dates are typed as SqlDbType.Date, whereas the list variant sends the
                // same year-month-day text as VarChar.
                DataTable dtLocation = (await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                                                                          clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                                          clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd")))).Tables[0];


                // As in the count variant, an empty table falls through to status 3.
                if (dtLocation.Rows.Count > 0)
                {
                    // Takes the overall figure from the "Total" column of the final row, the same
                    // way as the count variant; a missing column ends in the -1 path.
                    string totalCount = dtLocation.Rows[dtLocation.Rows.Count - 1]["Total"].ToString();
                    string result = clOnnObj.ConvertDataTableToHTML(dtLocation);
                    ExpenseDetailHtmlOutObj.StatusCode = 1;
                    ExpenseDetailHtmlOutObj.StatusMessage = "Success";
                    // Result layout is the HTML, an asterisk, then the total, for example
                    // "M*1250.00" when the last Total cell holds 1250.00.
                    ExpenseDetailHtmlOutObj.Result = (result + "*" + totalCount);
                    return ExpenseDetailHtmlOutObj;
                }

                ExpenseDetailHtmlOutObj.StatusCode = 3;
                ExpenseDetailHtmlOutObj.StatusMessage = "No Record Found";
                return ExpenseDetailHtmlOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                ExpenseDetailHtmlOutObj.StatusCode = -1;
                ExpenseDetailHtmlOutObj.StatusMessage = "Request failure, please contact to system administrator.";
                return ExpenseDetailHtmlOutObj;
            }
        }




        /// <summary>
        /// Builds, for each store location, the list of employee types with their visit counts by
        /// nesting rows of one result set under the locations of another.
        /// </summary>
        public async Task<MISOPDEmployeeTypeList> MISOPDEmployeeTypeList(MISOPDEmployeeTypeIn InObj)
        {
            MISOPDEmployeeTypeList MISOPDEmployeeTypeListObj = new MISOPDEmployeeTypeList();
            MISOPDEmployeeTypeOut MISOPDEmployeeTypeObj = new MISOPDEmployeeTypeOut();
            List<MISOPDEmployeeTypeOut> ListMISOPDEmployeeTypeOutObj = new List<MISOPDEmployeeTypeOut>();

            List<EmployeeTypeListOut> List = new List<EmployeeTypeListOut>();
            EmployeeTypeListOut sublist = new EmployeeTypeListOut();

            // Replaced by the procedure's result; the initial empty DataSet only matters if the
            // call throws, and the catch returns before it is used.
            DataSet ds = new DataSet();

            string procedure = "[sExamination].[pMobGetEmployeeTypeCountList]";

            try
            {
                #region Get StoreLocation Details

                // pMobGetEmployeeTypeCountList is expected to return two result sets: table 0 with
                // count rows that carry a StoreLocationId, and table 1 with one row per location.
                ds = await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                                                                         clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                                          clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd")));

                // Grouping runs only when table 1 has rows. With no locations the method still
                // passes through to the Success block with an empty list, and the later check
                // turns that into 3.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[1].Rows.Count > 0)
                {
                    // One output entry per location row, in the order the procedure returns the
                    // locations.
                    for (int k = 0; k < ds.Tables[1].Rows.Count; k++)
                    {
                        {
                            MISOPDEmployeeTypeObj = new MISOPDEmployeeTypeOut();
                            // The id goes through text before Convert.ToInt32; a null id becomes
                            // empty text, which throws a FormatException and ends in the -1 path.
                            MISOPDEmployeeTypeObj.StoreLocationId = Convert.ToInt32(ds.Tables[1].Rows[k]["StoreLocationId"].ToString());
                            MISOPDEmployeeTypeObj.StoreLocation = ds.Tables[1].Rows[k]["StoreLocation"].ToString();
                            // Builds a DataTable filter such as "StoreLocationId = 12"; because
                            // the id is an int, the expression compares numbers, and a location
                            // with no count rows gets an empty array.
                            DataRow[] sublistRows = ds.Tables[0].Select("StoreLocationId = " + MISOPDEmployeeTypeObj.StoreLocationId);
                            // A fresh list for each location, so entries never share or accumulate
                            // each other's sub-rows.
                            List = new List<EmployeeTypeListOut>();
                            foreach (DataRow sub in sublistRows)
                            {

                                sublist = new EmployeeTypeListOut();

                                // Reads by column position, not name: the third column of table 0
                                // holds the employee type and the fourth the count, so reordering
                                // the procedure's columns changes what lands here.
                                sublist.EmployeeType = sub.ItemArray[2].ToString();
                                // int.Parse of the text form throws on an empty or non-integer
                                // count, and the whole request then returns -1 instead of a
                                // partial list.
                                sublist.TotalCount = int.Parse(sub.ItemArray[3].ToString());
                                List.Add(sublist);
                            }
                            MISOPDEmployeeTypeObj.EmployeeTypeList = List;
                            ListMISOPDEmployeeTypeOutObj.Add(MISOPDEmployeeTypeObj);
                        }
                    }
                }
                #endregion
                // Marked as success even if no locations were grouped; the empty case is handled
                // after the try block.
                MISOPDEmployeeTypeListObj.StatusCode = 1;
                MISOPDEmployeeTypeListObj.StatusMessage = "Success";
                MISOPDEmployeeTypeListObj.MISOPDEmployeeTypeOut = ListMISOPDEmployeeTypeOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                MISOPDEmployeeTypeListObj.StatusCode = -1;
                MISOPDEmployeeTypeListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return MISOPDEmployeeTypeListObj;
            }

            // An empty location list yields status 3 with the empty list still attached.
            if (ListMISOPDEmployeeTypeOutObj.Count <= 0)
            {
                MISOPDEmployeeTypeListObj.StatusCode = 3;
                MISOPDEmployeeTypeListObj.StatusMessage = "No Record Found";
                return MISOPDEmployeeTypeListObj;
            }
            return MISOPDEmployeeTypeListObj;
        }

        /// <summary>
        /// Returns the employee-type counts as an HTML table by passing the procedure's rows to
        /// getCountListHtml.
        /// </summary>
        public async Task<EmployeeTypeListHtmlOut> MISOPDEmployeeTypeListHtml(EmployeeTypeListHtmlIn InObj)
        {
            EmployeeTypeListHtmlList EmployeeTypeListHtmlObj = new EmployeeTypeListHtmlList();
            EmployeeTypeListHtmlOut objData = new EmployeeTypeListHtmlOut();
            string procedure = "sExamination.pMobGetEmployeeTypeCountListHtml";
            List<EmployeeTypeListHtmlOut> ListEmployeeTypeListHtmlObj = new List<EmployeeTypeListHtmlOut>();
            DataSet ds = new DataSet();

            try
            {
                ds = await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                                                                         clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                                         clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd")));
                // Success is decided on table 0 here, unlike the other HTML methods, which test
                // table 1; table 0 is the table that ends up rendered.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // getCountListHtml always renders Tables[1], so a new DataSet is assembled
                    // with the two source tables in swapped positions, putting the procedure's
                    // first result set at index 1.
                    DataSet ds1 = new DataSet();
                    // Copies are used because a DataTable already owned by one DataSet cannot be
                    // added to another; Copy brings both structure and rows.
                    DataTable dt2 = ds.Tables[1].Copy();
                    // Renaming gives the copies the default names for their new positions, "Table"
                    // at index 0 and "Table1" at index 1, so the two names stay distinct in ds1.
                    dt2.TableName = "Table";
                    DataTable dt1 = ds.Tables[0].Copy();
                    dt1.TableName = "Table1";
                    ds1.Tables.Add(dt2);
                    ds1.Tables.Add(dt1);

                    objData.StatusCode = 1;
                    objData.StatusMessage = "Success";
                    // Any exception while rendering, such as a non-integer count cell, is caught
                    // below and reported as -1.
                    objData.Result = getCountListHtml(ds1);

                    return objData;
                }
                objData.StatusCode = 3;
                objData.StatusMessage = "No Record Found";
                return objData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objData.StatusCode = -1;
                objData.StatusMessage = "Request failure, please contact to system administrator.";
                return objData;
            }

        }
        /// <summary>
        /// Same grouping pattern as MISOPDEmployeeTypeList, but yields visit purposes with their
        /// counts for each store location.
        /// </summary>
        public async Task<MISOPDVisitPurposeList> MISOPDVisitPurposeCountList(MISOPDVisitPurposeIn InObj)
        {
            MISOPDVisitPurposeList MISOPDVisitPurposeListObj = new MISOPDVisitPurposeList();
            MISOPDVisitPurposeOut MISOPDVisitPurposeObj = new MISOPDVisitPurposeOut();
            List<MISOPDVisitPurposeOut> ListMISOPDVisitPurposeOutObj = new List<MISOPDVisitPurposeOut>();

            List<VisitPurposeOPDListOut> List = new List<VisitPurposeOPDListOut>();
            VisitPurposeOPDListOut sublist = new VisitPurposeOPDListOut();

            DataSet ds = new DataSet();

            string procedure = "[sExamination].[pMobGetVisitPurposeCountList]";

            try
            {
                #region Get StoreLocation Details

                // Two result sets are expected: count rows in table 0 and the location list in
                // table 1.
                ds = await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                                                                         clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                          clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                                          clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd")));

                // With no location rows the loop is skipped and the method reports Success with an
                // empty list.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[1].Rows.Count > 0)
                {
                    for (int k = 0; k < ds.Tables[1].Rows.Count; k++)
                    {
                        {
                            MISOPDVisitPurposeObj = new MISOPDVisitPurposeOut();
                            MISOPDVisitPurposeObj.StoreLocationId = Convert.ToInt32(ds.Tables[1].Rows[k]["StoreLocationId"].ToString());
                            MISOPDVisitPurposeObj.StoreLocation = ds.Tables[1].Rows[k]["StoreLocation"].ToString();
                            // Numeric filter on StoreLocationId; every count row of that location
                            // is picked up, in table order.
                            DataRow[] sublistRows = ds.Tables[0].Select("StoreLocationId = " + MISOPDVisitPurposeObj.StoreLocationId);
                            List = new List<VisitPurposeOPDListOut>();
                            foreach (DataRow sub in sublistRows)
                            {

                                sublist = new VisitPurposeOPDListOut();

                                // Here the purpose name is the fourth column and the count the
                                // fifth, one position later than in the employee-type and
                                // disease-system result sets.
                                sublist.VisitPurpose = sub.ItemArray[3].ToString();
                                sublist.TotalCount = int.Parse(sub.ItemArray[4].ToString());
                                List.Add(sublist);
                            }
                            MISOPDVisitPurposeObj.VisitPurposeOPDList = List;
                            ListMISOPDVisitPurposeOutObj.Add(MISOPDVisitPurposeObj);
                        }
                    }
                }
                #endregion
                // This method's result depends on the grouped list only; an empty list still
                // carries code 1.
                MISOPDVisitPurposeListObj.StatusCode = 1;
                MISOPDVisitPurposeListObj.StatusMessage = "Success";
                MISOPDVisitPurposeListObj.MISOPDVisitPurposeOut = ListMISOPDVisitPurposeOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                MISOPDVisitPurposeListObj.StatusCode = -1;
                MISOPDVisitPurposeListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return MISOPDVisitPurposeListObj;
            }

            if (ds == null || ds.Tables.Count < 0)
            {
                MISOPDVisitPurposeListObj.StatusCode = 3;
                MISOPDVisitPurposeListObj.StatusMessage = "No Record Found";
                return MISOPDVisitPurposeListObj;
            }
            return MISOPDVisitPurposeListObj;
        }

        /// <summary>
        /// HTML form of the visit-purpose counts; the procedure's second result set is handed
        /// directly to getCountListHtml.
        /// </summary>
        public async Task<MISOPDVisitPurposeHtmlOut> MISOPDVisitPurposeCountListHtml(MISOPDVisitPurposeHtmlIn InObj)
        {
            MISOPDVisitPurposeHtmlList MISOPDVisitPurposeHtmlListObj = new MISOPDVisitPurposeHtmlList();
            MISOPDVisitPurposeHtmlOut objData = new MISOPDVisitPurposeHtmlOut();
            string procedure = "[sExamination].[pMobGetVisitPurposeCountListHtml]";
            List<MISOPDVisitPurposeHtmlOut> ListMISOPDVisitPurposeHtmlListOutObj = new List<MISOPDVisitPurposeHtmlOut>();
            DataSet ds = new DataSet();

            try
            {
                ds = await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                                                                         clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                        clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                                         clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd")));
                // Table 1 must exist and contain rows; a result with a single table throws on this
                // index and ends in the -1 path.
                if (ds.Tables[1].Rows.Count > 0)
                {
                    objData.StatusCode = 1;
                    objData.StatusMessage = "Success";
                    // No table swapping is needed here because the rendered rows already sit at
                    // index 1.
                    objData.Result = getCountListHtml(ds);

                    return objData;
                }
                objData.StatusCode = 3;
                objData.StatusMessage = "No Record Found";
                return objData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objData.StatusCode = -1;
                objData.StatusMessage = "Request failure, please contact to system administrator.";
                return objData;
            }

        }

        /// <summary>
        /// Produces the disease analysis HTML from table 6 of the shared dashboard data set, with
        /// the layout built by PrintHtmlReportDesisDetails.
        /// </summary>
        public async Task<MISOPDDiseaseAnalysisHtmlOut> MISOPDDiseaseAnalysisListHtml(MISOPDDiseaseAnalysisHtmlIn InObj)
        {
            MISOPDDiseaseAnalysisHtmlOut objData = new MISOPDDiseaseAnalysisHtmlOut();
            DataSet Getds = new DataSet();
            DataSet ds = new DataSet();


            try
            {
                // Only org, location, user and the date range are copied into the dashboard
                // request; the location goes in from InObj.LocationId, while
                // PrintHtmlReportDesisDetails later reads InObj.StoreLocationId.
                MISOPDDashboard ItemObj = new MISOPDDashboard();
                ItemObj.OrgId = InObj.OrgId;
                ItemObj.LocationId = InObj.LocationId;
                ItemObj.UserId = InObj.UserId;

                ItemObj.FromDate = InObj.FromDate;
                ItemObj.ToDate = InObj.ToDate;
                // getCommanMisOpdDashboard returns several tables; this method consumes only one
                // of them.
                Getds = await _MISOPDDashboardDB.getCommanMisOpdDashboard(ItemObj);
                if (Getds.Tables.Count > 0)
                {
                    // Needs at least seven tables; fewer raise an IndexOutOfRangeException, which
                    // the catch turns into -1.
                    DataTable dt = Getds.Tables[6];

                    // The raw InObj, not ItemObj, is passed on, because the renderer needs the
                    // string dates, the StoreLocationId and the SubLocationText.
                    var result = await PrintHtmlReportDesisDetails(dt, InObj);

                    // The renderer emits table markup in both of its branches, so this check
                    // passes whenever it returns normally; status 3 is reached here only when the
                    // data set had no tables at all.
                    if (!string.IsNullOrEmpty(result))
                    {
                        objData.StatusCode = 1;
                        objData.StatusMessage = "Success";
                        objData.Result = result;
                        return objData;
                    }

                }

                objData.StatusCode = 3;
                objData.StatusMessage = "No Record Found";
                return objData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objData.StatusCode = -1;
                objData.StatusMessage = "Request failure, please contact to system administrator.";
                return objData;
            }

        }


        /// <summary>
        /// Renders a matrix: one outer column per column of dt, where the Title column lists the
        /// sub-locations and every other column holds a nested table of counts per disease and
        /// location, with row and column totals. It fetches the disease master list and the detail
        /// counts itself and runs one query per column, and the title query once per dt row when no
        /// location is chosen.
        /// </summary>
        private async Task<string> PrintHtmlReportDesisDetails(DataTable dt, MISOPDDiseaseAnalysisHtmlIn InObj)
        {
            StringBuilder strBuilder = new StringBuilder();

            var FromDate = InObj.FromDate;
            var ToDate = InObj.ToDate;

            // The disease master list is fetched with @rIsObsolete false; its first column
            // supplies the disease labels and its second the DiseaseID used for matching.
            var ddlMasterClTrans = await clOnnObj.getDataSetAsync("DiseaseDetailDataformisGet", CommandType.StoredProcedure, clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,
                                                  false.ToString()), clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,
                                                  InObj.OrgId.ToString()));

            // Every nested table has exactly one column per row of this table, plus the Total
            // column.
            DataTable dtddlMasterClTrans = ddlMasterClTrans.Tables[0];

            // From and To are sent as text. A given date is normalised to year-month-day; an empty
            // one is replaced by the literal text MIN(Ed.ExaminationDate) or
            // MAX(Ed.ExaminationDate).
            string Condition = "", From = "", To = "";
            if (!string.IsNullOrEmpty(FromDate))
            {
                Condition = Condition + "And Ed.ExaminationDate >= @rFromDate";
                // Convert.ToDateTime parses with the current culture; text it cannot read throws a
                // FormatException, which reaches the caller's catch and gives -1.
                var from = Convert.ToDateTime(FromDate);
                From = from.ToString("yyyy-MM-dd");
            }
            else
            {
                Condition = Condition + "And Ed.ExaminationDate >= @rFromDate";
                From = "MIN(Ed.ExaminationDate)";
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                Condition = Condition + " And Ed.ExaminationDate <= @rToDate";
                var to = Convert.ToDateTime(ToDate);
                To = to.ToString("yyyy-MM-dd");
            }
            else
            {
                To = "MAX(Ed.ExaminationDate)";
            }
            // Synchronous call to DiseaseDetailDataGet. Its first table is searched later by
            // StorelocationId, DiseaseSystemId and DiseaseID, and the first item of a matching row
            // is read as the count.
            DataSet ds = clOnnObj.getDataSet("[DiseaseDetailDataGet]", clOnnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, 100, From),
              clOnnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, 100, To), clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int,
              InObj.OrgId.ToString()));

            // Working list of sub-locations: Id is matched against StorelocationId and Name is
            // displayed, while the Total column is never set by the Rows.Add calls here.
            var dtWiseDisease = new DataTable();

            dtWiseDisease.Columns.AddRange(new DataColumn[] { new DataColumn("Id", typeof(long)), new DataColumn("Name", typeof(string)), new DataColumn("Total", typeof(decimal)) });

            // With rows present the full matrix is built; otherwise a header-only table with a "No
            // Record Found" cell is returned.
            if (dt.Rows.Count > 0)
            {
                strBuilder.Append("<table class='table table-striped table-bordered' cellspacing='0' border='1' style='overflow: scroll;width: 700px'; border-collapse: 'collapse'>");
                strBuilder.Append("<tr>");
                // The header row has one cell per column of dt; the Title column is labelled "Sub
                // Location", and every other name is HTML-encoded.
                foreach (DataColumn col in dt.Columns)
                {
                    if (col.ToString() == "Title")
                    {
                        strBuilder.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>Sub Location</b>");
                    }
                    else
                    {
                        strBuilder.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>" + WebUtility.HtmlEncode(col.ColumnName.ToString()) + "</b>");
                    }
                    strBuilder.Append("</td>");
                }
                // Opens the single body row, which holds one cell per column of dt, each
                // containing a nested table.
                strBuilder.Append("<tr>");

                // Columns are processed in dt's order, and dtWiseDisease is filled only when the
                // Title column is reached, so disease columns placed before Title see no
                // sub-location rows and render only their header and total rows.
                foreach (DataColumn col in dt.Columns)
                {
                    // Looks up the disease system whose Title equals this column's name, with
                    // parameters for the title and org; this also runs for the Title column, where
                    // its result goes unused.
                    string dtQr = "select isnull(Id,0) as Id from sExamination.tDiseaseSystemMaster where Title=@rTitle and OrgId=@rOrgId and IsObsolete='0'";
                    DataTable dtDisease = clOnnObj.pgetDataSet(dtQr, clOnnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, 100, col.ColumnName.ToString()),
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString())).Tables[0];

                    // Per-disease column totals for this nested table; each slot starts at 0 and
                    // lines up with a row of the master list.
                    decimal[] dyTotal = new decimal[dtddlMasterClTrans.Rows.Count];

                    strBuilder.Append("<td>");
                    if (col.ToString() != "Title")
                    {
                        if (dtddlMasterClTrans.Rows.Count > 0)
                        {
                            strBuilder.Append("<table class='table table-striped table-bordered' cellspacing='0' border='1';width: 700px'; border-collapse: 'collapse'; style='margin-bottom:1pt;margin-Top:9pt;'>");
                            strBuilder.Append("<tr>");
                            // Header of the nested table: one cell per disease label from the
                            // master list, then a "Total" cell.
                            for (var i = 0; i <= dtddlMasterClTrans.Rows.Count - 1; i++)
                            {
                                strBuilder.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(Convert.ToString(dtddlMasterClTrans.Rows[i][0])) + "</td>");
                            }
                            strBuilder.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>" + "Total" + "</b></td>");
                            // One nested row per sub-location gathered so far in dtWiseDisease, in
                            // insertion order, which keeps these rows aligned with the name list
                            // rendered under Title.
                            for (var j = 0; j <= dtWiseDisease.Rows.Count - 1; j++)
                            {
                                StringBuilder strBuilder1 = new StringBuilder();
                                decimal ty = 0;
                                decimal total = 0;
                                strBuilder.Append("<tr>");
                                for (var i = 0; i <= dtddlMasterClTrans.Rows.Count - 1; i++)
                                {
                                    // The master list's second column must convert to Int32; a
                                    // null there throws and ends in the -1 path.
                                    Int32 DiseaseID = Convert.ToInt32(dtddlMasterClTrans.Rows[i][1]);
                                    long DiseaseSystemId = 0;
                                    // When no system matches the column name, DiseaseSystemId
                                    // stays 0 and the filter below is run with 0.
                                    if (dtDisease.Rows.Count > 0)
                                    {
                                        DiseaseSystemId = Convert.ToInt64(dtDisease.Rows[0][0]);
                                    }

                                    // Filters the detail rows with quoted values, for example
                                    // "StorelocationId = '12' and DiseaseSystemId='3' and
                                    // DiseaseID ='40'"; only the first match is used, and its
                                    // first item is the count.
                                    DataRow[] script1 = ds.Tables[0].Select("StorelocationId = '" + dtWiseDisease.Rows[j][0] + "' and DiseaseSystemId='" + DiseaseSystemId + "' and DiseaseID ='" + DiseaseID + "' ");
                                    if (script1.Length > 0)
                                    {
                                        // The same value is added to the row total, to ty and to
                                        // this disease's column slot, so each count is counted
                                        // once per axis.
                                        total = total + Convert.ToDecimal(script1[0].ItemArray[0]);
                                        ty = ty + Convert.ToDecimal(script1[0].ItemArray[0]);
                                        dyTotal[i] = dyTotal[i] + Convert.ToDecimal(script1[0].ItemArray[0]);
                                        strBuilder.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + script1[0].ItemArray[0] + "</td>");
                                    }
                                    else
                                    {
                                        // A missing combination adds nothing and renders a
                                        // non-breaking space, so the cell still occupies its
                                        // column.
                                        dyTotal[i] = dyTotal[i] + 0;
                                        strBuilder.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + "&nbsp;" + "</td>");
                                    }
                                }
                                // The format "0.#####" drops trailing zeros: 12.50 becomes "12.5",
                                // 3 becomes "3", and up to five decimals are kept.
                                strBuilder.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToDecimal(total).ToString("0.#####") + "</b></td>");
                                strBuilder.Append("</tr>");
                            }
                            // Footer row of the nested table: each disease's column total, then
                            // the grand total, which equals the sum of all the row totals above.
                            strBuilder.Append("<tr>");
                            decimal Total = 0;
                            for (var i = 0; i <= dtddlMasterClTrans.Rows.Count - 1; i++)
                            {
                                Total = Total + dyTotal[i];
                                strBuilder.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + dyTotal[i] + "</td>");
                            }
                            strBuilder.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToDecimal(Total).ToString("0.#####") + "</b></td>");
                            strBuilder.Append("</tr>");
                            strBuilder.Append("</table>");
                        }
                    }
                    else
                    {
                        // For the Title column, a chosen location (StoreLocationId above 0) gives
                        // exactly one sub-location row built from the request's id and
                        // SubLocationText; otherwise the ids are resolved from the titles in dt.
                        if(InObj.StoreLocationId > 0)
                        {

                            dtWiseDisease.Rows.Add(Convert.ToInt64(InObj.StoreLocationId), InObj.SubLocationText);
                        }
                        else
                        {
                            foreach (DataRow dr in dt.Rows)

                            {
                                // Resolves a title to location ids with one query per row of dt;
                                // every matching id is added, so a title shared by two locations
                                // appears twice.
                                string dtQr1 = "select ISNULL(ID,0) from sIp.tStoreLocationMaster where Title =@rTitle";

                                DataTable dtLoc = clOnnObj.pgetDataSet(dtQr1,
                                                                              clOnnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, 100,
                                                                              dr[col.ColumnName].ToString())
                                                                              ).Tables[0];
                                if (dtLoc.Rows.Count > 0)
                                {
                                    for (var i = 0; i <= dtLoc.Rows.Count - 1; i++)
                                    {
                                        dtWiseDisease.Rows.Add(dtLoc.Rows[i][0], dr[col.ColumnName].ToString());
                                    }
                                }
                            }
                        }

                        // Plain name list for the Title column, one row per sub-location in the
                        // same order as the nested count rows.
                        strBuilder.Append("<table>");
                        for (var j = 0; j <= dtWiseDisease.Rows.Count - 1; j++)
                        {
                            strBuilder.Append("<tr>");
                            if ((InObj.StoreLocationId > 0))
                            {
                                strBuilder.Append("<td style='text-align:center;color:black;font-style:bold;padding-left:16pt;'>" + WebUtility.HtmlEncode(Convert.ToString(dtWiseDisease.Rows[j][1])) + "</td>");
                            }
                            else
                            {
                                // With no location chosen, the first name gets 14pt of top padding
                                // and later names 5pt.
                                if (j == 0)
                                {
                                    strBuilder.Append("<td style='text-align:center;color:black;font-style:bold;padding:14pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(Convert.ToString(dtWiseDisease.Rows[j][1])) + "</td>");
                                }
                                else
                                {
                                    strBuilder.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + WebUtility.HtmlEncode(Convert.ToString(dtWiseDisease.Rows[j][1])) + "</td>");

                                }

                            }
                            strBuilder.Append("</tr>");
                        }
                        // A blank row and a bold "Total" row close the name list, facing the
                        // nested tables' header and total rows.
                        strBuilder.Append("<tr>");
                        strBuilder.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + "&nbsp;" + "</td>");
                        strBuilder.Append("</tr>");
                        strBuilder.Append("<tr><td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'><b>" +
                            "Total" + "</b></td></tr>");
                        strBuilder.Append("</table>");
                    }
                    strBuilder.Append("</td>");
                }
                strBuilder.Append("<tr>");
                strBuilder.Append("</tr>");
                strBuilder.Append("</table>");
            }
            else
            {
                // Empty input still yields a table: a header built from dt's column names and one
                // "No Record Found" cell.
                strBuilder.Append("<table class='table table-striped table-bordered' cellspacing='0' border='1' style='width: 100%'; border-collapse: 'collapse'>");
                strBuilder.Append("<tr>");
                Int32 k = 0;
                foreach (DataColumn col in dt.Columns)
                {
                    k = k + 1;
                    strBuilder.Append("<td style='text-align:center;border-right-color: black;background-color:#ddd;color:black;font-style:italic;font-style:bold;padding:10pt 10pt 10pt 10pt;'>" + WebUtility.HtmlEncode(col.ColumnName.ToString()) + "</td>");
                }
                strBuilder.Append("<tr>");

                // k counts dt's columns so the message spans the full width; with four columns the
                // cell gets colspan=4.
                strBuilder.Append("<td colspan=" + k + " style=" + "text-align:center" + ">No Record Found</td>");
                strBuilder.Append("</tr>");
                strBuilder.Append("</table>");
            }



            // Never empty when it returns normally, because both branches append table markup.
            return strBuilder.ToString();
        }

        /// <summary>
        /// Variant of the disease analysis HTML that uses a dedicated procedure and renders its
        /// result with getCountDiseaseAnalysisListHtml.
        /// </summary>
        public async Task<MISOPDDiseaseAnalysisHtmlOut> MISOPDDiseaseAnalysisListHtml1(MISOPDDiseaseAnalysisHtmlIn InObj)
        {
            MISOPDDiseaseAnalysisHtmlOut objData = new MISOPDDiseaseAnalysisHtmlOut();
            string procedure = "[sExamination].[pMobGetDiseaseAnalysisListHtml]";
            DataSet ds = new DataSet();

            try
            {
                // Unlike the other methods, the dates are passed through plain ToString with no
                // format string.
                ds = await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                                                                         clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                        clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString()),
                                                                         clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString()));
                // Requires a second result set with rows; the renderer additionally reads a third
                // one.
                if (ds.Tables[1].Rows.Count > 0)
                {
                    objData.StatusCode = 1;
                    objData.StatusMessage = "Success";
                    objData.Result = getCountDiseaseAnalysisListHtml(ds);

                    return objData;
                }
                objData.StatusCode = 3;
                objData.StatusMessage = "No Record Found";
                return objData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objData.StatusCode = -1;
                objData.StatusMessage = "Request failure, please contact to system administrator.";
                return objData;
            }

        }


        /// <summary>
        /// Builds a location-by-disease table from the third table of the data set: a header row of
        /// disease systems with column spans, then for each location a row of disease names and a
        /// row of their totals.
        /// </summary>
        public string getCountDiseaseAnalysisListHtml(DataSet _EventDS)
        {
            StringBuilder sb = new StringBuilder();
            DataSet ds = _EventDS;
            DataTable dtEvent = ds.Tables[1];
            // Reads Tables[2]; a data set with fewer than three tables throws here, and the caller
            // turns that into -1.
            DataTable Appointment = ds.Tables[2];
            sb.Append("<div style='margin: 10px 10px 10px 10px;'><table class='table table-striped table-bordered' cellspacing='0' border='1' style='overflow: scroll;width: 700px; border-collapse: collapse'>");

            // With no rows only an empty table inside the div is returned.
            if (Appointment.Rows.Count > 0)
            {
                sb.Append("<tr>");
                sb.Append("<th>Location</th>");
                sb.Append("<th></th>");
                // Groups the rows by the DiseseSystem column; LINQ to Objects grouping keeps the
                // order of first appearance, so header groups follow the rows' order.
                var GroupByList = from tables in Appointment.AsEnumerable()
                                  group tables by new
                                  {
                                      DiseseSystem = tables.Field<string>("DiseseSystem"),
                                  }
                                into groupby
                                  select new
                                  {
                                      DiseseSystem = groupby.Key,
                                      Count = groupby.Count()
                                  };
                foreach (var row in GroupByList)
                {
                    // The group size becomes the colspan. For example, rows (L1, Resp, Asthma),
                    // (L1, Resp, Cough) and (L2, Skin, Rash) give a Resp header spanning 2 and a
                    // Skin header spanning 1.
                    var contactName = Convert.ToInt32(row.Count);

                    var DiseaseSyste = row.DiseseSystem.DiseseSystem.ToString();
                    // A group whose system value is the text "StoreLocation" gets no header cell.
                    if (DiseaseSyste.ToString() != "StoreLocation")
                    {
                        sb.Append("<th colspan=" + "'" + contactName + "'" + ">" + WebUtility.HtmlEncode(DiseaseSyste) + "</th>");
                    }
                }
                sb.Append("</tr>");

                // Groups the same rows by StoreLocation to get one block of two rows per location.
                var GroupByList1 = from tables in Appointment.AsEnumerable()
                                   group tables by new
                                   {
                                       StoreLocation = tables.Field<string>("StoreLocation"),
                                   }
                                into groupby
                                   select new
                                   {
                                       StoreLocation = groupby.Key,
                                       Count = groupby.Count()
                                   };


                foreach (var row in GroupByList1)
                {
                    var StoreLoc = row.StoreLocation.StoreLocation.ToString();

                    sb.Append("<tr>");
                    sb.Append("<th>" + WebUtility.HtmlEncode(StoreLoc) + "</th>");
                    sb.Append("<th>Title</th>");
                    // Each location row has one cell for every row of the table, holding the
                    // disease name only where the row belongs to this location, so a column lines
                    // up with its header group only when rows of the same system are contiguous.
                    foreach (DataRow row1 in Appointment.Rows)
                    {
                        var AppointDivId = row1.Field<string>("Disease");
                        var cName = row1.Field<string>("StoreLocation");

                        if (StoreLoc == cName)
                        {
                            sb.Append("<td>" + WebUtility.HtmlEncode(AppointDivId) + "</td>");
                        }
                        else
                        {
                            sb.Append("<td></td>");
                        }
                    }
                    sb.Append("</tr>");
                    sb.Append("<tr>");
                    sb.Append("<th></th>");
                    sb.Append("<th>Total</th>");
                    foreach (DataRow row2 in Appointment.Rows)
                    {
                        // Field<int> requires TotalDisease to be a non-null int column; a null or
                        // another numeric type throws InvalidCastException.
                        var TotalAppointment = row2.Field<int>("TotalDisease");
                        var cName = row2.Field<string>("StoreLocation");

                        // In the example above, L1's total row shows the counts of Asthma and
                        // Cough and leaves the Rash column empty.
                        if (StoreLoc == cName)
                        {
                            sb.Append("<td>" + TotalAppointment + "</td>");
                        }
                        else
                        {
                            sb.Append("<td></td>");
                        }
                    }
                    sb.Append("</tr>");
                }
            }
            sb.Append("</table>");
            // Only the table and the div are closed; nothing else wraps the markup.
            sb.Append("</Div>");
            return sb.ToString();
        }

        /// <summary>
        /// Groups disease analysis rows under their store locations, like the employee-type method,
        /// but copies four fields per row.
        /// </summary>
        public async Task<MISOPDDiseaseAnalysisList> MISOPDDiseaseAnalysisList(MISOPDDiseaseAnalysisIn InObj)
        {
            MISOPDDiseaseAnalysisList MISOPDDiseaseAnalysisList = new MISOPDDiseaseAnalysisList();
            MISOPDDiseaseAnalysisOut objList = new MISOPDDiseaseAnalysisOut();
            List<MISOPDDiseaseAnalysisOut> List = new List<MISOPDDiseaseAnalysisOut>();

            List<DiseaseAnalysiseListOut> sublist = new List<DiseaseAnalysiseListOut>();
            DiseaseAnalysiseListOut subObjList = new DiseaseAnalysiseListOut();

            DataSet ds = new DataSet();

            string procedure = "sExamination.pMobGetDiseaseAnalysisList";

            try
            {
                #region Get StoreLocation Details

                // Two result sets are expected: detail rows in table 0 and the location list in
                // table 1.
                ds = await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                                                                         clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                                          clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd")));

                if (ds != null && ds.Tables.Count > 0 && ds.Tables[1].Rows.Count > 0)
                {
                    for (int k = 0; k < ds.Tables[1].Rows.Count; k++)
                    {
                        {
                            objList = new MISOPDDiseaseAnalysisOut();
                            objList.StoreLocationId = Convert.ToInt32(ds.Tables[1].Rows[k]["StoreLocationId"].ToString());
                            objList.StoreLocation = ds.Tables[1].Rows[k]["StoreLocation"].ToString();
                            // Collects this location's rows from table 0 with a numeric filter on
                            // StoreLocationId.
                            DataRow[] sublistRows = ds.Tables[0].Select("StoreLocationId = " + objList.StoreLocationId);
                            sublist = new List<DiseaseAnalysiseListOut>();
                            foreach (DataRow sub in sublistRows)
                            {

                                subObjList = new DiseaseAnalysiseListOut();

                                // Positional mapping: the fourth column is the location id, the
                                // first the analysis label, the second the disease and the third
                                // the total; the procedure's column order must match.
                                subObjList.StorelocationId = Convert.ToInt32(sub.ItemArray[3]);
                                subObjList.DiseaseAnalysis = sub.ItemArray[0].ToString();
                                subObjList.Disease = sub.ItemArray[1].ToString();
                                // A null or non-integer total throws during conversion and the
                                // whole request returns -1.
                                subObjList.TotalDisease = Convert.ToInt32(sub.ItemArray[2].ToString());
                                sublist.Add(subObjList);
                            }
                            objList.DiseaseAnalysisList = sublist;
                            List.Add(objList);
                        }
                    }
                }
                #endregion
                // Code 1 is reported even when no location rows came back.
                MISOPDDiseaseAnalysisList.StatusCode = 1;
                MISOPDDiseaseAnalysisList.StatusMessage = "Success";
                MISOPDDiseaseAnalysisList.MISOPDDiseaseAnalysisOut = List;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                MISOPDDiseaseAnalysisList.StatusCode = -1;
                MISOPDDiseaseAnalysisList.StatusMessage = "Request failure, please contact to system administrator.";
                return MISOPDDiseaseAnalysisList;
            }

            if (ds == null || ds.Tables.Count < 0)
            {
                MISOPDDiseaseAnalysisList.StatusCode = 3;
                MISOPDDiseaseAnalysisList.StatusMessage = "No Record Found";
                return MISOPDDiseaseAnalysisList;
            }
            return MISOPDDiseaseAnalysisList;
        }


        /// <summary>
        /// Returns health-connect activity counts per location by mapping rows of
        /// pHelthConnectEmplWiseCount onto MISOPDHealthConnectOut.
        /// </summary>
        public async Task<MISOPDHealthConnectList> MISOPDHealthConnectList(MISOPDHealthConnectIn InObj)
        {
            MISOPDHealthConnectList MISOPDHealthConnectListObj = new MISOPDHealthConnectList();
            MISOPDHealthConnectOut MISOPDHealthConnectObj = new MISOPDHealthConnectOut();
            List<MISOPDHealthConnectOut> ListMISOPDHealthConnectOutObj = new List<MISOPDHealthConnectOut>();

            string procedure = "[sExamination].[pHelthConnectEmplWiseCount]";


            try
            {

                // Pairs each displayed label with a property-style name; "SubLocation" is paired
                // with "StoreLocation", not with a name of its own.
                Dictionary<string, string> dict = new Dictionary<string, string>    {
                                                {"SubLocation", "StoreLocation"  },
                                                {"First Aid Training", "FirstAidTraining"  },
                                                {"Health Induction", "HealthInduction"  },
                                                {"Health Tip", "HealthTip"  }
                                                };

                // Hands the pairs to clConn.customMapper for MISOPDHealthConnectOut before the
                // query runs.
                clOnnObj.customMapper<MISOPDHealthConnectOut>(dict);

                // Same user, location, org and date parameters as the other dashboard calls; the
                // rows are materialised with ToList.
                ListMISOPDHealthConnectOutObj = (await clOnnObj.ExecuteSQLAsync<MISOPDHealthConnectOut>(procedure, CommandType.StoredProcedure,
                                                                         clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                                          clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd")))
                                                            ).ToList();


                MISOPDHealthConnectListObj.StatusCode = 1;
                MISOPDHealthConnectListObj.StatusMessage = "Success";
                MISOPDHealthConnectListObj.MISOPDHealthConnectOut = ListMISOPDHealthConnectOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                MISOPDHealthConnectListObj.StatusCode = -1;
                MISOPDHealthConnectListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return MISOPDHealthConnectListObj;
            }

            if (ListMISOPDHealthConnectOutObj.Count < 0)
            {
                MISOPDHealthConnectListObj.StatusCode = 3;
                MISOPDHealthConnectListObj.StatusMessage = "No Record Found";
                return MISOPDHealthConnectListObj;
            }
            return MISOPDHealthConnectListObj;

        }

        /// <summary>
        /// HTML form of the health-connect counts; it calls pMobHelthConnectEmplWiseCount, a
        /// different procedure from the list method, and renders its second result set.
        /// </summary>
        public async Task<MISOPDHealthConnectHtmlOut> MISOPDHealthConnectListHtml(MISOPDHealthConnectHtmlIn InObj)
        {
            MISOPDHealthConnectHtmlList MISOPDHealthConnectHtmlListObj = new MISOPDHealthConnectHtmlList();
            MISOPDHealthConnectHtmlOut objData = new MISOPDHealthConnectHtmlOut();
            string procedure = "[sExamination].[pMobHelthConnectEmplWiseCount]";
            List<MISOPDHealthConnectHtmlOut> ListMISOPDHealthConnectHtmlListOutObj = new List<MISOPDHealthConnectHtmlOut>();
            DataSet ds = new DataSet();
            StringBuilder sb = new StringBuilder();

            try
            {
                ds = await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                                                                         clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                                          clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd")));
                // The rendered table is table 1, so that is the one tested for rows.
                if (ds.Tables[1].Rows.Count > 0)
                {
                    objData.StatusCode = 1;
                    objData.StatusMessage = "Success";
                    objData.Result = getCountListHtml(ds);

                    return objData;
                }
                objData.StatusCode = 3;
                objData.StatusMessage = "No Record Found";
                return objData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objData.StatusCode = -1;
                objData.StatusMessage = "Request failure, please contact to system administrator.";
                return objData;
            }

        }
        /// <summary>
        /// Groups disease-system counts under their store locations, using the same two-table
        /// pattern as the employee-type method.
        /// </summary>
        public async Task<MISOPDDiseaseSystemList> MISOPDDiseaseSystemList(MISOPDDiseaseSystemIn InObj)
        {
            MISOPDDiseaseSystemList MISOPDDiseaseSystemListObj = new MISOPDDiseaseSystemList();
            MISOPDDiseaseSystemOut MISOPDDiseaseSystemObj = new MISOPDDiseaseSystemOut();
            List<MISOPDDiseaseSystemOut> List = new List<MISOPDDiseaseSystemOut>();

            List<DiseaseSystemeListOut> sublist = new List<DiseaseSystemeListOut>();
            DiseaseSystemeListOut sublistObj = new DiseaseSystemeListOut();

            DataSet ds = new DataSet();

            string procedure = "[sExamination].[pMobGetDiseaseSystemList]";

            try
            {

                ds = await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                                clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                    clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd")));

                // With no location rows in table 1, the method still reports Success with an empty
                // list.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[1].Rows.Count > 0)
                {
                    for (int k = 0; k < ds.Tables[1].Rows.Count; k++)
                    {
                        {
                            MISOPDDiseaseSystemObj = new MISOPDDiseaseSystemOut();
                            MISOPDDiseaseSystemObj.StoreLocationId = Convert.ToInt32(ds.Tables[1].Rows[k]["StoreLocationId"].ToString());
                            MISOPDDiseaseSystemObj.StoreLocation = ds.Tables[1].Rows[k]["StoreLocation"].ToString();
                            // Numeric filter for this location's rows in table 0.
                            DataRow[] sublistRows = ds.Tables[0].Select("StoreLocationId = " + MISOPDDiseaseSystemObj.StoreLocationId);
                            sublist = new List<DiseaseSystemeListOut>();
                            foreach (DataRow sub in sublistRows)
                            {

                                sublistObj = new DiseaseSystemeListOut();

                                // Positional mapping: the third column is the disease system and
                                // the fourth its count.
                                sublistObj.DiseaseSystem = sub.ItemArray[2].ToString();
                                sublistObj.TotalCount = int.Parse(sub.ItemArray[3].ToString());
                                sublist.Add(sublistObj);
                            }
                            MISOPDDiseaseSystemObj.DiseaseSystemList = sublist;
                            List.Add(MISOPDDiseaseSystemObj);
                        }
                    }
                }
                // As in the other grouped methods, success does not depend on the list being
                // non-empty.
                MISOPDDiseaseSystemListObj.StatusCode = 1;
                MISOPDDiseaseSystemListObj.StatusMessage = "Success";
                MISOPDDiseaseSystemListObj.MISOPDDiseaseSystemOut = List;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                MISOPDDiseaseSystemListObj.StatusCode = -1;
                MISOPDDiseaseSystemListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return MISOPDDiseaseSystemListObj;
            }

            if (ds == null || ds.Tables.Count < 0)
            {
                MISOPDDiseaseSystemListObj.StatusCode = 3;
                MISOPDDiseaseSystemListObj.StatusMessage = "No Record Found";
                return MISOPDDiseaseSystemListObj;
            }
            return MISOPDDiseaseSystemListObj;
        }

        /// <summary>
        /// HTML form of the disease-system counts; the second result set of its procedure is
        /// rendered by getCountListHtml.
        /// </summary>
        public async Task<MISOPDDiseaseSystemHtmlOut> MISOPDDiseaseSystemListHtml(MISOPDDiseaseSystemHtmlIn InObj)
        {
            MISOPDDiseaseSystemHtmlList MISOPDDiseaseSystemHtmlListObj = new MISOPDDiseaseSystemHtmlList();
            MISOPDDiseaseSystemHtmlOut objData = new MISOPDDiseaseSystemHtmlOut();
            string procedure = "[sExamination].[pMobGetDiseaseSystemListHtml]";
            List<MISOPDDiseaseSystemHtmlOut> ListMISOPDDiseaseSystemHtmlListOutObj = new List<MISOPDDiseaseSystemHtmlOut>();
            DataSet ds = new DataSet();
            StringBuilder sb = new StringBuilder();

            try
            {
                ds = await clOnnObj.getDataSetAsync(procedure, CommandType.StoredProcedure,
                                                                         clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, InObj.UserId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, InObj.StoreLocationId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InObj.OrgId.ToString()),
                                                                         clOnnObj.GetSqlParam("@rFromDate", SqlDbType.Date, InObj.FromDate.ToString("yyyy-MM-dd")),
                                                                          clOnnObj.GetSqlParam("@rToDate", SqlDbType.Date, InObj.ToDate.ToString("yyyy-MM-dd")));
                // Table 1 must contain rows for code 1; otherwise the result is 3.
                if (ds.Tables[1].Rows.Count > 0)
                {
                    objData.StatusCode = 1;
                    objData.StatusMessage = "Success";
                    objData.Result = getCountListHtml(ds);

                    return objData;
                }
                objData.StatusCode = 3;
                objData.StatusMessage = "No Record Found";
                return objData;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                objData.StatusCode = -1;
                objData.StatusMessage = "Request failure, please contact to system administrator.";
                return objData;
            }

        }

        /// <summary>
        /// Renders table 1 of a data set as an HTML grid, where every column other than "Location"
        /// must hold whole numbers. Each row gets a Total cell, and a footer row holds per-column
        /// totals and a grand total.
        /// </summary>
        public string getCountListHtml(DataSet _EventDS)
        {
            StringBuilder sb = new StringBuilder();
            DataSet ds = _EventDS;
            // Only index 1 is rendered; callers put the rows to show at that position, and
            // MISOPDEmployeeTypeListHtml swaps its tables to meet this rule.
            DataTable dtEvent = ds.Tables[1];
            // With no rows, only the closing tags below are emitted, not a full table.
            if (dtEvent.Rows.Count > 0)
            {
                sb.Append("<div style='margin: 10px 10px 10px 10px;'><table class='table table-striped table-bordered' cellspacing='0' border='1' style='overflow: scroll;width: 700px; border-collapse: collapse'>");
                sb.Append("<tr>");
                // The header follows the table's own column order, renaming "Location" to "Sub
                // Location" and encoding the other names.
                foreach (DataColumn column in dtEvent.Columns)
                {
                    if (column.ToString() == "Location")
                    {
                        sb.Append("<th>Sub Location</th>");
                    }
                    else
                    {
                        sb.Append("<th>" + WebUtility.HtmlEncode(column.ColumnName.ToString()) + "</th>");
                    }
                }
                // Extra header cell for the per-row total appended after the data columns.
                sb.Append("<th>Total</th>");
                sb.Append("</tr>");
                for (int k = 0; k < dtEvent.Rows.Count; k++)
                {
                    // Reset for every row, so each row's total covers only its own cells.
                    Int32 rowWiseTotal = 0;
                    sb.Append("<tr>");

                    foreach (DataColumn column in dtEvent.Columns)
                    {
                        sb.Append("<td>");

                        // Every cell, including Location, is written HTML-encoded; a database null
                        // prints as empty text.
                        sb.Append(WebUtility.HtmlEncode(dtEvent.Rows[k][column.ColumnName].ToString()) + "</td>");

                        // Location and empty cells are left out of the sum; a database null turns
                        // into empty text here and is skipped the same way.
                        if (column.ColumnName != "Location" && (dtEvent.Rows[k][column.ColumnName].ToString()) != null && (dtEvent.Rows[k][column.ColumnName].ToString()) != "")
                        {
                            // Int32.Parse rejects decimals or other text such as "2.5", and the
                            // resulting FormatException reaches the calling method's catch, which
                            // returns -1. For a row with Location A, X = 2 and Y = 3, the row
                            // total is 5.
                            rowWiseTotal += Int32.Parse(dtEvent.Rows[k][column.ColumnName].ToString());
                        }

                    }

                    sb.Append("<td>" + rowWiseTotal + "</td>");
                    sb.Append("</tr>");
                }
                // Footer row: a "Total" label takes the first cell, so the totals line up with the
                // header only when Location is the first column.
                sb.Append("<tr>");
                sb.Append("<td>Total</td>");

                Int32 Maintotal = 0;
                foreach (DataColumn column in dtEvent.Columns)
                {
                    // Column total across all rows, built the same way as the row totals and
                    // skipping empty cells.
                    Int32 total = 0;
                    if (column.ColumnName != "Location")
                    {
                        for (Int32 k = 0; k < ds.Tables[1].Rows.Count; k++)
                        {
                            if (dtEvent.Rows[k][column.ColumnName].ToString() != null && (dtEvent.Rows[k][column.ColumnName].ToString()) != "")
                            {
                                total += Int32.Parse(dtEvent.Rows[k][column.ColumnName].ToString());

                            }
                        }
                        // The grand total sums the column totals; with rows A (2, 3) and B (4, 1),
                        // the columns give 6 and 4 and the grand total is 10, the same as the sum
                        // of the row totals 5 and 5.
                        Maintotal = Maintotal + total;
                        sb.Append("<td>" + total + "</td>");
                    }
                }

                // Closing cell of the footer holds the grand total, under the header's Total
                // column.
                sb.Append("<td>" + Maintotal + "</td>");
            }



            sb.Append("</tr>");

            sb.Append("</table>");
            sb.Append("</Div>");
            // The result always opens with the div only when rows exist, but always ends with the
            // closing row, table and div tags.
            return sb.ToString();
        }





    }
}
