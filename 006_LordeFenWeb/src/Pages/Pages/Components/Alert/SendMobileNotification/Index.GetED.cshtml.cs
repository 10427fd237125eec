/*
 * Handles a Razor page POST that looks up employees matching a set of filter values for a mobile
 * notification. It re-parses the request body as JSON and passes each filter to a stored
 * procedure, together with the organisation id taken from the user's session. It returns the first
 * result table as a JSON array, or a JSON object with ret 0 and the exception message if anything
 * throws.
 */
using System;
using System.Threading.Tasks;
using System.Data;
using System.Security.Cryptography;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using LordeFen.Core.Common;
using SkiaSharp;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SendMobileNotification
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetED(dynamic _object)
        {
            // A filter missing from the JSON reads as null, so calling .Value on it throws inside
            // the try below and is answered by the catch.
            dynamic f = JObject.Parse(_object.ToString());
            try
            {
                // Nothing ever fills msg, so @EmployeeCodeList always receives an empty string,
                // just as @rSubject and @rMsgText do.
                string msg = string.Empty;

                DataSet d = await clConnObj.getDataSetAsync("[sAlert].[pSendMobileNotificationUserListGetNew]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, f.TypeId.Value.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, f.SectorId.Value.ToString()),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, f.VerticalId.Value.ToString()),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, f.CompanyGroupId.Value.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, f.EmployeeCompanyId.Value.ToString()),
                    clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, f.LocationMainGroupId.Value.ToString()),
                    clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, f.LocationSubGroupId.Value.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, f.LocationId.Value.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, f.StoreLocationId.Value.ToString()),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, f.FunctionId.Value.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, f.DepartmentGroupId.Value.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, f.EmployeeCode.Value),
                    clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, f.empLastName.Value),
                    clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, f.empFirstName.Value),
                    clConnObj.GetSqlParam("@rSubject", SqlDbType.VarChar, string.Empty),
                    clConnObj.GetSqlParam("@rMsgText", SqlDbType.VarChar, string.Empty),
                    clConnObj.GetSqlParam("@EmployeeCodeList", SqlDbType.VarChar, msg.Trim()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, f.DepartmentId.Value.ToString()));

                // Only the first table is serialized, and if the procedure returns no table,
                // Tables[0] throws and the catch answers instead.
                return new JsonResult(clConnObj.DataTableToJSONArray(d.Tables[0], false));
            }
            catch (Exception ex)
            {
                // A failure is an object with a ret field, while a success is a bare array, so
                // callers can tell them apart by shape.
                var k = new { ret = 0, msg = ex.Message };
                return new JsonResult(k);
            }
        }
    }

}
