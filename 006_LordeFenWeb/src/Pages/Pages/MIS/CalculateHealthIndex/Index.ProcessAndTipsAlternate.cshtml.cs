/*
 * Serves the health index page's bulk-update and auto-scheduled tips screens through AJAX POST
 * handlers that answer with JSON. Most handlers either run a stored procedure through clConnObj
 * and return its first result table via DataTableToJSON, or hand the work to
 * HealthIndexParameterServiceClient. Handlers that take an object body copy its text into the
 * shared _str field and deserialize it from XML into a request type, so the client must post XML
 * matching ApplyBulkUpdateInfo, ApplyScheduledExecute, AutoScheduleTipsInfo or UpdateTipsStatus.
 * The setup group status configure list links a name sent by the client to the ConfigureValue or
 * ConfigureId that picks the field table to read. Org, org unit and user values come from
 * SecuritySession.UserProfile rather than from the request. Several read handlers log failures
 * with Serilog and answer with an empty string, which the client has to treat as the error marker.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Core.Framework;
using Microsoft.Data.SqlClient;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System.Xml.Linq;
using Microsoft.AspNetCore.Mvc.Rendering;
using SkiaSharp;
using LordeFen.Infrastructure.Business;
using LordeFen.Web.Hubs;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Returns the names of all setup group status configure entries joined with "; ", so
        /// entries named A and B give "A; B". The posted body is stored in _str but is not
        /// otherwise read here.
        /// </summary>
        public async Task<IActionResult> OnPostSetupGroupStatusGet([FromBody] object Obj)
        {
            {
                _str = Obj.ToString();
            }
            return new JsonResult(string.Join("; ", HealthIndexParameterServiceClient.GetSetupGroupStatusConfigureList().ToArray().Select(x => x.ConfigureName)));
        }

        /// <summary>
        /// MainTypeId and SetupGroupId are bound from outside the body and default to 0 when the
        /// request does not supply them. The body is stored in _str but plays no part in the query.
        /// </summary>
        public async Task<IActionResult> OnPostSubmitSetupGroupStatus([FromBody] object Obj, int MainTypeId = 0, int SetupGroupId = 0)
        {
            {
                _str = Obj.ToString();
            }
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("sExamination.pSetupGroupStatusGet", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, MainTypeId.ToString()),
                     clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupId.ToString()));
                // Only the first result table is returned. Any further tables the procedure
                // produces are ignored.
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                // Any exception, including a missing result table, is logged and answered with an
                // empty string rather than an error status, so the HTTP call still looks
                // successful to the client.
                Log.Error(ex, ex.Message);
                return new JsonResult(String.Empty);
            }
        }

        /// <summary>
        /// Records one bulk update request from the posted XML by calling pBulkOperationProcess.
        /// Exceptions are not caught here and propagate to the framework.
        /// </summary>
        public async Task<IActionResult> OnPostSubmitBulkOperation([FromBody] object Obj)
        {
            {
                _str = Obj.ToString();
            }
            var result = XmlConvertionOperation<ApplyBulkUpdateInfo>.Deserialize(_str);
            // Evaluates to 1 when the upper-cased UpdateField is in
            // HealthIndexViewModel.VerifiableForNotes and to 0 otherwise, so a posted "dob" is
            // looked up as "DOB". The value becomes the bit flag @IsVerifiableNotesChecked.
            // UpdateField must not be null, because ToUpper is called on it.
            var VerifiableForNotesChecked = HealthIndexViewModel.VerifiableForNotes.Contains(result.UpdateField.ToUpper()) ? 1 :
                           HealthIndexViewModel.VerifiableForNotes.Contains(result.UpdateField.ToUpper()) ? 1 :
                           HealthIndexViewModel.VerifiableForNotes.Contains(result.UpdateField.ToUpper()) ? 1 :
                           HealthIndexViewModel.VerifiableForNotes.Contains(result.UpdateField.ToUpper()) ? 1 :
                           HealthIndexViewModel.VerifiableForNotes.Contains(result.UpdateField.ToUpper()) ? 1 :
                           HealthIndexViewModel.VerifiableForNotes.Contains(result.UpdateField.ToUpper()) ? 1 : 0;
            // The org unit and user id are read from the session profile, so the posted XML cannot
            // set them. All other values come from the deserialized request.
            var params1 = new List<SqlParameter>
                {
                    clConnObj.GetSqlParam("@rEmpNo", SqlDbType.VarChar, result.EmployeeNumber),
                    clConnObj.GetSqlParam("@rOrgUnitId", SqlDbType.Int, SecuritySession.UserProfile.OrgUnitId.ToString()),
                    clConnObj.GetSqlParam("@rUpdateField", SqlDbType.VarChar, result.UpdateField),
                    clConnObj.GetSqlParam("@rInitialValue", SqlDbType.VarChar, result.InitialValue),
                    clConnObj.GetSqlParam("@rUpdatedValue", SqlDbType.VarChar, result.UpdatedValue),
                    clConnObj.GetSqlParam("@rEffectiveDate", SqlDbType.SmallDateTime, result.EffDate),
                    clConnObj.GetSqlParam("@rReason", SqlDbType.NVarChar, result.TipsReason.ToString()),
                    clConnObj.GetSqlParam("@rTipsExecuteStatusId", SqlDbType.Int, result.ExpStatusId),
                    clConnObj.GetSqlParam("@IsVerifiableNotesChecked", SqlDbType.Bit, VerifiableForNotesChecked.ToString()),
                    clConnObj.GetSqlParam("@IsViewEmployee", SqlDbType.Bit, result.IsViewEmployee.ToString()),
                    clConnObj.GetSqlParam("@IsViewEmployeeFields", SqlDbType.Bit, result.IsViewEmployeeFields.ToString()),
                    clConnObj.GetSqlParam("@UserProfileId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString())

                };
            return new JsonResult(clConnObj.DataTableToJSON((await clConnObj.getDataSetAsync("sExamination.pBulkOperationProcess", CommandType.StoredProcedure, params1.ToArray())).Tables[0]));
        }

        /// <summary>
        /// Applies each ProcessExecuteInfo entry on its own through executeBulkOperationDetail, so
        /// one failing employee does not stop the rest. The reply lists the failed employee
        /// numbers, and an empty string means every entry went through.
        /// </summary>
        public async Task<IActionResult> OnPostSubmitExecuteBulkOperation([FromBody] object Obj)
        {
            {
                _str = Obj.ToString();
            }
            var result = XmlConvertionOperation<ApplyScheduledExecute>.Deserialize(_str);
            var ServerPath = configuration["AppSettings:FilePath:HealthIndexServerPath"];
            // Collects the employee numbers whose update threw, joined with "; ".
            var exceptionMasgter = "";
            foreach (var process in result.ProcessExecuteInfo)
            {
                try
                {
                    HealthIndexParameterServiceClient.executeBulkOperationDetail(process.EmployeeNumber,
                                                               process.UpdateField,
                                                               process.InitialValue,
                                                               process.UpdatedValue,
                                                               process.EffDate,
                                                               process.Reason,
                                                               process.ExecuteType,
                                                               process.StatusId);


                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    // The first failure starts the list and later ones are appended, so failures
                    // for E1 and then E3 give "E1; E3".
                    exceptionMasgter = String.IsNullOrEmpty(exceptionMasgter) ? process.EmployeeNumber : exceptionMasgter + "; " + process.EmployeeNumber;
                    continue;
                }

            }
            return new JsonResult(exceptionMasgter);
        }

        /// <summary>
        /// Lists bulk operation details for the session's org and adds an IsEnable flag to each row
        /// so the client can show or hide its view button.
        /// </summary>
        public async Task<JsonResult> OnPostProcessedListData()
        {
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("sExamination.pBulkOperationDetailGet", CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                // The column is added even when the table has no rows, so the JSON shape stays the
                // same for an empty result.
                ds.Tables[0].Columns.Add("IsEnable", typeof(bool));
                ds.Tables[0].AsEnumerable().ToList().ForEach(x =>
                {
                    // The flag is true only when AppSettings:ViewButton equals "true" in any
                    // casing, and every row gets the same value. If the setting is absent, ToUpper
                    // on null throws, and the catch below turns that into an empty-string reply.
                    x["IsEnable"] = configuration["AppSettings:ViewButton"].ToUpper() == "TRUE" ? true : false;
                });
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(String.Empty);
            }
        }

        /// <summary>
        /// Sets AllowExecute from the Execute permission on the CalculateHealthIndex task and
        /// AutoScheduleTips from the Read permission on the AutoScheduleTips task. Both flags keep
        /// their earlier values until this method runs.
        /// </summary>
        public void GetPermissions()
        {
            AllowExecute = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.MIS.CalculateHealthIndex, BaseFrameworkBE.PermissionType.Execute);
            AutoScheduleTips = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.MIS.AutoScheduleTips, BaseFrameworkBE.PermissionType.Read);
        }

        /// <summary>
        /// Answers with the session org id as text, or "0" when the session has no user profile.
        /// </summary>
        public JsonResult OnPostGetOrgId()
        {
            if (SecuritySession.UserProfile is not null)
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            else return new JsonResult("0");

        }
        /// <summary>
        /// Maps the posted configure name to a field-table identifier, then returns that table's
        /// fields from sSecurity.pGetFields with extra validation columns filled with neutral
        /// defaults. The _str parameter hides the class field of the same name inside this method.
        /// </summary>
        public async Task<JsonResult> OnPostBindEmployeeDataOnStatusSelect([FromBody] dynamic _str)
        {
            var identified = "";
            var result = HealthIndexParameterServiceClient.GetSetupGroupStatusConfigureList().ToArray().Where(x => x.ConfigureName == _str).FirstOrDefault();
            // ConfigureValue is compared in lowercase. For example, "EmployeeData" maps to
            // "EMPLOYEE", and so on for candidate, personal and family. Any other value leaves the
            // identifier empty, and the procedure is called with that empty string.
            if (result.ConfigureValue.ToLower() == "employeedata") identified = "EMPLOYEE";
            else if (result.ConfigureValue.ToLower() == "candidatedata") identified = "CANDIDATE";
            else if (result.ConfigureValue.ToLower() == "personaldata") identified = "PERSONAL";
            else if (result.ConfigureValue.ToLower() == "familymembers") identified = "FAMILY";
            DataSet ds = await clConnObj.getDataSetAsync("sSecurity.pGetFields", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rTableIdentifier", SqlDbType.VarChar, identified));
            // These columns do not come from the procedure. They are added so every field row
            // carries the same validation properties the client expects, such as length and value
            // ranges, allowed values and a regular expression.
            ds.Tables[0].Columns.Add("IsEnable", typeof(bool));
            ds.Tables[0].Columns.Add("RefDataMstId", typeof(int));
            ds.Tables[0].Columns.Add("OffSetDateTime", typeof(bool));
            ds.Tables[0].Columns.Add("AllowFutureDate", typeof(bool));
            ds.Tables[0].Columns.Add("LengthFrom", typeof(int));
            ds.Tables[0].Columns.Add("LengthTo", typeof(int));
            ds.Tables[0].Columns.Add("AllowNegative", typeof(bool));
            ds.Tables[0].Columns.Add("ValueFrom", typeof(int));
            ds.Tables[0].Columns.Add("ValueTo", typeof(int));
            ds.Tables[0].Columns.Add("AllowedValues", typeof(string));
            ds.Tables[0].Columns.Add("IsAllowedBlank", typeof(bool));
            ds.Tables[0].Columns.Add("IsAllowedUpperCase", typeof(bool));
            ds.Tables[0].Columns.Add("RegExp", typeof(string));
            // Defaults are written as strings such as "False" and "0", and the DataTable converts
            // each one to the column's declared type when it is assigned. Every field therefore
            // starts disabled, with zero ranges and no allowed values or pattern.
            ds.Tables[0].AsEnumerable().ToList().ForEach(x =>
            {
                x["IsEnable"] = false.ToString();
                x["RefDataMstId"] = 0.ToString();
                x["OffSetDateTime"] = false.ToString();
                x["AllowFutureDate"] = false.ToString();
                x["LengthFrom"] = 0.ToString();
                x["LengthTo"] = 0.ToString();
                x["AllowNegative"] = false.ToString();
                x["ValueFrom"] = 0.ToString();
                x["ValueTo"] = 0.ToString();
                x["AllowedValues"] = null;
                x["IsAllowedBlank"] = false.ToString();
                x["IsAllowedUpperCase"] = false.ToString();
                x["RegExp"] = null;
            });
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        /// <summary>
        /// Runs the bulk operation with the given id, then pushes a notification to the current
        /// user through _chatHub. The reply is "1" only when both steps succeed. If the
        /// notification fails after processing has finished, the reply is still an empty string
        /// even though the data has already changed.
        /// </summary>
        public async Task<JsonResult> OnPostExecuteScheduledProcess([FromBody] int processId)
        {
            try
            {
                await HealthIndexParameterServiceClient.ProcessBulkOperation(processId);
                await _chatHub.SendNotification(SecuritySession.UserProfile.UserId.ToString(), "Process has been updated, please verify the data.");
                return new JsonResult("1");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(String.Empty);
            }

        }

        /// <summary>
        /// Follows exactly the same steps and reply rules as OnPostExecuteScheduledProcess, for a
        /// process started from the pending list.
        /// </summary>
        public async Task<JsonResult> OnPostExecutePendingProcess([FromBody] int processId)
        {
            try
            {
                await HealthIndexParameterServiceClient.ProcessBulkOperation(processId);
                await _chatHub.SendNotification(SecuritySession.UserProfile.UserId.ToString(), "Process has been updated, please verify the data.");
                return new JsonResult("1");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(String.Empty);
            }

        }

        /// <summary>
        /// Returns the auto-scheduled tips rows for the session's org. Any failure is logged and
        /// answered with an empty string.
        /// </summary>
        public async Task<JsonResult> OnPostLoadScheduleTipsData()
        {
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("sExamination.pAutoScheduleTipsDetailGet", CommandType.StoredProcedure,
                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(String.Empty);
            }
        }

        /// <summary>
        /// Saves one auto-scheduled tip from the posted XML through pInsertScheduleTips and returns
        /// the procedure's first table. The verifiable-notes flag is worked out from FieldName in
        /// the same way as in OnPostSubmitBulkOperation, so FieldName must not be null.
        /// </summary>
        public async Task<IActionResult> OnPostSaveAutoScheduleTipsDetail([FromBody] object Obj)
        {
            {
                _str = Obj.ToString();
            }
            var result = XmlConvertionOperation<AutoScheduleTipsInfo>.Deserialize(_str);
            var VerifiableForNotesChecked = HealthIndexViewModel.VerifiableForNotes.Contains(result.FieldName.ToUpper()) ? 1 :
                           HealthIndexViewModel.VerifiableForNotes.Contains(result.FieldName.ToUpper()) ? 1 :
                           HealthIndexViewModel.VerifiableForNotes.Contains(result.FieldName.ToUpper()) ? 1 :
                           HealthIndexViewModel.VerifiableForNotes.Contains(result.FieldName.ToUpper()) ? 1 :
                           HealthIndexViewModel.VerifiableForNotes.Contains(result.FieldName.ToUpper()) ? 1 :
                           HealthIndexViewModel.VerifiableForNotes.Contains(result.FieldName.ToUpper()) ? 1 : 0;
            // Only the org id comes from the session. The org unit, employee, field, interval,
            // navigation, screening and audit values, including CreatedBy and UpdatedBy, are all
            // taken from the posted object.
            var params1 = new List<SqlParameter>
                {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rOrgUnitId", SqlDbType.Int, result.OrgUnitId.ToString()),
                    clConnObj.GetSqlParam("@rOrgUnitName", SqlDbType.Int, result.OrgUnitName.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, result.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rMainSetupId", SqlDbType.Int, result.MainSetupId.ToString()),
                    clConnObj.GetSqlParam("@rMainSetupCode", SqlDbType.VarChar, result.MainSetupCode),
                    clConnObj.GetSqlParam("@rMainSetupName", SqlDbType.Int, result.MainSetupName.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, result.SetupGroupId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupCode", SqlDbType.Int, result.SetupGroupCode.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupName", SqlDbType.Int, result.SetupGroupName.ToString()),
                    clConnObj.GetSqlParam("@rEmpNo", SqlDbType.VarChar, result.EmployeeNumber),
                    clConnObj.GetSqlParam("@rEmpholdingPosition", SqlDbType.VarChar, result.EmpholdingPosition),
                    clConnObj.GetSqlParam("@rEntityTableId", SqlDbType.Int, result.EntityTableId.ToString()),
                    clConnObj.GetSqlParam("@rEntityTableName", SqlDbType.VarChar, result.EntityTableName),
                    clConnObj.GetSqlParam("@rFieldName", SqlDbType.VarChar, result.FieldName.ToString()),
                    clConnObj.GetSqlParam("@rFieldType", SqlDbType.VarChar, result.FieldType),
                    clConnObj.GetSqlParam("@rFieldLabel", SqlDbType.Int, result.FieldLabel.ToString()),
                    clConnObj.GetSqlParam("@rFieldInTableName", SqlDbType.VarChar, result.FieldInTableName),
                    clConnObj.GetSqlParam("@rPlusMinusInterval", SqlDbType.Int, result.PlusMinusInterval.ToString()),
                    clConnObj.GetSqlParam("@rPlusMinusIntervalText", SqlDbType.Int, result.PlusMinusIntervalText.ToString()),
                    clConnObj.GetSqlParam("@rPlusMinusIntervalYear", SqlDbType.VarChar, result.PlusMinusIntervalYear),
                    clConnObj.GetSqlParam("@rPlusMinusIntervalMonth", SqlDbType.VarChar, result.PlusMinusIntervalMonth.ToString()),
                    clConnObj.GetSqlParam("@rPlusMinusIntervalDay", SqlDbType.VarChar, result.PlusMinusIntervalDay),
                    clConnObj.GetSqlParam("@rAutoScheduleTipsTypeId", SqlDbType.Int, result.AutoScheduleTipsTypeId),
                    clConnObj.GetSqlParam("@rHighLight", SqlDbType.Int, result.HighLight),
                    clConnObj.GetSqlParam("@rRemarks", SqlDbType.Int, result.Remarks.ToString()),
                    clConnObj.GetSqlParam("@rFieldTableIdentifier", SqlDbType.VarChar, result.FieldTableIdentifier),
                    clConnObj.GetSqlParam("@rFieldLength", SqlDbType.Int, result.FieldLength),
                    clConnObj.GetSqlParam("@rTaskId", SqlDbType.Int, result.TaskId),
                    clConnObj.GetSqlParam("@rMenuId", SqlDbType.Int, result.MenuId),
                    clConnObj.GetSqlParam("@rDtId", SqlDbType.VarChar, result.DtId),
                    clConnObj.GetSqlParam("@rDtModule", SqlDbType.VarChar, result.DtModule),
                    clConnObj.GetSqlParam("@rDtAction", SqlDbType.VarChar, result.DtAction),
                    clConnObj.GetSqlParam("@rDtActionPage", SqlDbType.VarChar, result.DtActionPage),
                    clConnObj.GetSqlParam("@rProcess", SqlDbType.Int, result.Process),
                    clConnObj.GetSqlParam("@rPosition", SqlDbType.Int, result.Position),
                    clConnObj.GetSqlParam("@rDiseases", SqlDbType.Int, result.Diseases),
                    clConnObj.GetSqlParam("@rUploadedFile", SqlDbType.Int, result.UploadedFile),
                    clConnObj.GetSqlParam("@rCompletedItems", SqlDbType.Int, result.CompletedItems),
                    clConnObj.GetSqlParam("@rScreeningTypeId", SqlDbType.Int, result.ScreeningTypeId),
                    clConnObj.GetSqlParam("@rScreeningTypeName", SqlDbType.VarChar, result.ScreeningTypeName),
                    clConnObj.GetSqlParam("@rCreatedBy", SqlDbType.VarChar, result.CreatedBy),
                    clConnObj.GetSqlParam("@rCreatedDateTime", SqlDbType.SmallDateTime, result.CreatedDateTime),
                    clConnObj.GetSqlParam("@rUpdatedBy", SqlDbType.VarChar, result.UpdatedBy),
                    clConnObj.GetSqlParam("@rUpdatedDateTime", SqlDbType.SmallDateTime, result.UpdatedDateTime),
                    clConnObj.GetSqlParam("@IsVerifiableNotesChecked", SqlDbType.Bit, VerifiableForNotesChecked.ToString())
                };
            return new JsonResult(clConnObj.DataTableToJSON((await clConnObj.getDataSetAsync("sExamination.pInsertScheduleTips", CommandType.StoredProcedure, params1.ToArray())).Tables[0]));
        }

        /// <summary>
        /// Changes the status of one scheduled tip. The posted ProcessId is passed as the tip
        /// detail id, and the procedure's first table is returned.
        /// </summary>
        public async Task<IActionResult> OnPostUpdateTipsStatus([FromBody] object Obj)
        {
            {
                _str = Obj.ToString();
            }
            var result = XmlConvertionOperation<UpdateTipsStatus>.Deserialize(_str);
            var params1 = new List<SqlParameter>
                {
                   clConnObj.GetSqlParam("@rAutoScheduleTipsDetailIdId", SqlDbType.Int, result.ProcessId.ToString())
                };
            return new JsonResult(clConnObj.DataTableToJSON((await clConnObj.getDataSetAsync("sExamination.pUpdateScheduleTipsStatus", CommandType.StoredProcedure, params1.ToArray())).Tables[0]));
        }
        /// <summary>
        /// Loads the session user's employee record for the table identifier posted as the body,
        /// and refreshes the session profile's display name and picture URL from it. The employee
        /// number sent to the procedure is the session's UserName.
        /// </summary>
        public async Task<JsonResult> OnPostTipsViewEmployee([FromBody] dynamic _str)
        {
            var sqlParams = new List<SqlParameter>{
                    clConnObj.GetSqlParam("@rTableIdentifier", SqlDbType.VarChar, _str),
                    clConnObj.GetSqlParam("@rOrgUnitId", SqlDbType.Int, SecuritySession.UserProfile.OrgUnitId.ToString()),
                };
            sqlParams.Add(clConnObj.GetSqlParam("@rEmpNo", SqlDbType.VarChar, SecuritySession.UserProfile.UserName));
            DataSet ds = await clConnObj.getDataSetAsync("sSecurity.pGetEmployeeInformation", CommandType.StoredProcedure, sqlParams.ToArray());
            if (ds is not null)
            {
                if (ds.Tables[0].DefaultView is not null)
                {
                    var hamburger = XElement.Load(SecuritySession.UserProfile.MenuPath);
                    string findIsPublish = (from x in hamburger.Descendants("menu")
                                            where (string)x.Attribute("isPublish") == "1"
                                            select (string)x.Attribute("SetupId")).FirstOrDefault();


                    // Reads by position from the first row, so the procedure must return the first
                    // name, last name and picture path as its first three columns and at least one
                    // row.
                    string FirstName = ds.Tables[0].DefaultView.Table.Rows[0][0].ToString();
                    string LastName = ds.Tables[0].DefaultView.Table.Rows[0][1].ToString();
                    // Joins AppSettings:APIURl1, a slash and the stored picture path, then removes
                    // every "/FACADE/" occurrence, slashes included, from the joined string.
                    string compProfilePicUrl = (configuration["AppSettings:APIURl1"] + @"/" + ds.Tables[0].DefaultView.Table.Rows[0][2].ToString()).Replace("/FACADE/", "");
                    // The fifth result table decides the display name. When it has a row, its
                    // first value is appended after " - ", so "Ann" and "Lab" give "Ann - Lab".
                    // The picture URL is stored in both branches.
                    if (ds.Tables[4].Rows.Count == 0)
                    {
                        SecuritySession.UserProfile.FirstName = FirstName;
                        SecuritySession.UserProfile.PicUrl = compProfilePicUrl;
                    }
                    else
                    {
                        FirstName += " - " + ds.Tables[4].Rows[0][0].ToString();
                        SecuritySession.UserProfile.FirstName = FirstName;
                        SecuritySession.UserProfile.PicUrl = compProfilePicUrl;
                    }
                    // Only the first table is sent back. The other tables are used just to update
                    // the session profile.
                    return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
                }
                else
                {
                    // Reached when the first table has no default view. The client then receives a
                    // JSON null.
                    return new JsonResult(null);
                }
            }
            else
            {
                // A null dataset also gives a JSON null reply instead of an error.
                return new JsonResult(null);
            }

        }
        /// <summary>
        /// Looks up the ConfigureId for the posted configure name and returns the profile summary
        /// from pViewProfileSummary for the session user's org unit and employee number. The posted
        /// name is expected to match an entry in the configure list.
        /// </summary>
        public async Task<JsonResult> OnPostTipsViewEmployeeFields([FromBody] dynamic _str)
        {
            var result = HealthIndexParameterServiceClient.GetSetupGroupStatusConfigureList().ToArray().Where(x => x.ConfigureName == _str).FirstOrDefault();

            var sqlParams = new List<SqlParameter>{
                    clConnObj.GetSqlParam("@rTableIdentifierConfigureId", SqlDbType.VarChar, result.ConfigureId.ToString()),
                    clConnObj.GetSqlParam("@rOrgUnitId", SqlDbType.Int, SecuritySession.UserProfile.OrgUnitId.ToString()),
                };
            sqlParams.Add(clConnObj.GetSqlParam("@rEmpNo", SqlDbType.VarChar, SecuritySession.UserProfile.UserName));
            DataSet ds = await clConnObj.getDataSetAsync("sSecurity.pViewProfileSummary", CommandType.StoredProcedure, sqlParams.ToArray());
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
    }
}
