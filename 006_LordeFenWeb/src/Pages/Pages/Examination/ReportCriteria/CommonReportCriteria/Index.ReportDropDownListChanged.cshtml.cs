/*
 * Returns the filter options for the report chosen in the report drop-down, as JSON. The posted
 * body is parsed for its Report id. Some ids get a fixed list of labelled codes added to the
 * page's ddlFilter list. Others pick a master table, which is queried for active Id/Title rows,
 * filtered by the signed-in user's organisation for two of the tables. Any other id, a
 * non-positive id or any exception yields an empty JSON string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.SessionHelper;
using System.Data;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Cors;
using System.Net.Http;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostReportDropDownListChanged([FromBody] Object Obj)
        {
            try
            {
                // Parsed as dynamic so the Report member can be compared with the integer ids
                // directly.
                dynamic array = JObject.Parse(Obj.ToString());
                if (array.Report > 0) {
                    // filName and filParam are read only in the final else branch; none of the
                    // fixed-list ids below set them.
                    string filName = "";
                    string filParam = "";
                    if (array.Report == 10012 || array.Report == 10013 || array.Report == 10014) filName = "sExamination.tExposureHazardMaster";
                    else if (array.Report == 10015 || array.Report == 10018 || array.Report == 10016) {
                        filName = "sExamination.tHabitTypeMaster";
                        // The leading space and "and" let this be appended straight after the
                        // IsObsolete condition.
                        filParam += " and OrgId = @rOrgId";
                    }
                    else if (array.Report == 10009 || array.Report == 10011 || array.Report == 10010 || array.Report == 10019 || array.Report == 10020) {
                        filName = "sExamination.tDiseaseMaster"; 
                        filParam += " and OrgId = @rOrgId";
                    }
					
                    if (array.Report == 10001 || array.Report == 10004 || array.Report == 10002 || array.Report == 20688 || array.Report == 10003)
                    {
						// The values are not in display order; the client receives the items in
						// the order they are added here.
						ddlFilter.Add(new SelectListItem() { Text = "Low", Value = (2).ToString() });
						ddlFilter.Add(new SelectListItem() { Text = "Normal", Value = (1).ToString() });
						ddlFilter.Add(new SelectListItem() { Text = "PreHypertension", Value = (3).ToString() });
						ddlFilter.Add(new SelectListItem() { Text = "High Blood Pressure", Value = (4).ToString() });
						return new JsonResult(ddlFilter);
                    }
                    else if (array.Report == 10005 || array.Report == 10006 || array.Report == 10008 || array.Report == 10007)
                    {
						ddlFilter.Add(new SelectListItem() { Text = "Normal", Value = (2).ToString() });
						ddlFilter.Add(new SelectListItem() { Text = "Underweight", Value = (1).ToString() });
						ddlFilter.Add(new SelectListItem() { Text = "Overweight", Value = (3).ToString() });
						ddlFilter.Add(new SelectListItem() { Text = "Obese", Value = (4).ToString() });
						ddlFilter.Add(new SelectListItem() { Text = "Morbidly Obese", Value = (5).ToString() });
						return new JsonResult(ddlFilter);
					}
                    else if (array.Report == 10105)
                    {
						// This id has no filter, so it gets the same empty result as an unknown
						// id.
						return new JsonResult("");
					}
                    else {
                        if (!string.IsNullOrEmpty(filName))
                        {
							// For report 10015 this builds "select Id as Value ,Title as Text from
							// sExamination.tHabitTypeMaster where IsObsolete = @rIsObsolete and
							// OrgId = @rOrgId order by Title".
							string strSQL = "select Id as Value ,Title as Text from " + filName + " where IsObsolete = @rIsObsolete" + filParam;
							strSQL += " order by Title";
							// @rOrgId is passed on every query, though only the habit and disease
							// queries use it; IsObsolete is bound to false so only current rows
							// are listed.
							var filterItems = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
							return new JsonResult(filterItems);
						}
					}
                }
                
                // Reached when Report is not positive or when no branch above chose a table.
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                // The error is logged, and the client gets the same empty string as for an unknown
                // report.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
