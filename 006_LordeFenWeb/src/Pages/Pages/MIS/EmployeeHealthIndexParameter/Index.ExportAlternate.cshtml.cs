/*
 * Page-model handlers that answer AJAX posts with JSON: one looks up rounds for a setup group and
 * store location, and two build exports of health index data. Each handler parses the posted
 * object as JSON and reads its fields dynamically through .Value, so the client must send every
 * property named. The export handlers fill an ExportData with a report name, title, header columns
 * and, in ExportbeExcel, one string row per result row, then pass it to PresentationOutput. For
 * xlsx, the header row is written first and postOutput gets explicit position arguments; other
 * file types call postOutput with its defaults. Both export handlers return an ExportResult built
 * from this page model.
 */
using ITfoxtec.Identity.Saml2.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure;
using LordeFen.Web.Controllers;
using LordeFen.Core.Business;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Routing;
using System.Data;
using System.Security.Cryptography;
using SkiaSharp;
using Microsoft.AspNetCore.Mvc.ViewFeatures;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Runs the stored procedure with both ids sent as int parameters and serialises only the
        /// first returned table to JSON; str must be JSON whose SetupGroupId and StoreLocationId
        /// carry values.
        /// </summary>
        public async Task<JsonResult> bindRoundByLocationRoundGroup(DataTableAjaxPostModel AjaxPostModel, object str)
        {
            dynamic param = JObject.Parse(str.ToString());
            DataSet ds = await clConnObj.getDataSetAsync(
                "sExamination.pBindRoundByLocationRoundGroup",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, param.SetupGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, param.StoreLocationId.Value.ToString()));

            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
        /// <summary>
        /// Builds an export holding the five header columns and no data rows, so the output carries
        /// only the report name, title and headers.
        /// </summary>
        public async Task<JsonResult> Export(DataTableAjaxPostModel AjaxPostModel, object str)
        {
            { 
                var exportObj = GetExportObj("Employee BEU Core Results (Data Export)");

                // Define ExportData
                ExportData po = new ExportData();
                var headerRow = new List<ExportHeader>
                { 
                    new ExportHeader("Sno", ExportHeaderColumnType.Text),   
                    new ExportHeader("Parameter", ExportHeaderColumnType.Text), 
                    new ExportHeader("Sequence", ExportHeaderColumnType.Text),
                    new ExportHeader("DefaultParameter", ExportHeaderColumnType.Text),
                    new ExportHeader("Type", ExportHeaderColumnType.Text)
                };

                
                po.headerRow = headerRow;
                po.reportName = "Employee BEU Core Results";
                po.reportTitle = "Data Export";
                
                po.wsHeader.row = 2;
                clConnObj.exportControllerObj.checkExportAllowedTypes();
                PresentationOutput objPresentationOutput = new PresentationOutput();

                if (po.fileType == ExportFileType.xlsx)
                {
                    // The header row is written only for xlsx, and before postOutput, with 3 and
                    // the header column count as arguments.
                    objPresentationOutput.outputHeaderRow(po, 3, headerRow.Count);
                }

               
                if (po.fileType == ExportFileType.xlsx)
                {
                    // For xlsx, postOutput receives objMaster.gRowNo + 1, 1 and 3; the other file
                    // types rely on postOutput's own defaults.
                    objPresentationOutput.postOutput(po, objMaster.gRowNo + 1, 1, 3);
                }
                else
                {
                    objPresentationOutput.postOutput(po);
                }
                po.Freeze = true;

                return new JsonResult(new LordeFen.Web.Controllers.CommonExportController.ExportResult(this));
            }
            
        }

        public async Task<JsonResult> ExportbeExcel(DataTableAjaxPostModel AjaxPostModel, object str)
        {
            // The posted JSON must carry SetupGroupId, StoreLocationId, DateFrom, DateTo, RoundIds
            // and UsersetupLanguageId, each read through .Value.
            dynamic param = JObject.Parse(str.ToString());
            // The SQL text is looked up by id through Query.GetSqlText, and the parameters go in
            // as an anonymous object of SqlParams. The ids are typed TinyInt, so they must lie
            // between 0 and 255, and RoundIds travels as one VarChar string.
            var ds = (DataSet)(await clConnObj.getDataSetAsync(
               Query.GetSqlText(Query.SqlID.HealthIndexParameterDataExport),
               CommandType.StoredProcedure,
               new
               {
                   rSetupGroupId = clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.TinyInt, param.SetupGroupId.Value.ToString()),
                   rStoreLocationId = clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.TinyInt, param.StoreLocationId.Value.ToString()),
                   rDateFrom = clConnObj.GetSqlParam("@rDateFrom", SqlDbType.Date, param.DateFrom.Value.ToString()),
                   rDateTo = clConnObj.GetSqlParam("@rDateTo", SqlDbType.Date, param.DateTo.Value.ToString()),
                   rRoundIds =  clConnObj.GetSqlParam("@rRoundIds",SqlDbType.VarChar, param.RoundIds.Value.ToString()),
                   rLanguagesetupId = clConnObj.GetSqlParam("@rLanguagesetupId", SqlDbType.TinyInt, param.UsersetupLanguageId.Value.ToString()),
               }));

            var exportObj = GetExportObj("Employee BEU Core Results (Data Export)");

            // Define ExportData
            ExportData po = new ExportData();
            po.headerRow = new List<ExportHeader>
            {
                new ExportHeader("Sno", ExportHeaderColumnType.Text),
                new ExportHeader("Employee ID", ExportHeaderColumnType.Text),
                new ExportHeader("Qatar ID", ExportHeaderColumnType.Text),
                new ExportHeader("Name", ExportHeaderColumnType.Text),
                new ExportHeader("Location", ExportHeaderColumnType.Text),
                new ExportHeader("Department", ExportHeaderColumnType.Text),
                new ExportHeader("Dept Code", ExportHeaderColumnType.Text),
                new ExportHeader("Sex", ExportHeaderColumnType.Text),
                new ExportHeader("Age", ExportHeaderColumnType.Text)
            };

            // Serial numbers count down from the row count: with 3 result rows, the rows are
            // numbered 3, 2 and 1 in table order.
            int sNo = ds.Tables[0].Rows.Count;
            for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
            {
                // Each row starts as 15 empty strings, and only indexes 0 to 8 are filled below,
                // one for each of the nine header columns.
                po.data.Add(Enumerable.Repeat("", 15).ToList());

                // The post-decrement writes the current value first and then lowers it for the
                // next row.
                po.data[j][0] = (sNo--).ToString();
                po.data[j][1] = ds.Tables[0].Rows[j]["EmployeeID"].ToString();
                po.data[j][2] = ds.Tables[0].Rows[j]["EmployeeQID"].ToString();
                po.data[j][3] = ds.Tables[0].Rows[j]["EmployeeName"].ToString();
                po.data[j][4] = ds.Tables[0].Rows[j]["LocationName"].ToString();
                po.data[j][5] = ds.Tables[0].Rows[j]["DepartmentName"].ToString();
                po.data[j][6] = ds.Tables[0].Rows[j]["DepartmentCode"].ToString();
                po.data[j][7] = ds.Tables[0].Rows[j]["GenderName"].ToString();
                po.data[j][8] = ds.Tables[0].Rows[j]["Age"].ToString();

            }
            po.reportName = "Employee BEU Core Results";
            po.reportTitle = "Data Export";
            // Column grouping is switched off for this export, which Export leaves unset.
            po.columnsGroup = false;
            po.wsHeader.row = 2;
            clConnObj.exportControllerObj.checkExportAllowedTypes();
            PresentationOutput objPresentationOutput = new PresentationOutput();

            if (po.fileType == ExportFileType.xlsx)
            {
                objPresentationOutput.outputHeaderRow(po, 3, po.headerRow.Count);
            }
            
            if (po.fileType == ExportFileType.xlsx)
            {
                // Unlike Export, the xlsx output here passes 0 rather than objMaster.gRowNo + 1 as
                // the first argument.
                objPresentationOutput.postOutput(po, 0, 1, 3);
            }
            else
            {
                objPresentationOutput.postOutput(po);
            }
            po.Freeze = true;
            // The result wraps this page model, which the export controller uses to produce the
            // response.
            return new JsonResult(new LordeFen.Web.Controllers.CommonExportController.ExportResult(this));
        }
    }
}
