/*
 * Handles a page POST that looks up diagnosis guidelines for a user name and returns them as JSON.
 * The stored procedure is expected to return three result sets, one per care status: have care,
 * waiting and refused. Rows from all three are copied into a scratch table tagged with their
 * status, and the first row for each guideline id goes into a working table. The scratch rows are
 * then matched against the three sets to rewrite each working row's summary and combined status.
 * If the working table stays empty, the largest raw result set is used instead, and rows are
 * grouped by guideline identity before serializing.
 */
using Asp.Versioning;
using Autofac;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure;
using LordeFen.Portal;
using LordeFen.Web;
using System.Data;
using System.Runtime.InteropServices;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The posted value is read as a user name, and the JSON result has an rs property with one
        /// entry per distinct guideline id, code and name combination.
        /// </summary>
        public async Task<JsonResult> OnPostSearchProcedure(dynamic str)
        {
            // A null value ends as an empty string through the ?? fallback, so the procedure still
            // receives a quoted argument.
            string userName = Convert.ToString(str) ?? "";
            // Single quotes in the user name are doubled so the value stays inside the quoted
            // literal of the EXEC text.
            string sqly = "EXEC PROCEDURE_GET_DIAGNOSIS_GUIDELINE_BY_USERNAME " +
                               "@UserName = '"+ userName.Replace("'", "''") + "'";

            DataSet ds = SQLData("LordeFen").ExecuteDataset(CommandType.Text, sqly);
            //CreateTable
            DataTable dataTable = new DataTable();
            // The working table holds one row per guideline id and is what the response is built
            // from.
            dataTable.Columns.Add("DiagnosisGuidelineId", typeof(string));
            dataTable.Columns.Add("DiagnosisGuidelineCode", typeof(string));
            dataTable.Columns.Add("DiagnosisGuidelineName", typeof(string));
            dataTable.Columns.Add("DiagnosisGuidelineNameLocal", typeof(string));
            dataTable.Columns.Add("BriefInfor", typeof(string));
            dataTable.Columns.Add("Option", typeof(string));
            // Result sets 0, 1 and 2 map to have_care, care_wait and care_refuse, so the merge
            // runs only when exactly three come back.
            if (ds != null && ds.Tables.Count == 3)
            {
                // Add a new table to the DataSet to collect the rows of the three result sets
                var newDataTable = new DataTable("UneditableTable");
                newDataTable.Columns.Add("DiagnosisGuidelineId", typeof(string));
                newDataTable.Columns.Add("DiagnosisGuidelineCode", typeof(string));
                newDataTable.Columns.Add("DiagnosisGuidelineName", typeof(string));
                newDataTable.Columns.Add("DiagnosisGuidelineNameLocal", typeof(string));
                newDataTable.Columns.Add("BriefInfor", typeof(string));
                newDataTable.Columns.Add("Option", typeof(string));
                // The scratch table is added as index 3, which lets the loop below read it by name
                // and RemoveAt(3) drop it afterwards.
                ds.Tables.Add(newDataTable);
                for (int i = 0; i < 3; i++)
                {
                   
                        bool isSymptom = false;
                        string symptomBriefInfo = "";
                        foreach (DataRow row in ds.Tables[i].Rows)
                        {
                            var symptomRow = newDataTable.NewRow();
                            symptomRow["DiagnosisGuidelineId"] = row["DiagnosisGuidelineId"];
                            symptomRow["DiagnosisGuidelineCode"] = row["DiagnosisGuidelineCode"];
                            symptomRow["DiagnosisGuidelineName"] = row["DiagnosisGuidelineName"];
                            symptomRow["DiagnosisGuidelineNameLocal"] = row["DiagnosisGuidelineNameLocal"];
                            // A row with HaveSymptom true and a non-empty SymptomDescription shows
                            // the symptom text, while a null or false flag or an empty description
                            // falls back to DiagnosisDescription.
                            symptomRow["BriefInfor"] = row["HaveSymptom"] == DBNull.Value
                                                             || !(bool)row["HaveSymptom"]
                                                             || row["SymptomDescription"] == DBNull.Value
                                                             || string.IsNullOrEmpty(row["SymptomDescription"].ToString())
                                                             ? row["DiagnosisDescription"]
                                                             : row["SymptomDescription"];
                            symptomRow["Option"] = i switch
                            {
                                0 => "have_care",
                                1 => "care_wait",
                                2 => "care_refuse",
                                _ => ""
                            };
                            newDataTable.Rows.Add(symptomRow);
                            // A guideline id already copied from an earlier result set is skipped,
                            // so the working table keeps the first occurrence, in the order 0, 1,
                            // 2.
                            bool exists = dataTable.Select($"DiagnosisGuidelineId = '{row["DiagnosisGuidelineId"]}'", "DiagnosisGuidelineId DESC").Length > 0;
                            if (!exists)
                            {
                                dataTable.ImportRow(row);
                            }


                           
                        }
                        // This pass sits inside the result-set loop, so after each set it walks
                        // every scratch row gathered so far, not just the new ones.
                        foreach (DataRow row in ds.Tables["UneditableTable"].Rows)
                        {
                            // Clone copies only the column schema, so each scratch row is checked
                            // against and imported into an empty table of the working layout.
                            DataTable datatableClone = dataTable.Clone();
                            bool exists = datatableClone.Select($"DiagnosisGuidelineId = '{row["DiagnosisGuidelineId"]}'").Length > 0;
                            if (!exists)
                            {
                                datatableClone.ImportRow(row);
                            }
                            foreach (DataRow rowc in datatableClone.Rows)
                            {
                                DataTable newTable = dataTable.Clone();
                                DataRow item = newTable.NewRow();
                                item["DiagnosisGuidelineId"] = rowc["DiagnosisGuidelineId"];
                                item["DiagnosisGuidelineCode"] = rowc["DiagnosisGuidelineCode"];
                                item["DiagnosisGuidelineName"] = rowc["DiagnosisGuidelineName"];
                                item["DiagnosisGuidelineNameLocal"] = rowc["DiagnosisGuidelineNameLocal"];
                                item["BriefInfor"] = rowc["BriefInfor"];
                                // Summary and status stay as set here if the id is found in none
                                // of the three result sets.
                                item["Option"] = "";
                                // Each later match overwrites the earlier one, so the last set
                                // holding the id decides the suffix, and a match clears the
                                // summary. For example, a scratch row tagged have_care whose id is
                                // also in set 2 ends as "have_care+care_refuse".
                                foreach (var wrkr2 in ds.Tables[0].AsEnumerable()
                                    .Where(p =>
                                        p.Field<string>("DiagnosisGuidelineId") == rowc["DiagnosisGuidelineId"].ToString()))
                                {
                                    item["BriefInfor"] = "";
                                    item["Option"] = rowc["Option"] + "+" + "have_care";
                                }
                                foreach (var wrkr2 in ds.Tables[1].AsEnumerable()
                                        .Where(p =>
                                            p.Field<string>("DiagnosisGuidelineId") == rowc["DiagnosisGuidelineId"].ToString()))
                                {
                                    item["BriefInfor"] = "";
                                    item["Option"] = rowc["Option"] + "+" + "care_wait";
                                }
                                foreach (var wrkr2 in ds.Tables[2].AsEnumerable()
                                        .Where(p =>
                                            p.Field<string>("DiagnosisGuidelineId") == rowc["DiagnosisGuidelineId"].ToString()))
                                {
                                    item["BriefInfor"] = "";
                                    item["Option"] = rowc["Option"] + "+" + "care_refuse";
                                }
                                // The computed values are written back onto every working row with
                                // the same id, which is how the working table gets its BriefInfor
                                // and Option.
                                foreach (DataRow target in dataTable.Select($"DiagnosisGuidelineId = '{item["DiagnosisGuidelineId"]}'"))
                                {
                                    target["BriefInfor"] = item["BriefInfor"];
                                    target["Option"] = item["Option"];
                                }
                            }


                        }
                }

                // Dropping the scratch table keeps it out of the fallback choice below.
                ds.Tables.RemoveAt(3);
            }

            if (ds != null && ds.Tables.Count > 0 && dataTable.Rows.Count <= 0)
            {
                // The guard on Tables.Count keeps First from running on an empty collection, and
                // with equal row counts the ordering keeps the earlier table first.
                dataTable = ds.Tables.Cast<DataTable>().OrderByDescending(p => p.Rows.Count).First();
            }

            // Rows sharing id, code and both names collapse into one entry.
            var diag = from h in dataTable.AsEnumerable()
                       group h by new
                       {
                           DiagnosisGuidelineId = h.Field<string>("DiagnosisGuidelineId"),
                           DiagnosisGuidelineCode = h.Field<string>("DiagnosisGuidelineCode"),
                           DiagnosisGuidelineName = h.Field<string>("DiagnosisGuidelineName"),
                           DiagnosisGuidelineNameLocal = h.Field<string>("DiagnosisGuidelineNameLocal")

                       } into g
                       select new
                       {
                           DiagnosisGuidelineId = g.Key.DiagnosisGuidelineId,
                           DiagnosisGuidelineCode = g.Key.DiagnosisGuidelineCode,
                           DiagnosisGuidelineName = g.Key.DiagnosisGuidelineName,
                           DiagnosisGuidelineNameLocal = g.Key.DiagnosisGuidelineNameLocal,
                           BriefInfor = g.Select(x => x.Field<string>("BriefInfor")).First(),
                           Option = g.Select(x => x.Field<string>("Option")).First(),

                       };
            // Wrapping the query in an anonymous object gives the JSON its rs property, and the
            // grouping query runs when the result is serialized.
            var searchResult = new { rs = diag };
            return new JsonResult(searchResult);
        }
    }
}
