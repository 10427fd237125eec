/*
 * Backs a health-counselling page by filling dropdown lists, importing an Excel sheet of attendees
 * and saving a counselling record, with each query scoped to the session user's store location or
 * organisation. UploadExcel saves the upload under wwwroot/Content/{OrgId}/ and reads its first
 * sheet back. It checks the headers against a header query, then resolves each row's code to an
 * employee id and name through a query chosen by the row's Type column. CreateOrUpdateHC turns a
 * JSON payload into a header model plus employee rows, passes both to HealthCounsellingDB, and
 * maps the result code to a small dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;

namespace LordeFen.Web.Pages.Pages.Support.Other.HealthCounselling
{
    public class CommonHealthCounselling
    {
        /// <summary>
        /// Injected connection settings; both helper properties below build their database clients
        /// from this one value.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonHealthCounselling(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Expression-bodied, so every access creates a new HealthCounsellingDB and no client
        /// instance is shared between calls.
        /// </summary>
        HealthCounsellingDB HealthServiceClient => new HealthCounsellingDB(strConnectionString);
        clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// The query's columns are mapped onto SelectListItem, and only the session user's
        /// StoreLocationId is passed as a filter.
        /// </summary>
        public async Task<List<SelectListItem>> FillDoctorList()
        {
            var strSql = SQLCommonHealthCounselling.FillDoctorList;

            List<SelectListItem> lst = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId))).ToList();
            return lst;
        }
        public async Task<List<SelectListItem>> FillConnectTypeList()
        {
            var strSql = SQLCommonHealthCounselling.FillConnectTypeList;  
            // The false flag is sent as its string form "False" to a Bit parameter alongside the
            // session OrgId.
            var vIsObsolete = false;
            List<SelectListItem> lst = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId), 
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, vIsObsolete.ToString()))).ToList();
            return lst;
        }
        /// <summary>
        /// Same pattern as the connect-type list, with the same OrgId and IsObsolete parameters.
        /// </summary>
        public async Task<List<SelectListItem>> FillEmployeeTypeList()
        {
            var strSql = SQLCommonHealthCounselling.FillEmployeeTypeList;
            var vIsObsolete = false;
            List<SelectListItem> lst = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId), 
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, vIsObsolete.ToString()))).ToList();
            return lst;
        }
        /// <summary>
        /// The return type is object: failures come back as a message string and success as a List
        /// of HealthCounselling items, so callers must test which one they got.
        /// </summary>
        public async Task<object> UploadExcel(Microsoft.AspNetCore.Http.IFormFile file)
        {
            var filename = file.FileName;
            // When the extension check fails, the method skips everything and returns the generic
            // "Some Error Occured" text at the end.
            if (LordeFen.Core.Common.Common.ValidateDefaultExtension(filename) == true)
            {
                string strstudentpicture = "";
                string str = "";
                // This is a relative path: wwwroot/Content/{OrgId}/.
                string rootPath = @"wwwroot/" + "Content" + "/";
                string FolderPath = rootPath + SecuritySession.UserProfile.OrgId + "/";                
                var objFileCommon = new LordeFen.Core.Common.Common(strConnectionString, null);
                // The saved name is "HealthCounselling_" plus the current time as month, day,
                // four-digit year, 12-hour hour, minutes, seconds, seven fractional-second digits
                // and an AM/PM designator, followed by the upload's own extension.
                strstudentpicture = "HealthCounselling_" + String.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + System.IO.Path.GetExtension(filename);
                await objFileCommon.UploadImage(strstudentpicture, file, FolderPath);
                var filepath = FolderPath + strstudentpicture;
                // The file just written is read back from the same relative path, and only its
                // first table is used from here on.
                var ds = ExportToExcelCommon.ReadExcelDataSet(filepath);
                DataTable dt = ds.Tables[0];
                DataSet EmpCodeDataSet = new DataSet();
                if (dt != null)
                {
                    // The header rows from this query are matched against the sheet by
                    // ValidateImportFields; ValidateImportFile then checks the rows, and both
                    // messages are concatenated, so an empty result means both passed.
                    var strPreparedExcelType = SQLCommonHealthCounselling.GetPreparedExcelHeader;
                    var PreparedExcelTypeDataset = await clConnObj.getDataSetAsync(strPreparedExcelType, CommandType.Text);
                    DataSet dsImportHeaders = PreparedExcelTypeDataset;
                    DataSet dsErrors = new DataSet();
                    var str1 = "";
                    if (ds.Tables.Count > 0)
                    {
                        str1 = ExportToExcelCommon.ValidateImportFields(dsImportHeaders, ds);
                        str1 += ExportToExcelCommon.ValidateImportFile(dt);
                    }
                    else
                    {
                        str = "File not found";
                        return str;
                    }

                    // A non-empty validation message is not returned here; control falls through
                    // to the generic error text at the end of the method.
                    if (str1 == "")
                    {
                        // val starts at 1 and is incremented before each row is checked, so the
                        // first data row is reported as "Line No 2", the sheet row below the
                        // header.
                        int val = 1;
                        // dt is the same object as ds.Tables[0], so these added columns are filled
                        // inside the loop and read back later through dtdata.
                        dt.Columns.Add("EmployeeId", typeof(long));
                        dt.Columns.Add("EmployeeCode", typeof(string));
                        dt.Columns.Add("EmployeeName", typeof(string));
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            ++val;
                            // Columns are read by position: 0 holds the code, 1 an optional name
                            // and 2 the type.
                            if (ds.Tables[0].Rows[i][0].ToString().Trim() == "" || ds.Tables[0].Rows[i][0].ToString().Trim() == null)
                            {
                                str = "In Line No " + val + " Please Enter Code";
                                return str;
                            }
                            // Select filters on the column named "code"; more than one match means
                            // the code repeats, and the first repeated row stops the import.
                            DataRow[] duplicate = ds.Tables[0].Select("code = '" + ds.Tables[0].Rows[i][0].ToString().Trim() + "'");
                            if (duplicate.Length > 1)
                            {
                                str = "Duplicate Employee Code Found in Sheet.";
                                return str;
                            }
                            if (ds.Tables[0].Rows[i][2].ToString().Trim() == null || ds.Tables[0].Rows[i][2].ToString().Trim() == "")
                            {
                                str = "In Line No " + val + " Please Enter Type";
                                return str;
                            }
                            DataSet EmpidDataSet = null;
                            if (ds.Tables[0].Rows[i][2].ToString().Trim() != null && ds.Tables[0].Rows[i][2].ToString().Trim() != "")
                            {
                                // The type is compared exactly and case-sensitively: "Employee"
                                // looks the code up with the session OrgId, "Other" looks it up by
                                // code alone, and any other text is rejected.
                                if (ds.Tables[0].Rows[i][2].ToString().Trim() == "Employee")
                                {
                                    var strEmployee = SQLCommonHealthCounselling.FillEmployee;
                                    var DsEmployee = await clConnObj.getDataSetAsync(strEmployee, CommandType.Text,
                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ds.Tables[0].Rows[i][0].ToString().Trim()));
                                    EmpidDataSet = DsEmployee;
                                }
                                else if (ds.Tables[0].Rows[i][2].ToString().Trim() == "Other")
                                {
                                    var strEmployee = SQLCommonHealthCounselling.FillEmployeeOthers;
                                    var DsEmployee = await clConnObj.getDataSetAsync(strEmployee, CommandType.Text,
                                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ds.Tables[0].Rows[i][0].ToString().Trim()));
                                    EmpidDataSet = DsEmployee;
                                }
                                else
                                {
                                    str = "In Line No " + val + " Please Enter Proper Type For ex. Employee or Other";
                                    return str;
                                }
                            }
                            if (EmpidDataSet.Tables[0] != null && EmpidDataSet != null && EmpidDataSet.Tables[0].Rows.Count > 0)
                            {
                                // Only the first matching row is used; the id is written as a
                                // string into the long column, so DataTable must convert it.
                                dt.Rows[i]["EmployeeId"] = EmpidDataSet.Tables[0].Rows[0]["EmployeeId"].ToString();
                                dt.Rows[i]["EmployeeCode"] = ds.Tables[0].Rows[i][0].ToString();
                                // For "Other" rows a name typed in the sheet takes priority over
                                // the looked-up Name; "Employee" rows always use the looked-up
                                // Name.
                                if (ds.Tables[0].Rows[i][2].ToString().Trim() == "Other")
                                {
                                    if (ds.Tables[0].Rows[i][1].ToString().Trim() != null && ds.Tables[0].Rows[i][1].ToString().Trim() != "")
                                    {
                                        dt.Rows[i]["EmployeeName"] = ds.Tables[0].Rows[i][1].ToString();
                                    }
                                    else
                                    {
                                        dt.Rows[i]["EmployeeName"] = EmpidDataSet.Tables[0].Rows[0]["Name"].ToString();
                                    }
                                }
                                else
                                {
                                    dt.Rows[i]["EmployeeName"] = EmpidDataSet.Tables[0].Rows[0]["Name"].ToString();
                                }
                            }
                            else
                            {
                                // One unmatched code stops the whole import, and no partial list
                                // is returned.
                                str = "In Line No " + val + " Code for  " + ds.Tables[0].Rows[i][0].ToString().Trim() + " not found";
                                return str;
                            }
                        }
                        // Every row now has EmployeeId, EmployeeCode and EmployeeName filled, so
                        // the Int64 conversion below receives a value for each row.
                        var dtdata = ds.Tables[0];
                        var lstdoc = new List<LordeFen.Core.Business.Support.OtherBE.HealthCounselling>();
                        for (int i = 0; i < dtdata.Rows.Count; i++)
                        {
                            var data = new LordeFen.Core.Business.Support.OtherBE.HealthCounselling();
                            data.EmployeeCode = dtdata.Rows[i]["EmployeeCode"].ToString();
                            data.EmployeeName = dtdata.Rows[i]["EmployeeName"].ToString();
                            data.EmployeeId = Convert.ToInt64(dtdata.Rows[i]["EmployeeId"]);
                            lstdoc.Add(data);
                        }
                        return lstdoc;
                    }
                }
            }
            // Reached when the extension is rejected, the first table is null, or the header and
            // file validation produced any text.
            return "Some Error Occured";
        }
        /// <summary>
        /// The argument's ToString must be a JSON object; its properties are read dynamically, so a
        /// missing or mistyped property fails at run time rather than at compile time.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateHC(object str)
        {
            LordeFen.Core.Business.Support.OtherBE.HealthCounselling ModelObj = new LordeFen.Core.Business.Support.OtherBE.HealthCounselling();
            List<LordeFen.Core.Business.Support.OtherBE.HealthCounselling> hcEmployees = new List<LordeFen.Core.Business.Support.OtherBE.HealthCounselling>();

            dynamic hc = JObject.Parse(str.ToString());
            ModelObj.CounsellingDate = DateTime.Parse(hc.CounsellingDate.Value);
            // An empty DoctorEmployeeId is stored as 0 instead of failing the Int64 conversion.
            ModelObj.DoctorEmployeeId = Convert.ToInt64(string.IsNullOrEmpty(hc.DoctorEmployeeId.Value) ? "0" : hc.DoctorEmployeeId.Value);
            ModelObj.HealthCounsellingTypeId = Convert.ToInt32(hc.HealthCounsellingTypeId.Value);
            ModelObj.NoOfEmployee = Int32.Parse(hc.NoOfEmployee.Value.ToString());
            ModelObj.Remark = hc.Remark.Value;
            ModelObj.Duration = Convert.ToDecimal(hc.Duration.Value);
            // The "_string" property selects an update; only then are Id and
            // HealthCounsellingNumber read, and otherwise they keep the model's defaults.
            if (hc._string.Value == "Update")
            {
                ModelObj.Id = Convert.ToInt64(hc.Id.Value);
                ModelObj.HealthCounsellingNumber = hc.HealthCounsellingNumber.Value;
            }
            // Store, organisation and user ids come from the session; the current user is recorded
            // as both creator and updater.
            ModelObj.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            ModelObj.OrgId = SecuritySession.UserProfile.OrgId;
            ModelObj.CreatedUserId = SecuritySession.UserProfile.UserId;
            ModelObj.UpdatedUserId = SecuritySession.UserProfile.UserId;
            ModelObj.Faculty = hc.Faculty.Value;
            // EmployeeTypeId is a JSON array whose elements are parsed as ints and joined with
            // commas, so ["3","7"] becomes "3,7".
            int lenEtype = (hc.EmployeeTypeId.Count);
            int[] intEType = new int[lenEtype];
            for (int i = 0; i < lenEtype; i++)
            {
                intEType[i] = int.Parse(hc.EmployeeTypeId[i].Value);
            }
            ModelObj.EmployeeTypeId = string.Join(",", intEType.Select(p => p.ToString()).ToArray());
            int HCListCount = 0;
            HCListCount = hc.HealthCounsellingList.Count;
            // Each list item copies empId and IsDelete, copies hcempid only when present, and
            // takes OrgId from the session.
            if (HCListCount > 0)
            {
                for (int i = 0; i < HCListCount; i++)
                {
                    LordeFen.Core.Business.Support.OtherBE.HealthCounselling lst = new LordeFen.Core.Business.Support.OtherBE.HealthCounselling();
                    lst.EmployeeId = hc.HealthCounsellingList[i].empId;
                    if (hc.HealthCounsellingList[i].hcempid != null)
                    {
                        lst.HealthCounsellingEmployeeId = hc.HealthCounsellingList[i].hcempid;
                    }
                    lst.IsDelete = hc.HealthCounsellingList[i].IsDelete;
                    lst.OrgId = SecuritySession.UserProfile.OrgId;
                    hcEmployees.Add(lst);
                }
            }

            // The header model and its employee rows are sent to the data layer in a single call.
            Result result = await HealthServiceClient.CreateHealthCounselling(ModelObj, hcEmployees);

            // Id "1" means success and Id "2" means failure, with Tempvalue carrying the text
            // shown to the user.
            switch (result.Code)
            {
                case (long)Status.Success:
                    // Success writes an audit entry of type Create that carries the DocumentNumber
                    // returned by the data layer.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (long)FormMaster.OccuHealthQuestionTransaction, "Create", 0, result.DocumentNumber, (long)TransType.Create, (long)SubSystem.SET, false, false);
                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Save Successfully" } };
                case (long)Status.PrincipalDebitOrCreditAmountCannotBeZeroError:
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Consumption Account Code Has Not Been Set In Stock Account Type Master! " } };
                case (long)Status.CreateStockAccountCodeError:
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Inventory Account Code Has Not Been Set In Stock Account Type Master!" } };
                case (long)Status.PrincipalDebitAmountCannotBeZeroError:
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Sum Of Principal Debit Amount Cannot Be Zero!" } };
                case (long)Status.TransFailed:
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Issue Failed" } };
                case (long)Status.PVPrefixNoSetError:
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Please set the prefix " } };
                // Status.Error passes through the data layer's own message, while codes not listed
                // here get the generic "Error in Saving".
                case (long)Status.Error:
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", result.Message } };
                default:
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Saving" } };
            }
        }
    }
}
