/*
 * Serves a paged, filtered employee list as JSON for a page handler. It reads one set of search
 * filters from the JSON the client sends, runs a stored procedure with those filters plus the
 * organisation and user from the session, and gets back rows and a total count. When the client
 * also sends a serial-number range, the rows are filtered by that range and then sliced in memory,
 * and the count reflects the filtered rows. Any failure is logged and answered with an empty JSON
 * string.
 */
namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeCustomSearch
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Newtonsoft.Json;
    using LordeFen.Core.Business.Hrm.EmployeeBE;
    using LordeFen.Core.Common;
    using LordeFen.SessionHelper;

    /// <inheritdoc />
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnGetCoMpBackPagingPageDataAsync(string obj)
        {
            try
            {
                var storeLocationId = SecuritySession.UserProfile.StoreLocationId;
                // The payload is expected to be a JSON array, and only its first element is read;
                // a null obj throws here and ends in the catch block.
                dynamic jObject = JsonConvert.DeserializeObject(obj.ToString());
                var employeeCode = jObject[0].EmpCode.ToString();
                var employeeFName = jObject[0].EmpFName.ToString();
                var employeeLName = jObject[0].EmpLName.ToString();
                // Each dropdown value arrives as text and goes through Convert.ToInt32, so a
                // non-numeric value throws a FormatException that the catch handles.
                var statusId = Convert.ToInt32(jObject[0].ddlStatusAlert.ToString());
                var genderId = Convert.ToInt32(jObject[0].ddlGenderAlert.ToString());
                var designationId = Convert.ToInt32(jObject[0].ddlDesignationIdAlert.ToString());
                var companyGroupId = Convert.ToInt32(jObject[0].ddlCompanyGroupAlert.ToString());
                var companyId = Convert.ToInt32(jObject[0].ddlCompanyAlert.ToString());
                var bloodGroupId = Convert.ToInt32(jObject[0].ddlBloodGroupAlert.ToString());
                var nationalityId = Convert.ToInt32(jObject[0].ddlNationalityAlert.ToString());
                var locationId = Convert.ToInt32(jObject[0].ddlLocationId.ToString());
                var jobTitleId = Convert.ToInt32(jObject[0].ddljobTitleAlert.ToString());
                var employeeTypeId = Convert.ToInt32(jObject[0].ddlEmployeeType.ToString());
                var departmentGroupId = Convert.ToInt32(jObject[0].ddlDepartmentGroupAlert.ToString());
                var departmentId = Convert.ToInt32(jObject[0].ddlDepartmentAlert.ToString());
                int pageNum = Convert.ToInt32(jObject[0].pageNumber);
                // A missing fromSerialNo or toSerialNo becomes 0, and 0 in both means no range
                // filtering below.
                int fromSerialNo = (jObject[0].fromSerialNo != null) ? Convert.ToInt32(jObject[0].fromSerialNo) : 0;
                int toSerialNo = (jObject[0].toSerialNo != null) ? Convert.ToInt32(jObject[0].toSerialNo) : 0;
                int pageSize = Convert.ToInt32(jObject[0].DisplayRecord);
                // The organisation and user ids come from the session rather than the client, and
                // the paging values go to the procedure alongside the filters.
                dynamic result = await this.clConnObj.ExecuteSQLAsync<Alertlist>("sAlert.pSendMobileAlertList", CommandType.StoredProcedure, this.clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()), this.clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.NVarChar, employeeCode ?? ""), this.clConnObj.GetSqlParam("@rEmployeeFname", System.Data.SqlDbType.NVarChar, employeeFName ?? ""), this.clConnObj.GetSqlParam("@rEmployeeLname", System.Data.SqlDbType.NVarChar, employeeLName ?? ""), this.clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, statusId), this.clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, genderId), this.clConnObj.GetSqlParam("@rDesignationId", System.Data.SqlDbType.Int, designationId), this.clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, companyGroupId), this.clConnObj.GetSqlParam("@rEmployeeCompanyId", System.Data.SqlDbType.Int, companyId), this.clConnObj.GetSqlParam("@rBloodGroupId", System.Data.SqlDbType.Int, bloodGroupId), this.clConnObj.GetSqlParam("@rNationalityId", System.Data.SqlDbType.Int, nationalityId), this.clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, locationId), this.clConnObj.GetSqlParam("@rJobTitleId", System.Data.SqlDbType.Int, jobTitleId), this.clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, employeeTypeId), this.clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, departmentGroupId), this.clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, departmentId), this.clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()), this.clConnObj.GetSqlParam("@PageNumber", System.Data.SqlDbType.BigInt, pageNum), this.clConnObj.GetSqlParam("@FromValue", System.Data.SqlDbType.BigInt, fromSerialNo), this.clConnObj.GetSqlParam("@ToValue", System.Data.SqlDbType.BigInt, toSerialNo), this.clConnObj.GetSqlParam("@PageSize", System.Data.SqlDbType.Int, pageSize));
                // The unfiltered total is taken from the TotalCount column of the first returned
                // row.
                int recordsTotal = result[0].TotalCount;

                var employees = new List<Alertlist>();
                if (fromSerialNo != 0 || toSerialNo != 0)
                {
                    foreach (dynamic item in result)
                    {
                        // A toSerialNo of 0 leaves the range open at the top, so from 5 and to 0
                        // keeps every row whose srno is 5 or more.
                        if ((item.srno >= fromSerialNo) && (toSerialNo == 0 || item.srno <= toSerialNo))
                        {
                            employees.Add(item);
                        }
                    }

                    // A range ending within the first page is served directly from the filtered
                    // rows, without page offsets.
                    if (toSerialNo != 0 && toSerialNo <= pageSize)
                    {
                        // Takes as many rows as the range spans; for example, from 3 to 7 takes 5
                        // rows, and from 0 to 5 takes 6.
                        var firstSet = employees.Take(toSerialNo - fromSerialNo + 1).ToList();
                        return new JsonResult(new { recordsTotal = employees.Count, data = firstSet });
                    }
                    else
                    {
                        // Otherwise a normal page is cut from the filtered rows; for example, page
                        // 2 with page size 10 skips 10 rows and takes 10.
                        var firstSet = employees.Skip((pageNum - 1) * pageSize).Take(pageSize).ToList();
                        return new JsonResult(new { recordsTotal = employees.Count, data = firstSet });
                    }
                }
                else
                {
                    // With no range, the procedure's rows are returned as they are, together with
                    // the total read from the first row.
                    employees = result;
                    return new JsonResult(new { recordsTotal, data = employees });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // The error response is a bare empty string, not the recordsTotal/data object, so
                // callers must cope with both shapes.
                return new JsonResult(string.Empty);
            }
        }
    }
}
