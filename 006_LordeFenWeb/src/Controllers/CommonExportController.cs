/*
 * Builds Excel exports for the examination screens and for two reports whose data the caller
 * supplies. Each run records itself in an export audit table, writes the workbook under the web
 * root, and tells the user through the chat hub and by email. Every entry method first inserts an
 * audit row with status 597. It then obtains or receives a DataSet, writes its first table with
 * ClosedXML to wwwroot/Content/{OrgId}/CommonExportFiles/{ScreenId}/, and updates the audit row to
 * 598 or 599. After that it looks up the user's email and mail template and sends the file as an
 * attachment. Data access, audit, hub and connection helpers are created fresh on each use from
 * the injected services, and a failure sets the audit row to 599 and returns token "0".
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System.Data;
using System.Text.Json;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Framework.BiDA;
using ClosedXML.Excel;
using LordeFen.Web.Hubs;
using Microsoft.AspNetCore.SignalR;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;


namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Acts as the IExcelExportService implementation. The three public export methods share one
    /// folder layout, one set of audit status values and one email lookup procedure.
    /// </summary>
    public class CommonExportController : Controller, LordeFen.Infrastructure.Web.PageController.IExcelExportService
    {
        /// <summary>
        /// Connection string options handed to every data-access, audit, alert and hub object this
        /// class constructs.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IOptions<LordeFen.Core.AppSettings> appSettings;
        /// <summary>
        /// Only forwarded to each ChatHub that _chatHub builds.
        /// </summary>
        private readonly Microsoft.AspNetCore.Http.IHttpContextAccessor Context;
        private readonly Microsoft.AspNetCore.SignalR.IHubContext<LordeFen.Web.Hubs.ChatHub> hubContext;

        /// <summary>
        /// Forwarded to ChatHub and AlertNotification when they are constructed.
        /// </summary>
        private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;
        public CommonExportController(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IOptions<LordeFen.Core.AppSettings> _appSettings, IHubContext<LordeFen.Web.Hubs.ChatHub> _hubContext, Microsoft.Extensions.Configuration.IConfiguration _Configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor context)
        {
            strConnectionString = _strConnectionString;
            appSettings = _appSettings;
            configuration = _Configuration;
            Context = context;
            hubContext = _hubContext;
        }


        /// <summary>
        /// Builds a new ChatHub on every access, so each SendNotification call runs on its own
        /// instance. Each instance is wired to the injected hub context.
        /// </summary>
        private Web.Hubs.ChatHub _chatHub { get { return new Web.Hubs.ChatHub(strConnectionString, Context, configuration, hubContext); } }

        /// <summary>
        /// Each reference constructs a new clConn. In the diagnosis and health index exports, the
        /// query call and each GetSqlParam call therefore use separate instances that share only
        /// the connection options.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj { get { return new LordeFen.Core.Common.clConn(strConnectionString); } }
        /// <summary>
        /// Returns a new ExaminationDB on each access, as ExaminationService() does. It is used
        /// only for the employee-wise report query.
        /// </summary>
        public ExaminationDB DataAccessObjectExam
        {
            get
            {
                return new ExaminationDB(strConnectionString, appSettings);
            }
        }

        /// <summary>
        /// Runs a full examination export for one user. It returns the GUID token stored in the
        /// audit row, or "0" if any step throws. The search object is serialized before the try, so
        /// the same JSON is stored by the first audit insert and by the fallback insert in the
        /// catch block. The token is returned even when there was no data or no email could be
        /// sent; those outcomes show only in the audit status and the hub messages.
        /// </summary>
        public async Task<string> InitiateExcelExportAsync(LordeFen.Core.Business.ClinicalInformationBE.Examination ExaminationSearchObject, int OrgId, int CurrentScreenId, string EventName)
        {
            string tempFilePath = "";
            string fileName = "";
            // A clConn kept in a local variable and used later for the recipient email lookup.
            clConn objSql = new LordeFen.Core.Common.clConn(strConnectionString);
            var CommonObj = new CommonExportDetail();
            CommonObj.OrgId = OrgId;
            CommonObj.UserId = ExaminationSearchObject.UserId;
            string exportToken = Guid.NewGuid().ToString();
            CommonObj.Token = exportToken;
            CommonObj.EventName = EventName;
            CommonObj.ScreenId = CurrentScreenId;
            CommonObj.StatusId = 597; //Initiated
            CommonObj.FileName = "";
            string strJson = JsonSerializer.Serialize(ExaminationSearchObject);
            try
            {

                // The audit row is inserted before any query runs. Its id is stored on CommonObj,
                // so the later update, including the one in the catch block, targets this row.
                var AuditId = await AuditServiceObj().InsertExportDetail(CommonObj, strJson);

                CommonObj.Id = AuditId;
                DataSet data;
                // The employee-wise report screen skips GetDataToExport and never saves custom
                // columns.
                if (CurrentScreenId == (int)ClinicalInformationScreenId.Examination.ExportReports) //Employeewise Reports
                {
                    data = await DataAccessObjectExam.GetEmployeewiseAllTestValue(ExaminationSearchObject);
                }
                else
                {
                    data = await GetDataToExport(ExaminationSearchObject, CurrentScreenId, OrgId, EventName);
                    // Custom column choices are saved only when a column name was sent and the
                    // query returned at least one table. An unmatched screen id yields a DataSet
                    // with no tables, which skips the save.
                    if (ExaminationSearchObject.ColumnName != null)
                    {
                        if (data.Tables.Count > 0)
                        {
                            var result = await ExaminationService().UpdateExaminationCustomColumns(ExaminationSearchObject);
                        }
                    }
                }

                // Example: OrgId 12 and screen 5 end up as <current
                // dir>/wwwroot/Content/12/CommonExportFiles/5/.
                string directory = (Directory.GetCurrentDirectory() + "/wwwroot/Content/" + OrgId);
                // Both branches end with the same directory value; the check only decides whether
                // the folder must be created first. CreateDirectory also creates a missing
                // Content/{OrgId} parent.
                if (!Directory.Exists(directory + "/" + "CommonExportFiles"))
                {
                    Directory.CreateDirectory(directory + "/" + "CommonExportFiles");
                    directory = directory + "/" + "CommonExportFiles";
                }
                else
                {
                    directory = directory + "/" + "CommonExportFiles";
                }

                // The trailing slash added in both branches is kept by Path.Combine below, so the
                // file name is appended directly after it.
                if (!Directory.Exists(directory + "/" + CurrentScreenId))
                {
                    Directory.CreateDirectory(directory + "/" + CurrentScreenId);
                    directory = directory + "/" + CurrentScreenId + "/";
                }
                else
                {
                    directory = directory + "/" + CurrentScreenId + "/";
                }

                // hh is the 12-hour clock and there is no AM/PM marker. A run at 15:07:09
                // therefore ends in _03_07_09.xlsx, the same as a run at 03:07:09 on that day.
                if (CurrentScreenId == (int)ClinicalInformationScreenId.Examination.PeriodicFreezeAllList)
                {
                    fileName = "FreezePeriodicAllList-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xlsx";
                }
                else if (CurrentScreenId == (int)ClinicalInformationScreenId.Examination.ExportReports)
                {
                    fileName = "ExportReports-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xlsx";
                }
                else
                {
                    // This pattern packs the date and time with no separators, followed by seven
                    // fractional-second digits and the AM/PM designator.
                    fileName = "ExportExaminationAll_" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + ".xlsx";
                }

                // FileMode.Create below replaces any existing file with this name. Two runs that
                // produce the same name therefore write to one file.
                tempFilePath = Path.Combine(directory, fileName);

                // A workbook is written only when Common.CheckDsIsNull(data) returns true. Its
                // body then reads data.Tables[0], so only the first table of the DataSet is
                // exported.
                if (Common.CheckDsIsNull(data))
                {
                    using (var workbook = new XLWorkbook())
                    {
                        var worksheet = workbook.Worksheets.Add("Sheet1");

                        int row = 1;
                        int col = 1;
                        // Writes each column name into row 1, left to right, starting at column 1.
                        foreach (DataColumn column in data.Tables[0].Columns)
                        {
                            worksheet.Cell(row, col).Value = column.ColumnName;
                            col++;
                        }
                        var header = worksheet.Row(row);
                        // InsertData writes the table's rows from row 2 downward. The values line
                        // up under the headers because both start at column 1.
                        worksheet.Cell(2, 1).InsertData(data.Tables[0]);

                        // The style is set on the whole first row, so it covers every cell of that
                        // row, not only the filled header cells.
                        header.Style.Font.Bold = true;
                        header.Style.Fill.BackgroundColor = XLColor.LightGray;
                        // The workbook is saved through a write stream that is disposed before the
                        // exclusive-open check below.
                        using (var stream = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write))
                        {
                            workbook.SaveAs(stream);
                        }
                    }
                    bool IsLocked = IsFileLocked(tempFilePath);
                    // Success is recorded only after SaveAs has completed. The file name is stored
                    // so the audit row points at the generated file.
                    CommonObj.StatusId = 598; //Success
                    CommonObj.FileName = fileName;

                }
                else
                {
                    CommonObj.StatusId = 599; //Error
                }

                // The hub message goes out before the final audit update on the next statement.
                if (CommonObj.StatusId == 599)
                {
                    await _chatHub.SendNotification(ExaminationSearchObject.UserId.ToString(), "No data available");
                }
                else
                {
                    await _chatHub.SendNotification(ExaminationSearchObject.UserId.ToString(), "Your latest export is available, Please check");
                }
                // Writes the final 598 or 599 status and the file name to the row inserted at the
                // start.
                await AuditServiceObj().UpdateExportDetail(CommonObj);

                //------------------------Mail Sending---------------------------
                if (CommonObj.StatusId == 598)
                {
                    // The event id is passed both to the recipient lookup and to SendEmail. The
                    // periodic freeze list uses 90 in place of 53.
                    var EventId = 53; // All Screening
                    if (CurrentScreenId == (int)ClinicalInformationScreenId.Examination.PeriodicFreezeAllList) //Periodic Freeze All List
                    {
                        EventId = 90;
                    }

                    // The procedure's result is read as two tables. Row 0 of table 0 supplies
                    // CompanyEmail and DisplayTitle, and row 0 of table 1 supplies template and
                    // MailSubject. If a row is missing, the indexer throws and the catch block
                    // sets the audit row to 599, after 598 has already been stored.
                    var dsAlertContent = await objSql.getDataSetAsync("[sSecurity].[pGetEmailbyUserId]", CommandType.StoredProcedure,
                     objSql.GetSqlParam("@rUserId", SqlDbType.BigInt, ExaminationSearchObject.UserId.ToString()),
                     objSql.GetSqlParam("@rEventId", SqlDbType.Int, EventId.ToString()),
                     objSql.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, ExaminationSearchObject.ParticipantSourceTypeId.ToString())
                    );
                    var SpjResult = dsAlertContent.Tables[0].Rows[0]["CompanyEmail"];
                    // Both a null and a DBNull CompanyEmail are treated as "no email on file".
                    if (SpjResult != null && SpjResult != DBNull.Value)
                    {
                        StatusInfo statusInfo = new LordeFen.Core.Framework.UtilityBE.StatusInfo();
                        LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification obj = new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, configuration, appSettings);

                        // SendEmail receives one table holding one row, with the columns
                        // Attachment, MsgText, Subject and EmailId.
                        DataSet AlertDs = new DataSet();
                        DataTable dtMailAttach = new DataTable();
                        dtMailAttach.Columns.Add("Attachment", typeof(string));
                        dtMailAttach.Columns.Add("MsgText", typeof(string));
                        dtMailAttach.Columns.Add("Subject", typeof(string));
                        dtMailAttach.Columns.Add("EmailId", typeof(string));
                        DataRow dr = dtMailAttach.NewRow();

                        // The attachment is the full server path of the file just written.
                        dr["Attachment"] = tempFilePath;
                        // Replace is case-sensitive and matches only the lowercase [username]
                        // token. For example, "Dear [username]," with DisplayTitle "X" becomes
                        // "Dear X,".
                        dr["MsgText"] = dsAlertContent.Tables[1].Rows[0]["template"].ToString().Replace("[username]", dsAlertContent.Tables[0].Rows[0]["DisplayTitle"].ToString());
                        dr["Subject"] = dsAlertContent.Tables[1].Rows[0]["MailSubject"].ToString();
                        dr["EmailId"] = dsAlertContent.Tables[0].Rows[0]["CompanyEmail"].ToString();


                        dtMailAttach.Rows.Add(dr);


                        AlertDs.Tables.Add(dtMailAttach);
                        // Only StatusId 1 from SendEmail triggers the follow-up hub message. Any
                        // other status leaves the user with just the earlier export-ready message.
                        var result = await obj.SendEmail(AlertDs, "Excel", EventId, OrgId, ExaminationSearchObject.UserId);
                        var sendStatus = result;
                        if (sendStatus.StatusId == 1)
                        {
                            await _chatHub.SendNotification(ExaminationSearchObject.UserId.ToString(), "Export file has been sent to your email");
                        }
                    }
                    else
                    {
                        await _chatHub.SendNotification(ExaminationSearchObject.UserId.ToString(), "Email is not found");
                    }
                }
                //----------------------------End----------------------------
                return exportToken;
            }
            catch (Exception ex)
            {
                // Any exception from the queries, the file write, the hub or the mail step ends
                // here. If the first insert returned an id, that row is set to 599; otherwise a
                // new row is inserted with 599 and the request JSON. An exception thrown by these
                // audit calls leaves the method.
                CommonObj.StatusId = 599; //Error
                if (CommonObj.Id > 0)
                {
                    await AuditServiceObj().UpdateExportDetail(CommonObj);
                }
                else
                {
                    await AuditServiceObj().InsertExportDetail(CommonObj, strJson);
                }
                // "0" tells the caller the export failed, since a successful run returns a GUID
                // string.
                return "0";
            }
        }

        /// <summary>
        /// Returns true when the file cannot be opened for exclusive read/write and an IOException
        /// results. A missing file also counts as locked, because FileNotFoundException derives
        /// from IOException. Other exception types, such as UnauthorizedAccessException, are not
        /// caught here. The test stream is closed in finally, so the check itself leaves no lock
        /// behind.
        /// </summary>
        private bool IsFileLocked(string filePath)
        {
            FileStream fileStream = null;

            try
            {
                fileStream = System.IO.File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                return false;
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Close();
            }
        }

        /// <summary>
        /// Chooses the query by screen id. For the examination-all export screen it also chooses by
        /// the exact EventName text, so "export calterio" in lowercase falls through to
        /// GetExaminationAllData. A screen id matching no branch returns the DataSet created at the
        /// top, which has no tables.
        /// </summary>
        private async Task<DataSet> GetDataToExport(Examination ExaminationSearchObject, int CurrentScreenId, int OrgId, string EventName)
        {
            DataSet ds = new DataSet();
            if (CurrentScreenId == (int)MISScreenId.MIS.ExaminationAll)
            {
                ds = await ExaminationService().SearchAllExaminationDatasList(ExaminationSearchObject);
            }
            else if (CurrentScreenId == (int)ClinicalInformationScreenId.Examination.ExportExaminationAllData)
            {
                if (EventName == "Export Calterio")
                {
                    ds = await ExaminationService().GetExaminationAllCalterioExportData(ExaminationSearchObject);
                }
                else if (EventName == "Export Examination Download")
                {
                    ds = await ExaminationService().GetExportExaminationDownload(ExaminationSearchObject);
                }
                else if (EventName == "Export Missing Employee")
                {
                    ds = await ExaminationService().GetExaminationAllCalterioData(ExaminationSearchObject);
                }
                else
                {
                    ds = await ExaminationService().GetExaminationAllData(ExaminationSearchObject);
                }
            }
            else if (CurrentScreenId == (int)ClinicalInformationScreenId.Examination.PeriodicFreezeAllList) //Freeze Periodic
            {
                ds = await ExaminationService().GetPeriodicExaminationFreezeAllDataset(ExaminationSearchObject);
            }


            return ds;
        }

        /// <summary>
        /// Returns a new ExaminationDB on every call.
        /// </summary>
        public ExaminationDB ExaminationService()
        {
            return new ExaminationDB(strConnectionString, appSettings);
        }

        /// <summary>
        /// Returns a new AuditDA on every call, so the insert and update of one export run on
        /// separate instances that share only the connection options.
        /// </summary>
        public AuditDA AuditServiceObj()
        {
            return new AuditDA(strConnectionString);
        }

        /// <summary>
        /// Exports a DataSet the caller has already built, for a single user, and reports the
        /// outcome as an ExportResult. StatusCode is 1 only when SendEmail returns StatusId 1, 2
        /// when no company email is on file, and 0 for no data, a mail failure or any exception.
        /// Token is the audit GUID in every case except an exception, when it is "0". No hub
        /// message is sent when there is no data.
        /// </summary>
        public async Task<ExportResult> InitiateExcelExportAsyncForDiagnosis(DataSet data, int OrgId, int CurrentScreenId, string EventName, long userId, int? participantSourceTypeId = null)
        {
            string tempFilePath = "";
            string fileName = "";

            var CommonObj = new CommonExportDetail
            {
                OrgId = OrgId,
                UserId = userId,
                Token = Guid.NewGuid().ToString(),
                EventName = EventName,
                ScreenId = CurrentScreenId,
                StatusId = 597, // Initiated
                FileName = ""
            };

            try
            {
                // The audit payload is a fixed sentence serialized as a JSON string, including its
                // quotes, not the exported data.
                var AuditId = await AuditServiceObj().InsertExportDetail(CommonObj, JsonSerializer.Serialize("Export initiated with dataset"));

                CommonObj.Id = AuditId;

                // Uses the same folder layout as the examination export, built with Path.Combine.
                // The final path has no trailing separator.
                string directory = Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "Content", OrgId.ToString());
                if (!Directory.Exists(Path.Combine(directory, "CommonExportFiles")))
                {
                    Directory.CreateDirectory(Path.Combine(directory, "CommonExportFiles"));
                }
                directory = Path.Combine(directory, "CommonExportFiles");

                if (!Directory.Exists(Path.Combine(directory, CurrentScreenId.ToString())))
                {
                    Directory.CreateDirectory(Path.Combine(directory, CurrentScreenId.ToString()));
                }
                directory = Path.Combine(directory, CurrentScreenId.ToString());

                // hh is the 12-hour clock with no AM/PM marker, as in the periodic freeze file
                // name.
                fileName = $"DiagnosisTrackerEmployeeList-{DateTime.Now:dd_MM_yyyy_hh_mm_ss}.xlsx";
                tempFilePath = Path.Combine(directory, fileName);

                // A file is written only when CheckDsIsNull returns true, and only the first table
                // is used.
                if (Common.CheckDsIsNull(data))
                {
                    using (var workbook = new XLWorkbook())
                    {
                        var worksheet = workbook.Worksheets.Add("Sheet1");

                        int row = 1, col = 1;
                        foreach (DataColumn column in data.Tables[0].Columns)
                        {
                            worksheet.Cell(row, col).Value = column.ColumnName;
                            col++;
                        }
                        worksheet.Cell(2, 1).InsertData(data.Tables[0]);
                        var header = worksheet.Row(row);
                        header.Style.Font.Bold = true;
                        header.Style.Fill.BackgroundColor = XLColor.LightGray;
                        using (var stream = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write))
                        {
                            workbook.SaveAs(stream);
                        }
                    }

                    CommonObj.StatusId = 598; // Success
                    CommonObj.FileName = fileName;
                }
                else
                {
                    CommonObj.StatusId = 599; // Error
                }

                // The file status is saved before any mail work. A later mail failure that returns
                // normally therefore leaves the row at 598 even though StatusCode is 0.
                await AuditServiceObj().UpdateExportDetail(CommonObj);

                if (CommonObj.StatusId == 599)
                {
                    return new ExportResult
                    {
                        StatusCode = 0,
                        Message = "No data available",
                        Token = CommonObj.Token
                    };
                }

                // The Diagnosis screen gives 90 and any other screen gives 106. The value selects
                // both the subject row and the recipient lookup.
                var EventId = CurrentScreenId == (int)ClinicalInformationScreenId.Examination.Diagnosis ? 90 : 106; // Diagnosis
                var mailSql = sel.SelectEmailSMSConfigSubject;
                var mailDs = await clConnObj.getDataSetAsync(mailSql, CommandType.Text,
                    clConnObj.GetSqlParam("@Id", SqlDbType.Int, EventId));
                // If mailDs is null, or its first table is null, the lifted comparison null > 0 is
                // false and the subject becomes empty. A DataSet with no tables still throws on
                // Tables[0].
                string btn = (mailDs?.Tables[0]?.Rows.Count > 0) ? mailDs.Tables[0].Rows[0]["MailSubject"].ToString() : "";

                string mailSubject=btn;
                // The recipient is looked up by the signed-in session's user id, while SendEmail
                // and the hub messages use the userId argument. A null participantSourceTypeId is
                // sent as 0.
                var dsAlertContent = await clConnObj.getDataSetAsync("[sSecurity].[pGetEmailbyUserId]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId),
                clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, participantSourceTypeId.GetValueOrDefault())
                );

                // An empty subject is turned into an exception so it takes the catch path: audit
                // status 599 and Token "0". The check runs after the recipient query, so that
                // query runs in either case.
                if (string.IsNullOrWhiteSpace(mailSubject))
                {
                    throw new Exception("");
                }

                // Reads row 0 of table 0. If that table has no rows, the indexer throws and the
                // export ends in the catch block.
                var email = dsAlertContent.Tables[0].Rows[0]["CompanyEmail"];
                if (email != null && email != DBNull.Value)
                {
                    var alertService = new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, configuration, appSettings);

                    DataTable dtMailAttach = new DataTable();
                    dtMailAttach.Columns.Add("Attachment", typeof(string));
                    dtMailAttach.Columns.Add("MsgText", typeof(string));
                    dtMailAttach.Columns.Add("Subject", typeof(string));
                    dtMailAttach.Columns.Add("EmailId", typeof(string));

                    DataRow dr = dtMailAttach.NewRow();
                    dr["Attachment"] = tempFilePath;
                    // Only the lowercase [username] token is replaced, because Replace is ordinal
                    // and case-sensitive.
                    dr["MsgText"] = dsAlertContent.Tables[1].Rows[0]["template"].ToString().Replace("[username]",
                        dsAlertContent.Tables[0].Rows[0]["DisplayTitle"].ToString());
                    // The subject comes from the event configuration query, not from table 1 of
                    // the recipient lookup.
                    dr["Subject"] = mailSubject;
                    dr["EmailId"] = email.ToString();

                    dtMailAttach.Rows.Add(dr);

                    DataSet AlertDs = new DataSet();
                    AlertDs.Tables.Add(dtMailAttach);
                    var result = await alertService.SendEmail(AlertDs, "Excel", EventId, OrgId, userId);

                    var sendStatus = result;
                    // A null result is treated as a failure. For example, StatusId 0 yields the
                    // message "Mail sending failed (StatusId: 0)".
                    if (sendStatus != null && sendStatus.StatusId == 1)
                    {
                        await _chatHub.SendNotification(userId.ToString(), "Export file has been sent to your email");
                        return new ExportResult
                        {
                            StatusCode = 1,
                            Message = "Mail Sent Successfully",
                            Token = CommonObj.Token
                        };
                    }
                    else
                    {
                        string failureMessage = sendStatus != null ? $"Mail sending failed (StatusId: {sendStatus.StatusId})" : "Mail sending failed (null status)";
                        return new ExportResult
                        {
                            StatusCode = 0,
                            Message = failureMessage,
                            Token = CommonObj.Token
                        };
                    }
                }
                else
                {
                    // StatusCode 2 marks the only path where the file exists but no recipient was
                    // found.
                    await _chatHub.SendNotification(userId.ToString(), "Email is not found");
                    return new ExportResult
                    {
                        StatusCode = 2,
                        Message = "Email not found",
                        Token = CommonObj.Token
                    };
                }

               
            }
            catch
            {
                // A bare catch, so every exception type ends here. It sets the row to 599, or
                // inserts a new 599 row if the first insert never returned an id.
                CommonObj.StatusId = 599; // Error
                if (CommonObj.Id > 0)
                {
                    await AuditServiceObj().UpdateExportDetail(CommonObj);
                }
                else
                {
                    await AuditServiceObj().InsertExportDetail(CommonObj, "Error in export with dataset");
                }

                // Token is "0" here even when an audit row with a real GUID exists.
                return new ExportResult
                {
                    StatusCode = 0,
                    Message = "Error in export",
                    Token = "0"
                };
            }
        }
        /// <summary>
        /// Follows the same flow as the diagnosis export, with three differences: a different file
        /// name prefix, event id 107 for any screen other than Diagnosis, and a template
        /// placeholder spelled [UserName].
        /// </summary>
        public async Task<ExportResult> InitiateExcelExportAsyncForHealthIndex(DataSet data, int OrgId, int CurrentScreenId, string EventName, long userId, int? participantSourceTypeId = null)
        {
            string tempFilePath = "";
            string fileName = "";

            var CommonObj = new CommonExportDetail
            {
                OrgId = OrgId,
                UserId = userId,
                Token = Guid.NewGuid().ToString(),
                EventName = EventName,
                ScreenId = CurrentScreenId,
                StatusId = 597, // Initiated
                FileName = ""
            };

            try
            {
                var AuditId = await AuditServiceObj().InsertExportDetail(CommonObj, JsonSerializer.Serialize("Export initiated with dataset"));

                CommonObj.Id = AuditId;

                string directory = Path.Combine(Directory.GetCurrentDirectory(), "wwwroot", "Content", OrgId.ToString());
                if (!Directory.Exists(Path.Combine(directory, "CommonExportFiles")))
                {
                    Directory.CreateDirectory(Path.Combine(directory, "CommonExportFiles"));
                }
                directory = Path.Combine(directory, "CommonExportFiles");

                if (!Directory.Exists(Path.Combine(directory, CurrentScreenId.ToString())))
                {
                    Directory.CreateDirectory(Path.Combine(directory, CurrentScreenId.ToString()));
                }
                directory = Path.Combine(directory, CurrentScreenId.ToString());

                // Uses the same 12-hour timestamp pattern without an AM/PM marker as the diagnosis
                // export.
                fileName = $"EmployeeHealthIndexParameter-{DateTime.Now:dd_MM_yyyy_hh_mm_ss}.xlsx";
                tempFilePath = Path.Combine(directory, fileName);

                // As in the other exports, only the first table is written, and only when
                // CheckDsIsNull returns true.
                if (Common.CheckDsIsNull(data))
                {
                    using (var workbook = new XLWorkbook())
                    {
                        var worksheet = workbook.Worksheets.Add("Sheet1");

                        int row = 1, col = 1;
                        foreach (DataColumn column in data.Tables[0].Columns)
                        {
                            worksheet.Cell(row, col).Value = column.ColumnName;
                            col++;
                        }
                        worksheet.Cell(2, 1).InsertData(data.Tables[0]);
                        var header = worksheet.Row(row);
                        header.Style.Font.Bold = true;
                        header.Style.Fill.BackgroundColor = XLColor.LightGray;
                        using (var stream = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write))
                        {
                            workbook.SaveAs(stream);
                        }
                    }

                    CommonObj.StatusId = 598; // Success
                    CommonObj.FileName = fileName;
                }
                else
                {
                    CommonObj.StatusId = 599; // Error
                }

                // The row gets its 598 or 599 status here, before any mail step can fail.
                await AuditServiceObj().UpdateExportDetail(CommonObj);

                if (CommonObj.StatusId == 599)
                {
                    return new ExportResult
                    {
                        StatusCode = 0,
                        Message = "No data available",
                        Token = CommonObj.Token
                    };
                }

                // The Diagnosis screen gives 90 and any other screen gives 107, which keys both
                // the subject query and the recipient lookup.
                var EventId = CurrentScreenId == (int)ClinicalInformationScreenId.Examination.Diagnosis ? 90 : 107;
                var mailSql = sel.SelectEmailSMSConfigSubject;
                var mailDs = await clConnObj.getDataSetAsync(mailSql, CommandType.Text,
                    clConnObj.GetSqlParam("@Id", SqlDbType.Int, EventId));
                // A null DataSet or a null first table gives an empty subject, which is rejected
                // below.
                string btn = (mailDs?.Tables[0]?.Rows.Count > 0) ? mailDs.Tables[0].Rows[0]["MailSubject"].ToString() : "";

                string mailSubject = btn;
                // As in the diagnosis export, the recipient is looked up by the session user's id,
                // and a null source type is sent as 0.
                var dsAlertContent = await clConnObj.getDataSetAsync("[sSecurity].[pGetEmailbyUserId]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rEventId", SqlDbType.Int, EventId),
                clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.SmallInt, participantSourceTypeId.GetValueOrDefault())
                );

                // An empty subject is turned into an exception, so the caller gets StatusCode 0
                // and Token "0".
                if (string.IsNullOrWhiteSpace(mailSubject))
                {
                    throw new Exception("");
                }

                var email = dsAlertContent.Tables[0].Rows[0]["CompanyEmail"];
                if (email != null && email != DBNull.Value)
                {
                    var alertService = new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, configuration, appSettings);

                    DataTable dtMailAttach = new DataTable();
                    dtMailAttach.Columns.Add("Attachment", typeof(string));
                    dtMailAttach.Columns.Add("MsgText", typeof(string));
                    dtMailAttach.Columns.Add("Subject", typeof(string));
                    dtMailAttach.Columns.Add("EmailId", typeof(string));

                    DataRow dr = dtMailAttach.NewRow();
                    dr["Attachment"] = tempFilePath;
                    // Replace matches [UserName] with this exact capitalisation. A template using
                    // lowercase [username] is sent with the token left in place.
                    dr["MsgText"] = dsAlertContent.Tables[1].Rows[0]["template"].ToString().Replace("[UserName]",
                        dsAlertContent.Tables[0].Rows[0]["DisplayTitle"].ToString());
                    dr["Subject"] = mailSubject;
                    dr["EmailId"] = email.ToString();

                    dtMailAttach.Rows.Add(dr);

                    DataSet AlertDs = new DataSet();
                    AlertDs.Tables.Add(dtMailAttach);
                    var result = await alertService.SendEmail(AlertDs, "Excel", EventId, OrgId, userId);

                    var sendStatus = result;
                    // Only StatusId 1 counts as sent. A null result gets its own failure message.
                    if (sendStatus != null && sendStatus.StatusId == 1)
                    {
                        await _chatHub.SendNotification(userId.ToString(), "Export file has been sent to your email");
                        return new ExportResult
                        {
                            StatusCode = 1,
                            Message = "Mail Sent Successfully",
                            Token = CommonObj.Token
                        };
                    }
                    else
                    {
                        string failureMessage = sendStatus != null ? $"Mail sending failed (StatusId: {sendStatus.StatusId})" : "Mail sending failed (null status)";
                        return new ExportResult
                        {
                            StatusCode = 0,
                            Message = failureMessage,
                            Token = CommonObj.Token
                        };
                    }
                }
                else
                {
                    // StatusCode 2 means the file was written but no company email was on file.
                    await _chatHub.SendNotification(userId.ToString(), "Email is not found");
                    return new ExportResult
                    {
                        StatusCode = 2,
                        Message = "Email not found",
                        Token = CommonObj.Token
                    };
                }


            }
            catch
            {
                // Every exception ends here. The existing row is set to 599, or a new 599 row is
                // inserted if none was created.
                CommonObj.StatusId = 599; // Error
                if (CommonObj.Id > 0)
                {
                    await AuditServiceObj().UpdateExportDetail(CommonObj);
                }
                else
                {
                    await AuditServiceObj().InsertExportDetail(CommonObj, "Error in export with dataset");
                }

                return new ExportResult
                {
                    StatusCode = 0,
                    Message = "Error in export",
                    Token = "0"
                };
            }
        }
        /// <summary>
        /// Result returned by the dataset-driven exports. StatusCode 1 means mailed, 2 means no
        /// email on file, and 0 covers every other outcome.
        /// </summary>
        public class ExportResult
        {
            public int StatusCode { get; set; }
            public string Message { get; set; }
            /// <summary>
            /// The audit GUID of the run, or "0" after an exception.
            /// </summary>
            public string Token { get; set; }
        }
    }
}
