/*
 * Serves AJAX requests from an archived-case report criteria page. Four POST handlers share one
 * pattern. Each reads EmployeeId and one multi-select value from the JSON body, wraps them as
 * stored-procedure parameters in a ReportDetail with a fixed report Id, awaits GetReportDetail and
 * returns the result as JSON. A GET handler looks up one stock item by code or title, using the
 * signed-in user's profile, and answers 0 when nothing is found or an error occurs.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ArchivedCaseReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostChangeDepartmentGroupDropDown([FromBody] object Obj)
        {
            // The body is bound as a plain object, then re-parsed from its string form into a
            // dynamic. A property absent from the JSON therefore comes back null instead of
            // failing binding, and the names here must match the JSON keys exactly.
            var employeeId = JsonConvert.DeserializeObject<dynamic>(Obj.ToString()).EmployeeId;
            var multipleDepartments = JsonConvert.DeserializeObject<dynamic>(Obj.ToString()).MultipleDepartments;

            // Only the Id and the second parameter differ between these handlers.
            // LoggedInEmployeeId comes from the request body, not from the session.
            ReportDetail reportDetailData = new ReportDetail
            {
                Id = 381,
                LoggedInEmployeeId = employeeId,
                DataSetParameters = new[]
                   {
                        new ReportStoredProcedureParameter("EmployeeId", employeeId),
                        new ReportStoredProcedureParameter("MultipleDepartments", multipleDepartments),
                    }
            };
            // The value from GetReportDetail is returned without change, so the client receives
            // whatever shape that call produces.
            var CaseArchive = await GetReportDetail(reportDetailData);
            return new JsonResult(CaseArchive);

        }

        /// <summary>
        /// Follows the department handler step for step, passing the selection under the key
        /// MultipleFunction.
        /// </summary>
        public async Task<JsonResult> OnPostChangeFunctionDropDown([FromBody] object Obj)
        {
            var employeeId = JsonConvert.DeserializeObject<dynamic>(Obj.ToString()).EmployeeId;
            var multipleFunction = JsonConvert.DeserializeObject<dynamic>(Obj.ToString()).MultipleFunction;

            ReportDetail reportDetailData = new ReportDetail
            {
                Id = 368,
                LoggedInEmployeeId = employeeId,
                DataSetParameters = new[]
                   {
                        new ReportStoredProcedureParameter("EmployeeId", employeeId),
                        new ReportStoredProcedureParameter("MultipleFunction", multipleFunction),
                    }
            };
            var CaseArchive = await GetReportDetail(reportDetailData);
            return new JsonResult(CaseArchive);

        }

        /// <summary>
        /// Reads the employee-type selection and sends it as MultipleEmpType with its own report
        /// Id.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeeTypeGroupDropDown([FromBody] object Obj)
        {

            var employeeId = JsonConvert.DeserializeObject<dynamic>(Obj.ToString()).EmployeeId;
            var multipleEmpType = JsonConvert.DeserializeObject<dynamic>(Obj.ToString()).MultipleEmpType;

            ReportDetail reportDetailData = new ReportDetail
            {
                Id = 374,
                LoggedInEmployeeId = employeeId,
                DataSetParameters = new[]
                   {
                        new ReportStoredProcedureParameter("EmployeeId", employeeId),
                        new ReportStoredProcedureParameter("MultipleEmpType", multipleEmpType),
                    }
            };
            var CaseArchive = await GetReportDetail(reportDetailData);
            return new JsonResult(CaseArchive);



        }

        /// <summary>
        /// Uses the same MultipleEmpType key as the employee type group handler but a different
        /// report Id, so identical input can yield a different list.
        /// </summary>
        public async Task<JsonResult> OnPostChangeEmployeetypeDropDown([FromBody] object Obj)
        {
            var employeeId = JsonConvert.DeserializeObject<dynamic>(Obj.ToString()).EmployeeId;
            var multipleEmpType = JsonConvert.DeserializeObject<dynamic>(Obj.ToString()).MultipleEmpType;

            ReportDetail reportDetailData = new ReportDetail
            {
                Id = 378,
                LoggedInEmployeeId = employeeId,
                DataSetParameters = new[]
                   {
                        new ReportStoredProcedureParameter("EmployeeId", employeeId),
                        new ReportStoredProcedureParameter("MultipleEmpType", multipleEmpType)
                    }
            };
            var CaseArchive = await GetReportDetail(reportDetailData);
            return new JsonResult(CaseArchive);
        }



        /// <summary>
        /// Razor Pages routes GET requests with handler=ItemCode here; either argument may be null,
        /// but not both.
        /// </summary>
        public async Task<IActionResult> OnGetItemCode(string ItemCode, string ItemTitle)
        {
            try
            {

                if (ItemCode == null && ItemTitle == null)
                {
                    // 0 is the shared "no result" reply, so a caller must check for a number
                    // before reading item fields.
                    return new JsonResult(0);
                }


                // Organisation, store location and location are read from the session profile
                // rather than from the request.
                var stockTransferRequestDetailItemData = await stockTransferRequestDB.FetchStockTransferRequestDetailItemData(SecuritySession.UserProfile.OrgId, ItemCode, ItemTitle, SecuritySession.UserProfile.StoreLocationId, SecuritySession.UserProfile.LocationId);

                if (stockTransferRequestDetailItemData != null)
                {
                    // The reply renames fields: ItemCode carries the record's Id, while ItemName
                    // carries the record's ItemCode.
                    return new JsonResult(new { ItemCode = stockTransferRequestDetailItemData.Id, ItemName = stockTransferRequestDetailItemData.ItemCode, ItemTitle = stockTransferRequestDetailItemData.ItemTitle });
                }
                return new JsonResult(0);

            }
            catch (Exception e)
            {
                // The exception is logged and then answered with the same 0 as a miss, so a
                // failure looks like no match to the caller.
                Log.Error(e, e.Message);
                return new JsonResult(0);
            }
        }




    }
}
