/*
 * Serves one page of employee health index parameter rows as JSON for a server-side paged grid. A
 * POST handler reads filter values from the JSON request body, and paging, sort and search
 * settings from the bound grid request model. It passes both, plus the signed-in user's
 * organisation and user id from the session, to one stored procedure. The rows come back with a
 * total count taken from the first row, in the draw/recordsTotal/recordsFiltered/data shape that
 * DataTables' server-side mode reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Holds the grid's paging, ordering and search request; SupportsGet lets the model binder
        /// fill it on GET requests as well as POST.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public DataTableAjaxPostModel AjaxPostModel { get; set; }

        /// <summary>
        /// Razor Pages runs this handler for POST requests naming the AllHealthIndexParameter
        /// handler. Every filter key read below must be present in the body, because each is read
        /// through .Value on a dynamic member.
        /// </summary>
        public async Task<JsonResult> OnPostAllHealthIndexParameter([FromBody] object str)
        {
            // These defaults are sent as they are when no grid paging request came (no length in
            // AjaxPostModel): no sort column, descending order, page -1 and 10 rows.
            var colName = string.Empty;
            var IsAsc = false;
            var PageNo = -1;
            var PageSize = 10;
            string searchString = string.Empty;

            // The body is turned back into text and parsed as a JSON object, so filters are read
            // by key name through dynamic access.
            dynamic jsonData = JObject.Parse(str.ToString());
            // A null length means no grid paging request was bound, so the defaults above are
            // used.
            if (AjaxPostModel?.length != null)
            {
                // Only the first sort entry is used; its column index selects the column whose
                // name becomes the sort key.
                var dir = AjaxPostModel.order[0].dir;
                var colorder = AjaxPostModel.order[0].column;
                var originalColumn = AjaxPostModel.columns[colorder].name;
                // The sort column is set only when both the direction and the column name are
                // present; otherwise it stays empty.
                if (dir != null && originalColumn != null)
                {
                    colName = Convert.ToString(originalColumn);
                }
                // Any direction other than "asc" leaves the order descending.
                if (dir == "asc")
                {
                    IsAsc = true;
                }
                PageSize = Convert.ToInt32(AjaxPostModel.length);
                // Converts the grid's row offset into a 1-based page number. For example, a start
                // of 20 with a length of 10 gives 20 / 10 + 1 = 3. A start of 0 maps to page 1
                // directly.
                if (AjaxPostModel.start == 0)
                    PageNo = 1;
                else
                    PageNo = Convert.ToInt32((AjaxPostModel.start / AjaxPostModel.length) + 1);

                searchString = AjaxPostModel.search.value;
            }

            // OrgId and UserId come from the session, not the request body. The JSON PageIndex
            // goes into its own parameter, separate from the PageNumber computed above. Some JSON
            // keys differ from the parameter names: EmployeeType feeds @rEmployeeTypeId, and fName
            // feeds @rEmployeeFname. Dates and HealthIndexParameterId are passed as strings.
            dynamic data = await clConnObj.ExecuteSQLAsync<EmployeeHealthIndexResultData>(
                "[sExamination].[pHealthAnalysisEmployeeParameterGetWithPagination]",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rMaINTypeId", SqlDbType.Int, jsonData.MaINTypeId.Value.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jsonData.SetupGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, jsonData.SetupId.Value.ToString()),
                clConnObj.GetSqlParam("@rHealthIndicatorId", SqlDbType.Int, jsonData.HealthIndicatorId.Value.ToString()),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, jsonData.SectorId.Value.ToString()),
                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, jsonData.VerticalId.Value.ToString()),
                clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, jsonData.CompanyGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, jsonData.EmployeeCompanyId.Value.ToString()),
                clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, jsonData.LocationMainGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, jsonData.LocationSubGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, jsonData.LocationId.Value.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, jsonData.StoreLocationId.Value.ToString()),
                clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, jsonData.FunctionId.Value.ToString()),
                clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, jsonData.DepartmentGroupId.Value.ToString()),
                clConnObj.GetSqlParam("@PageIndex", SqlDbType.Int, jsonData.PageIndex.Value.ToString()),
                clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, jsonData.EmployeeCode.Value),
                clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, jsonData.fName.Value),
                clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, jsonData.lName.Value),
                clConnObj.GetSqlParam("@rFromPercentage", SqlDbType.Decimal, jsonData.FromPercentage.Value.ToString()),
                clConnObj.GetSqlParam("@rToPercentage", SqlDbType.Decimal, jsonData.ToPercentage.Value.ToString()),
                clConnObj.GetSqlParam("@rHealthIndexParameterId", SqlDbType.VarChar, jsonData.HealthIndexParameterId.Value.ToString()),
                clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, jsonData.DepartmentId.Value.ToString()),
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, jsonData.EmployeeType.Value.ToString()),
                clConnObj.GetSqlParam("@rEmployeeTypeGoupId", SqlDbType.Int, jsonData.EmployeeTypeGroup.Value.ToString()),
                clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, jsonData.EmployeeSubType.Value.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, jsonData.FromDate.Value.ToString()),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, jsonData.ToDate.Value.ToString()),
                clConnObj.GetSqlParam("@SortColumnName", SqlDbType.NVarChar, colName),
                clConnObj.GetSqlParam("@IsAscendingOrder", SqlDbType.Bit, IsAsc ? "1" : "0"),
                clConnObj.GetSqlParam("@PageNumber", SqlDbType.Int, PageNo.ToString()),
                clConnObj.GetSqlParam("@PageSize", SqlDbType.Int, PageSize.ToString()),
                clConnObj.GetSqlParam("@GlobalSearch", SqlDbType.NVarChar, searchString)
            );

            var lstDataTable = (List<EmployeeHealthIndexResultData>)data;
            // The total count travels on each row, so it is read from the first row as a
            // DataTableSearchModel. An empty result gives 0.
            var recordCount = lstDataTable.FirstOrDefault() != null ? ((DataTableSearchModel)lstDataTable.FirstOrDefault()).RecordCount : 0;
            // draw is echoed back so the grid can match this response to its request. Total and
            // filtered counts are both the procedure's single count.
            return new JsonResult(new { draw = AjaxPostModel?.draw, recordsTotal = recordCount, recordsFiltered = recordCount, data = lstDataTable });
        }
    }
}
