/*
 * Handles the POST that exports diagnosis search results to Excel. The JSON filter string is
 * parsed, and its fields are passed one by one to a remote export call. The resulting DataSet is
 * then combined with header lines and column settings, and DoExcelExport builds the file. Columns
 * can be removed in two ways: by the advanced export settings when they are enabled, and by the
 * session-based column flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Web.Controllers;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch;

public partial class IndexModel : MasterPageModel
{
    #region Route Methods
    public async Task<JsonResult> OnPostExportAsync(string str)
    {
        // str must be valid JSON. The same parsed object supplies both the query filters and,
        // later, the "detailIds" value.
        var obj = Newtonsoft.Json.Linq.JObject.Parse(str);

        DataSet ds = await DataSetUtil.FromResponse(obj, "", delegate (dynamic r)
        {
            var json_result = r.GetClinicDiagnsoisExport(
                this.CurrentSession.Culture, GeneralUtil.ToInt(this.CurrentSession.CurrentUser.UserId),
                this.CurrentSession.Factory.FactoryID.Value,
                Parameter.FactoryResourcesVirtualPath,
                GeneralUtil.ToInt(obj.SelectToken("id")),
                GeneralUtil.NullableDateTime(obj.SelectToken("date_from")),
                GeneralUtil.NullableDateTime(obj.SelectToken("date_to")),
                GeneralUtil.ToBoolean(obj.SelectToken("only_mine")),
                GeneralUtil.ToString(obj.SelectToken("keyword")),
                GeneralUtil.ToString(obj.SelectToken("keycode")),
                GeneralUtil.ToString(obj.SelectToken("keyname")),
                GeneralUtil.ToString(obj.SelectToken("keydesc")),
                GeneralUtil.ToString(obj.SelectToken("keyicd")),
                GeneralUtil.ToBoolean(obj.SelectToken("only_mine"))
            );

            return DataSetUtil.FromResult(json_result);
        });

        // The count covers only the first table, giving for example "Total: 25". If ds has no
        // tables, this line throws.
        string[] header_txt = new string[] {
            "LordeFen - Diagnosis Search",
            "Total: " + ds.Tables[0].Rows.Count.ToString(),
            " ",
        };

        var bl_adv_result = new CommonExportController(this.CurrentSession).AdvanceExportSetting("options");
        List<string> remove_col_idx = new();
        // Value is cast directly to bool, so a non-bool value throws. When it is false,
        // remove_col_idx stays empty.
        if ((bool)bl_adv_result.Value)
        {
            // CLINIC_IDX is passed as the key column together with the detailIds string.
            remove_col_idx = await Parameter.AdvancedExportGetRemoveColIndexAsync(ds.Tables[0], this.CurrentSession, GeneralUtil.ToString(obj.SelectToken("detailIds")), "CLINIC_IDX");
        }
        List<bool> remove_cols = Models.HealthTracker.DiagnosisSearch.DiagnosisSearchCommon.GetClinicDiagnosisExportColsIndex(this.CurrentSession);
        string[] cols_name = Models.HealthTracker.DiagnosisSearch.DiagnosisSearchCommon.GetClinicDiagnosisExportColsName(this.CurrentSession);

        return new JsonResult(DoExcelExport(ds, Common.CommonReportPage.HealthTrackerDiagnosisSearch, debug: false, header_texts: header_txt, cols_name: cols_name, remove_cols: remove_cols, remove_cols_idx: remove_col_idx));
    }
    #endregion
}
