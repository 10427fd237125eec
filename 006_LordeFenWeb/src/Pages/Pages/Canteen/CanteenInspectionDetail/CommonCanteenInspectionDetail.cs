/*
 * Saves the hygiene marks, percentages, remarks and employee and parameter data of a canteen
 * inspection from a posted JSON body. It calls a stored procedure through the class's clConnObj
 * helper and returns the procedure's first table as JSON. An audit entry is logged once a table
 * comes back. Any failure is turned into an object with Result 0 and the exception message.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenInspectionDetail
{
    public partial class CommonCanteenInspectionDetail
    {
        #region Page
		/// <summary>
		/// The body is taken as a raw object and read through dynamic JSON, so no model binding or
		/// validation happens before the procedure call.
		/// </summary>
		public async Task<IActionResult> OnPostAdd([FromBody] object Obj)
        {

            // Parsing happens before the try block, so malformed JSON escapes the handler instead
            // of producing the Result 0 response.
            dynamic rtag = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

            DataSet objDs = new DataSet();
            // Stays empty when no table comes back or the first cell is not positive, and the
            // response then carries an empty string.
            string listResult = string.Empty;
            try
            {
                // Each value is passed as its string form. A property missing from the body makes
                // its ToString call fail inside the try. The creating user and org come from the
                // session, not the body.
                objDs = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenInspectionDetailsAdd]"
                                , CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rCanteenInspectionId", System.Data.SqlDbType.Int, (rtag.CanteenInspectionId.ToString())),
                                clConnObj.GetSqlParam("@rEmployeeHygieneObtainMark", System.Data.SqlDbType.SmallInt, (rtag.EmployeeHygieneObtainMark.ToString())),
                                clConnObj.GetSqlParam("@rEmployeeHygieneTotalMark", System.Data.SqlDbType.SmallInt, (rtag.EmployeeHygieneTotalMark.ToString())),
                                clConnObj.GetSqlParam("@rPlaceHygieneObtainMark", System.Data.SqlDbType.SmallInt, (rtag.PlaceHygieneObtainMark.ToString())),
                                clConnObj.GetSqlParam("@rPlaceHygieneTotalMark", System.Data.SqlDbType.SmallInt, (rtag.PlaceHygieneTotalMark.ToString())),
                                clConnObj.GetSqlParam("@rPlaceHygienePercentage", System.Data.SqlDbType.Decimal, (rtag.PlaceHygienePercentage.ToString())),
                                clConnObj.GetSqlParam("@rEmployeeHygienePercentage", System.Data.SqlDbType.Decimal, (rtag.EmployeeHygienePercentage.ToString())),
                                clConnObj.GetSqlParam("@rEmployeeHygieneRemark", System.Data.SqlDbType.NVarChar, (rtag.EmployeeHygieneRemark.ToString())),
                                clConnObj.GetSqlParam("@rPlaceHygieneRemark", System.Data.SqlDbType.NVarChar, (rtag.PlaceHygieneRemark.ToString())),
                                clConnObj.GetSqlParam("@rEmployeeData", System.Data.SqlDbType.NVarChar, (rtag.EmployeeData.ToString())),
                                clConnObj.GetSqlParam("@rParameterData", System.Data.SqlDbType.NVarChar, (rtag.ParameterData.ToString())),
                                clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                                clConnObj.GetSqlParam("@rCanteenInspectionStatusId", System.Data.SqlDbType.SmallInt, (rtag.CanteenInspectionStatusId.ToString())),
                                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                                );

                if (objDs != null)
                {

                    if (objDs.Tables.Count > 0)
                    {
                        // The first cell of the first row decides success: 5 serializes the table,
                        // while 0 or -1 leaves listResult empty. A table with no rows throws here,
                        // and the catch handles it.
                        if (int.Parse(objDs.Tables[0].Rows[0][0].ToString()) > 0)
                            listResult = clConnObj.DataTableToJSONArray(objDs.Tables[0], false);

                        // Runs whenever any table came back, including when the first cell was not
                        // positive.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                            SecuritySession.UserProfile.SessionId, (int)ModuleName.CanteenInspectionEngineeringDetail, "Save",
                            0, "", (int)EntityType.tCanteenInspectionDetail, 2023, false, false, null);
                    }
                }
            }
            catch (Exception ex)
            {
                var objPmResult = new { Result = 0, Message = ex.Message };
                listResult = Newtonsoft.Json.JsonConvert.SerializeObject(objPmResult);
            }
            // listResult is already JSON text, so JsonResult sends it to the client as a JSON
            // string value.
            var result = new JsonResult(listResult);
            return result;
		}
        #endregion
    }

}
