/*
 * Razor Pages model that loads an existing incident log for editing and saves edits or new entries
 * posted as a delimited JSON string. OnGet takes the record id, the redirectStatus scope and the
 * connection string from TempData, then fills the lookup lists and the detail and mail-user lists
 * the view renders. OnPost takes the record, its detail rows, mail users and follow-up options
 * from one string, saves them through IncidentLogManager, then stores uploaded files, writes
 * activity remarks, sends an email and an SMS and can create a follow-up reminder. OnPostAdd only
 * records an activity remark for a selected mail user. TempData keys set elsewhere must be present
 * before any handler runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Data;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Classes;
using LordeFen.Core.Classes.DataTemplate;
using LordeFen.Core.Classes.FileUpload;
using LordeFen.Core.Interface;
using LordeFen.Core.Utility;
using LordeFen.Core.Utility.ReportHandler.Constant;
using LordeFen.Core.Utility.ReportHandler.Data;
using LordeFen.Core.Utility.ReportHandler.Interface;
using LordeFen.Core.Utility.Utilities;
using LordeFen.Mail;
using LordeFen.Mail.Model;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.IncidentLog
{
    /// <summary>
    /// Handlers share state through TempData and HttpContext.Session rather than through fields,
    /// because a new instance serves each request.
    /// </summary>
    public class UpdateModel : PageModel
    {
        #region Constructor

        /// <summary>
        /// Injected manager for reads and saves; OnGet also builds a separate IncidentLogManager
        /// from the TempData connection string for the mail-user list.
        /// </summary>
        private IncidentLogManager manager;

        private readonly ILoginManager<string> _loginManager;

        private readonly ISessionUtility<string> sessionUtility;

        private IWebHostEnvironment webHostEnvironment = null;
        /// <summary>
        /// Writes the activity remarks that each save, follow-up and mail-user selection records.
        /// </summary>
        private readonly IPATHTracking manager_;

        public UpdateModel(IncidentLogManager manager, IWebHostEnvironment webHostEnvironment,IPATHTracking manager_, ILoginManager<string> loginManager, ISessionUtility<string> sessionUtility)
        {
           this.manager = manager;
            this.webHostEnvironment = webHostEnvironment;
            _loginManager = loginManager;
            this.sessionUtility = sessionUtility;
            this.manager_ = manager_;
        }

        #endregion

        #region Variables

        /// <summary>
        /// OnPost ignores the bound value and replaces it with the record parsed from DataValue.
        /// </summary>
        [BindProperty]
        public TM_Incident_Log data { get; set; }
        public List<IncidentLog_Details> List_Details { get; set; }
        public List<object> List_TMagencyPersonal { get; set; }
        public List<object> List_TMEmployee { get; set; }
        public int FileCount = 0;
        public int LogCount = 0;

        /// <summary>
        /// Holds a one-shot message that a previous POST left in TempData["ValidationMessage"].
        /// </summary>
        public string Message { get; set; }

        public string DataValue { get; set; }

        public List<MyData> List_Region { get; set; }

        public List<Hospital> ListHospital { get; set; }

        public List<HospitalUnit> ListHospitalUnit { get; set; }

        public List<EmployeeHospital> ListEmployeeHospital { get; set; }

        public List<IncidentLog_Mail> ListMail { get; set; }

        #endregion

        #region Get

        public IActionResult OnGet()
        {
            // Reads the page size from session state, defaulting to 10, and writes it back so the
            // session always holds an integer value.
            int listCount = sessionUtility.GetOrSet("listCount", 10);
            HttpContext.Session.SetInt32("listCount", listCount);

            if (TempData["ValidationMessage"] != null)
            {
                Message = TempData["ValidationMessage"].ToString();
                // Clearing the key stops the same message from showing again on the next request.
                TempData["ValidationMessage"] = null;
            }


            // Without an IncidentLogId in TempData there is no record to load, and the page
            // answers 404.
            data = TempData["IncidentLogId"] == null ? null : manager.GetById(int.Parse(TempData["IncidentLogId"].ToString()));



            if (data == null)
                return NotFound();

            // Control only reaches here when IncidentLogId was present, so this parses the same id
            // that loaded the record.
            int IdIncidentLog = TempData["IncidentLogId"] == null ? data.IdIncidentLog : int.Parse(TempData["IncidentLogId"].ToString());

            List_Details = manager.GetAllDetails(IdIncidentLog);

            // Equals List_Details.Count in both branches, so an empty list gives 0.
            LogCount = List_Details.Count != 0 ? List_Details.Count : 0;

            List<object> result = new List<object>();

            // Each lookup below is scoped by redirectStatus, which must be present and numeric, or
            // ToString or int.Parse throws.
            List<TM_Agency_Personal> list_TMagencyPersonal = manager.GetTMAgencyPersonal(data.IdMSterSourceIde, int.Parse(TempData["redirectStatus"].ToString()));

            // Projects to anonymous objects holding only the id, code and name, so the view gets
            // just those three values per person.
            result = list_TMagencyPersonal.Select(M => (dynamic)new { M.IdAgencyPersonal, M.Code, M.PersonalName }).ToList();

            List_TMagencyPersonal = result;

            List<TM_Incident_Log_Fields> list_Fields = manager.GetAllTM_Incident_Log_Fields(int.Parse(TempData["redirectStatus"].ToString()));

            result = list_Fields.Select(M => (dynamic)new { M.IdIncidentLogFields, M.DisplayName }).ToList();

            // Handed to the view through ViewData rather than a property, as an untyped list of id
            // and display-name pairs.
            ViewData["ListFields"] = result;

            List<object> result_1 = new List<object>();

            List<TM_Incident_Source_Main> list_source = manager.GetAllTM_Incident_Source_Main(int.Parse(TempData["redirectStatus"].ToString()));

            result_1 = list_source.Select(M => (dynamic)new { M.IdIncidentSourceMain, M.IncidentSourceMasterName }).ToList();

            ViewData["ListSource"] = result_1;


            
            // Passes the record's own employee id along with the scope to the employee lookup.
            List_TMEmployee = manager.GetAllTM_Employee(data.IdEmployee, int.Parse(TempData["redirectStatus"].ToString()));


            // Each region, hospital and unit lookup opens its own LoginManager on the TempData
            // connection string; the hospital list is narrowed by the record's region and the unit
            // list by its hospital.
            List_Region = new LoginManager(TempData["DB_Connectionstring"].ToString()).GetAllRegion(int.Parse(TempData["redirectStatus"].ToString())); 

            ListHospital = new LoginManager(TempData["DB_Connectionstring"].ToString()).GetAllHospital(data.idregion, int.Parse(TempData["redirectStatus"].ToString()));
                      
            ListHospitalUnit = new LoginManager(TempData["DB_Connectionstring"].ToString()).GetAllHospitalUnit(data.idHospital, int.Parse(TempData["redirectStatus"].ToString()));            
            ListEmployeeHospital = new LoginManager(TempData["DB_Connectionstring"].ToString()).GetAllEmployeeHospital(TempData["redirectStatus"].ToInt());

            ListMail = new IncidentLogManager(TempData["DB_Connectionstring"].ToString()).GetAllMailUserByIdTM_Incident_Log(IdIncidentLog);
            return Page();
        }

        #endregion
        #region add Mailuser to table
        /// <summary>
        /// Called when a mail user is picked in the view; it saves nothing else and echoes the id
        /// back as a one-element JSON array.
        /// </summary>
        public IActionResult OnPostAdd(int ID)
        {
            #region Remark in Detail Log
            Activity_Tracking data_ = new Activity_Tracking();
            data_.idtransaction = Convert.ToInt64(ID);
            data_.tablename = "TM_Incident_Log_Users";
            manager_.InsertActivityRemarkIncident(data_);
            #endregion

            return new JsonResult(new object[] { new
            {
                SelectedMailuser = ID,
            } });

        }
        #endregion
        #region Post
        /// <summary>
        /// DataValue must hold four segments joined by "#@#": the record JSON, the detail list
        /// JSON, the mail-user list JSON and the follow-up JSON, in that order, or the indexes
        /// below throw.
        /// </summary>
        public IActionResult OnPost(string DataValue)
        {

            if (TempData["ValidationMessage"] != null)
            {
                Message = TempData["ValidationMessage"].ToString();
                TempData["ValidationMessage"] = null;
            }

            string JsonData, JsonList, JsonMailUserList, JsonCheck_FollowUpList;
            Check_FollowUpList List_CheckFollow = new Check_FollowUpList();

            if (!string.IsNullOrEmpty(DataValue))
            {
                JsonData = DataValue.Split(new string[] { "#@#" }, StringSplitOptions.None)[0];
                JsonList = DataValue.Split(new string[] { "#@#" }, StringSplitOptions.None)[1];
                JsonMailUserList = DataValue.Split(new string[] { "#@#" }, StringSplitOptions.None)[2];
                JsonCheck_FollowUpList = DataValue.Split(new string[] { "#@#" }, StringSplitOptions.None)[3];
                data = JsonUtility.Deserialize<TM_Incident_Log>(JsonData);
                List_Details = JsonUtility.Deserialize<List<IncidentLog_Details>>(JsonList);

                ListMail = JsonUtility.Deserialize<List<IncidentLog_Mail>>(JsonMailUserList);
                // Each mail user's address is looked up again by IdUser; when redirectStatus is
                // set the lookup runs against the TempData connection with that scope, otherwise
                // it uses the unscoped overload.
                foreach (var item in ListMail)
                {

                    if (TempData["redirectStatus"] != null)
                    {
                        item.UserEmail = new LoginManager(TempData["DB_Connectionstring"].ToString()).GetMailId(item.IdUser, TempData["redirectStatus"].ToInt());
                    }
                    else
                    {
                        item.UserEmail = new LoginManager(null).GetMailId(item.IdUser);
                    }
                }

                List_CheckFollow = JsonUtility.Deserialize<Check_FollowUpList>(JsonCheck_FollowUpList);
            }
            else
            {
                // An empty DataValue leaves data null, so the handler skips all saving and returns
                // null.
                data = null;
                List_Details = null;
            }
            


            if (data != null)
            {
                // Save returns a result whose Code 1 means success; its Data id names the upload
                // folder, the attachment field text, the printed report and the reminder below.
                var objCreated = manager.Save(data, List_Details, ListMail, TempData["LogUserId"].ToString());
                if (objCreated.Code == 1)
                {
                    // Only the last detail row is checked, so List_Details must not be empty; a
                    // non-blank CaseHistory there triggers a case-history update for the saved id.
                    if (!string.IsNullOrWhiteSpace(List_Details[List_Details.Count - 1].CaseHistory))
                    {
                        int caseHistory;
                        caseHistory = manager.UpdateCasehistory(objCreated.Data, 2, "of Incident Log");
                    }
                    if (Request.Form.Files.Count > 0)
                    {

                        string uploadDirectory = TempData["UploadFilesTo"].ToString();
                        // Files go to UploadFilesTo/AttachmentFile/Safety/IncidentLog/<id>; for a
                        // Data id of 57 the folder ends in IncidentLog/57.
                        var uploads = Path.Combine(uploadDirectory, "AttachmentFile", "Safety", "IncidentLog");
                        uploads = Path.Combine(uploads, objCreated.Data.ToString());
                        if (!Directory.Exists(uploads))
                        {
                            Directory.CreateDirectory(uploads);
                        }


                        foreach (var file in Request.Form.Files)
                        {
                            // Zero-length uploads are skipped entirely and get no attachment row.
                            if (file.Length > 0)
                            {
                                string extension = Path.GetExtension(file.FileName);

                                // Names follow <id>_(yyyy-MM-dd__hh-mm-ss)_<32 hex
                                // digits><extension>; hh is a 12-hour clock, and the GUID keeps
                                // two files saved in the same second from colliding.
                                var FilePath = System.IO.Path.Combine(uploads, objCreated.Data.ToString() + "_" + DateTime.Now.ToString("(yyyy-MM-dd__hh-mm-ss)") + "_" + Guid.NewGuid().ToString("N") + extension);
                                using (var fileStream = new FileStream(FilePath, FileMode.Create))
                                {
                                    file.CopyTo(fileStream);
                                    fileStream.Flush();
                                }

                                TM_Attachment_Upload uploadattach = new TM_Attachment_Upload();

                                uploadattach.FieldName = file.Name;
                                uploadattach.FileName = file.FileName;
                                uploadattach.FilePath = FilePath;
                                uploadattach.FileSize = file.Length;

                                uploadattach.CreatedDate = DateTime.Now.ToLocalTime();
                                uploadattach.ModifiedDate = DateTime.Now.ToLocalTime();
                                uploadattach.Createdby = TempData["LogUserId"].ToString();
                                uploadattach.Modifiedby = TempData["LogUserId"].ToString();
                                uploadattach.Active = true;

                                // Combines the record id and the id returned by Save with the file
                                // extension into the text that Create receives alongside the
                                // attachment row.
                                string Fieldname = "IdIncidentLog=" + data.IdIncidentLog + "," + "idIncidentDetails=" + objCreated.Data.ToString() + ", Filename" + extension;

                                manager.Create(uploadattach, Fieldname);
                            }
                        }
                    }
                    #region remark in TM_Incident_Log
                    Activity_Tracking data_ = new Activity_Tracking();
                    data_.idtransaction = Convert.ToInt64(data.IdIncidentLog);
                    data_.tablename = "TM_Incident_Log";
                    // A nonzero IdIncidentLog means an existing record was edited and gets a
                    // single remark; a zero id means a new record, which gets remarks for its
                    // detail row and its mail users instead.
                    if (data.IdIncidentLog != 0)
                    {
                        manager_.InsertActivityRemarkIncident(data_);
                    }
                    else
                    {
                        #region  Remark in Detail Log
                        Activity_Tracking datadetail_ = new Activity_Tracking();
                        datadetail_.idtransaction = Convert.ToInt64(objCreated.Data);
                        datadetail_.tablename = "TM_Incident_Log_Details";
                        manager_.InsertActivityRemarkIncident(datadetail_);
                        #endregion
                        #region Remark for Create mail Id
                        Activity_Tracking data_Mail = new Activity_Tracking();
                        data_Mail.idtransaction = Convert.ToInt64(data.IdIncidentLog);
                        data_Mail.tablename = "TM_Incident_Log_Users";
                        manager_.InsertActivityRemarkIncident(data_Mail);
                        #endregion 
                    }
                    #endregion

                    // Send Mail Logic Starts Here
                    List<EmailSetting> emailSetting = new List<EmailSetting>();
                    SMSSetting sMSSetting = new SMSSetting();
                    // With redirectStatus set, the email settings come from the scoped database;
                    // otherwise both email and SMS settings use a LoginManager with a null
                    // connection string.
                    if (TempData["redirectStatus"] != null)
                    {
                        emailSetting = new LoginManager(TempData["DB_Connectionstring"].ToString()).GetEmailsettingfromDB(TempData["redirectStatus"].ToInt());
                        sMSSetting = new LoginManager(TempData["DB_Connectionstring"].ToString()).GetSMSEmployeecontact();
                    }
                    else
                    {
                        emailSetting = new LoginManager(null).GetEmailsettingfromDB();
                        sMSSetting = new LoginManager(null).GetSMSEmployeecontact();
                    }
                    DateTime curDate = DateTime.Now.Date;
                    // Rebuilds the saved incident as report data, which supplies the email body,
                    // the SMS text, the subject id and the recipient lists.
                    IncidentLog_Report ReportData = new ReportHandling(TempData["DB_Connectionstring"]?.ToString(), TempData["WebDomain"]?.ToString()).GetPrintIncidentReport(objCreated.Data);
                    // Recipients are split by Mail_Type, so only users marked exactly "CC" or "TO"
                    // land in either list.
                    ReportData.CCUsers = ReportData.ListUsers.Where(M => M.Mail_Type == "CC").Select(M => M.EmailAddress).ToList();
                    ReportData.ToUsers = ReportData.ListUsers.Where(M => M.Mail_Type == "TO").Select(M => M.EmailAddress).ToList();
                    // A zero IdIncidentLog selects the create template and any other value the
                    // update template; the subject and SMS follow the same test.
                    string body = ReportHandler.EmailReportHandler(ReportData, data.IdIncidentLog == 0 ? ReportTypes.CreateIncidentLog : ReportTypes.UpdateIncidentLog);
                    // Produces text such as "Incident Log(12) Created on" followed directly by the
                    // date in dd/MM/yyyy form.
                    string subject = "Incident Log(" + ReportData.IdTMIncientLog + ")" + ((data.IdIncidentLog == 0) ? " Created on" : " Updated on") + curDate.ToString("dd/MM/yyyy");
                    // Only the first email setting is used, and a blank Email_to sends nothing.
                    if (emailSetting.Count != 0)
                    {
                        if (emailSetting[0].Email_to.Trim().Length != 0)
                        {
                            // ToEmail is Email_to with each CC address appended after a comma, so
                            // Email_to X with CC users B and C gives "X,B,C".
                            MailUtility.SendMail(new MailRequest() { Body = body, Subject = subject, ToEmail = emailSetting[0].Email_to + (ReportData.CCUsers.Count>0? "," + string.Join(",", ReportData.CCUsers) : "") , UserName = emailSetting[0].Email_from, Password = emailSetting[0].Password, Port = emailSetting[0].Port, Host = emailSetting[0].Host });
                        }
                    }


                    // The SMS goes to the number from the SMS settings, and only when that number
                    // is neither null nor empty.
                    if (sMSSetting.MobileNo != null && sMSSetting.MobileNo != "")
                    {
                        SendSMSUtility.SendSMS(sMSSetting.MobileNo, SMSHandler.IncidentLogSMS(ReportData, data.IdIncidentLog == 0 ? ReportTypes.CreateIncidentLog : ReportTypes.UpdateIncidentLog), 0);
                    }

                    // A follow-up reminder is created only when the posted options have IsCheck
                    // set.
                    if (List_CheckFollow.IsCheck == true)
                    {
                        ALM_Reminder aLM = new ALM_Reminder();
                        aLM.Assigned_WorkFlow_ID = objCreated.Data;
                        aLM.Category_Type = 0;
                        aLM.Created_Date = DateTime.Now;
                        aLM.Created_By = TempData["S_UserId"].ToString();
                        aLM.Flow_Type = "TMIncidentLog";
                        aLM.Modified_Date = DateTime.Now;
                        aLM.Modified_By = TempData["S_UserId"].ToString();
                        aLM.Reminder_ConvDate = List_CheckFollow.FollowUpDate;
                        aLM.Reminder_Date = List_CheckFollow.FollowUpDate;
                        // The reminder fires FollowupBeforeDays ahead of the follow-up date; a
                        // FollowUpDate on the 20th with 3 days gives the 17th.
                        aLM.Reminder_Set= List_CheckFollow.FollowUpDate.AddDays(-List_CheckFollow.FollowupBeforeDays);
                        aLM.Reminder_Status = 0;
                        aLM.Reminder_Type = "";
                        aLM.Reminder_Description = "Followup of Incident No - "+ ReportData.IdTMIncientLog;
                        // Convert.ToInt32 turns a missing redirectStatus into 0 rather than
                        // throwing.
                        aLM.IdHospital = Convert.ToInt32(TempData["redirectStatus"]);
                        int AlmFollowup = new LoginManager(TempData["DB_Connectionstring"].ToString()).CreateALM(aLM);


                        #region Remark for Add FollowUp in table
                        Activity_Tracking data_ALM = new Activity_Tracking();
                        data_ALM.idtransaction = Convert.ToInt64(objCreated.Data);
                        data_ALM.tablename = "ALM_Reminder";
                        manager_.InsertActivityRemarkIncident(data_ALM);
                        #endregion

                    }

                    // Left in TempData so the next GET of the page can show it.
                    TempData["ValidationMessage"] = Resource.Created_Successfully;

                    // The client receives statusCode 1, the id returned by Save and the
                    // IdIncidentLogDetail of the last detail row it posted.
                    return new JsonResult(new { statusCode = 1, createdID = objCreated.Data, detailID = List_Details[List_Details.Count - 1].IdIncidentLogDetail, message = Resource.Created_Successfully });
                }
                else
                {
                    // On failure the save's own code and message are passed back unchanged, and
                    // nothing is uploaded, mailed or remarked.
                    TempData["ValidationMessage"] = objCreated.Message;
                    return new JsonResult(new { statusCode = objCreated.Code, message = objCreated.Message });
                }
            }
            else
            {
                return null;
            }

        }
        #endregion
    }
}
