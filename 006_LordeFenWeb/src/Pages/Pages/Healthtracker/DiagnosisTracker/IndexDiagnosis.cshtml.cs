/*
 * Handles the diagnosis tracker page's posted requests against the DiagnosisTracker table, which
 * holds two kinds of row: diagnosis entries when the posted tab is "dg" (TabCode DG) and
 * medication entries for any other tab (TabCode DM). OnPostNewSaveCheck reports the ID of a
 * matching row whose StatusIndicator is N or E. OnPostSaveData inserts a row when the posted id is
 * "-1" and otherwise updates the row with that ID. OnPostGetDataSet reads rows back by a list of
 * IDs. Each query is built as SQL text: scalar values go through SqlValue and sit between single
 * quotes, and ID lists go through SqlIdList; Master.CHSaveData or Master.CHGetDataSet runs the
 * query.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Web;
using LordeFen.Web.Pages;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisTracker
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Looks for one existing row that matches the posted keys and has status N or E. It
        /// returns success true with that row's ID as a string, or success false with an empty data
        /// string.
        /// </summary>
        public async Task<JsonResult> OnPostNewSaveCheck(dynamic obj)
        {
            if (obj.tab.ToString() == "dg")
            {
                // A diagnosis row matches on site, user, occu id and the exact DateAdded value, so
                // each such combination resolves to a single ID through TOP 1.
                var query = "" +
                    " SELECT TOP 1 * from DiagnosisTracker where SiteId = '" + SqlValue(obj.siteId) + "' and UserId = '" + SqlValue(obj.userId) + "' and OccuId = '" + SqlValue(obj.occuId) + "' and DateAdded = '" + SqlValue(obj.date) + "' and StatusIndicator in ('N','E') and TabCode = 'DG'" +
                    " ";
                DataSet ds = Master.CHSaveData(query);
                // Only the first row of the result table is read, and only its ID column is used.
                if (ds.GetTableData().Count > 0)
                {
                    return new JsonResult(new
                    {
                        success = true,
                        data = ds.GetTableData()[0]["ID"].ToString()
                    });
                }
                else
                {
                    return new JsonResult(new
                    {
                        success = false,
                        data = ""
                    });
                }
            }
            else
            {
                // A medication row matches on site, user and occu id, and also on drug, last
                // dosage date and base id. Note that the posted names here are drugID,
                // discontinueDate and baseID.
                var query = "" +
                    " SELECT TOP 1 * from DiagnosisTracker where SiteId = '" + SqlValue(obj.siteId) + "' and UserId = '" + SqlValue(obj.userId) + "' and OccuId = '" + SqlValue(obj.occuId) + "' and DrugId = '" + SqlValue(obj.drugID) + "' and LastDosageDate = '" + SqlValue(obj.discontinueDate) + "' and BaseId = '" + SqlValue(obj.baseID) + "' and StatusIndicator in ('N','E') and TabCode = 'DM'" +
                    " ";
                DataSet ds = Master.CHSaveData(query);
                if (ds.GetTableData().Count > 0)
                {
                    return new JsonResult(new
                    {
                        success = true,
                        data = ds.GetTableData()[0]["ID"].ToString()
                    });
                }
                else
                {
                    return new JsonResult(new
                    {
                        success = false,
                        data = ""
                    });
                }
            }
        }

        /// <summary>
        /// obj.id chooses between insert ("-1") and update (any other value). obj.Controls carries
        /// the form fields, and obj.Controls.tab chooses between the diagnosis and medication
        /// column sets.
        /// </summary>
        public async Task<JsonResult> OnPostSaveData(dynamic obj)
        {
            // The id is read as a JSON string element, so the comparison with "-1" below is an
            // ordinal string match.
            string id = ((JsonElement)obj.id).GetString();
            DataSet dataId = null;
            DataTable table = new DataTable();
            if(id == "-1")
            {
                if (obj.Controls.tab.ToString() == "dg")
                {
                    // Each date field is compared with the server date through DateDiff in days. A
                    // date one day before today gives -1 and is stored as NULL, while today's date
                    // gives 0 and is kept. ApprovalStat "A" becomes ReviewAction Approved and
                    // StatusIndicator E, "R" becomes Returned, and any other value gives an empty
                    // ReviewAction and is stored unchanged as the status. Reviewed is UTC plus
                    // eight hours. The trailing SCOPE_IDENTITY select returns the new row's
                    // identity as column Id.
                    var query = "" +
                    " insert into DiagnosisTracker (SiteId, UserId, OccuId, DateAdded, JobTitle, Name, DoctorClinic, Diagnosis, ReferredMC, ReferredMCDate, MCDescription, IsRUC, RUCDate, RUCResult, RUCResultRem, ETWork, ETWorkDate, ETWorkDetails, ReviewAction, ReviewerUserId, Reviewed, StatusIndicator, TabCode, BaseId)" +
                    " select '" + SqlValue(obj.siteId) + "' as SiteId " +
                    " ,'" + SqlValue(obj.userId) + "' as UserId " +
                    " ,'" + SqlValue(obj.occuId) + "' as OccuId " +
                    " ,'" + SqlValue(obj.date) + "' as DateAdded " +
                    " ,'" + SqlValue(obj.Controls.JobTitle) + "' as JobTitle " +
                    " ,'" + SqlValue(obj.Controls.EmpName) + "' as Name " +
                    " ,'" + SqlValue(obj.Controls.Clinic) + "' as DoctorClinic " +
                    " ,'" + SqlValue(obj.Controls.Diagnosis) + "' as Diagnosis " +
                    " ,'" + SqlValue(obj.Controls.ReferredMC) + "' as ReferredMC " +
                    " ,case when DateDiff(dd,getdate(),'" + SqlValue(obj.Controls.ReferredMCDate) + "') < 0 then NULL else '" + SqlValue(obj.Controls.ReferredMCDate) + "' end as ReferredMCDate " +
                    " ,'" + SqlValue(obj.Controls.FilingRemk) + "' as MCDescription " +
                    " ,'" + SqlValue(obj.Controls.IsRUC) + "' as IsRUC " +
                    " ,case when DateDiff(dd,getdate(),'" + SqlValue(obj.Controls.RUCDate) + "') < 0 then NULL else '" + SqlValue(obj.Controls.RUCDate) + "' end as RUCDate " +
                    " ,'" + SqlValue(obj.Controls.RUCTxt) + "' as RUCResult " +
                    " ,null as RUCResultRem " +
                    " ,'" + SqlValue(obj.Controls.ETWork) + "' as ETWork " +
                    " ,case when DateDiff(dd,getdate(),'" + SqlValue(obj.Controls.ETWorkDate) + "') < 0 then NULL else '" + SqlValue(obj.Controls.ETWorkDate) + "' end as ETWorkDate " +
                    " ,'" + SqlValue(obj.Controls.ETWorkRemk) + "' as ETWorkDetails " +
                    " ,case '" + SqlValue(obj.Controls.ApprovalStat) + "' when 'A' then 'Approved' when 'R' then 'Returned' else '' end as ReviewAction " +
                    " ,'" + SqlValue(obj.userId) + "' as ReviewerUserId " +
                    " ,dateadd(hh,8,getutcdate()) as Reviewed " +
                    " ,'" + SqlValue(obj.Controls.ApprovalStat == "A" ? "E" : obj.Controls.ApprovalStat) + "' as StatusIndicator " +
                    " ,'DG' as TabCode " +
                    " ,null as BaseId " +
                    "SELECT * FROM (SELECT SCOPE_IDENTITY()) S(Id); ";
                    // The identity select makes the first table of the result hold the new ID.
                    DataSet dataSet = Master.CHSaveData(query);
                    table = dataSet.Tables[0];
                }
                else
                {
                    // Medication inserts take the same date, time and status rules as diagnosis
                    // inserts, but their ReviewAction has no Returned case, so only "A" maps to
                    // Approved. BaseId comes from the top-level obj.baseId, not from Controls.
                    var query = "" +
                    " insert into DiagnosisTracker (SiteId, UserId, OccuId, DateAdded, DrugId, DrugName, DrugDosage, DrugFrequency, DrugDuration, LastDosageDate, BaseId, ReviewAction, ReviewerUserId, Reviewed, StatusIndicator, TabCode)" +
                    " select '" + SqlValue(obj.siteId) + "' as SiteId " +
                    " ,'" + SqlValue(obj.userId) + "' as UserId " +
                    " ,'" + SqlValue(obj.occuId) + "' as OccuId " +
                    " ,'" + SqlValue(obj.date) + "' as DateAdded " +
                    " ,'" + SqlValue(obj.Controls.drugId) + "' as DrugId " +
                    " ,'" + SqlValue(obj.Controls.DrugName) + "' as DrugName " +
                    " ,'" + SqlValue(obj.Controls.Dosage) + "' as DrugDosage " +
                    " ,'" + SqlValue(obj.Controls.Frequency) + "' as DrugFrequency " +
                    " ,'" + SqlValue(obj.Controls.Duration) + "' as DrugDuration " +
                    " ,case when DateDiff(dd,getdate(),'" + SqlValue(obj.Controls.LastDosageDate) + "') < 0 then NULL else '" + SqlValue(obj.Controls.LastDosageDate) + "' end as LastDosageDate " +
                    " ,'" + SqlValue(obj.baseId) + "' as BaseId " +
                    " ,case '" + SqlValue(obj.Controls.ApprovalStat) + "' when 'A' then 'Approved' else '' end as ReviewAction " +
                    " ,'" + SqlValue(obj.userId) + "' as ReviewerUserId " +
                    " ,dateadd(hh,8,getutcdate()) as Reviewed " +
                    " ,'" + SqlValue(obj.Controls.ApprovalStat == "A" ? "E" : obj.Controls.ApprovalStat) + "' as StatusIndicator " +
                    " ,'DM' as TabCode " +
                    "SELECT * FROM (SELECT SCOPE_IDENTITY()) S(Id); ";
                    DataSet dataSet = Master.CHSaveData(query);
                    // DataSet.Copy duplicates both structure and rows, so dataId keeps the
                    // returned identity for the response.
                    dataId = dataSet.Copy();
                    table = dataSet.Tables[0];
                }
            }
            else
            {
                if (obj.Controls.tab.ToString() == "dg")
                {
                    // The update rewrites the editable diagnosis fields and the review stamp, but
                    // leaves SiteId, UserId, OccuId, DateAdded, JobTitle and Name untouched. Dates
                    // in the past become NULL and ApprovalStat maps to ReviewAction and status
                    // exactly as on insert.
                    var query = "" +
                    " update DiagnosisTracker set DoctorClinic = '" + SqlValue(obj.Controls.Clinic) + "', Diagnosis = '" + SqlValue(obj.Controls.Diagnosis) + "', ReferredMC = '" + SqlValue(obj.Controls.ReferredMC) + "', ReferredMCDate = case when DateDiff(dd,getdate(),'" + SqlValue(obj.Controls.ReferredMCDate) + "') < 0 then NULL else '" + SqlValue(obj.Controls.ReferredMCDate) + "' end, MCDescription = '" + SqlValue(obj.Controls.FilingRemk) + "', IsRUC = '" + SqlValue(obj.Controls.IsRUC) + "', RUCDate = case when DateDiff(dd,getdate(),'" + SqlValue(obj.Controls.RUCDate) + "') < 0 then NULL else '" + SqlValue(obj.Controls.RUCDate) + "' end, RUCResult = '" + SqlValue(obj.Controls.RUCTxt) + "', RUCResultRem = null, ETWork = '" + SqlValue(obj.Controls.ETWork) + "', ETWorkDate = case when DateDiff(dd,getdate(),'" + SqlValue(obj.Controls.ETWorkDate) + "') < 0 then NULL else '" + SqlValue(obj.Controls.ETWorkDate) + "' end, ETWorkDetails = '" + SqlValue(obj.Controls.ETWorkRemk) + "', ReviewAction = case '" + SqlValue(obj.Controls.ApprovalStat) + "' when 'A' then 'Approved' when 'R' then 'Returned' else '' end, ReviewerUserId = '" + SqlValue(obj.userId) + "', Reviewed = dateadd(hh,8,getutcdate()), StatusIndicator = '" + SqlValue(obj.Controls.ApprovalStat == "A" ? "E" : obj.Controls.ApprovalStat) + "'" +
                    " where ID = '" + SqlValue(obj.id) + "'";
                    Master.CHSaveData(query);
                }
                else
                {
                    // The medication update rewrites the drug fields, the base id and the review
                    // stamp, and uses the same past-date and status rules as the medication
                    // insert.
                    var query = "" +
                    " update DiagnosisTracker set DrugId = '" + SqlValue(obj.Controls.drugId) + "', DrugName = '" + SqlValue(obj.Controls.DrugName) + "', DrugDosage = '" + SqlValue(obj.Controls.Dosage) + "', DrugFrequency = '" + SqlValue(obj.Controls.Frequency) + "', DrugDuration = '" + SqlValue(obj.Controls.Duration) + "', LastDosageDate = case when DateDiff(dd,getdate(),'" + SqlValue(obj.Controls.LastDosageDate) + "') < 0 then NULL else '" + SqlValue(obj.Controls.LastDosageDate) + "' end, BaseId = '" + SqlValue(obj.baseId) + "', ReviewAction = case '" + SqlValue(obj.Controls.ApprovalStat) + "' when 'A' then 'Approved' else '' end, ReviewerUserId = '" + SqlValue(obj.userId) + "', Reviewed = dateadd(hh,8,getutcdate()), StatusIndicator = '" + SqlValue(obj.Controls.ApprovalStat == "A" ? "E" : obj.Controls.ApprovalStat) + "'" +
                    " where ID = '" + SqlValue(obj.id) + "'";
                    Master.CHSaveData(query);
                }
                // An update returns no identity, so nothing is carried into the response.
                dataId = null;
            }

            
            // The response always reports success true. dataId is an object wrapping DataId for
            // inserts and null for updates.
            return new JsonResult(new 
            { 
                success = true,
                data = "",
                errmsg = "",
                dataId = id == "-1" ? 
                    new
                    {
                        DataId = dataId
                    }
                    : null
            });
        }

        /// <summary>
        /// Returns every DiagnosisTracker row whose ID appears in the posted ids, in the data set
        /// form that Master.CHGetDataSet produces.
        /// </summary>
        public async Task<JsonResult> OnPostGetDataSet(dynamic obj)
        {
            var query = "" +
                " select * from DiagnosisTracker where ID IN ("+ SqlIdList(obj.ids) + ")" +
                " ";
            return new JsonResult(new { success = true, data = Master.CHGetDataSet(query) });
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal. For example,
        /// it's becomes it''s. Any object is first turned into its string form.
        /// </summary>
        private static string SqlValue(object value)
        {
            return Convert.ToString(value)?.Replace("'", "''");
        }

        /// <summary>
        /// Keeps only digits and commas from the string form of ids. For example, "12, 34;x"
        /// becomes "12,34". A null input yields an empty string.
        /// </summary>
        private static string SqlIdList(object ids)
        {
            return new string((Convert.ToString(ids) ?? "").Where(c => char.IsDigit(c) || c == ',').ToArray());
        }
    }
}
