/*
 * Saves and reads a per-user, per-organisation list of column ids for the examination dashboard
 * report. The post handler parses the posted JSON, stores the chosen ids through the examination
 * service, keeps the JSON in TempData and answers with a true or false ApiResult. GetSaveColumnIds
 * reads the stored ids back with a scalar query keyed by the session's user and organisation.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using Serilog;
using ClinicalInformationBE = LordeFen.Core.Business.ClinicalInformationBE;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnPostDiagnosisTrackerReport(string _str)
    {
        try
        {
            // Missing JSON properties come back null through the ?. calls, so both id strings may
            // be null.
            dynamic stuff = JObject.Parse(_str.ToString());
            string value = stuff.ColumnIds?.ToString();
            string unSelectedColumnId = stuff.AllUnSelectedColumnIds?.ToString();
            ClinicalInformationBE.Examination data = new ClinicalInformationBE.Examination();
            data.UserId = SecuritySession.UserProfile.UserId;
            data.OrgId = SecuritySession.UserProfile.OrgId;
            // When ColumnIds is null or blank, the unselected ids are saved and also written into
            // the JSON, so TempData matches what was stored.
            if (!string.IsNullOrWhiteSpace(value))
                data.ColumnIds = value;
            else
            {
                stuff.ColumnIds = unSelectedColumnId;
                data.ColumnIds = unSelectedColumnId;
            }

            await ExaminationService().UpdateMISExaminationCustomColumns(data);
            _str = stuff.ToString();
            TempData["MISExaminitionReportDetails"] = _str;
            return await Task.Run(() =>
            {
                var data = new ApiResult<bool>(true);
                return new JsonResult(data);
            });
        }
        catch (Exception exc)
        {
            // Any parse, session or save failure is logged and answered with false instead of
            // throwing.
            Log.Error(exc, exc.Message);
            return await Task.Run(() =>
            {
                var data = new ApiResult<bool>(false);
                return new JsonResult(data);
            });
        }
    }
    public async Task<string?> GetSaveColumnIds()
    {
        string Data = string.Empty;
        try
        {
            var Query = V.Qureys.MISExamination;
            var MISExaminationData = await clConnObj.ExecuteSQLScalarAsync(Query, CommandType.Text,
                 clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

            // A null scalar leaves Data null; the return turns null and empty alike into null.
            Data =  MISExaminationData?.ToString();
        }
        catch (Exception exc)
        {
            // Errors are swallowed, so callers get null just as when no row is stored.
            Log.Error(exc, exc.Message);
        }
        return string.IsNullOrEmpty(Data) ? null : Data;
        
    }
}
