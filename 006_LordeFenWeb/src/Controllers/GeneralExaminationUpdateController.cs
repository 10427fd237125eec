/*
 * Exposes POST endpoints, under a versioned route and bearer authentication, that load template,
 * round and parameter lists for general examinations. It also searches and updates recorded
 * template results, saves results sent as an XML string, and moves result sheets to and from
 * Excel. Most actions read the JSON request body by hand and pass its values to a database helper.
 * That helper is rebuilt on each property access from the organization connection string chosen in
 * the constructor. Replies are wrapped in a CommonDataOut whose Data, when set, is the JSON result
 * passed through EncryptAPIData_unicode. StatusCode 1 marks success, 0 an empty result or (outside
 * the import) a caught failure, and -1 an import problem; exceptions are logged through Serilog
 * and not rethrown.
 */
using Asp.Versioning;
using JsonSerializer = Newtonsoft.Json.JsonConvert;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Common = LordeFen.Core.Common.Common;
using System.Data;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Each public action is reached at api/v{version}/GeneralExaminationUpdate/{ActionName}, for
    /// example api/v1.0/GeneralExaminationUpdate/LoadExport, and needs a valid Bearer token before
    /// the body is read.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    public class GeneralExaminationUpdateController : ControllerBase
    {
        /// <summary>
        /// Connection settings for the caller's organization, picked once in the constructor; every
        /// database helper built by the properties below is handed this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Application settings passed through to the database helpers.
        /// </summary>
        private readonly IOptions<AppSettings> options;
        /// <summary>
        /// Host environment; only the import uses it, for WebRootPath as the base of the upload
        /// folder.
        /// </summary>
        private readonly IWebHostEnvironment Environment;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralExaminationUpdateController" /> class.
        /// </summary>
        /// <param name="_strConnectionString">The string connection.</param>
        /// <param name="options">The options.</param>
        /// <param name="webHostEnvironment">The web host environment.</param>
        public GeneralExaminationUpdateController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, ICache cache)
        {
            // The accessor is stored before the branch because the branch reads the request
            // headers through it.
            _context = context;
            _Configuration = configuration;
            // A non-empty OrgId header is used only while there is no session profile; otherwise
            // the profile's OrgId wins. For example, header "12" with no profile selects
            // organization 12. Int32.Parse throws FormatException on a non-numeric header, so
            // construction fails for such a request.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                this.strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(
                    Int32.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                this.strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }

            // The remaining dependencies are stored as given and are read later by the actions.
            this.options = options;
            Environment = webHostEnvironment;
            Cache = cache;
        }

        /// <summary>
        /// Kept so the constructor can read request headers.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        /// <summary>
        /// The general examination update database
        /// </summary>
        public GeneralExaminationUpdateDB _generalExaminationUpdateDB { get { return new GeneralExaminationUpdateDB(strConnectionString, this.options, _Configuration); } }

        /// <summary>
        /// The examination database
        /// </summary>
        public ExaminationDB _examinationDB { get { return new ExaminationDB(strConnectionString, this.options); } }

        /// <summary>
        /// The connobj
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        /// <summary>
        /// Used only by LoadGeneralTemplateGroupLists to hold its list per organization.
        /// </summary>
        private readonly ICache Cache;

        /// <summary>
        /// Loads the general template group lists.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadGeneralTemplateGroupLists()
        {
            // Any exception inside is logged and the action falls through to the generic "Please
            // try again" reply with StatusCode 0.
            try
            {
                // The key joins the session OrgId with the action name, e.g. OrgId 12 gives
                // "12_LoadGeneralTemplateGroupLists", so organizations get separate entries; the
                // delegate queries the database when the cache supplies the value through it.
                var resultData = await Cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId + "_" + "LoadGeneralTemplateGroupLists", async () =>
                {
                    var result = await _generalExaminationUpdateDB.LoadGeneralTemplateGroupLists();
                    return result;
                });

                // Inside this branch Count is positive, so the ternaries below always resolve to
                // StatusCode 1 and "Success".
                if (resultData.Count > 0)
                {
                    return new CommonDataOut()
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonSerializer.SerializeObject(resultData)),
                        StatusCode = resultData.Count > 0 ? 1 : 0,
                        StatusMessage = resultData.Count > 0 ? "Success" : "No record found!!!"
                    };
                }
                else
                {
                    // An empty list returns no Data, only StatusCode 0 and the no-record message.
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                // The error is logged with its message; the caller sees only the generic reply
                // below.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Loads the general template drop down list.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadGeneralDropDownListChanged()
        {
            try
            {
                var data = string.Empty;
                // The body is read to a string here because the action takes no bound parameters;
                // disposing the reader also disposes the request body stream.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }

                // The body must deserialize to a GeneralTemplateParameter; a null or malformed
                // body makes the property read below throw, which the catch turns into "Please try
                // again".
                var generalTemplate = JsonSerializer.DeserializeObject<GeneralTemplateParameter>(data.ToString());

                // Only GeneralTemplateId from the request is used to fetch the dependent drop-down
                // entries.
                var resultData = await _generalExaminationUpdateDB.GeneralDropDownListChanged(generalTemplate.GeneralTemplateId);


                // As in the group list, Count is positive inside this branch, so the status is
                // always 1 and "Success".
                if (resultData.Count > 0)
                {
                    return new CommonDataOut()
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonSerializer.SerializeObject(resultData)),
                        StatusCode = resultData.Count > 0 ? 1 : 0,
                        StatusMessage = resultData.Count > 0 ? "Success" : "No record found!!!"
                    };
                }
                else
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                // Logged; the generic failure reply follows.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Loads the round drop down list.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadRoundDropDownListChanged()
        {
            try
            {
                var data = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }

                // The body is read as a flat string dictionary; a missing key throws
                // KeyNotFoundException and ends in the generic failure reply.
                var RoundName = JsonSerializer.DeserializeObject<Dictionary<string, string>>(data.ToString());

                // Convert.ToInt32 turns a null value into 0 and throws FormatException on
                // non-numeric text. For example {"DDLExaminationTypeId":"3","DDLRoundId":"1"}
                // queries with 3 and 1.
                List<CommonIDTitle<int, string>> resultData = await _generalExaminationUpdateDB.LoadRoundDropDownListChanged(Convert.ToInt32(RoundName["DDLExaminationTypeId"]), Convert.ToInt32(RoundName["DDLRoundId"]));


                // A non-empty list is encrypted and returned with status 1; an empty one gets
                // status 0 and no Data.
                if (resultData.Count > 0)
                {
                    return new CommonDataOut()
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonSerializer.SerializeObject(resultData)),
                        StatusCode = resultData.Count > 0 ? 1 : 0,
                        StatusMessage = resultData.Count > 0 ? "Success" : "No record found!!!"
                    };
                }
                else
                {
                    return new CommonDataOut()
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                // Logged; the generic failure reply follows.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Tests the parameter drop down changed.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> TestParameterDropDownChanged()
        {
            try
            {
                var data = string.Empty;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }

                // Expects a TestParameterId entry in the body; other entries are ignored.
                var valueType = JsonSerializer.DeserializeObject<Dictionary<string, string>>(data.ToString());

                var id = Convert.ToInt32(valueType["TestParameterId"]);

                // Zero stays the answer when the id is not positive, so the database is skipped
                // for ids of 0 or below.
                var result = 0;
                if (id > 0)
                {
                    result = await _generalExaminationUpdateDB.GetParameterValueTypeById(id);

                }
                // A positive value type is serialized, encrypted and returned with status 1;
                // otherwise Data is the plain string "0" with status 0. For example id 5 returning
                // 3 gives the encrypted JSON "3" and "Success".
                return new CommonDataOut()
                {
                    Data = result > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonSerializer.SerializeObject(result)) : "0",
                    StatusCode = result > 0 ? 1 : 0,
                    StatusMessage = result > 0 ? "Success" : "No record found!!!"
                };



            }
            catch (Exception ex)
            {
                // Logged; the generic failure reply follows.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Loads the save list.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadSaveList()
        {
            CommonDataOut data = new CommonDataOut();
            string parameterValue = "";
            try
            {
                var dataReq = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    dataReq = await sr.ReadToEndAsync();
                }

                // The body is a JSON array of GeneralTemplateParameter rows; this list is what the
                // update below writes.
                var testRequest = JsonSerializer.DeserializeObject<List<GeneralTemplateParameter>>(dataReq.ToString());

                GeneralTemplateParameter objparam = new GeneralTemplateParameter();
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    objparam.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                if (objparam.ParameterValueTypeId > 0)
                {
                    parameterValue = objparam.ParameterValueType;
                }

                if (!string.IsNullOrEmpty(objparam.ParameterValue))
                {
                    parameterValue = objparam.ParameterValue;
                }

                await _examinationDB.GetGeneralTemplateUpdateDetail(objparam, parameterValue);

                // A positive count from the update is reported as success; zero or less gives
                // status 0 and "Error On Update".
                var result = await _examinationDB.UpdateGeneralTemplateDetail(testRequest);
                if (result > 0)
                {

                    data.StatusCode = 1;
                    data.StatusMessage = "Update Successfully";
                    return data;
                }
                else
                {
                    data.StatusCode = 0;
                    data.StatusMessage = "Error On Update";

                    return data;
                }
            }
            catch (Exception ex)
            {
                // Logged; the generic failure reply follows.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Loads the search list.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadSearchList()
        {
            CommonDataOut data = new CommonDataOut();
            string parameterValue = "";
            try
            {
                var dataReq = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    dataReq = await sr.ReadToEndAsync();
                }

                // The search filter comes straight from the body as one GeneralTemplateParameter.
                var objparam = JsonSerializer.DeserializeObject<GeneralTemplateParameter>(dataReq.ToString());

                // The configuration value is read as text and converted: null gives false, "true"
                // or "false" convert directly, and any other text throws FormatException, ending
                // in the generic reply. When true, the search is limited to the session user's
                // store location.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    objparam.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                // The value used for matching starts as the value-type text when a type id is set.
                if (objparam.ParameterValueTypeId > 0)
                {
                    parameterValue = objparam.ParameterValueType;
                }

                // A non-empty ParameterValue overrides the type text. For example type id 2 with
                // type "Numeric" and value "" searches on "Numeric"; the same with value "120"
                // searches on "120".
                if (!string.IsNullOrEmpty(objparam.ParameterValue))
                {
                    parameterValue = objparam.ParameterValue;
                }
                var result = await _examinationDB.GetGeneralTemplateUpdateDetail(objparam, parameterValue);
                // Both a null and an empty result give status 0 with no Data.
                if (result != null && result.Count > 0)
                {
                    data.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonSerializer.SerializeObject(result));
                    data.StatusCode = 1;
                    data.StatusMessage = "Success";

                    return data;
                }
                else
                {
                    data.StatusCode = 0;
                    data.StatusMessage = "No record found!!!";
                    return data;
                }
            }
            catch (Exception ex)
            {
                // Logged; the generic failure reply follows.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Binds the general template list ds.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> BindGeneralTemplateListDs()
        {
            CommonDataOut data = new CommonDataOut();
            try
            {
                // Takes no request body; the session OrgId alone selects the data set.
                var result = await _examinationDB.BindGeneralTemplateListDs(SecuritySession.UserProfile.OrgId);
                // The success branch is taken when CheckDsIsNull returns true for the data set;
                // the whole data set is then serialized and encrypted.
                if (Core.Common.Common.CheckDsIsNull(result))
                {
                    data.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonSerializer.SerializeObject(result));
                    data.StatusCode = 1;
                    data.StatusMessage = "Success";

                    return data;
                }
                else
                {
                    data.StatusCode = 0;
                    data.StatusMessage = "No record found!!!";
                    return data;
                }
            }
            catch (Exception ex)
            {
                // Logged; the generic failure reply follows.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Binds the general template range ds.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> BindGeneralTemplateRangeDs()
        {
            CommonDataOut data = new CommonDataOut();
            try
            {
                // Same flow as the list data set, for the range data set of the session's
                // organization.
                var result = await _examinationDB.BindGeneralTemplateRangeDs(SecuritySession.UserProfile.OrgId);
                if (Core.Common.Common.CheckDsIsNull(result))
                {
                    data.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonSerializer.SerializeObject(result));
                    data.StatusCode = 1;
                    data.StatusMessage = "Success";

                    return data;
                }
                else
                {
                    data.StatusCode = 0;
                    data.StatusMessage = "No record found!!!";
                    return data;
                }
            }
            catch (Exception ex)
            {
                // Logged; the generic failure reply follows.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Loads the bind general template grid.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadBindGeneralTemplateGrid()
        {
            CommonDataOut result = new CommonDataOut();
            try
            {
                var data = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }

                // Needs both GeneralTemplateId and ExaminationId keys; ExaminationId is converted
                // to a 64-bit value while the template id is 32-bit.
                var examinationId = JsonSerializer.DeserializeObject<Dictionary<string, string>>(data.ToString());

                var GeneralTemplateResultLis = await _examinationDB.BindGeneralTemplateDetails(Convert.ToInt32(examinationId["GeneralTemplateId"].ToString()), Convert.ToInt64(examinationId["ExaminationId"].ToString()));

                // Each parent row gets its own child query, so three parent rows cause three extra
                // round trips; every access to clConnObj builds a new clConn.
                for (int i = 0; i < GeneralTemplateResultLis.Count; i++)
                {
                    var GeneralParameterDetail = LordeFen.Core.Framework.BaseFrameworkBE.GeneralTemplateQueries.BindGeneralTemplateChildTable;
                    // The child query is plain SQL text from GeneralTemplateQueries, parameterized
                    // by the parent row's Id passed as an Int parameter.
                    var generalTemplateList = (await clConnObj.ExecuteSQLAsync<GeneralTemplateList>(GeneralParameterDetail, System.Data.CommandType.Text, new SqlParameter[]
                        {
                            clConnObj.GetSqlParam("@rGeneralTemplateParameterId", SqlDbType.Int,GeneralTemplateResultLis[i].Id.ToString())

                        })).ToList();

                    // The child rows are attached to the parent so the serialized reply nests them
                    // under each parameter.
                    GeneralTemplateResultLis[i].GeneralTemplateList = generalTemplateList;

                }

                if (GeneralTemplateResultLis != null && GeneralTemplateResultLis.Count > 0)
                {
                    result.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonSerializer.SerializeObject(GeneralTemplateResultLis));
                    result.StatusCode = 1;
                    result.StatusMessage = "Success";

                    return result;
                }
                else
                {
                    result.StatusCode = 0;
                    result.StatusMessage = "No record found!!!";
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Logged; the generic failure reply follows.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }

        /// <summary>
        /// Loads the save general template result.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadSaveGeneralTemplateResult()
        {
            CommonDataOut data = new CommonDataOut();
            try
            {
                var dataReq = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    dataReq = await sr.ReadToEndAsync();
                }
                int pKId = 0;
                // The body must carry a "strXML" entry; its string is passed to the save
                // unchanged.
                var parameter = JsonSerializer.DeserializeObject<Dictionary<string, string>>(dataReq.ToString());
                var result = await _examinationDB.SaveGeneralTemplateResult(parameter["strXML"].ToString());
                pKId = result;

                // A positive id means the save succeeded; zero or a negative id falls through to
                // the generic "Please try again" reply, as there is no separate no-record path.
                if (pKId > 0)
                {
                    data.StatusCode = 1;
                    data.StatusMessage = "Success";

                    return data;
                }


            }
            catch (Exception ex)
            {
                // Logged; the generic failure reply follows.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };

        }


        /// <summary>
        /// Loads the export.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> LoadExport()
        {
            CommonDataOut data = new CommonDataOut();
            string parameterValue = "";
            try
            {
                // Starts with no tables, so an empty search leaves it empty and the check below
                // reports no records.
                DataSet dtExcelData = new DataSet();
                var dataReq = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    dataReq = await sr.ReadToEndAsync();
                }
                var editor = JsonSerializer.DeserializeObject<GeneralTemplateParameter>(dataReq);

                // Filtering and the choice of match value follow the same rules as LoadSearchList,
                // so export and search return the same rows for the same request.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    editor.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                if (editor.ParameterValueTypeId > 0)
                {
                    parameterValue = editor.ParameterValueType;
                }

                if (!string.IsNullOrEmpty(editor.ParameterValue))
                {
                    parameterValue = editor.ParameterValue;
                }

                var result = await _examinationDB.GetGeneralTemplateUpdateDetail(editor, parameterValue);
                if (result != null && result.Count > 0)
                {
                    // Six string columns in a fixed order; the values added per row below must
                    // follow that order.
                    System.Data.DataTable dt1 = new System.Data.DataTable();

                    dt1.Columns.Add("EmployeeCode", typeof(string));
                    dt1.Columns.Add("EmployeeName", typeof(string));
                    dt1.Columns.Add("GeneralTemplateName", typeof(string));
                    dt1.Columns.Add("GeneralTemplateParameterName", typeof(string));

                    dt1.Columns.Add("Result", typeof(string));
                    dt1.Columns.Add("Remark", typeof(string));

                    foreach (var item in result)
                    {
                        // The code and name have the character "Â" replaced by a space before
                        // export; a null code or name throws NullReferenceException and ends in
                        // the generic reply.
                        dt1.Rows.Add(item.ParticipantCode.Replace("Â", " "), item.ParticipantName.Replace("Â", " "), item.GeneralTemplate, item.ParmeterName, item.Result, item.Remark);
                    }

                    dtExcelData.Tables.Add(dt1);
                }

                // The whole DataSet, not just the table, is serialized and encrypted for the
                // client to turn into a sheet.
                if (dtExcelData != null && dtExcelData.Tables.Count > 0 && dtExcelData.Tables[0].Rows.Count > 0)
                {
                    data.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonSerializer.SerializeObject(dtExcelData));
                    data.StatusCode = 1;
                    data.StatusMessage = "Success";

                    return data;
                }
                else
                {
                    data.StatusCode = 0;
                    data.StatusMessage = "No record found!!!";
                    return data;
                }
            }
            catch (Exception ex)
            {
                // Logged; the generic failure reply follows.
                Serilog.Log.Error(ex, ex.Message);
            }

            return new CommonDataOut()
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }

        /// <summary>
        /// Reads an uploaded Excel file from a multipart form, saves it under the web root and
        /// returns its first sheet as encrypted JSON, or a validation message.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadImport()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                // Both start empty so that a missing, rejected or unreadable file is caught by the
                // row-count check below.
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                // Only the first uploaded file is used; any further files are ignored.
                if (Request.Form.Files.Count > 0)
                {
                    var getBaseUploadDirectory = Common.CommonUploadDirectory();
                    string _BaseUploadDirectory = Environment.WebRootPath;

                    var _BaseFolderPath = Path.Combine(_BaseUploadDirectory, getBaseUploadDirectory);

                    var ImportedFileObject = Request.Form.Files[0];
                    // The file name comes from the part's Content-Disposition with quotes trimmed,
                    // and Path.GetFileName drops any directory part, so "reports/a.xlsx" becomes
                    // "a.xlsx".
                    var fileName = Path.GetFileName(System.Net.Http.Headers.ContentDispositionHeaderValue.Parse(ImportedFileObject.ContentDisposition).FileName.Trim('"'));
                    // Empty names, "." and "..", and names whose extension fails
                    // ValidateDefaultExtension skip the upload, leaving the table empty.
                    if (!string.IsNullOrEmpty(fileName) && fileName != "." && fileName != ".." && Common.ValidateDefaultExtension(fileName) == true)
                    {
                        Common _objCommon = new Common(strConnectionString, null);
                        await _objCommon.UploadImage(fileName, ImportedFileObject, _BaseFolderPath);

                        var strFilePath = Path.Combine(_BaseFolderPath, fileName);
                        // The file is read only if it exists at the combined path after the upload
                        // call.
                        var checkFileNotExist = System.IO.File.Exists(strFilePath);
                        if (checkFileNotExist == true)
                        {
                            ds = ExportToExcelCommon.ReadExcelDataSet(strFilePath);
                            dt = ds.Tables[0];
                        }
                    }
                }
                // No rows, whether from no file, a rejected name or an empty first sheet, returns
                // -1 and "File data not found".
                if (dt.Rows.Count == 0)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File data not found";
                    return commonDataOutObj;
                }

                string validations = string.Empty;
                if (ds.Tables.Count > 0)
                {
                    // An empty string from ValidateImportFile means the table passed; any other
                    // text is returned as the message.
                    validations = ExportToExcelCommon.ValidateImportFile(dt);

                }
                else
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File not found";
                    return commonDataOutObj;
                }
                if (validations == "")
                {
                    // The first sheet is serialized and encrypted as Data with status 1.
                    dt = ds.Tables[0];
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonSerializer.SerializeObject(dt));
                    return commonDataOutObj;
                }
                else
                {
                    // A failed validation also returns StatusCode 1 but carries the validation
                    // text as the message and no Data.
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = validations;
                    return commonDataOutObj;

                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from reading the workbook, returns -1 with the
                // sheet-name message after logging.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please checked sheetName.it's must be Sheet1";
                Serilog.Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

    }
}
