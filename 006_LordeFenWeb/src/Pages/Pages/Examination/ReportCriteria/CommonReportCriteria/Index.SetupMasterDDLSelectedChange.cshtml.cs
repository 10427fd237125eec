/*
 * Handles an AJAX post that returns dropdown options for a report-criteria page, picking the list
 * by which field in the JSON body is positive. A positive ExaminationType gives setup-master
 * entries for that type, or round groups when the round-group flag is on and the type is 1.
 * Otherwise, a positive DepartmentGroup gives active companies from OrgMaster. All other requests,
 * and any exception, return an empty-string JSON result.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Web;
using LordeFen.Infrastructure.Web.PageController;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.CommonReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostSetupMasterDDLSelectedChange([FromBody] object Obj)
        {
            // The body is re-parsed into a JObject and read dynamically, so each branch test
            // depends on the fields the client sends.
            dynamic input = JObject.Parse(Obj.ToString());

            try
            {
                // Examination Report
                if (input.ExaminationType > 0)
                {
                    Core.Application.MasterBE.SetupMaster objSetupMasterBE = new Core.Application.MasterBE.SetupMaster();

                    // Organisation and store location come from the session profile rather than
                    // the request, so the list is scoped to the logged-in user.
                    objSetupMasterBE.OrgId = SecuritySession.UserProfile.OrgId;
                    objSetupMasterBE.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    objSetupMasterBE.MainTypeId = Convert.ToInt32(input.ExaminationType.ToString());

                    CommonMasterDDL objCommonMasterDDL = new CommonMasterDDL(strConnectionString);

                    List<SelectListItem> objSactionList;

                    // Only type 1 with the flag enabled uses BindRoundGroup. Every other type goes
                    // through the shared setup-master list query.
                    if (RoundGroupWithLocationEnable && objSetupMasterBE.MainTypeId == 1) // OHC
                    {
                        objSactionList = await this.BindRoundGroup(objSetupMasterBE.MainTypeId);
                    }
                    else
                    {
                        objSactionList = await objCommonMasterDDL.GetSetupMasterList(objSetupMasterBE);
                    }

                    return new JsonResult(objSactionList);
                }
                else if (input.DepartmentGroup > 0 && input.ExaminationType <= 0)
                {
                    // load company list
                    string sSql = @"Select OrgId [Value], OrgName [Text] From OrgMaster
                                        Where RecordStatus = 1 
                                        And @rIsObsolete = 0
                                        And [OrgId] IN
                                            (Select Arrays from dbo.fnStringSplit((Isnull(CAST(@rDepartmentGroupId As Varchar(MAX)),'')),','))
                                        Order By Text";

                    // The department group id is cast to text and split on commas in SQL, so the
                    // IN subquery matches OrgId against the resulting values.
                    var objCompanyList = await clConnObj.ExecuteSQLAsync<SelectListItem>
                        (sSql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, input.DepartmentGroup.ToString()));

                    return new JsonResult(objCompanyList);
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                // Failures return the same empty result as an unmatched request, so the client
                // sees no difference between the two.
                return new JsonResult("");
            }
        }

    }
}
