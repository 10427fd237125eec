/*
 * Serves JSON to the general template report criteria page and decides which templates remain
 * usable for a chosen placeholder. Placeholder lists come from a stored procedure keyed by
 * vertical, and parameters come from a report lookup run on a detail holding one action with the
 * chosen placeholder. FilterGeneralTemplateByPlaceholder reads the placeholder from the sender's
 * TransportObj, so that entry must be set before templates are filtered.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.GeneralTemplateReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostSearchGeneralTemplatePlaceholder([FromBody] dynamic Obj)
        {
            dynamic oJson = JObject.Parse(Obj.ToString());

            try
            {
                // A vertical of zero or less skips the query and returns an empty string instead
                // of a list.
                if ((oJson.Vertical > 0))
                {
                    string strSQLQuery = BaseFrameworkBE.mstrSPPrefix + "GeneralTemplatePlaceholder_s";
                    // Only non-obsolete placeholders are requested, and each row is read as a
                    // SelectListItem.
                    dynamic oData = await clConnObj.ExecuteSQLAsync<SelectListItem>
                    (
                        strSQLQuery,
                        CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, oJson.Vertical.ToString())
                    );
                    return new JsonResult(oData);
                }

                return new JsonResult("");
            }
            catch (Exception Ex)
            {
                // The caller gets the same empty string as when no vertical is chosen.
                Serilog.Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }

        }

        public async Task<JsonResult> OnPostGetParametersAsync([FromBody] dynamic Obj)
        {
            return new JsonResult(await GetParametersAsync(Obj));
        }

        private async Task<List<BaseFrameworkBE.ReportParameter>> GetParametersAsync(dynamic Obj)
        {
            dynamic oJson = JObject.Parse(Obj.ToString());

            // The lookup fills ParameterList on this same object, which is what gets returned.
            BaseFrameworkBE.ReportDetail oReportDetailBE = new();
            BaseFrameworkBE.ReportAction newReportAction = new();
            newReportAction.PlaceHolderValue = oJson.GeneralTemplatePlaceholder;
            oReportDetailBE.ActionList.Add(newReportAction);

            await ptrApplicationBase.Report_GetAndXMLReportAsync(oReportDetailBE);

            return oReportDetailBE.ParameterList.ParameterList;
        }

        public void FilterGeneralTemplateByPlaceholder(BaseFrameworkBE.ReportDetail sender, BaseFrameworkBE.ReportTemplate e)
        {
            // For example, placeholder 12 matches in "[3,12]" but not in "[112]", because a digit
            // or letter beside it blocks the match.
            string strValue = Newtonsoft.Json.JsonConvert.SerializeObject(e.ReportPlaceholderList["@rPlaceholderIDs"].Value);
            // The chosen placeholder is searched for as a whole ID inside the JSON form of the
            // template's placeholder IDs. If it is not found, the template loses criteria access.
            if (!Regex.IsMatch(strValue, @"(?<![0-9A-Za-z])" + Regex.Escape(sender.TransportObj["GeneralTemplatePlaceholder"].ToString()) + @"(?![0-9A-Za-z])"))
            {
                e.HasCriteriaAccess = false;
            }
        }
    }
}
