/*
 * Backs a Razor page that sends push notifications about circulars to mobile devices and manages
 * files uploaded for it. The submit handler reads a JSON body and checks the user configuration
 * flag Alert.IsActivatePushNotification. It then passes the circular list to
 * SendMobileNotification, which needs a matching auto-alert row for the user's organisation before
 * it hands the recipients to NotificationService.SendNotificationFCM. The upload handlers save one
 * posted file under wwwroot/Content/{OrgId}, either directly or in a DiagnosisTemp subfolder named
 * by the client. OnPostGetFileUpload lists that subfolder back as HTML table rows, and
 * organisation-scoped paths and queries take OrgId from SecuritySession.UserProfile.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Business.CommunicationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Communication.CommunicationBL;
using LordeFen.Infrastructure.Business.Communication.CommunicationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Components.Alert.SendMobileNotification
{
    public partial class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettings;
        private readonly IConfiguration _configuration;        
        private readonly IWebHostEnvironment _environment;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Each read builds a new clConn from the current connection string, so the five uses in
        /// SendMobileNotification work on five separate instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(_strConnectionString); }
        }
        private CircularDB CircularServiceClient
        {
            get { return new CircularDB(_strConnectionString); }
        }

        public IndexModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettings, IConfiguration _configuration, IWebHostEnvironment _environment) : base(httpContextAccessor, _strConnectionString)
        {
            this._configuration = _configuration;
            this._strConnectionString = getconnectionstring(_configuration);
            ScreenName = SetScreenTitle(TaskId.Alert.SendMobileNotification, this._strConnectionString);
            this._appSettings = _appSettings;
            this._environment = _environment;


        }
        public void OnGet() { }

        /// <summary>
        /// Expects a JSON body with circular (an array of Circular), messageTitle, message,
        /// circularId and notificationTemplate. Replies with Result 1 on success, -1 when sending
        /// fails or push is switched off, and 0 after any exception, which is logged.
        /// </summary>
        public async Task<IActionResult> OnPostSubmitNotification([FromBody] dynamic _object)
        {
            try
            {


                // This audit entry records the Submit action. SendMobileNotification writes a
                // second entry with the Send action, so one submit logs two activities.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Alert.SendMobileNotification, "Send", 0, "", (int)CategoryTypes.SendMobileNotification.TransactionNotificationPhone, (int)ActionId.SendMobileNotification.Submit);
                bool isFCM = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Alert.IsActivatePushNotification"));
                if (isFCM)
                {
                    var circularjList = new List<Circular>();
                    // The dynamic member is a JSON token, so ToObject converts the array into
                    // typed Circular items.
                    circularjList = _object.circular.ToObject<List<Circular>>();

                    string MessageTitle = _object.messageTitle;
                    string Message = _object.message;
                    // The dynamic JSON values convert implicitly to long and short here. A value
                    // that does not fit or parse throws, and the catch below turns that into
                    // Result 0.
                    long CircularId = _object.circularId;

                    short NotificationTemplate = _object.notificationTemplate;
                    // The template number goes in as text, and the notification group is always 0
                    // from this handler.
                    StatusInfo StatusInfoData = await SendMobileNotification(circularjList, MessageTitle, Message, CircularId, NotificationTemplate.ToString(), 0);

                    if (StatusInfoData.StatusId == 1)
                    {
                        return new JsonResult(new
                        {
                            Result = 1,
                            Message = "Notifications sent successfully"
                        });

                    }
                    else
                    {
                        return new JsonResult(new
                        {
                            Result = -1,
                            Message = "Notifications not send"
                        });
                    }
                }

                return new JsonResult(new
                {
                    Result = -1,
                    Message = "Not Activate Push Notification for Mobile"
                });

            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { Result = 0, Message = "Exception" });
            }

        }

        /// <summary>
        /// Returns a StatusInfo: the one from SendNotificationFCM when an auto-alert row exists,
        /// otherwise StatusId -1 with a reason. After an exception it returns the object as it
        /// stood when the exception hit, and the exception is only logged.
        /// </summary>
        private async Task<StatusInfo> SendMobileNotification(List<Circular> CircularList, string MessageTitle,
            string Message, long CircularId, string NotificationTemplate, int NotificationGroup)
        {
            StatusInfo StatusInfoData = new StatusInfo();
            try
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.Alert.SendMobileNotification, "Send", 0, "", (int)CategoryTypes.Notification.TransactionNotificationPhone, (int)ActionId.Notification.Send);
                // Re-reads the same flag the submit handler checked, so the method gives a -1
                // status when called while push is off.
                bool isFCM = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Alert.IsActivatePushNotification"));
                if (isFCM)
                {
                    // A null or empty list skips this block and falls through to the -1 status at
                    // the bottom, which is the same text used for a disabled flag.
                    if (CircularList != null && CircularList.Count > 0)
                    {
                        // These three fixed values, together with the user's OrgId, pick the
                        // auto-alert rows that must exist before anything is sent.
                        var IsAutoSend = 1;
                        var EventId = 17;
                        var AlertModeId = 3;

                        // All parameters are bound through SqlParameter rather than joined into
                        // the SQL text. The rows are only counted; no column of the result is
                        // read.
                        var query = "SELECT * FROM ap_AutoAlerts AS AP " +
                        "WHERE AP.IsDeleted = 0 AND AP.OrgId = @rOrgId AND AP.IsAutoSend = @rIsAutoSend AND AP.EventId = @rEventId AND AlertModeId = @rAlertModeId";

                        DataSet StudentsDataSet = await clConnObj.getDataSetAsync(query, System.Data.CommandType.Text, new SqlParameter[]
                        {
                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rIsAutoSend", SqlDbType.Int, IsAutoSend.ToString()),
                          clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId.ToString()),
                          clConnObj.GetSqlParam("@rAlertModeId", SqlDbType.Int, AlertModeId.ToString()),
                        });

                        // Sending goes ahead only when the first table has at least one row. Zero
                        // rows gives StatusId -1 with the "not found" text.
                        if (StudentsDataSet != null && StudentsDataSet.Tables[0] != null && StudentsDataSet.Tables[0].Rows.Count > 0)
                        {
                            var StudentBLList = new List<Notification>();
                            NotificationDetail notificationDetail = new NotificationDetail();

                            // Each circular becomes one Notification carrying its SourceId and
                            // SourceTypeId. The sender's UserId and OrgId are attached, and the
                            // user source type is set to Employee. An empty NotificationDetail is
                            // passed along with the list.
                            StudentBLList = CircularList.Select(x => new Notification
                            {
                                SourceId = x.SourceId,
                                SourceTypeId = x.SourceTypeId,
                                UserId = SecuritySession.UserProfile.UserId,
                                UserSourceTypeId = (short)EnumHelper.UserSourceTypes.Employee,
                                OrgId = SecuritySession.UserProfile.OrgId
                            }).ToList();
                            var NotificationService = new NotificationService(_strConnectionString, _configuration, _appSettings);
                            StatusInfoData = await NotificationService.SendNotificationFCM((short)ReminderSource.Circular, 1, MessageTitle, Message, StudentBLList, notificationDetail, CircularId, NotificationTemplate, NotificationGroup);
                        }
                        else
                        {
                            StatusInfoData.StatusId = -1;
                            StatusInfoData.StatusText = "Auto alert for Send Mobile Notification Not Found";
                        }
                        return StatusInfoData;
                    }
                }
                StatusInfoData.StatusId = -1;
                StatusInfoData.StatusText = "Not Activate Push Notification for Mobile..!";
                return StatusInfoData;
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);

            }
            return StatusInfoData;
        }

        /// <summary>
        /// Saves the first posted file to wwwroot/Content/{OrgId}/ under a generated name that
        /// keeps only the original extension, for example
        /// "SendMobileNotification_&lt;timestamp&gt;.xlsx". A request with no file throws on
        /// Files[0], and the catch returns -1 with the upload-error message.
        /// </summary>
        public async Task<JsonResult> OnPostUploadExcel()
        {
            try
            {
                var file = Request.Form.Files[0];
                string Filename = file.FileName;

                if (LordeFen.Core.Common.Common.ValidateDefaultExtension(Filename))
                {
                    var strstudentpicture = "";
                    var RelativeFolderPath = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/";
                    LordeFen.Core.Common.Common _common = new LordeFen.Core.Common.Common(_strConnectionString);
                    // The timestamp runs from month down to fractions of a second. Because hh is a
                    // 12-hour hour, the tt designator is appended after it.
                    strstudentpicture = "SendMobileNotification_" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + System.IO.Path.GetExtension(Filename);
                    bool gen = await _common.UploadImage(strstudentpicture, file, RelativeFolderPath);

                    if (gen)
                    {
                        return new JsonResult(new { Result = 1, Message = "File Imported Successfully", FileName = strstudentpicture });
                    }
                    else
                    {
                        return new JsonResult(new { Result = -1, Message = "Error in file uploading" });
                    }
                }
                else
                {
                    return new JsonResult(new { Result = -1, Message = "File is not valid" });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { Result = -1, Message = "Error in file uploading" });
            }
        }

        /// <summary>
        /// Saves the first posted file into DiagnosisTemp/{FolderName}/ under the organisation
        /// folder. The stored name is built so that OnPostGetFileUpload can recover a readable
        /// display name from it.
        /// </summary>
        public async Task<JsonResult> OnPostUploadFiles()
        {
            try
            {
                var FolderName = string.Empty;
                FolderName = Request.Form["FolderName"].ToString();
                var file = Request.Form.Files[0];
                string Filename = file.FileName;

                if (LordeFen.Core.Common.Common.ValidateDefaultExtension(Filename))
                {
                    var strstudentpicture = "";
                    var Name = string.Empty;
                    // Underscores and spaces are removed before splitting on dots. For example,
                    // "my_file name.pdf" becomes "myfilename.pdf", so Name is "myfilename". For
                    // "a.b.pdf", Name is only "a", while the extension still comes from
                    // Path.GetExtension as ".pdf".
                    var splitFileName = Filename.Replace("_", "").Replace(" ", "").Split('.');
                    if (splitFileName.Length > 0)
                    {
                        Name = splitFileName[0];
                    }
                    var TempFolderPath = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/DiagnosisTemp/";
                    var RelativeFolderPath = TempFolderPath + FolderName + "/";
                    // FolderName comes from the request, so the combined path is checked with
                    // IsInsideFolder against the temp folder before any write. When that check
                    // returns false, the request is answered as an invalid file.
                    if (!IsInsideFolder(TempFolderPath, RelativeFolderPath))
                    {
                        return new JsonResult(new { Result = -1, Message = "File is not valid" });
                    }
                    LordeFen.Core.Common.Common _common = new LordeFen.Core.Common.Common(_strConnectionString);
                    // Builds for example "myfilename_DiagnosisTips<timestamp>.pdf". Because
                    // underscores were stripped from Name, the first underscore-separated part of
                    // the stored name is the whole original base name.
                    strstudentpicture = Name + "_DiagnosisTips" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + System.IO.Path.GetExtension(Filename);
                    bool gen = await _common.UploadImage(strstudentpicture, file, RelativeFolderPath);

                    if (gen)
                    {
                        return new JsonResult(new { Result = 1, Message = "File Imported Successfully", FileName = strstudentpicture });
                    }
                    else
                    {
                        return new JsonResult(new { Result = -1, Message = "Error in file uploading" });
                    }
                }
                else
                {
                    return new JsonResult(new { Result = -1, Message = "File is not valid" });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { Result = -1, Message = "Error in file uploading" });
            }
        }

        /// <summary>
        /// Builds HTML table rows for every file in the client-named DiagnosisTemp subfolder: a
        /// running number, a link to the file and a delete icon. It returns an empty text when the
        /// path fails IsInsideFolder or the directory does not exist.
        /// </summary>
        public IActionResult OnPostGetFileUpload([FromBody] dynamic _object)
        {
            var text = string.Empty;
            //Convert to JObject
            dynamic data = JObject.Parse(_object.ToString());
            string tempFolderPath = this._environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/DiagnosisTemp/";
            string folderpath = tempFolderPath + data.FolderName.Value;
            if (IsInsideFolder(tempFolderPath, folderpath) && System.IO.Directory.Exists(folderpath))
            {
                String[] files = System.IO.Directory.GetFiles(folderpath);
                var ApplicationPath = _appSettings.Value.ApplicationPath;
                // Row numbers start at 1. They are held in a short.
                short i = 0;
                foreach (String filePath in files)
                {
                    i++;
                    // Every path from GetFiles starts with WebRootPath, so cutting that prefix
                    // leaves a web path to append to ApplicationPath. For example, WebRootPath
                    // "/app/wwwroot" and a file under it at "/Content/5/DiagnosisTemp/X/f.pdf"
                    // give ApplicationPath + "/Content/5/DiagnosisTemp/X/f.pdf". The "//"
                    // replacement applies only to the trimmed part.
                    var file = ApplicationPath + filePath.Substring(_environment.WebRootPath.Length).Replace("//", "/");
                    var fileName = string.Empty;
                    var splitFileName = System.IO.Path.GetFileName(filePath).Split('.');
                    string[] splitNameForId;
                    var onlyFileName = System.IO.Path.GetFileName(filePath);
                    if (splitFileName.Length > 0)
                    {
                        splitNameForId = splitFileName[0].Split('_');
                        if (splitNameForId.Length > 0)
                        {
                            // Reverses the upload naming.
                            // "myfilename_DiagnosisTips<timestamp>.pdf" splits on dots into the
                            // stem and "pdf", and its stem's first underscore part is
                            // "myfilename", so the link shows "myfilename.pdf".
                            fileName = splitNameForId[0] + "." + splitFileName[splitFileName.Length - 1];
                        }
                    }

                    text += "<tr>";
                    text += "<td>" + i + "</td>";
                    text += "<td><a style='color: #337ab7' target='_blank' href='" + System.Net.WebUtility.HtmlEncode(file) + "'>" + System.Net.WebUtility.HtmlEncode(fileName) + "</a></td>";
                    // The file name goes inside a JavaScript string literal within an HTML
                    // attribute. It is therefore JavaScript-encoded first and then HTML-encoded,
                    // and DeleteFile receives the full stored name rather than the display name.
                    text += "<td><a onclick=\"DeleteFile('" + System.Net.WebUtility.HtmlEncode(System.Text.Encodings.Web.JavaScriptEncoder.Default.Encode(onlyFileName)) + "');\"><i class='fa fa-trash-o fa-lg' title='Delete'></a></td>";
                    text += "</tr>";

                }
            }
            return new JsonResult(new { text = text });


        }

        public IActionResult OnPostGetFolderName()
        {
            // Returns a new upper-case GUID string. It is suitable as the FolderName that
            // OnPostUploadFiles and OnPostGetFileUpload place under DiagnosisTemp.
            return new JsonResult(Guid.NewGuid().ToString().ToUpper());

        }
    }
}
