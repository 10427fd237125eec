/*
 * Serves the health-index and examination parts of a dashboard as POST handlers that answer with
 * JSON. Helpers run stored procedures on the shared Conn, and static builders turn a DataTable
 * into an HTML table with a Total row. The location handler awaits HealthIndexDS and then
 * EmployeeNonParameterCountDS, which parse the same name/value body under the same Session
 * IsFromGlobal switch, and copies three counts into the health rows by matching SLId to OrgId. The
 * other handlers build a dashboard model for the requested package and read fixed positions of its
 * DashboardData. In the builders, each counted cell adds a (position, value) pair to a scratch
 * table, and the Total row sums or averages those pairs.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.Portal;
using System.Data;
using System.Text;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Framework.UtilityBE;
using Serilog;
namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        #region HealthIndex
        #region GetHealthIndexCount
        public async Task<JsonResult> OnPostTargetGroupCount([FromBody] object _str)
        {
            var healthmisviewmodel = (HealthMisViewModel)await GetHealthMis(_str);
            HealthMisViewModel objHealthMisViewModel = GetHealthMisAPIDashboardConfiguration(healthmisviewmodel.searchObj.HealthPackageId);
            objHealthMisViewModel.searchObj.IndicatorLabels = await GetIndicatorLabels();
            var ds = objHealthMisViewModel.DashboardData;
            string html = "";
            return new JsonResult(html);
        }
        #endregion GetHealthIndexCount
        #region LocationWiseHealthAnalysis
        /// <summary>
        /// Returns the second table of the health-index DataSet as a JSON array: one row per
        /// location, with three count columns merged in from the non-parameter count DataSet. Both
        /// DataSets come from helpers that open and close the same Conn, so they are awaited one
        /// after the other; running them at once would open an already open connection. Any
        /// exception is logged and answered with an empty JSON string, and the response status
        /// stays a success. That includes a health DataSet with fewer than two tables, where the
        /// Tables[1] access throws.
        /// </summary>
        public async Task<JsonResult> OnPostLocationWiseHealthAnalysis([FromBody] object _str)
        {
            try
            {
                // Both helpers parse the same request body, so the rows being joined were fetched
                // with identical dates, LspSLId, EmployerId and CompanyID.
                DataSet ds = await HealthIndexDS(_str);
                var dscnt = await EmployeeNonParameterCountDS(_str);
                if (ds != null && ds.Tables.Count > 1)
                {
                    var dtLocationWiseHealthAnalysis = ds.Tables[1];
                    // The three added columns are typed as string, so the integer 0 and the copied
                    // counts are stored as their text forms, and that is how they appear in the
                    // JSON.
                    dtLocationWiseHealthAnalysis.Columns.Add("TotalExaminedEmployee", typeof(string));
                    dtLocationWiseHealthAnalysis.Columns.Add("Generated", typeof(string));
                    dtLocationWiseHealthAnalysis.Columns.Add("NotGenerated", typeof(string));
                    for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                    {
                        // Every row starts at 0, so a location with no matching count row, or a
                        // count DataSet with fewer tables, still reports 0 rather than an empty
                        // cell.
                        ds.Tables[1].Rows[i]["TotalExaminedEmployee"] = 0;
                        ds.Tables[1].Rows[i]["Generated"] = 0;
                        ds.Tables[1].Rows[i]["NotGenerated"] = 0;
                        // Count table 0 feeds Generated, table 1 feeds NotGenerated and table 2
                        // feeds TotalExaminedEmployee. Each lookup is guarded by the table count,
                        // so a shorter count DataSet leaves the remaining columns at 0.
                        if (dscnt.Tables.Count > 0)
                        {
                            // DataTable.Select takes a filter expression, so the OrgId is wrapped
                            // in single quotes and any quote inside it is doubled to stay a valid
                            // literal. For example, an OrgId of A'B becomes the filter SLId =
                            // 'A''B'.
                            DataRow[] dr = dscnt.Tables[0].Select("SLId = '" + (ds.Tables[1].Rows[i]["OrgId"]).ToString().Replace("'", "''") + "'");
                            if (dr != null && dr.Length > 0)
                            {
                                // Only the first matching row is used, and the count is taken from
                                // its third value by position. The procedure's column order is
                                // therefore part of the contract, and further rows with the same
                                // SLId are ignored.
                                ds.Tables[1].Rows[i]["Generated"] = dr[0].ItemArray[2];
                            }
                        }
                        if (dscnt.Tables.Count > 1)
                        {
                            // Same lookup against the second count table; its third value becomes
                            // NotGenerated.
                            DataRow[] dr = dscnt.Tables[1].Select("SLId = '" + (ds.Tables[1].Rows[i]["OrgId"]).ToString().Replace("'", "''") + "'");
                            if (dr != null && dr.Length > 0)
                            {
                                ds.Tables[1].Rows[i]["NotGenerated"] = dr[0].ItemArray[2];
                            }
                        }
                        if (dscnt.Tables.Count > 2)
                        {
                            // Same lookup against the third count table; its third value becomes
                            // TotalExaminedEmployee.
                            DataRow[] dr = dscnt.Tables[2].Select("SLId = '" + (ds.Tables[1].Rows[i]["OrgId"]).ToString().Replace("'", "''") + "'");
                            if (dr != null && dr.Length > 0)
                            {
                                ds.Tables[1].Rows[i]["TotalExaminedEmployee"] = dr[0].ItemArray[2];
                            }
                        }
                    }
                }
                // The serialized table carries every column returned by the health procedure's
                // second result set, plus the three columns added above.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[1], false));
            }
            catch (Exception ex)
            {
                // The exception message doubles as the log template. Only the empty string tells
                // the caller that something failed.
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #endregion LocationWiseHealthAnalysis
        #region GetHealthIndex
        /// <summary>
        /// Runs SP_GetLocationWiseNonParameterAssesmentcount with filters taken from the request
        /// body and returns the loaded DataSet. When Session IsFromGlobal is missing, no query runs
        /// and an empty DataSet comes back. When it is YES in any letter case, package, location
        /// and sub-location are sent as 0. Otherwise the package comes from the body and the
        /// location ids come from a new EmployeeSelectionCriteria. When the first table has rows,
        /// it is also handed to SaveTargetEmployeeList, so this method writes as well as reads.
        /// </summary>
        public async Task<DataSet> EmployeeNonParameterCountDS(object _str)
        {
            // Both dates default to the current moment. After widening below, a body without
            // STARTDTP or ENDDTP queries the current day only.
            DateTime startdate = DateTime.Now;
            DateTime enddate = DateTime.Now;
            DataSet ds = new DataSet();
            string Lang;
            // Every id defaults to 0 and stays 0 when the body omits it; that 0 is passed to the
            // procedure as is.
            int LspSLId = 0;
            int CompanyID = 0;
            int EmployerId = 0;
            int PackageId = 0;
            DateTime idate;
            DateTime odate;
            // A null session value skips both branches, and the method returns the empty DataSet
            // created above.
            if ((Session["IsFromGlobal"]) != null)
            {
                // The value is compared after ToUpper, so Yes, yes and YES all take the global
                // branch; any other value takes the else branch.
                if ((Session["IsFromGlobal"]).ToString().ToUpper() == "YES")
                {
                    // A non-null object always has a non-empty type name, so parsing runs for any
                    // non-null body.
                    if (!string.IsNullOrEmpty((_str).GetType().ToString()))
                    {
                        // The body is read dynamically. Its first element must have a Length and
                        // items that expose Name and Value, or the runtime binder throws. Names
                        // are trimmed and upper-cased before matching, so " startDtp " sets
                        // startdate. Unknown names are ignored, and a repeated name keeps its last
                        // value.
                        dynamic json = _str;
                        var res = json[0];
                        for (var i = 0; i < res.Length; i++)
                        {
                            if (res[i].Name.Trim().ToUpper() == "STARTDTP") { startdate = Convert.ToDateTime(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "ENDDTP") { enddate = Convert.ToDateTime(res[i].Value); }
                            // A value that Convert.ToInt32 cannot convert throws here. The
                            // exception leaves this method and reaches the calling handler.
                            if (res[i].Name.Trim().ToUpper() == "LSPSLID") { LspSLId = Convert.ToInt32(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "COMPANYID") { CompanyID = Convert.ToInt32(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "EMPLOYERID") { EmployerId = Convert.ToInt32(res[i].Value); }
                            // PACKAGEID is the only entry that maps a null Value to 0 before
                            // converting.
                            if (res[i].Name.Trim().ToUpper() == "PACKAGEID") { if (res[i].Value == null) { PackageId = 0; } else { PackageId = Convert.ToInt32(res[i].Value); } }
                        }
                    }
                    // The dates are widened to whole days in local time. A start at 14:20 becomes
                    // 00:00:00 of that day, and an end at 09:05 becomes 23:59:59 of its day, so
                    // both end days are fully included.
                    startdate = new DateTime(startdate.Year, startdate.Month, startdate.Day, 0, 0, 0, DateTimeKind.Local);
                    enddate = new DateTime(enddate.Year, enddate.Month, enddate.Day, 23, 59, 59, DateTimeKind.Local);
                    idate = startdate;
                    odate = enddate;
                    // The command uses the page's shared Conn. Conn must be closed on entry,
                    // because opening an already open SqlConnection throws
                    // InvalidOperationException; it is closed again after loading.
                    using (var command = new SqlCommand("SP_GetLocationWiseNonParameterAssesmentcount", Conn))
                    {
                        command.Connection = Conn;
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@p_fromdate", startdate);
                        command.Parameters.AddWithValue("@p_todate", enddate);
                        command.Parameters.AddWithValue("@p_lspid", LspSLId);
                        command.Parameters.AddWithValue("@p_healthpackageid", 0);
                        command.Parameters.AddWithValue("@p_locationid", 0);
                        command.Parameters.AddWithValue("@p_subLocationid", 0);
                        command.Parameters.AddWithValue("@p_employerid", EmployerId);
                        command.Parameters.AddWithValue("@p_companyid", CompanyID);
                        // Convert.ToInt32 turns clConnObj.Timeout into the command timeout in
                        // seconds. A non-numeric value throws before the connection is opened.
                        command.CommandTimeout = Convert.ToInt32(clConnObj.Timeout);
                        await Conn.OpenAsync();
                        command.ExecuteNonQuery();
                        // DataSet.Load puts the procedure's result into a table named
                        // dsHealthPackageVisitData. LoadOption.OverwriteChanges writes each loaded
                        // value as both the current and the original version.
                        ds.Load(command.ExecuteReader(), LoadOption.OverwriteChanges, "dsHealthPackageVisitData");
                        await Conn.CloseAsync();
                        // Only a first table with at least one row is passed on for saving; an
                        // empty result skips the save and is returned as is.
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                try
                                {
                                    // SaveTargetEmployeeList receives the whole first table. Any
                                    // exception it throws is logged and dropped, so the query
                                    // result still reaches the caller.
                                    Data.HealthPakageRegistrations obDataHealthPakageRegistrations = new Data.TblHealthPakageRegistrations();
                                    string message = string.Empty;
                                    obDataHealthPakageRegistrations.SaveTargetEmployeeList(ds.Tables[0]);
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex, ex.Message);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The non-global branch awaits FillParameterMastersAsync and stores Counsellor
                    // in Session CustomReportType on every call. That value is read back below
                    // into the selection criteria.
                    await FillParameterMastersAsync();
                    Session["CustomReportType"] = "Counsellor";
                    // Both dates are reset to the current moment, so a body without date entries
                    // yields the current day's range.
                    startdate = DateTime.Now;
                    enddate = DateTime.Now;
                    if (!string.IsNullOrEmpty((_str).GetType().ToString()))
                    {
                        dynamic json = _str;
                        var res = json[0];
                        for (var i = 0; i < res.Length; i++)
                        {
                            if (res[i].Name.Trim().ToUpper() == "STARTDTP") { startdate = Convert.ToDateTime(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "ENDDTP") { enddate = Convert.ToDateTime(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "LSPSLID") { LspSLId = Convert.ToInt32(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "COMPANYID") { CompanyID = Convert.ToInt32(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "EMPLOYERID") { EmployerId = Convert.ToInt32(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "PACKAGEID") { if (res[i].Value == null) { PackageId = 0; } else { PackageId = Convert.ToInt32(res[i].Value); } }
                        }
                    }
                    startdate = new DateTime(startdate.Year, startdate.Month, startdate.Day, 0, 0, 0, DateTimeKind.Local);
                    enddate = new DateTime(enddate.Year, enddate.Month, enddate.Day, 23, 59, 59, DateTimeKind.Local);
                    // Lang comes from the Language cookie and is null when the cookie is absent.
                    Lang = Request.Cookies["Language"];
                    // A fresh criteria object is created on each call. The location and
                    // sub-location ids sent below are whatever this object holds, not values from
                    // the body.
                    EmployeeSelectionCriteria _EmployeeSelectionCriteria = new();
                    // LanguageCode is filled from the cookie only when the new object has none.
                    if ((_EmployeeSelectionCriteria == null) || (_EmployeeSelectionCriteria.LanguageCode == null))
                    {
                        _EmployeeSelectionCriteria.LanguageCode = Lang;
                    }
                    idate = startdate;
                    odate = enddate;
                    // CustomReportType was stored in the session just above, so this read gets
                    // Counsellor.
                    _EmployeeSelectionCriteria.CustomReportType = Session["CustomReportType"].ToString();
                    _EmployeeSelectionCriteria.Designation = ddldesignation.Text;
                    using (var command = new SqlCommand("SP_GetLocationWiseNonParameterAssesmentcount", Conn))
                    {
                        command.Connection = Conn;
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@p_fromdate", idate);
                        command.Parameters.AddWithValue("@p_todate", odate);
                        command.Parameters.AddWithValue("@p_lspid", LspSLId);
                        // Unlike the global branch, this branch passes the body's PACKAGEID, so
                        // only here does the package narrow the counts.
                        command.Parameters.AddWithValue("@p_healthpackageid", PackageId);
                        // Convert.ToInt32 turns the criteria's ids into integers for the
                        // procedure; a null reference converts to 0.
                        command.Parameters.AddWithValue("@p_locationid", System.Convert.ToInt32(_EmployeeSelectionCriteria.LocationId));
                        command.Parameters.AddWithValue("@p_subLocationid", System.Convert.ToInt32(_EmployeeSelectionCriteria.SubLocationId));
                        command.Parameters.AddWithValue("@p_employerid", EmployerId);
                        command.Parameters.AddWithValue("@p_companyid", CompanyID);
                        
                        command.CommandTimeout = Convert.ToInt32(clConnObj.Timeout);
                        await Conn.OpenAsync();
                        command.ExecuteNonQuery();
                        ds.Load(command.ExecuteReader(), LoadOption.OverwriteChanges, "dsHealthPackageVisitData");
                        await Conn.CloseAsync();
                        // Same save step as the global branch: failures are logged, and the
                        // DataSet is still returned.
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                try
                                {
                                    Data.HealthPakageRegistrations obDataHealthPakageRegistrations = new Data.TblHealthPakageRegistrations();
                                    string message = string.Empty;
                                    obDataHealthPakageRegistrations.SaveTargetEmployeeList(ds.Tables[0]);
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex, ex.Message);
                                }
                            }
                        }
                    }
                }
            }

            // This is either the loaded DataSet or the empty one created at the start when
            // IsFromGlobal is missing.
            return ds;
        }
        /// <summary>
        /// Same flow as EmployeeNonParameterCountDS, but runs SP_GetLocationwiseEmployeehealthdata.
        /// OnPostLocationWiseHealthAnalysis reads its second table as the per-location rows keyed
        /// by OrgId. This method also saves a non-empty first table through SaveTargetEmployeeList,
        /// so one location request can save through both helpers.
        /// </summary>
        public async Task<DataSet> HealthIndexDS(object _str)
        {
            // The defaults mirror the count helper: the current day for both dates and 0 for every
            // id.
            DateTime startdate = DateTime.Now;
            DateTime enddate = DateTime.Now;
            DataSet ds = new DataSet();
            string Lang;
            int LspSLId = 0;
            int CompanyID = 0;
            int EmployerId = 0;
            int PackageId = 0;
            DateTime idate;
            DateTime odate;
            // Without IsFromGlobal in the session, nothing is queried and the caller gets an empty
            // DataSet. The location handler then fails on the missing second table and returns an
            // empty response.
            if ((Session["IsFromGlobal"]) != null)
            {
                if ((Session["IsFromGlobal"]).ToString().ToUpper() == "YES")
                {
                    if (!string.IsNullOrEmpty((_str).GetType().ToString()))
                    {
                        // This uses the same dynamic name/value parsing as the count helper. Keep
                        // the two in step, because the location handler joins their results and
                        // expects identical filters.
                        dynamic json = _str;
                        var res = json[0];
                        for (var i = 0; i < res.Length; i++)
                        {
                            if (res[i].Name.Trim().ToUpper() == "STARTDTP") { startdate = Convert.ToDateTime(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "ENDDTP") { enddate = Convert.ToDateTime(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "LSPSLID") { LspSLId = Convert.ToInt32(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "COMPANYID") { CompanyID = Convert.ToInt32(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "EMPLOYERID") { EmployerId = Convert.ToInt32(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "PACKAGEID") { if (res[i].Value == null) { PackageId = 0; } else { PackageId = Convert.ToInt32(res[i].Value); } }
                        }
                    }
                    // These are the same whole-day local bounds as in the count helper, so both
                    // result sets cover the same range.
                    startdate = new DateTime(startdate.Year, startdate.Month, startdate.Day, 0, 0, 0, DateTimeKind.Local);
                    enddate = new DateTime(enddate.Year, enddate.Month, enddate.Day, 23, 59, 59, DateTimeKind.Local);
                    idate = startdate;
                    odate = enddate;
                    // In the global branch, package, location and sub-location are sent as 0, so
                    // the rows cover all of them for the chosen dates and ids.
                    using (var command = new SqlCommand("SP_GetLocationwiseEmployeehealthdata", Conn))
                    {
                        command.Connection = Conn;
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@p_fromdate", startdate);
                        command.Parameters.AddWithValue("@p_todate", enddate);
                        command.Parameters.AddWithValue("@p_lspid", LspSLId);
                        command.Parameters.AddWithValue("@p_healthpackageid", 0);
                        command.Parameters.AddWithValue("@p_locationid", 0);
                        command.Parameters.AddWithValue("@p_sublocationId", 0);
                        command.Parameters.AddWithValue("@p_Employerid", EmployerId);
                        command.Parameters.AddWithValue("@p_companyid", CompanyID);
                        command.CommandTimeout = Convert.ToInt32(clConnObj.Timeout);
                        // The shared Conn must be closed here as well; it is opened and closed
                        // inside this block.
                        await Conn.OpenAsync();
                        command.ExecuteNonQuery();
                        ds.Load(command.ExecuteReader(), LoadOption.OverwriteChanges, "dsHealthPackageVisitData");
                        await Conn.CloseAsync();
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                try
                                {
                                    Data.HealthPakageRegistrations obDataHealthPakageRegistrations = new Data.TblHealthPakageRegistrations();
                                    string message = string.Empty;
                                    // A failed save is logged and does not stop the DataSet from
                                    // being returned.
                                    obDataHealthPakageRegistrations.SaveTargetEmployeeList(ds.Tables[0]);
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex, ex.Message);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The non-global branch refreshes the masters and resets the report type to
                    // Counsellor before it reads the body.
                    await FillParameterMastersAsync();
                    Session["CustomReportType"] = "Counsellor";
                    startdate = DateTime.Now;
                    enddate = DateTime.Now;
                    if (!string.IsNullOrEmpty((_str).GetType().ToString()))
                    {
                        dynamic json = _str;
                        var res = json[0];
                        for (var i = 0; i < res.Length; i++)
                        {
                            if (res[i].Name.Trim().ToUpper() == "STARTDTP") { startdate = Convert.ToDateTime(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "ENDDTP") { enddate = Convert.ToDateTime(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "LSPSLID") { LspSLId = Convert.ToInt32(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "COMPANYID") { CompanyID = Convert.ToInt32(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "EMPLOYERID") { EmployerId = Convert.ToInt32(res[i].Value); }
                            if (res[i].Name.Trim().ToUpper() == "PACKAGEID") { if (res[i].Value == null) { PackageId = 0; } else { PackageId = Convert.ToInt32(res[i].Value); } }
                        }
                    }
                    startdate = new DateTime(startdate.Year, startdate.Month, startdate.Day, 0, 0, 0, DateTimeKind.Local);
                    enddate = new DateTime(enddate.Year, enddate.Month, enddate.Day, 23, 59, 59, DateTimeKind.Local);
                    Lang = Request.Cookies["Language"];
                    // Location and sub-location ids come from this new criteria object, not from
                    // the body.
                    EmployeeSelectionCriteria _EmployeeSelectionCriteria = new();
                    if ((_EmployeeSelectionCriteria == null) || (_EmployeeSelectionCriteria.LanguageCode == null))
                    {
                        _EmployeeSelectionCriteria.LanguageCode = Lang;
                    }
                    //get Location/SubLocation & Designation WiseDate Information
                    idate = startdate;
                    odate = enddate;
                    _EmployeeSelectionCriteria.CustomReportType = Session["CustomReportType"].ToString();
                    _EmployeeSelectionCriteria.Designation = ddldesignation.Text;
                    using (var command = new SqlCommand("SP_GetLocationwiseEmployeehealthdata", Conn))
                    {
                        command.Connection = Conn;
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@p_fromdate", idate);
                        command.Parameters.AddWithValue("@p_todate", odate);
                        command.Parameters.AddWithValue("@p_lspid", LspSLId);
                        // Here the body's PACKAGEID is passed, while the global branch always
                        // sends 0.
                        command.Parameters.AddWithValue("@p_healthpackageid", PackageId);
                        command.Parameters.AddWithValue("@p_locationid", System.Convert.ToInt32(_EmployeeSelectionCriteria.LocationId));
                        command.Parameters.AddWithValue("@p_sublocationId", System.Convert.ToInt32(_EmployeeSelectionCriteria.SubLocationId));
                        command.Parameters.AddWithValue("@p_Employerid", EmployerId);
                        command.Parameters.AddWithValue("@p_companyid", CompanyID);
                        command.CommandTimeout = Convert.ToInt32(clConnObj.Timeout);
                        await Conn.OpenAsync();
                        command.ExecuteNonQuery();
                        ds.Load(command.ExecuteReader(), LoadOption.OverwriteChanges, "dsHealthPackageVisitData");
                        await Conn.CloseAsync();
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                try
                                {
                                    Data.HealthPakageRegistrations obDataHealthPakageRegistrations = new Data.TblHealthPakageRegistrations();
                                    string message = string.Empty;
                                    obDataHealthPakageRegistrations.SaveTargetEmployeeList(ds.Tables[0]);
                                }
                                catch (Exception ex)
                                {
                                    Log.Error(ex, ex.Message);
                                }
                            }
                        }
                    }
                }
            }

            // The caller reads the per-location data by table position, index 1, so the
            // procedure's result order matters.
            return ds;
        }
        #endregion GetHealthIndex
        #endregion HealthIndex
        #region DiagnosisTracker
        /// <summary>
        /// Builds the dashboard model for the requested health package. It sets
        /// CounsellingDescription to the pre- and post-counselling assigned counts joined by " / ",
        /// so 12 and 7 give "12 / 7". The model is wrapped in an HtmlPrinter and returned as JSON.
        /// DashboardData needs a first table with at least one row; otherwise the indexer throws
        /// and the exception leaves the handler.
        /// </summary>
        public async Task<JsonResult> OnPostDiagnosisTracker([FromBody] object _str)
        {
            // GetHealthMis turns the request body into a view model; here only its
            // searchObj.HealthPackageId is read, to pick the dashboard configuration.
            var healthmisviewmodel = (HealthMisViewModel)await GetHealthMis(_str);
            HealthMisViewModel objHealthMisViewModel = GetHealthMisAPIDashboardConfiguration(healthmisviewmodel.searchObj.HealthPackageId);
            // A DBNull count becomes an empty string through ToString, which leaves one side of
            // the slash blank.
            objHealthMisViewModel.CounsellingDescription = objHealthMisViewModel.DashboardData.Tables[0].Rows[0]["PreCounselingAssignedEmployee"].ToString() + " / " + objHealthMisViewModel.DashboardData.Tables[0].Rows[0]["postcounselingAssignedEmployee"].ToString();
            var _htmlPrinter = new LordeFen.Core.Common.HtmlPrinter
            {
                HtmlViewModel = objHealthMisViewModel
            };
            return new JsonResult(_htmlPrinter);
        }
        #endregion DiagnosisTracker

        public async Task<DataSet> NotGenerated(object _str)
        {
            DataSet ds = new DataSet();
            return ds;
        }
        #region CounsellorCounter
        #region GroupAssignedToCounsellor
        public async Task<DataSet> Generated(object _str)
        {
            DataSet ds = new DataSet();
            return ds;
        }
        #endregion GroupAssignedToCounsellor
        #endregion CounsellorCounter
        #region Examination
        #region StatusCounts
        /// <summary>
        /// Copies four values, as text, from the first row of the first dashboard table into an
        /// EmployeeExaminationStatusCounter and returns it as JSON. Property names differ from
        /// column names: Created feeds TotalConsultations, NonParametricAssesment feeds
        /// NonParameterAssesment, Completed feeds DrawAssessment and Issued feeds Issued. A DBNull
        /// cell becomes an empty string, while a missing table, row or column throws.
        /// </summary>
        public async Task<JsonResult> OnPostStatusCount([FromBody] object _str)
        {
            var healthmisviewmodel = (HealthMisViewModel)await GetHealthMis(_str);
            HealthMisViewModel objHealthMisViewModel = GetHealthMisAPIDashboardConfiguration(healthmisviewmodel.searchObj.HealthPackageId);
            EmployeeExaminationStatusCounter scounter = new()
            {
                TotalConsultations = objHealthMisViewModel.DashboardData.Tables[0].Rows[0]["Created"].ToString(),
                NonParameterAssesment = objHealthMisViewModel.DashboardData.Tables[0].Rows[0]["NonParametricAssesment"].ToString(),
                DrawAssessment = objHealthMisViewModel.DashboardData.Tables[0].Rows[0]["Completed"].ToString(),
                Issued = objHealthMisViewModel.DashboardData.Tables[0].Rows[0]["Issued"].ToString()
            };
            return new JsonResult(scounter);
        }
        #endregion StatusCounts
        #region ExaminationByProfessional
        //Cardiac
        //Radiology
        //Peripheral Vascular
        //Otology Assessment
        //Spirometry
        //Mental Health
        //Musculoskeletal Assessment
        //Eye Fitness
        public async Task<JsonResult> OnPostExaminationcounsellingCount([FromBody] object _str)
        {
            // Returns an HTML fragment of table rows without a table element: a header row, a
            // section row, and one row per examination type. Labels are the model's lang strings
            // upper-cased, so a null label throws. Counts are read by column name from the first
            // row of DashboardData table 3, so that table must exist with a row and all eight
            // columns.
            var healthmisviewmodel = (HealthMisViewModel)await GetHealthMis(_str);
            HealthMisViewModel objHealthMisViewModel = GetHealthMisAPIDashboardConfiguration(healthmisviewmodel.searchObj.HealthPackageId);
            StringBuilder sb = new();
            // The header and section rows use the language labels, but the literal Done: prefix in
            // the count cells is not localized.
            sb.Append(@"<tr><th>" + objHealthMisViewModel.lang.Visits.ToUpper() + "</th><th>" + objHealthMisViewModel.lang.Status.ToUpper() + "</th></tr>");
            sb.Append(@"<tr><td><b><u>" + objHealthMisViewModel.lang.ExamUnderProfessional.ToUpper() + "</b></u></td><td></td></tr>");
            // A DBNull count is concatenated as an empty string, which gives Done: with no number
            // after it.
            sb.Append(@"<tr><td>" + objHealthMisViewModel.lang.Cardiac.ToUpper() + "</td><td><b>Done:" + objHealthMisViewModel.DashboardData.Tables[3].Rows[0]["Cardiac"] + "</b></td></tr>");
            sb.Append(@"<tr><td>" + objHealthMisViewModel.lang.Radiology.ToUpper() + "</td><td><b>Done:" + objHealthMisViewModel.DashboardData.Tables[3].Rows[0]["Radiology"] + "</b></td></tr>");
            sb.Append(@"<tr><td>" + objHealthMisViewModel.lang.PeripheralVascular.ToUpper() + "</td><td><b>Done:" + objHealthMisViewModel.DashboardData.Tables[3].Rows[0]["PeripheralVascular"] + "</b></td></tr>");
            sb.Append(@"<tr><td>" + objHealthMisViewModel.lang.OtologyAssessment.ToUpper() + "</td><td><b>Done:" + objHealthMisViewModel.DashboardData.Tables[3].Rows[0]["OtologyAssessment"] + "</b></td></tr>");
            sb.Append(@"<tr><td>" + objHealthMisViewModel.lang.Spirometry.ToUpper() + "</td><td><b>Done:" + objHealthMisViewModel.DashboardData.Tables[3].Rows[0]["Spirometry"] + "</b></td></tr>");
            sb.Append(@"<tr><td>" + objHealthMisViewModel.lang.MentalHealth.ToUpper() + "</td><td><b>Done:" + objHealthMisViewModel.DashboardData.Tables[3].Rows[0]["MentalHealth"] + "</b></td></tr>");
            // The label property Musculoskeletal pairs with the column MusculoskeletalAssessment;
            // the other rows use the same name for both.
            sb.Append(@"<tr><td>" + objHealthMisViewModel.lang.Musculoskeletal.ToUpper() + "</td><td><b>Done:" + objHealthMisViewModel.DashboardData.Tables[3].Rows[0]["MusculoskeletalAssessment"] + "</b></td></tr>");
            sb.Append(@"<tr><td>" + objHealthMisViewModel.lang.EyeFitness.ToUpper() + "</td><td><b>Done:" + objHealthMisViewModel.DashboardData.Tables[3].Rows[0]["EyeFitness"] + "</b></td></tr>");
            string html = sb.ToString();
            return new JsonResult(html);
        }
        #endregion ExaminationByProfessional
        #endregion Examination
        // Printhtml
        private static string PrintHtmlReport7(DataTable dt)//LocationWiseHeathAnalayis
        {
            // Renders a location-wise DataTable as an HTML table, with one row per data row and a
            // final Total row of per-column sums. LocationId is never shown. Title is shown under
            // the heading Sub Location and kept out of the sums. Every other column is summed by
            // its position among the counted columns and must hold numbers or be empty, since
            // Convert.ToDecimal throws on other text. Rows that repeat a LocationId add nothing
            // for Location Employee, so each location's headcount is counted once.
            decimal total = 0;
            StringBuilder strLocationwisehealthanalysis = new StringBuilder();
            DataTable TotalCalclocationwise = new DataTable();
            // TotalCalclocationwise is a scratch table of (column position, value) pairs, one per
            // counted cell, which Compute later sums by position. For example, two rows with 5 and
            // 3 in counted column 2 add (2,5) and (2,3), and the Total row shows 8.
            TotalCalclocationwise.Columns.AddRange(new DataColumn[] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            if (dt.Rows.Count > 0)
            {
                TotalCalclocationwise.Rows.Clear();
                strLocationwisehealthanalysis.Append(@"<table class='table table-responsive' aria-hidden='true' id='tbllocationwisehealthanalysis' style='width:100%; table-layout:auto; '>");
                strLocationwisehealthanalysis.Append("<thead>");
                strLocationwisehealthanalysis.Append("<tr>");
                foreach (DataColumn dc in dt.Columns)
                {
                    // The header walks the columns in table order. The body and Total rows line up
                    // with it only while all three passes skip the same columns.
                    if (dc.ToString() != "LocationId")
                    {
                        if (dc.ToString() == "Title")
                        {
                            strLocationwisehealthanalysis.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                        }
                        else
                        {
                            strLocationwisehealthanalysis.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + dc.ColumnName.ToString() + "</td>");
                        }
                    }
                }
                strLocationwisehealthanalysis.Append("</tr>");
                strLocationwisehealthanalysis.Append("</thead>");
                int rowid = 0;
                int clmnid = 0;
                decimal otctotal = 0;
                List<string> locationlist = new List<string>();
                // Body rows follow dt's row order with no sorting, so the first row of each
                // location is the one whose Location Employee value is counted.
                foreach (DataRow dr in dt.Rows)
                {
                    decimal columnvalue = 0;
                    strLocationwisehealthanalysis.Append("<tr>");
                    rowid++;
                    clmnid = 0;
                    total = 0;
                    // iscountblank is set once this row's LocationId matches an earlier row. It
                    // only affects columns that come after LocationId in column order, because it
                    // is set when that column is reached.
                    bool iscountblank = false;
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (dc.ToString() != "LocationId")
                        {
                            if (dc.ToString() != "Title")
                            {
                                columnvalue = 0;
                                // clmnid counts only the columns that are neither Title nor
                                // LocationId, and the Total row uses the same numbering, so
                                // position n means the same column in both.
                                clmnid++;
                                // An empty or DBNull cell prints as an empty string and adds a 0
                                // pair, so the position still gets a pair for this row.
                                if (dr[dc.ColumnName].ToString() != "" && dr[dc.ColumnName].ToString() != null)
                                {
                                    total = total + Convert.ToDecimal(dr[dc.ColumnName]);
                                    columnvalue = Convert.ToDecimal(dr[dc.ColumnName]);
                                    // For a repeated location, the Location Employee value is
                                    // shown but left out of the totals. For example, two rows for
                                    // LocationId 4, each with Location Employee 20, add only one
                                    // 20, so the Total row shows 20, not 40.
                                    if (iscountblank && dc.ToString() == "Location Employee")
                                    {
                                    }
                                    else { TotalCalclocationwise.Rows.Add(clmnid, columnvalue); }
                                }
                                else
                                {
                                    TotalCalclocationwise.Rows.Add(clmnid, columnvalue);
                                }
                                if (dc.ToString() == "Total")
                                {
                                    total = Convert.ToDecimal(dr[dc.ColumnName]);
                                }
                            }
                            // Every shown column, Title included, gets one cell per row, in the
                            // same order as the header.
                            strLocationwisehealthanalysis.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + dr[dc.ColumnName].ToString() + "</td>");
                        }
                        else
                        {
                            // locationlist holds each LocationId already seen in earlier rows,
                            // compared as text.
                            if (locationlist.Contains(dr[dc.ColumnName].ToString()))
                            {
                                iscountblank = true;
                            }
                            else
                            {
                                locationlist.Add(dr[dc.ColumnName].ToString());
                            }
                        }
                    }
                    otctotal = otctotal + total;
                    strLocationwisehealthanalysis.Append("</tr>");
                }
                strLocationwisehealthanalysis.Append("<tr>");
                // The Total label fills the first cell, which sits under the Title column only
                // when Title is the first shown column.
                strLocationwisehealthanalysis.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");
                int clmncount = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() != "LocationId" && dc.ToString() != "Title")
                    {
                        clmncount++;
                        // Compute sums every pair for this position. Convert.ToInt32 then rounds
                        // the decimal sum to the nearest whole number, with halves going to the
                        // even number, so 2.5 shows as 2 and 3.5 shows as 4.
                        strLocationwisehealthanalysis.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToInt32(TotalCalclocationwise.Compute("SUM(Total)", "Id = " + clmncount)) + "</b></td>");
                    }
                }
                strLocationwisehealthanalysis.Append("</tr>");
                strLocationwisehealthanalysis.Append("</table>");
            }
            else
            {
                // With no rows, the output is a header of all non-LocationId column names, with
                // Title not renamed, and one No Record Found cell spanning them; there is no Total
                // row.
                strLocationwisehealthanalysis.Append("<table class='table table-responsive'  aria-hidden='true' id='tbllocationwisehealthanalysis' style='width:100%;'>");
                strLocationwisehealthanalysis.Append("<tr>");
                int dclength = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() != "LocationId")
                    {
                        dclength++;
                        strLocationwisehealthanalysis.Append("<th scope='col'>" + dc.ColumnName.ToString() + "</td>");
                    }
                }
                strLocationwisehealthanalysis.Append("</tr>");
                strLocationwisehealthanalysis.Append("<tr>");
                strLocationwisehealthanalysis.Append("<td colspan=" + dclength + " style=text-align:center>No Record Found</td>");
                strLocationwisehealthanalysis.Append("</tr>");
                strLocationwisehealthanalysis.Append("</table>");
            }

            string outputHTML = strLocationwisehealthanalysis.ToString();
            return outputHTML;
        }
        private static string PrintHtmlReport10(DataTable dt)//doctorsTurnaroundTimeAnalysis & employeesHealthAnalysis
        {
            // Uses the same totals scheme as PrintHtmlReport7, without a LocationId column or
            // duplicate handling. Every column is shown, Title heads as Sub Location and is kept
            // out of the sums, and every other column must be numeric or empty. Total row
            // positions count the non-Title columns in table order: with columns Title, Done and
            // Pending, Done is position 1 and Pending position 2.
            decimal total = 0;
            StringBuilder doctorsturnaroundtimeanalysis = new StringBuilder();
            DataTable TotalCalclocationwise = new DataTable();
            // This scratch table of (position, value) pairs lives only for this call.
            TotalCalclocationwise.Columns.AddRange(new DataColumn[] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            if (dt.Rows.Count > 0)
            {
                TotalCalclocationwise.Rows.Clear();
                doctorsturnaroundtimeanalysis.Append(@"<table class='table table-responsive' aria-hidden='true' id='tblDoctorsTurnaroundtimeanalysis' style='width:100%; table-layout:auto; '>");
                doctorsturnaroundtimeanalysis.Append("<thead>");
                doctorsturnaroundtimeanalysis.Append("<tr>");
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() == "Title")
                    {
                        doctorsturnaroundtimeanalysis.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                    }
                    else
                    {
                        doctorsturnaroundtimeanalysis.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + dc.ColumnName.ToString() + "</td>");
                    }
                }
                doctorsturnaroundtimeanalysis.Append("</tr>");
                doctorsturnaroundtimeanalysis.Append("</thead>");
                int rowid = 0;
                int clmnid = 0;
                decimal otctotal = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    decimal columnvalue = 0;
                    doctorsturnaroundtimeanalysis.Append("<tr>");
                    rowid++;
                    clmnid = 0;
                    total = 0;
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // Title cells are shown but not summed. Every other cell adds exactly one
                        // pair per row, 0 when empty, so each position holds one pair per data
                        // row.
                        if (dc.ToString() != "Title")
                        {
                            columnvalue = 0;
                            clmnid++;
                            if (dr[dc.ColumnName].ToString() != "" && dr[dc.ColumnName].ToString() != null)
                            {
                                total = total + Convert.ToDecimal(dr[dc.ColumnName]);
                                columnvalue = Convert.ToDecimal(dr[dc.ColumnName]);
                                TotalCalclocationwise.Rows.Add(clmnid, columnvalue);
                            }
                            else
                            {
                                TotalCalclocationwise.Rows.Add(clmnid, columnvalue);
                            }
                            if (dc.ToString() == "Total")
                            {
                                total = Convert.ToDecimal(dr[dc.ColumnName]);
                            }
                        }
                        doctorsturnaroundtimeanalysis.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + dr[dc.ColumnName].ToString() + "</td>");
                    }
                    otctotal = otctotal + total;
                    doctorsturnaroundtimeanalysis.Append("</tr>");
                }
                doctorsturnaroundtimeanalysis.Append("<tr>");
                // The label cell stands in for the Title column, so the Total row lines up with
                // the header only when Title comes first.
                doctorsturnaroundtimeanalysis.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");
                int clmncount = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() != "Title")
                    {
                        clmncount++;
                        // Each sum is rounded to a whole number, so fractional values lose their
                        // decimals in the Total row while the body cells keep their original text.
                        doctorsturnaroundtimeanalysis.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToInt32(TotalCalclocationwise.Compute("SUM(Total)", "Id = " + clmncount)) + "</b></td>");
                    }
                }
                doctorsturnaroundtimeanalysis.Append("</tr>");
                doctorsturnaroundtimeanalysis.Append("</table>");
            }
            else
            {
                // With no rows, the output is a header naming every column, Title included and not
                // renamed, and one No Record Found cell spanning them.
                doctorsturnaroundtimeanalysis.Append("<table class='table table-responsive'  aria-hidden='true' id='tblDoctorsTurnaroundtimeanalysis' style='width:100%;'>");
                doctorsturnaroundtimeanalysis.Append("<tr>");
                int dclength = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    dclength++;
                    doctorsturnaroundtimeanalysis.Append("<th scope='col'> " + dc.ColumnName.ToString() + "</td>");
                }
                doctorsturnaroundtimeanalysis.Append("</tr>");
                doctorsturnaroundtimeanalysis.Append("<tr>");
                doctorsturnaroundtimeanalysis.Append("<td colspan=" + dclength + " style=text-align:center>No Record Found</td>");
                doctorsturnaroundtimeanalysis.Append("</tr>");
                doctorsturnaroundtimeanalysis.Append("</table>");
            }

            string outputHTML = doctorsturnaroundtimeanalysis.ToString();
            return outputHTML;
        }
        private static string PrintHtmlReport8(DataTable dt)//EmployeeDetailHealthAnalysis
        {
            // Builds the same kind of table inside thead and tbody, with the Total row placed
            // inside tbody. The header renames Title to Sub Location, but the sums skip only a
            // column named SubLocation. Every other column, Title included, goes through
            // Convert.ToDecimal and must hold numbers or be empty.
            decimal total = 0;
            StringBuilder employeedetailhealthanalysis = new StringBuilder();
            DataTable TotalCalclocationwise = new DataTable();
            TotalCalclocationwise.Columns.AddRange(new DataColumn[] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            if (dt.Rows.Count > 0)
            {
                TotalCalclocationwise.Rows.Clear();
                employeedetailhealthanalysis.Append(@"<table class='table table-responsive' aria-hidden='true' id='tblEmployeeDetailHealthAnalysis' style='width:100%;'>");
                employeedetailhealthanalysis.Append("<thead>");
                employeedetailhealthanalysis.Append("<tr>");
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() == "Title")
                    {
                        employeedetailhealthanalysis.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                    }
                    else
                    {
                        employeedetailhealthanalysis.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + dc.ColumnName.ToString() + "</td>");
                    }
                }
                employeedetailhealthanalysis.Append("</tr>");
                employeedetailhealthanalysis.Append("</thead>");
                // The body and the Total row both go inside this tbody, so styling that targets
                // tbody rows also applies to the totals.
                employeedetailhealthanalysis.Append("<tbody>");
                int rowid = 0;
                int clmnid = 0;
                decimal otctotal = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    decimal columnvalue = 0;
                    employeedetailhealthanalysis.Append("<tr>");
                    rowid++;
                    clmnid = 0;
                    total = 0;
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // The skip here and in the Total row use the same name, which keeps
                        // position numbers identical in both passes.
                        if (dc.ToString() != "SubLocation")
                        {
                            columnvalue = 0;
                            clmnid++;
                            if (dr[dc.ColumnName].ToString() != "" && dr[dc.ColumnName].ToString() != null)
                            {
                                total = total + Convert.ToDecimal(dr[dc.ColumnName]);
                                columnvalue = Convert.ToDecimal(dr[dc.ColumnName]);
                                TotalCalclocationwise.Rows.Add(clmnid, columnvalue);
                            }
                            else
                            {
                                TotalCalclocationwise.Rows.Add(clmnid, columnvalue);
                            }
                            if (dc.ToString() == "Total")
                            {
                                total = Convert.ToDecimal(dr[dc.ColumnName]);
                            }
                        }
                        // Every column, the skipped one included, gets a body cell, so the body
                        // has one cell per header cell.
                        employeedetailhealthanalysis.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + dr[dc.ColumnName].ToString() + "</td>");
                    }
                    otctotal = otctotal + total;
                    employeedetailhealthanalysis.Append("</tr>");
                }
                employeedetailhealthanalysis.Append("<tr>");
                // The label adds a cell in front of the per-column totals, so the Total row has
                // one more cell than a body row unless a SubLocation column is present.
                employeedetailhealthanalysis.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");
                int clmncount = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() != "SubLocation")
                    {
                        clmncount++;
                        employeedetailhealthanalysis.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToInt32(TotalCalclocationwise.Compute("SUM(Total)", "Id = " + clmncount)) + "</b></td>");
                    }
                }
                employeedetailhealthanalysis.Append("</tr>");
                employeedetailhealthanalysis.Append("</tbody>");
                employeedetailhealthanalysis.Append("</table>");
            }
            else
            {
                employeedetailhealthanalysis.Append("<table class='table table-responsive' aria-hidden='true' id='tblEmployeeDetailHealthAnalysis' style='width:100%;'>");
                employeedetailhealthanalysis.Append("<tr>");
                int dclength = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    dclength++;
                    employeedetailhealthanalysis.Append("<th scope='col'>" + dc.ColumnName.ToString() + "</td>");
                }
                employeedetailhealthanalysis.Append("</tr>");
                employeedetailhealthanalysis.Append("<tr>");
                // With no rows, the output is a header of every column name and one No Record
                // Found cell spanning them.
                employeedetailhealthanalysis.Append("<td colspan='" + dclength + "' style='text-align:center'>No Record Found</td>");
                employeedetailhealthanalysis.Append("</tr>");
                employeedetailhealthanalysis.Append("</table>");
            }

            string outputHTML = employeedetailhealthanalysis.ToString();
            return outputHTML;
        }
        private static string PrintHtmlReport9(DataTable dt, DataTable dtcolor, List<IndicatorConfiguration> IndicatorLabels)//HealthIndexTable
        {
            // Renders the health-index table. Each IndicatorLabels entry names a percentage
            // column: its IndicatorLabel or Title followed by " (%)". dtcolor gives each data row
            // a colour for Indicator at index 0 and for indicator k at index k+1. Obsolete
            // indicator columns are left out of the header, body and Total row. In the Total row,
            // columns whose name contains % show the average of their non-zero values rounded to
            // two places; the other columns show a whole-number sum. IndicatorLabels needs six
            // entries, and dtcolor needs a row for each coloured data row.
            decimal total = 0;
            StringBuilder healthindextablecont = new StringBuilder();
            // The pairs in this scratch table feed an average for percentage columns and a sum for
            // all other columns.
            DataTable TotalCalclocationwise = new DataTable();
            TotalCalclocationwise.Columns.AddRange(new DataColumn[] { new DataColumn("Id", typeof(int)), new DataColumn("Total", typeof(decimal)) });
            if (dt.Rows.Count > 0)
            {
                TotalCalclocationwise.Rows.Clear();
                healthindextablecont.Append(@"<table class='table table-responsive' aria-hidden='true' id='tblHealthIndex' style='width:100%;'>");
                healthindextablecont.Append("<thead>");
                healthindextablecont.Append("<tr>");
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.ToString() == "Title")
                    {
                        healthindextablecont.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>Sub Location</td>");
                    }
                    else if (
                    (dc.ColumnName.ToString() == (IndicatorLabels[0].IndicatorLabel + " (%)") || dc.ColumnName.ToString() == (IndicatorLabels[0].Title + " (%)"))
                    && IndicatorLabels[0].IsObsolete)
                    { }
                    else if (
                    (dc.ColumnName.ToString() == (IndicatorLabels[1].IndicatorLabel + " (%)") || dc.ColumnName.ToString() == (IndicatorLabels[1].Title + " (%)"))
                    && IndicatorLabels[1].IsObsolete)
                    { }
                    else if (
                    (dc.ColumnName.ToString() == (IndicatorLabels[2].IndicatorLabel + " (%)") || dc.ColumnName.ToString() == (IndicatorLabels[2].Title + " (%)"))
                    && IndicatorLabels[2].IsObsolete)
                    { }

                    else if (
                    (dc.ColumnName.ToString() == (IndicatorLabels[3].IndicatorLabel + " (%)") || dc.ColumnName.ToString() == (IndicatorLabels[3].Title + " (%)"))
                    && IndicatorLabels[3].IsObsolete)
                    { }

                    else if (
                    (dc.ColumnName.ToString() == (IndicatorLabels[4].IndicatorLabel + " (%)") || dc.ColumnName.ToString() == (IndicatorLabels[4].Title + " (%)"))
                    && IndicatorLabels[4].IsObsolete)
                    {
                    }
                    else if (
                    (dc.ColumnName.ToString() == (IndicatorLabels[5].IndicatorLabel + " (%)") || dc.ColumnName.ToString() == (IndicatorLabels[5].Title + " (%)"))
                    && IndicatorLabels[5].IsObsolete)
                    {
                    }
                    else
                    {
                        healthindextablecont.Append("<td style='text-align:center;color:black;font-style:bold;padding:5pt 5pt 5pt 5pt;'>" + dc.ColumnName.ToString() + "</td>");
                    }
                }
                healthindextablecont.Append("</tr>");
                healthindextablecont.Append("</thead>");
                int rowid = 0;
                int clmnid = 0;
                decimal otctotal = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    decimal columnvalue = 0;
                    healthindextablecont.Append("<tr>");
                    rowid++;
                    clmnid = 0;
                    total = 0;
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // Positions count every column except one named exactly Sub Location,
                        // which matches the numbering used in the Total row.
                        if (dc.ToString() != "Sub Location")
                        {
                            columnvalue = 0;
                            clmnid++;
                            if (dr[dc.ColumnName].ToString() != "" && dr[dc.ColumnName].ToString() != null)
                            {
                                // Indicator cells are text, so they add a 0 pair instead of being
                                // converted. This keeps the column's position in step with the
                                // Total row.
                                if (dc.ColumnName.ToString() == "Indicator")
                                {
                                    TotalCalclocationwise.Rows.Add(clmnid, 0);
                                }
                                else
                                {
                                    // Other non-empty cells must be numeric. Hidden obsolete
                                    // columns still add pairs, so the positions are the same
                                    // whether or not an indicator is hidden.
                                    total = total + Convert.ToDecimal(dr[dc.ColumnName]);
                                    columnvalue = Convert.ToDecimal(dr[dc.ColumnName]);
                                    TotalCalclocationwise.Rows.Add(clmnid, columnvalue);
                                }
                            }
                            else
                            {
                                TotalCalclocationwise.Rows.Add(clmnid, columnvalue);
                            }
                            if (dc.ToString() == "Total")
                            {
                                if (dc.ColumnName.ToString() == "Indicator")
                                {
                                    total = 0;
                                }
                                else
                                {
                                    total = Convert.ToDecimal(dr[dc.ColumnName]);
                                }
                            }
                        }
                        // At most one branch runs per column, and the first match wins. Indicator
                        // gets colour 0 from dtcolor. Active indicator k gets colour k+1 only when
                        // its Code is the text of k+1. An obsolete indicator writes nothing.
                        // Anything else becomes a plain cell.
                        if (dc.ColumnName.ToString() == "Indicator")
                        {
                            // rowid was incremented at the start of this row, so rowid - 1 is the
                            // row's zero-based index into dtcolor. The colour text goes into the
                            // style as is.
                            healthindextablecont.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt; color: " + (dtcolor.Rows[rowid - 1]).ItemArray[0].ToString() + "'>" + dr[dc.ColumnName].ToString() + "</td>");
                        }
                        else if (dc.ColumnName.ToString() == (IndicatorLabels[0].IndicatorLabel + " (%)")
                            && IndicatorLabels[0].Code == "1" && !IndicatorLabels[0].IsObsolete)
                        {
                            // For example, IndicatorLabels[0] with label Fit and Code "1" colours
                            // the Fit (%) cell of row r using value 1 of dtcolor row r. With any
                            // other Code, that cell falls through to the plain branch without a
                            // colour.
                            healthindextablecont.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt; color: " + (dtcolor.Rows[rowid - 1]).ItemArray[1].ToString() + "'>" + dr[dc.ColumnName].ToString() + "</td>");
                        }
                        else if (
                            dc.ColumnName.ToString() == (IndicatorLabels[1].IndicatorLabel + " (%)") 
                            && IndicatorLabels[1].Code == "2" && !IndicatorLabels[1].IsObsolete)
                        {
                            healthindextablecont.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt; color: " + (dtcolor.Rows[rowid - 1]).ItemArray[2].ToString() + "'>" + dr[dc.ColumnName].ToString() + "</td>");
                        }
                        else if (
                            dc.ColumnName.ToString() == (IndicatorLabels[2].IndicatorLabel + " (%)")
                            && IndicatorLabels[2].Code == "3" && !IndicatorLabels[2].IsObsolete)
                        {
                            healthindextablecont.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt; color: " + (dtcolor.Rows[rowid - 1]).ItemArray[3].ToString() + "'>" + dr[dc.ColumnName].ToString() + "</td>");
                        }
                        else if (
                            dc.ColumnName.ToString() == (IndicatorLabels[3].IndicatorLabel + " (%)")
                            && IndicatorLabels[3].Code == "4" && !IndicatorLabels[3].IsObsolete)
                        {
                            healthindextablecont.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt; color: " + (dtcolor.Rows[rowid - 1]).ItemArray[4].ToString() + "'>" + dr[dc.ColumnName].ToString() + "</td>");
                        }
                        else if (
                            dc.ColumnName.ToString() == (IndicatorLabels[4].IndicatorLabel + " (%)")
                            && IndicatorLabels[4].Code == "5" && !IndicatorLabels[4].IsObsolete)
                        {
                            healthindextablecont.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt; color: " + (dtcolor.Rows[rowid - 1]).ItemArray[5].ToString() + "'>" + dr[dc.ColumnName].ToString() + "</td>");
                        }
                        else if (
                            dc.ColumnName.ToString() == (IndicatorLabels[5].IndicatorLabel + " (%)")
                            && IndicatorLabels[5].Code == "6" && !IndicatorLabels[5].IsObsolete)
                        {
                            healthindextablecont.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt; color: " + (dtcolor.Rows[rowid - 1]).ItemArray[6].ToString() + "'>" + dr[dc.ColumnName].ToString() + "</td>");
                        }
                        else if (
                        (dc.ColumnName.ToString() == (IndicatorLabels[0].IndicatorLabel + " (%)") || dc.ColumnName.ToString() == (IndicatorLabels[0].Title + " (%)"))
                        && IndicatorLabels[0].IsObsolete)
                        { }

                        else if (
                        (dc.ColumnName.ToString() == (IndicatorLabels[1].IndicatorLabel + " (%)") || dc.ColumnName.ToString() == (IndicatorLabels[1].Title + " (%)"))
                        && IndicatorLabels[1].IsObsolete)
                        { }
                        else if (
                        (dc.ColumnName.ToString() == (IndicatorLabels[2].IndicatorLabel + " (%)") || dc.ColumnName.ToString() == (IndicatorLabels[2].Title + " (%)"))
                        && IndicatorLabels[2].IsObsolete)
                        { }

                        else if (
                        (dc.ColumnName.ToString() == (IndicatorLabels[3].IndicatorLabel + " (%)") || dc.ColumnName.ToString() == (IndicatorLabels[3].Title + " (%)"))
                        && IndicatorLabels[3].IsObsolete)
                        { }

                        else if (
                        (dc.ColumnName.ToString() == (IndicatorLabels[4].IndicatorLabel + " (%)") || dc.ColumnName.ToString() == (IndicatorLabels[4].Title + " (%)"))
                        && IndicatorLabels[4].IsObsolete)
                        {
                        }
                        else if (
                        (dc.ColumnName.ToString() == (IndicatorLabels[5].IndicatorLabel + " (%)") || dc.ColumnName.ToString() == (IndicatorLabels[5].Title + " (%)"))
                        && IndicatorLabels[5].IsObsolete)
                        {
                        }
                        else
                        {
                            healthindextablecont.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'>" + dr[dc.ColumnName].ToString() + "</td>");
                        }

                    }
                    otctotal = otctotal + total;
                    healthindextablecont.Append("</tr>");
                }
                healthindextablecont.Append("<tr>");
                // The Total label takes the first cell. Each column other than Sub Location and
                // hidden indicators then adds one more cell.
                healthindextablecont.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>Total</b></td>");
                int clmncount = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    // Percentage columns are detected by a % anywhere in the name, not by
                    // IndicatorLabels, and they get an average instead of a sum.
                    if (dc.ToString().Contains("%"))
                    {
                        ++clmncount;

                        decimal average = 0;
                        // Zero values are left out of the average, so empty cells, which add 0, do
                        // not pull it down. For example, 10.5, 0 and 20.25 average over two values
                        // to 15.375. A column of only zeros shows 0.
                        var averageCalcList = TotalCalclocationwise.AsEnumerable().Where(x => x.Field<int>("Id") == clmncount && x.Field<decimal>("Total") != 0)
                                      .Select(x => Convert.ToDecimal(x["Total"])).ToList();
                        if (averageCalcList != null && averageCalcList.Count > 0)
                        {
                            // Math.Round on a decimal rounds to even at the midpoint, so 15.375
                            // becomes 15.38 and 15.365 becomes 15.36.
                            average = Convert.ToDecimal(Math.Round(Convert.ToDecimal(averageCalcList.Average()), 2));
                        }
                        // The average cell is written only when the column is not an obsolete
                        // indicator, so the Total row skips the same columns as the header. The
                        // position counter has already advanced, so later columns keep their
                        // numbering.
                        if (((dc.ColumnName.ToString() != (IndicatorLabels[0].IndicatorLabel + " (%)") && dc.ColumnName.ToString() != (IndicatorLabels[0].Title + " (%)")) || !IndicatorLabels[0].IsObsolete)
                            && ((dc.ColumnName.ToString() != (IndicatorLabels[1].IndicatorLabel + " (%)") && dc.ColumnName.ToString() != (IndicatorLabels[1].Title + " (%)")) || !IndicatorLabels[1].IsObsolete)
                            && ((dc.ColumnName.ToString() != (IndicatorLabels[2].IndicatorLabel + " (%)") && dc.ColumnName.ToString() != (IndicatorLabels[2].Title + " (%)")) || !IndicatorLabels[2].IsObsolete)
                            && ((dc.ColumnName.ToString() != (IndicatorLabels[3].IndicatorLabel + " (%)") && dc.ColumnName.ToString() != (IndicatorLabels[3].Title + " (%)")) || !IndicatorLabels[3].IsObsolete)
                            && ((dc.ColumnName.ToString() != (IndicatorLabels[4].IndicatorLabel + " (%)") && dc.ColumnName.ToString() != (IndicatorLabels[4].Title + " (%)")) || !IndicatorLabels[4].IsObsolete)
                            && ((dc.ColumnName.ToString() != (IndicatorLabels[5].IndicatorLabel + " (%)") && dc.ColumnName.ToString() != (IndicatorLabels[5].Title + " (%)")) || !IndicatorLabels[5].IsObsolete))
                        {
                            healthindextablecont.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + average.ToString() + "</b></td>");
                        }
                    }
                    else
                    {
                        // Non-percentage columns other than Sub Location get the whole-number sum
                        // of their pairs. The Indicator column therefore shows 0, because only
                        // zero pairs were added for it.
                        if (dc.ToString() != "Sub Location")
                        {
                            ++clmncount;
                            healthindextablecont.Append("<td style='text-align:center;padding:5pt 5pt 5pt 5pt;'><b>" + Convert.ToInt32(TotalCalclocationwise.Compute("SUM(Total)", "Id = " + clmncount)) + "</b></td>");

                        }
                    }
                }
                healthindextablecont.Append("</tr>");
                healthindextablecont.Append("</table>");
            }
            else
            {
                // With no rows, every column name is listed, obsolete indicators included, with
                // one No Record Found cell spanning them; IndicatorLabels and dtcolor are not
                // read.
                healthindextablecont.Append("<table class='table table-responsive'  aria-hidden='true' id='tblHealthIndex' style='width:100%;'>");
                healthindextablecont.Append("<tr>");
                int dclength = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    dclength++;
                    healthindextablecont.Append("<th scope='col'>" + dc.ColumnName.ToString() + "</td>");
                }
                healthindextablecont.Append("</tr>");
                healthindextablecont.Append("<tr>");
                healthindextablecont.Append("<td colspan=" + dclength + " style=text-align:center>No Record Found</td>");
                healthindextablecont.Append("</tr>");
                healthindextablecont.Append("</table>");
            }

            string outputHTML = healthindextablecont.ToString();
            return outputHTML;
        }
    }
}
