/*
 * Handles a JSON POST sent when a filter checkbox on the examination custom search page is
 * toggled, and returns the option lists for that one filter. The body is parsed into fieldName and
 * isChecked. fieldName picks one of five branches, and each branch runs its own SQL text from
 * Resource with the same four parameters. The first result table is turned into select items,
 * stored in a pair of page-model list properties, and sent back as JSON under those property
 * names. Unchecking skips the database and returns the pair as empty lists. Errors are logged with
 * Serilog; a failure inside a branch still ends in a success response with an empty message.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.Web.Controllers;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Data;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;
using System.Transactions;
using Serilog;
using Newtonsoft.Json.Linq;
using System.Dynamic;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Row shape with a title, a numeric id, a column name, a string of column ids and a delete
        /// flag; the handler below neither reads nor writes it.
        /// </summary>
        public class Reportlist
        {
            public string Title { get; set; }
            public long Id { get; set; }
            public string ColumnName { get; set; }
            public string ColumnIds { get; set; }
            public bool IsDelete { get; set; }
        }

        /// <summary>
        /// Returns one of three JSON shapes: success with a "list" object holding two lists,
        /// success with a "message" string, or success=false with a fixed message.
        /// </summary>
        public async Task<IActionResult> OnPostCheckedandUncheck([FromBody] object data)
        {
            // The body is bound as a plain object, so this relies on its ToString producing the
            // raw JSON text. Parsing sits before the try, so malformed JSON is not caught by this
            // method's handlers.
            dynamic jsonObject = JObject.Parse(data.ToString());
            // Read through dynamic member access on the parsed JObject; a body without fieldName
            // fails here, still outside the try.
            string fieldName = jsonObject.fieldName.ToString();
            // The dynamic JToken is converted to bool on assignment; a JSON true or false maps
            // directly.
            bool isChecked = jsonObject.isChecked;

            try
            {
                // Stays empty on every path except the default case, so the shared return below
                // normally sends an empty message.
                string resultMessage = string.Empty;

                // Matching is exact and case-sensitive against the checkbox labels, for example
                // "Department Group" with one space; any other text goes to default.
                switch (fieldName)
                {
                    // Checked loads department group options; unchecked clears them.
                    case "Department Group":
                        if (isChecked)
                        {
                            try
                            {
                                // IsObsolete is sent both to the master-type lookup and as
                                // @rIsObsolete; Item is passed through as the literal "0,8".
                                var IsObsolete = false; var Item = "0,8";
                                // Both examination type properties are refreshed from the same
                                // call, but neither is put in the JSON response, so the client
                                // gets only the department group lists.
                                ExaminationTypeList = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, Item);
                                ExaminationTypeListHistory = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, Item);
                                // Query text comes from the resource file and runs as
                                // CommandType.Text, with values supplied only through the
                                // parameters below.
                                string sql = Resource.mro_departmentgroup_combine;
                                // User and org ids come from the session profile. The department
                                // group ids come from the page's DepartmentGroupId property as it
                                // stands on this request, not from the JSON body, converted to a
                                // string by ControllHelper.
                                var dset = await clConnObj.getDataSetAsync(sql, CommandType.Text, new SqlParameter[]
                                {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar,ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId))
                                });
                                // A null dataset or one with no tables skips the return, reaches
                                // break, and ends in a success response with an empty message and
                                // no list.
                                if (dset != null && dset.Tables.Count > 0)
                                {
                                    // DatasetTolist runs once for each property, so the live list
                                    // and the history list are filled from two separate
                                    // conversions of the same table.
                                    DepartmentGroupList = DatasetTolist(dset.Tables[0]);
                                    DepartmentGroupListHistory = DatasetTolist(dset.Tables[0]);
                                    List<SelectListItem> WorkingRelationToList = DatasetTolist(dset.Tables[0]);
                                    // The anonymous object's member names become the JSON keys, so
                                    // the client reads DepartmentGroupList and
                                    // DepartmentGroupListHistory under "list".
                                    return new JsonResult(new
                                    {
                                        success = true,
                                        list = new
                                        {
                                            DepartmentGroupList,
                                            DepartmentGroupListHistory
                                        }
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                // The exception is logged and swallowed; control leaves the if
                                // block, hits break, and the client still gets success=true with
                                // an empty message.
                                Serilog.Log.Error(ex, ex.Message);
                            }
                        }
                        else
                        {
                            // Unchecking makes no database call; the empty lists tell the client
                            // to clear both dropdowns.
                            DepartmentGroupList = new List<SelectListItem>();
                            DepartmentGroupListHistory = new List<SelectListItem>();
                            return new JsonResult(new
                            {
                                success = true,
                                list = new
                                {
                                    DepartmentGroupList,
                                    DepartmentGroupListHistory
                                }
                            });
                        }
                        // Reached only after a failed lookup or a dataset with no tables, since
                        // both sub-branches otherwise return.
                        break;

                    // Same flow as Department Group but runs the designation query; it still sends
                    // the currently bound department group ids as @rDepartmentGroupIds.
                    case "Designation":
                        if (isChecked)
                        {
                            try
                            {
                                var IsObsolete = false; var Item = "0,8";
                                ExaminationTypeList = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, Item);
                                ExaminationTypeListHistory = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, Item);
                                // Resource member name is spelled as it stands and must match the
                                // resource file entry.
                                string sql = Resource.mro_Desigantion_combine;
                                var dset = await clConnObj.getDataSetAsync(sql, CommandType.Text, new SqlParameter[]
                                {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar,ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId))
                                });
                                // No tables or a null dataset falls through to break and the
                                // shared success return, with no designation list sent.
                                if (dset != null && dset.Tables.Count > 0)
                                {
                                    DesignationList = DatasetTolist(dset.Tables[0]);
                                    DesignationListHistory = DatasetTolist(dset.Tables[0]);
                                    List<SelectListItem> WorkingRelationToList = DatasetTolist(dset.Tables[0]);
                                    return new JsonResult(new
                                    {
                                        success = true,
                                        list = new
                                        {
                                            DesignationList,
                                            DesignationListHistory
                                        }
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                // Logged and swallowed like the other branches; the response still
                                // reports success.
                                Serilog.Log.Error(ex, ex.Message);
                            }
                        }
                        else
                        {
                            // Resets both designation properties without querying.
                            DesignationList = new List<SelectListItem>();
                            DesignationListHistory = new List<SelectListItem>();
                            return new JsonResult(new
                            {
                                success = true,
                                list = new
                                {
                                    DesignationList,
                                    DesignationListHistory
                                }
                            });
                        }
                        break;

                    // Target group branch; the history property is named TargetGroupListhistroy,
                    // and that spelling is also the JSON key the client must read.
                    case "Target Group":
                        if (isChecked)
                        {
                            try
                            {
                                var IsObsolete = false; var Item = "0,8";
                                ExaminationTypeList = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, Item);
                                ExaminationTypeListHistory = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, Item);
                                // Same four parameters as the other branches; only the resource
                                // query differs.
                                string sql = Resource.mro_Targetpopulation_combine;
                                var dset = await clConnObj.getDataSetAsync(sql, CommandType.Text, new SqlParameter[]
                                {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar,ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId))
                                });
                                if (dset != null && dset.Tables.Count > 0)
                                {
                                    TargetGroupList = DatasetTolist(dset.Tables[0]);
                                    TargetGroupListhistroy = DatasetTolist(dset.Tables[0]);
                                    List<SelectListItem> WorkingRelationToList = DatasetTolist(dset.Tables[0]);
                                    // Returns the two target group lists under their property
                                    // names.
                                    return new JsonResult(new
                                    {
                                        success = true,
                                        list = new
                                        {
                                            TargetGroupList,
                                            TargetGroupListhistroy
                                        }
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                // Logged and swallowed; the client gets an empty success message.
                                Serilog.Log.Error(ex, ex.Message);
                            }
                        }
                        else
                        {
                            // Unchecked target group returns empty lists without a query.
                            TargetGroupList = new List<SelectListItem>();
                            TargetGroupListhistroy = new List<SelectListItem>();
                            return new JsonResult(new
                            {
                                success = true,
                                list = new
                                {
                                    TargetGroupList,
                                    TargetGroupListhistroy
                                }
                            });
                        }
                        break;

                    // Business branch; the properties and JSON keys are BussinessList and
                    // BussinessListHistory, spelled as declared.
                    case "Business":
                        if (isChecked)
                        {
                            try
                            {
                                var IsObsolete = false; var Item = "0,8";
                                ExaminationTypeList = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, Item);
                                ExaminationTypeListHistory = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, Item);
                                // Runs the business query with the same parameter set, including
                                // the department group ids.
                                string sql = Resource.mro_business_combine;
                                var dset = await clConnObj.getDataSetAsync(sql, CommandType.Text, new SqlParameter[]
                                {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar,ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId))
                                });
                                // A missing or empty dataset leads to the generic success response
                                // instead of a list.
                                if (dset != null && dset.Tables.Count > 0)
                                {
                                    BussinessList = DatasetTolist(dset.Tables[0]);
                                    BussinessListHistory = DatasetTolist(dset.Tables[0]);
                                    List<SelectListItem> WorkingRelationToList = DatasetTolist(dset.Tables[0]);
                                    return new JsonResult(new
                                    {
                                        success = true,
                                        list = new
                                        {
                                            BussinessList,
                                            BussinessListHistory
                                        }
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                // Logged and swallowed; execution continues to break.
                                Serilog.Log.Error(ex, ex.Message);
                            }
                        }
                        else
                        {
                            // Clears both business lists without touching the database.
                            BussinessList = new List<SelectListItem>();
                            BussinessListHistory = new List<SelectListItem>();
                            return new JsonResult(new
                            {
                                success = true,
                                list = new
                                {
                                    BussinessList,
                                    BussinessListHistory
                                }
                            });
                        }
                        break;

                    // Nationality branch; results land in NationalList and NationalListHistory.
                    case "Nationality":
                        if (isChecked)
                        {
                            try
                            {
                                var IsObsolete = false; var Item = "0,8";
                                ExaminationTypeList = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, Item);
                                ExaminationTypeListHistory = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, Item);
                                // Runs the nationality resource query with the shared parameter
                                // set.
                                string sql = Resource.mro_national_combine;
                                var dset = await clConnObj.getDataSetAsync(sql, CommandType.Text, new SqlParameter[]
                                {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar,ControllHelper.GetStringFromCheckBoxList(DepartmentGroupId))
                                });
                                if (dset != null && dset.Tables.Count > 0)
                                {
                                    NationalList = DatasetTolist(dset.Tables[0]);
                                    NationalListHistory = DatasetTolist(dset.Tables[0]);
                                    List<SelectListItem> WorkingRelationToList = DatasetTolist(dset.Tables[0]);
                                    // Both nationality lists go back under their property names
                                    // inside "list".
                                    return new JsonResult(new
                                    {
                                        success = true,
                                        list = new
                                        {
                                            NationalList,
                                            NationalListHistory
                                        }
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                // Logged and swallowed; the shared success return follows.
                                Serilog.Log.Error(ex, ex.Message);
                            }
                        }
                        else
                        {
                            // Unchecking nationality returns two empty lists.
                            NationalList = new List<SelectListItem>();
                            NationalListHistory = new List<SelectListItem>();
                            return new JsonResult(new
                            {
                                success = true,
                                list = new
                                {
                                    NationalList,
                                    NationalListHistory
                                }
                            });
                        }
                        break;

                    // An unrecognised fieldName is not an error; it returns success=true with
                    // "Unknown item." as the message.
                    default:
                        resultMessage = "Unknown item.";
                        break;
                }

                // Shared exit for default, for failed lookups and for empty datasets; a client
                // must check for the presence of "list" rather than rely on success alone.
                return new JsonResult(new { success = true, message = resultMessage });
            }
            catch (Exception ex)
            {
                // Catches only exceptions that escape the per-branch try blocks; the full
                // exception goes to the log.
                Serilog.Log.Error(ex, ex.Message);
                // Only a fixed message reaches the client, never exception details.
                return new JsonResult(new { success = false, message = "An error occurred while processing the request." });
            }
        }

    }
}
