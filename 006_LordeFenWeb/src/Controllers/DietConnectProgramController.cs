/*
 * An ASP.NET Core API controller that lists, fetches, saves and deletes diet connect program
 * records, looks up employees, and imports employee codes from an uploaded spreadsheet. Most
 * actions read the raw request body as JSON and turn it into a DietConnectProgramBE or
 * EmployeeSearch. They pass it to a data-access helper and wrap the outcome in a CommonDataOut,
 * whose Data is the JSON result encrypted by Common.EncryptAPIData_unicode. The import action
 * instead reads a multipart form: UploadExcel saves the file, reads it back as a DataSet, checks
 * each row's code against the database and returns a status dictionary. Exceptions are logged with
 * Serilog and mapped to a failure status without Data.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.Support.DietPlannerDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action requires Bearer authentication and is routed by action name, so the URL takes
    /// the form api/v1/DietConnectProgram/{ActionName}.
    /// </summary>
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class DietConnectProgramController : ControllerBase
    {
        /// <summary>
        /// Connection settings handed to every data-access helper this controller builds.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Supplies WebRootPath in LoadImport.
        /// </summary>
        private readonly IWebHostEnvironment Environment;
        public DietConnectProgramController(IOptions<LordeFen.Core.ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment)
        {
            this._strConnectionString = strConnectionString;
            this.Environment = webHostEnvironment;
        }

        /// <summary>
        /// Builds a new DietConnectProgramDB on every access, so no helper state carries over
        /// between actions or between two reads of the property.
        /// </summary>
        private DietConnectProgramDB DBObj
        {
            get { return new DietConnectProgramDB(_strConnectionString); }
        }
        /// <summary>
        /// Also new on every access. In UploadExcel each row's query and both of its GetSqlParam
        /// calls read this property, so each one gets a separate clConn instance.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(_strConnectionString); }
        }
        /// <summary>
        /// Used only by GetEmployeeDetails and rebuilt on every access, like the helpers above.
        /// </summary>
        public LordeFen.Infrastructure.Application.SearchDA.EmployeeSearchDB _employeeSearchDB
        {
            get { return new LordeFen.Infrastructure.Application.SearchDA.EmployeeSearchDB(_strConnectionString); }
        }
        [HttpPost]
        public async Task<CommonDataOut> GetDietConnectList()
        {
            CommonDataOut commonDataOut;
            try
            {
                List<DietConnectProgramBE> _dietConnecttList = new List<DietConnectProgramBE>();
                DietConnectProgramBE _dietConnectPlannerBE;
                // The body is read in full as text before deserializing. Disposing the
                // StreamReader also closes Request.Body, so the body can be read only once per
                // request.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string nestedvalues; string rawstring = await sr.ReadToEndAsync();
                    nestedvalues = rawstring;
                    _dietConnectPlannerBE = JsonConvert.DeserializeObject<DietConnectProgramBE>(nestedvalues.ToString());
                }
                _dietConnecttList = await DBObj.GetDietConnectList(_dietConnectPlannerBE);
                commonDataOut = new CommonDataOut()
                {
                    Data = (_dietConnecttList != null) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_dietConnecttList)) : null,
                    StatusCode = (_dietConnecttList != null) ? 1 : 0,
                    StatusMessage = (_dietConnecttList != null) ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // The exception detail stays in the log, and the caller gets only the generic
                // message with StatusCode 0.
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return commonDataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> GetDietConnectListById()
        {
            var _commonDataOut = new CommonDataOut();
            try
            {
                List<DietConnectProgramBE> _dietConnectDetailsBE;
                DietConnectProgramBE _dietConnectPlannerBE;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string nestedvalues; string rawstring = await reader.ReadToEndAsync();
                    nestedvalues = rawstring;
                    _dietConnectPlannerBE = JsonConvert.DeserializeObject<DietConnectProgramBE>(nestedvalues.ToString());
                }
                _dietConnectDetailsBE = await DBObj.GetDietConnectListById(_dietConnectPlannerBE);
                if (_dietConnectDetailsBE == null || _dietConnectDetailsBE.Count == 0)
                {
                    _commonDataOut.StatusCode = -103;
                    _commonDataOut.StatusMessage = "Data Not Found";
                    return _commonDataOut;
                }
                _commonDataOut.StatusCode = 1;
                _commonDataOut.StatusMessage = "Success";
                _commonDataOut.Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_dietConnectDetailsBE)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                _commonDataOut.StatusCode = -101;
                _commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return _commonDataOut;
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateorUpdatDietConnect()
        {
            var _commonDataOut = new CommonDataOut();
            try
            {
                DietConnectProgramBE _dietConnectPlannerBE;
                DietConnectResponseOut _response;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string nestedvalues; string rawstring = await reader.ReadToEndAsync();
                    nestedvalues = rawstring;
                    _dietConnectPlannerBE = JsonConvert.DeserializeObject<DietConnectProgramBE>(nestedvalues.ToString());
                }
                _response = await DBObj.CreateorUpdatDietConnect(_dietConnectPlannerBE);


                _commonDataOut.StatusCode = _response.StatuCode;
                _commonDataOut.StatusMessage = _response.StatusMessage;
                _commonDataOut.Data = (Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_response)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                _commonDataOut.StatusCode = -101;
                _commonDataOut.StatusMessage = "Something went wrong, Please contact to administrator";
            }
            return _commonDataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> DeleteDietConnectProgram()
        {
            CommonDataOut commonDataOut;
            try
            {
                DietConnectProgramBE _dietConnectPlannerBE;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string nestedvalues; string rawstring = await sr.ReadToEndAsync();
                    nestedvalues = rawstring;
                    _dietConnectPlannerBE = JsonConvert.DeserializeObject<DietConnectProgramBE>(nestedvalues.ToString());
                }
                // OrgId is cast to Int32 for the delete call. The tuple's first item becomes both
                // StatusCode and the encrypted Data, and the second item becomes the message.
                var result = await DBObj.DeleteDietConnectProgram(_dietConnectPlannerBE.Id, (Int32)_dietConnectPlannerBE.OrgId, _dietConnectPlannerBE.StoreLocationId);
                commonDataOut = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result.Item1)),
                    StatusCode = result.Item1,
                    StatusMessage = result.Item2
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return commonDataOut;
        }
        [HttpPost]
        public async Task<CommonDataOut> DeleteEmployeeConsultation()
        {
            CommonDataOut commonDataOut;
            try
            {
                DietConnectProgramBE _dietConnectPlannerBE;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string nestedvalues; string rawstring = await sr.ReadToEndAsync();
                    nestedvalues = rawstring;
                    _dietConnectPlannerBE = JsonConvert.DeserializeObject<DietConnectProgramBE>(nestedvalues.ToString());
                }
                int result;
                string dataName;
                result = 0;
                dataName = string.Empty;
                // The DB result is remapped. Any positive count is kept as the status with
                // "Success". -101 becomes 3 with "No record found!!!". Every other value,
                // including 0, becomes -1.
                result = await DBObj.DeleteEmployeeConsultation(_dietConnectPlannerBE.Id, (Int32)_dietConnectPlannerBE.OrgId, _dietConnectPlannerBE.StoreLocationId);
                if (result > 0)
                {
                    dataName = "Success";
                }
                else if (result == -101)
                {
                    result = 3;
                    dataName = "No record found!!!";
                }
                else
                {
                    result = -1;
                    dataName = "Error in Deleting";
                }
                // Data is decided after the remap, so a -101 result (now 3) still carries
                // encrypted "3" in Data. A -1 result has no Data.
                commonDataOut = new CommonDataOut()
                {
                    Data = (result > 0) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null,
                    StatusCode = result,
                    StatusMessage = dataName
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut() { StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
            return commonDataOut;
        }
        #region import
        [HttpPost]
        public async Task<CommonDataOut> LoadImport()
        {
            try
            {
                DataTable oDt = new DataTable();
                Dictionary<string, string> spNames = new Dictionary<string, string>();
                DataSet ds = new DataSet();
                DietConnectProgramBE objdietDetails = new DietConnectProgramBE();
                // OrgId goes through Convert.ToInt16, so a value outside the short range throws an
                // OverflowException here, which the catch below handles.
                objdietDetails.OrgId = Convert.ToInt16(Request.Form["OrgId"]);
                objdietDetails.StoreLocationId = Convert.ToInt32(Request.Form["StoreLocationId"]);
                DataSet dduListDataSet = new DataSet();
                if (Request.Form.Files.Count > 0)
                {
                    string FolderPath = "DietPlanner";
                    string Server_mapPath = Environment.WebRootPath;
                    string path = Path.Combine(Server_mapPath, FolderPath);
                    var file = Request.Form.Files[0];
                    var _exceldataSource = await UploadExcel(file, objdietDetails);
                    var result = _exceldataSource;
                    // StatusCode is 1 whenever UploadExcel returns its dictionary, including when
                    // that dictionary's Status entry is "Error". Row-level failures can only be
                    // read from the decrypted Data. A string result gives StatusCode 0.
                    return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)), StatusCode = (result is string) ? 0 : 1, StatusMessage = (result is string) ? "Please try again" : "Success" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Returns either a string, when the extension check fails or an exception is caught, or a
        /// dictionary with "Status" and "List" entries. LoadImport tells the two apart with an `is
        /// string` test.
        /// </summary>
        private async Task<dynamic> UploadExcel(IFormFile file, DietConnectProgramBE dietConnectProgramBE)
        {
            var filename = file.FileName;
            // If the extension is rejected, nothing is saved and the method falls through to the
            // final error string.
            bool isValid = Common.ValidateDefaultExtension(filename);
            if (isValid == true)
            {
                string strstudentpicture = "";
                String retresult = "";
                Dictionary<string, dynamic> keyValuePairs = new Dictionary<string, dynamic>();
                // This folder is a relative path under wwwroot/Content/{OrgId}/, not built from
                // WebRootPath. It therefore resolves against the process working directory.
                string FolderPath = "wwwroot/Content/" + dietConnectProgramBE.OrgId.ToString() + "/";
                Common aesObj = new Common(_strConnectionString, Configuration: null);
                // The stored name is "DietPlanner_" plus month, day, year, 12-hour time, six
                // fractional-second digits and the AM/PM designator, then the uploaded file's
                // extension.
                strstudentpicture = "DietPlanner" + "_" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(filename);
                await aesObj.UploadImage(strstudentpicture, file, FolderPath);
                var FolderPath1 = "wwwroot/Content/" + dietConnectProgramBE.OrgId.ToString() + "/" + strstudentpicture;

                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                // The file is read back from where it was just saved. Tables[0] is taken before
                // the inner try, so a read failure or a workbook with no tables throws up to
                // LoadImport's catch rather than to the catch below.
                ds = ExportToExcelCommon.ReadExcelDataSet(FolderPath1);
                dt = ds.Tables[0];
                try
                {
                    if (dt != null)
                    {
                        var Result = "";
                        if (ds.Tables.Count > 0)
                        {
                            // ValidateImportFile returning an empty string means the sheet passed.
                            // Any other text skips row processing and is returned as the List with
                            // Status "Error".
                            Result = Result + ExportToExcelCommon.ValidateImportFile(dt);
                            retresult = Result;
                        }
                        else
                        {
                            retresult = "File not found";
                            return retresult;
                        }
                        if (Result == "")
                        {
                            int jj = 1;
                            // These columns start empty on every row and are filled only when the
                            // row's code is found in the database.
                            dt.Columns.Add("EmployeeId", typeof(Int64));
                            dt.Columns.Add("EmployeeCode", typeof(String));
                            dt.Columns.Add("EmployeeName", typeof(String));
                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {
                                jj += 1;
                                // The first column holds the employee code. Each problem
                                // overwrites retresult, and the loop does not stop, so only the
                                // last problem found in the sheet is reported.
                                if (ds.Tables[0].Rows[i][0].ToString().Trim() == "" || ds.Tables[0].Rows[i][0].ToString().Trim() == null)
                                {
                                    retresult = "In Line No " + jj + " Please Enter Code";
                                }
                                else
                                {
                                    // Counts the rows whose Code column equals this row's trimmed
                                    // code. Single quotes are doubled so the value stays a valid
                                    // DataTable filter literal. More than one match marks a
                                    // duplicate.
                                    DataRow[] drrezo = ds.Tables[0].Select("Code = '" + ds.Tables[0].Rows[i][0].ToString().Trim().Replace("'", "''") + "'");
                                    if (drrezo.Length > 1)
                                    {
                                        retresult = "Duplicate Employee Code " + ds.Tables[0].Rows[i][0].ToString().Trim() + " Found in Sheet.";
                                    }
                                    else
                                    {
                                        DataSet dsemployeelist = null;
                                        string sql = LordeFen.Infrastructure.Queries.Support.DietPlanner.GetEmployeeDetailsByCoode;
                                        // Looks up the employee by organisation and code, with
                                        // @rOrgId sent as an int and @rCode as a varchar.
                                        DataSet dsemployeelist1 = await clConnObj.getDataSetAsync(sql, CommandType.Text
                                            , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, dietConnectProgramBE.OrgId.ToString()),
                                             clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, ds.Tables[0].Rows[i][0].ToString().Trim())
                                            );
                                        dsemployeelist = dsemployeelist1;
                                        if (dsemployeelist.Tables[0] != null && dsemployeelist != null)
                                        {
                                            // When the lookup returns several rows, only the first
                                            // row's EmployeeId and Name are used.
                                            if (dsemployeelist.Tables[0].Rows.Count > 0)
                                            {
                                                dt.Rows[i]["EmployeeId"] = dsemployeelist.Tables[0].Rows[0]["EmployeeId"].ToString();
                                                dt.Rows[i]["EmployeeCode"] = ds.Tables[0].Rows[i][0].ToString();
                                                dt.Rows[i]["EmployeeName"] = dsemployeelist.Tables[0].Rows[0]["Name"].ToString();
                                            }
                                            else
                                            {
                                                // Handle case where no rows are returned
                                                retresult = "In Line No " + jj + " Code for  " + ds.Tables[0].Rows[i][0].ToString().Trim() + " not found";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // A non-empty retresult comes from either the file validation or the last
                    // failing row. The whole import is then rejected and no employees are
                    // returned.
                    if (retresult != "")
                    {
                        keyValuePairs.Add("Status", "Error");
                        keyValuePairs.Add("List", retresult);
                        return keyValuePairs;
                    }
                    DietConnectProgramBE dietConnectProgram = new DietConnectProgramBE();
                    // This point is reached only when no row recorded a problem, so every row has
                    // EmployeeId set and the Convert.ToInt64 below has a value to read.
                    if (dt != null)
                    {
                        List<EmployeeListDetail> employeeListDetails = new List<EmployeeListDetail>();
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            EmployeeListDetail employeeListDetail = new EmployeeListDetail();
                            employeeListDetail.EmployeeCode = dt.Rows[i]["EmployeeCode"].ToString();
                            employeeListDetail.EmployeeName = dt.Rows[i]["EmployeeName"].ToString();
                            employeeListDetail.EmployeeId = Convert.ToInt64(dt.Rows[i]["EmployeeId"]);
                            employeeListDetails.Add(employeeListDetail);
                        }
                        keyValuePairs.Add("Status", "Success");
                        // The list keeps the sheet's row order, with the code exactly as written
                        // in the sheet and the name taken from the database.
                        keyValuePairs.Add("List", employeeListDetails);
                        return keyValuePairs;
                    }
                }
                catch (Exception ex)
                {
                    // A failure inside row processing is logged and turns into the final error
                    // string, which LoadImport reports as StatusCode 0.
                    Log.Error(ex, ex.Message);
                }
            }
            return "Some Error Occured";
        }
        #endregion
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeDetails()
        {
            CommonDataOut commonDataOut;
            try
            {
                Core.Application.SearchBE.EmployeeSearch _employeeSearchBEIN;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string nestedvalues; string rawstring = await sr.ReadToEndAsync();
                    nestedvalues = rawstring;
                    _employeeSearchBEIN = JsonConvert.DeserializeObject<Core.Application.SearchBE.EmployeeSearch>(nestedvalues.ToString());
                }
                var _employeeSearchBEOUT = await _employeeSearchDB.GetEmployeeDetails(_employeeSearchBEIN);
                commonDataOut = new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_employeeSearchBEOUT)),
                    StatusCode = _employeeSearchBEOUT.Count > 0 ? 1 : 0,
                    StatusMessage = _employeeSearchBEOUT.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            }
            return commonDataOut;
        }
    }
}
