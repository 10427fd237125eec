/*
 * Reads, deletes and summarizes mobile notification records by calling stored procedures through a
 * clConn built from the injected connection strings. Every public method runs one procedure and
 * sets StatusCode 1 when it completes. An exception is logged and turned into StatusCode -1, and
 * an empty final list is turned into StatusCode 3. The list and summary methods also attach
 * document links: for each row they scan a per-organisation, per-document folder under
 * AbsolutePath and build icon and download URLs under ApplicationPath. NotificationListGet also
 * keeps either only EventId 17 rows or every other row, depending on the caller's EventFlag.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Mime;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Stateless apart from the two injected option objects, so the methods don't depend on one
    /// another and can be called in any order.
    /// </summary>
    public class NotificationLogService
    {
        /// <summary>
        /// Handed unchanged to each clConn that clConnObj creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Supplies AbsolutePath, the disk root that is scanned for documents and icons, and
        /// ApplicationPath, the prefix put in front of every returned URL.
        /// </summary>
        private readonly IOptions<AppSettings> appSettingProperties;
        public NotificationLogService(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingProperties)
        {
            strConnectionString = _strConnectionString;
            appSettingProperties = _appSettingProperties;
        }

        /// <summary>
        /// Each read builds a new clConn, so within one ExecuteSQLAsync call the executing object
        /// and every GetSqlParam come from separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Runs the notification log procedure for one user, adds the files found on disk for each
        /// row's document, and then splits the rows on EventId 17 according to objIn.EventFlag.
        /// </summary>
        public async Task<NotificationList> NotificationListGet(NotificationLogListIn objIn)
        {
            NotificationList NotificationListObject = new NotificationList();
            NotificationLogListOut objData = new NotificationLogListOut();
            List<NotificationLogListOut> NotificationLogListOutList = new List<NotificationLogListOut>();
            string OrgID = string.Empty;

            string COMMAND_TEXT = "[sAlert].[pMobNotificationLogGet]";
            try
            {
                // All values are passed as strings. A null CreatedDateTime is sent as 1990-01-01
                // 00:00:00, and since day and month are both 01 the parse gives the same date in
                // either day/month order. A set value is formatted as yyyy-MM-dd HH:mm:ss.
                var Result = await clConnObj.ExecuteSQLAsync<NotificationLogListOut>(COMMAND_TEXT, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, objIn.UserId.ToString()),
                    clConnObj.GetSqlParam("@rNotificationId", SqlDbType.BigInt, objIn.NotificationId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedDateTime", SqlDbType.DateTime, (objIn.CreatedDateTime == null ? Convert.ToDateTime("01/01/1990") : objIn.CreatedDateTime ?? default).ToString("yyyy-MM-dd HH:mm:ss")),clConnObj.GetSqlParam("@rOSTypeId",SqlDbType.Int,objIn.OSTypeId.ToString()));

                // The row mapping and the directory scans run on a thread-pool thread. Anything
                // they throw, including a failed Parse or a file-system error, is rethrown at this
                // await and ends in the catch with StatusCode -1, discarding every row.
                await Task.Run(() =>
                {
                    foreach (var data in Result)
                    {
                        // A fresh document list for each row, so files from one notification never
                        // show up under another.
                        List<DocumentListOut> objDoc = new List<DocumentListOut>();
                        // A new object for every row is required because the list holds
                        // references; reusing one object would make every entry show the last row.
                        objData = new NotificationLogListOut();

                        // The values are round-tripped through strings. A value that doesn't parse
                        // as the target integer type throws and fails the whole request.
                        objData.NotificationId = Int64.Parse(data.NotificationId.ToString());
                        objData.EventId = Int32.Parse(data.EventId.ToString());
                        objData.DocumentId = Int64.Parse(data.DocumentId.ToString());

                        // Taken from each row rather than from the request, so rows from different
                        // organisations point at different Content folders.
                        OrgID = data.OrgID.ToString();

                        // With OrgID 7 and DocumentId 42 the folder is
                        // AbsolutePath/Content/7/DiagnosisParameterTips/42. Every file directly
                        // inside it becomes one document entry.
                        string strDocumentPath = appSettingProperties.Value.AbsolutePath + @"/" + "Content" +
                        @"/" + OrgID + @"/" + "DiagnosisParameterTips" + @"/" + data.DocumentId.ToString();

                        // When the folder is missing the row is still returned, with an empty
                        // DocumentList.
                        if (System.IO.Directory.Exists(strDocumentPath))
                        {
                            foreach (string drPath in System.IO.Directory.GetFiles(strDocumentPath))
                            {
                                string strExtPath = string.Empty;
                                string extName = System.IO.Path.GetExtension(drPath);

                                // The icon's existence is tested on disk under AbsolutePath, but
                                // the returned URL is built under ApplicationPath, so both roots
                                // must hold the same Images/FolderIcon layout.
                                var setJsonAlertPage = appSettingProperties.Value.AbsolutePath;
                                var setAppPath = appSettingProperties.Value.ApplicationPath;
                                DocumentListOut objDocOut = new DocumentListOut();

                                // For "report.pdf" the extension ".pdf" gives FolderIcon/pdf.png.
                                // A file with no extension checks for ".png". Any icon not on disk
                                // falls back to unknown.png.
                                if (System.IO.File.Exists(setJsonAlertPage + @"/Images/FolderIcon/" + extName.Replace(".", "") + ".png") == true)
                                {
                                    strExtPath = "Images//FolderIcon//" + extName.Replace(".", "") + ".png";
                                }
                                else
                                {
                                    strExtPath = "Images//FolderIcon//unknown.png";
                                }
                                // Replace works only on strExtPath, so
                                // "Images//FolderIcon//pdf.png" becomes
                                // "Images/FolderIcon/pdf.png". ApplicationPath is prepended
                                // unchanged and must supply its own trailing separator.
                                objDocOut.DocumentIconUrl = setAppPath + strExtPath.Replace("//", "/");

                                // Built with double slashes and then collapsed. With OrgID 7,
                                // DocumentId 42 and file report.pdf it becomes
                                // "Content/7/DiagnosisParameterTips/42/report.pdf" after
                                // ApplicationPath.
                                string strSourcePath = "Content//" + OrgID + @"//" + "DiagnosisParameterTips" +
                                @"//" + data.DocumentId.ToString() + @"//" + System.IO.Path.GetFileName(drPath);

                                objDocOut.DocumentUrl = setAppPath + strSourcePath.Replace("//", "/");

                                objDoc.Add(objDocOut);
                            }
                        }
                        // Assigned even when no files were found, so callers get an empty list
                        // rather than null.
                        objData.DocumentList = objDoc;

                        objData.MessageTitle = data.MessageTitle.ToString();
                        objData.Message = data.Message.ToString();
                        // Parsed back from its string form with the current culture, the same
                        // culture that produced the string.
                        objData.CreatedDateTime = DateTime.Parse(data.CreatedDateTime.ToString());
                        objData.NotificationTemplate = data.NotificationTemplate.ToString();

                        NotificationLogListOutList.Add(objData);
                    }
                });

                // Only the value 17 selects health tips. Any other EventFlag, for example 5, does
                // not filter to EventId 5 but returns every row whose EventId is not 17.
                if (objIn.EventFlag == 17)
                {
                    NotificationLogListOutList = NotificationLogListOutList.AsEnumerable().Where(e => (e.EventId == objIn.EventFlag)).ToList();
                    NotificationListObject.StatusCode = 1;
                    NotificationListObject.StatusMessage = "Notification List with Health Tips";
                    NotificationListObject.NotificationLogListOut = NotificationLogListOutList;
                }
                else
                {
                    NotificationLogListOutList = NotificationLogListOutList.AsEnumerable().Where(e => (e.EventId != 17)).ToList();
                    NotificationListObject.StatusCode = 1;
                    NotificationListObject.StatusMessage = "Notification List without Health Tips";
                    NotificationListObject.NotificationLogListOut = NotificationLogListOutList;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with its message, but the caller only receives a generic
                // message and StatusCode -1.
                Log.Error(ex, ex.Message);
                NotificationListObject.StatusCode = -1;
                NotificationListObject.StatusMessage = "Request failure, please contact to system administrator.";
                return NotificationListObject;
            }
            // The check runs after the EventId filter, so a procedure that returned rows can still
            // produce StatusCode 3 when every row was filtered out. The StatusMessage set in the
            // branch above is overwritten.
            if (NotificationLogListOutList.Count <= 0)
            {
                NotificationListObject.StatusCode = 3;
                NotificationListObject.StatusMessage = "No Record Found";
                return NotificationListObject;
            }
            return NotificationListObject;
        }

        /// <summary>
        /// Passes the request to the delete procedure and returns whatever rows it reports back. No
        /// row mapping or file access is involved.
        /// </summary>
        public async Task<DeleteNotificationList> DeleteNotificationLog(DeleteNotificationLogIn objIn)
        {
            DeleteNotificationList DeleteNotificationListObj = new DeleteNotificationList();
            List<DeleteNotificationLogOut> deleteNotificationLogOuts = new List<DeleteNotificationLogOut>();
            string COMMAND_TEXT = "[sAlert].[pMobDeleteNotificationLog]";
            try
            {
                // NotificationId goes to @rNotificationIds as an NVarChar string, alongside the
                // employee id and a Flag value read by the procedure.
                var Result = await clConnObj.ExecuteSQLAsync<DeleteNotificationLogOut>(COMMAND_TEXT, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, objIn.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rNotificationIds", SqlDbType.NVarChar, objIn.NotificationId.ToString()),
                clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, objIn.Flag.ToString()));

                // The local copy exists only for the emptiness check below. The response gets its
                // own list from a second ToList over the same Result.
                deleteNotificationLogOuts = Result.ToList();
                DeleteNotificationListObj.StatusCode = 1;
                DeleteNotificationListObj.StatusMessage = "Success";
                DeleteNotificationListObj.DeleteNotificationLogOut = Result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                DeleteNotificationListObj.StatusCode = -1;
                DeleteNotificationListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return DeleteNotificationListObj;
            }
            // An empty result from the procedure turns the response into StatusCode 3, with the
            // empty list still attached.
            if (deleteNotificationLogOuts.Count <= 0)
            {
                DeleteNotificationListObj.StatusCode = 3;
                DeleteNotificationListObj.StatusMessage = "No Record Found";
                return DeleteNotificationListObj;
            }
            return DeleteNotificationListObj;
        }

        /// <summary>
        /// Returns the notification drop-down rows for one organisation, read from a procedure in
        /// the sExamination schema rather than sAlert.
        /// </summary>
        public async Task<NotificationDropDownList> NotificationLogDroDownList(NotificationDropDownIn objIn)
        {
            NotificationDropDownList NotificationDropDownListObj = new NotificationDropDownList();
            NotificationDropDownOut notificationDropDownOut = new NotificationDropDownOut();
            List<NotificationDropDownOut> notificationDropDownOuts = new List<NotificationDropDownOut>();

            string COMMAND_TEXT = "[sExamination].[pMobNotificationDropDownListGet]";
            try
            {
                // OrgId is the only input and is sent as a string converted to Int.
                var Result = await clConnObj.ExecuteSQLAsync<NotificationDropDownOut>(COMMAND_TEXT, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, objIn.OrgId.ToString()));

                notificationDropDownOuts = Result.ToList();

                NotificationDropDownListObj.StatusCode = 1;
                NotificationDropDownListObj.StatusMessage = "Success";
                NotificationDropDownListObj.NotificationDropDownOut = notificationDropDownOuts;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                NotificationDropDownListObj.StatusCode = -1;
                NotificationDropDownListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return NotificationDropDownListObj;
            }
            // The list from the procedure is already attached, so a StatusCode 3 response carries
            // an empty list.
            if (notificationDropDownOuts.Count <= 0)
            {
                NotificationDropDownListObj.StatusCode = 3;
                NotificationDropDownListObj.StatusMessage = "No Record Found";
                return NotificationDropDownListObj;
            }
            return NotificationDropDownListObj;
        }

        /// <summary>
        /// Returns per-group rows from the group count procedure for an OS type, a date range and a
        /// group id.
        /// </summary>
        public async Task<NotificationGroupMasterList> NotificationGroupMasterList(NotificationGroupMasterIn objIn)
        {
            NotificationGroupMasterList NotificationGroupMasterListObj = new NotificationGroupMasterList();
            NotificationGroupMasterOut notificationGroupMasterOut = new NotificationGroupMasterOut();
            List<NotificationGroupMasterOut> notificationGroupMasterOuts = new List<NotificationGroupMasterOut>();

            string COMMAND_TEXT = "[sAlert].[pMobNotificationGroupCount]";
            try
            {
                // The dates are formatted as yyyy-MM-dd, so any time of day in FromDate or ToDate
                // is dropped before it reaches the procedure.
                var Result = await clConnObj.ExecuteSQLAsync<NotificationGroupMasterOut>(COMMAND_TEXT, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOSTypeId", SqlDbType.Int, objIn.OSTypeId.ToString()),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, objIn.FromDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, objIn.ToDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rNotificationGroupId", SqlDbType.Int, objIn.NotificationGroupId.ToString()));

                notificationGroupMasterOuts = Result.ToList();

                NotificationGroupMasterListObj.StatusCode = 1;
                NotificationGroupMasterListObj.StatusMessage = "Success";
                NotificationGroupMasterListObj.NotificationGroupMasterOut = notificationGroupMasterOuts;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                NotificationGroupMasterListObj.StatusCode = -1;
                NotificationGroupMasterListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return NotificationGroupMasterListObj;
            }
            // StatusCode 3 replaces 1 when the procedure returned no rows.
            if (notificationGroupMasterOuts.Count <= 0)
            {
                NotificationGroupMasterListObj.StatusCode = 3;
                NotificationGroupMasterListObj.StatusMessage = "No Record Found";
                return NotificationGroupMasterListObj;
            }
            return NotificationGroupMasterListObj;
        }

        /// <summary>
        /// The same inputs, date formatting and status handling as NotificationGroupMasterList, but
        /// against the _Ng procedure. Both return NotificationGroupMasterList.
        /// </summary>
        public async Task<NotificationGroupMasterList> NotificationGroupMasterListCount(NotificationGroupMasterIn objIn)
        {
            NotificationGroupMasterList NotificationGroupMasterListObj = new NotificationGroupMasterList();
            NotificationGroupMasterOut notificationGroupMasterOut = new NotificationGroupMasterOut();
            List<NotificationGroupMasterOut> notificationGroupMasterOuts = new List<NotificationGroupMasterOut>();

            string COMMAND_TEXT = "[sAlert].[pMobNotificationGroupCount_Ng]";
            try
            {
                // As above, only the date part of FromDate and ToDate is sent.
                var Result = await clConnObj.ExecuteSQLAsync<NotificationGroupMasterOut>(COMMAND_TEXT, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOSTypeId", SqlDbType.Int, objIn.OSTypeId.ToString()),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, objIn.FromDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, objIn.ToDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rNotificationGroupId", SqlDbType.Int, objIn.NotificationGroupId.ToString()));

                notificationGroupMasterOuts = Result.ToList();

                NotificationGroupMasterListObj.StatusCode = 1;
                NotificationGroupMasterListObj.StatusMessage = "Success";
                NotificationGroupMasterListObj.NotificationGroupMasterOut = notificationGroupMasterOuts;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                NotificationGroupMasterListObj.StatusCode = -1;
                NotificationGroupMasterListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return NotificationGroupMasterListObj;
            }
            if (notificationGroupMasterOuts.Count <= 0)
            {
                NotificationGroupMasterListObj.StatusCode = 3;
                NotificationGroupMasterListObj.StatusMessage = "No Record Found";
                return NotificationGroupMasterListObj;
            }
            return NotificationGroupMasterListObj;
        }

        /// <summary>
        /// Builds notification summaries for a date range, OS type and group, attaching the same
        /// on-disk document links as NotificationListGet but with no EventId filtering.
        /// </summary>
        public async Task<NotificationSummaryList> NotificationSummaryListGet(NotificationSummaryListIn objIn)
        {
            NotificationSummaryList NotificationListObject = new NotificationSummaryList();
            NotificationSummaryListOut objData = new NotificationSummaryListOut();
            List<NotificationSummaryListOut> NotificationLogListOutList = new List<NotificationSummaryListOut>();
            string OrgID = string.Empty;

            string COMMAND_TEXT = "[sAlert].[pMobNotificationSummaryGet]";
            try
            {


                // Rows are read as NotificationLogListOut and copied into
                // NotificationSummaryListOut. NotificationId and CreatedDateTime are not carried
                // over. Unlike the group methods, FromDate and ToDate keep their time of day.
                var Result = await clConnObj.ExecuteSQLAsync<NotificationLogListOut>(COMMAND_TEXT, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, objIn.FromDate.ToString("yyyy-MM-dd HH:mm:ss")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, objIn.ToDate.ToString("yyyy-MM-dd HH:mm:ss")),
                    clConnObj.GetSqlParam("@rOSTypeId", SqlDbType.Int, objIn.OSTypeId.ToString()),
                    clConnObj.GetSqlParam("@rNotificationGroupId", SqlDbType.Int, objIn.NotificationGroupId.ToString()));

                // A failure inside this mapping, such as an unparseable EventId or an unreadable
                // folder, surfaces at the await and gives StatusCode -1 with no partial list.
                await Task.Run(() =>
                {
                    foreach (var data in Result)
                    {
                        List<DocumentListOut> objDoc = new List<DocumentListOut>();
                        // A new summary object is needed for each row, for the same reason as in
                        // NotificationListGet.
                        objData = new NotificationSummaryListOut();


                        objData.EventId = Int32.Parse(data.EventId.ToString());
                        objData.DocumentId = Int64.Parse(data.DocumentId.ToString());

                        OrgID = data.OrgID.ToString();


                        // Same layout as in NotificationListGet:
                        // AbsolutePath/Content/{OrgID}/DiagnosisParameterTips/{DocumentId}, using
                        // each row's own OrgID.
                        string strDocumentPath = appSettingProperties.Value.AbsolutePath + @"/" + "Content" + @"/" + OrgID + @"/" + "DiagnosisParameterTips" + @"/" + data.DocumentId.ToString();

                        // A missing folder leaves the row in the result with an empty
                        // DocumentList.
                        if (System.IO.Directory.Exists(strDocumentPath))
                        {
                            foreach (string drPath in System.IO.Directory.GetFiles(strDocumentPath))
                            {
                                string strExtPath = string.Empty;
                                string extName = System.IO.Path.GetExtension(drPath);

                                var setJsonAlertPage = appSettingProperties.Value.AbsolutePath;
                                var setAppPath = appSettingProperties.Value.ApplicationPath;
                                DocumentListOut objDocOut = new DocumentListOut();


                                // An icon is used only if a matching png exists under
                                // Images/FolderIcon. Otherwise unknown.png is used.
                                if (System.IO.File.Exists(setJsonAlertPage + @"/Images/FolderIcon/" + extName.Replace(".", "") + ".png") == true)
                                {
                                    strExtPath = "Images//FolderIcon//" + extName.Replace(".", "") + ".png";
                                }
                                else
                                {
                                    strExtPath = "Images//FolderIcon//unknown.png";
                                }

                                // Only the relative part is collapsed from // to /;
                                // ApplicationPath is used as configured.
                                objDocOut.DocumentIconUrl = setAppPath + strExtPath.Replace("//", "/");

                                // With OrgID 7, DocumentId 42 and file a.pdf this yields
                                // Content/7/DiagnosisParameterTips/42/a.pdf once collapsed.
                                string strSourcePath = "Content//" + OrgID + @"//" + "DiagnosisParameterTips" + @"//" + data.DocumentId.ToString() + @"//" + System.IO.Path.GetFileName(drPath);

                                objDocOut.DocumentUrl = setAppPath + strSourcePath.Replace("//", "/");

                                objDoc.Add(objDocOut);
                            }
                        }

                        objData.DocumentList = objDoc;

                        objData.MessageTitle = data.MessageTitle.ToString();

                        objData.Message = data.Message.ToString();

                        objData.NotificationTemplate = data.NotificationTemplate.ToString();
                        NotificationLogListOutList.Add(objData);
                    }
                });
                // Set after the loop, so StatusCode 1 means every row mapped without an exception.
                NotificationListObject.StatusCode = 1;
                NotificationListObject.StatusMessage = "Success";
                NotificationListObject.NotificationSummaryListOut = NotificationLogListOutList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                NotificationListObject.StatusCode = -1;
                NotificationListObject.StatusMessage = "Request failure, please contact to system administrator.";
                return NotificationListObject;
            }
            // An empty procedure result replaces StatusCode 1 with 3. The empty list stays
            // attached.
            if (NotificationLogListOutList.Count <= 0)
            {
                NotificationListObject.StatusCode = 3;
                NotificationListObject.StatusMessage = "No Record Found";
                return NotificationListObject;
            }
            return NotificationListObject;
        }

        /// <summary>
        /// Identical to NotificationSummaryListGet except that it calls the _Ng summary procedure.
        /// </summary>
        public async Task<NotificationSummaryList> NotificationSummaryListGetNg(NotificationSummaryListIn objIn)
        {
            NotificationSummaryList NotificationListObject = new NotificationSummaryList();
            NotificationSummaryListOut objData = new NotificationSummaryListOut();
            List<NotificationSummaryListOut> NotificationLogListOutList = new List<NotificationSummaryListOut>();
            string OrgID = string.Empty;

            string COMMAND_TEXT = "[sAlert].[pMobNotificationSummaryGet_Ng]";
            try
            {


                // Same parameters, in the same order and format, as the non-Ng summary call.
                var Result = await clConnObj.ExecuteSQLAsync<NotificationLogListOut>(COMMAND_TEXT, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, objIn.FromDate.ToString("yyyy-MM-dd HH:mm:ss")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, objIn.ToDate.ToString("yyyy-MM-dd HH:mm:ss")),
                    clConnObj.GetSqlParam("@rOSTypeId", SqlDbType.Int, objIn.OSTypeId.ToString()),
                    clConnObj.GetSqlParam("@rNotificationGroupId", SqlDbType.Int, objIn.NotificationGroupId.ToString()));

                // Errors raised inside the loop come back at this await and are handled by the
                // catch below.
                await Task.Run(() =>
                {
                    foreach (var data in Result)
                    {
                        List<DocumentListOut> objDoc = new List<DocumentListOut>();
                        objData = new NotificationSummaryListOut();


                        objData.EventId = Int32.Parse(data.EventId.ToString());
                        objData.DocumentId = Int64.Parse(data.DocumentId.ToString());

                        OrgID = data.OrgID.ToString();


                        // With OrgID 7 and DocumentId 42 this gives
                        // AbsolutePath/Content/7/DiagnosisParameterTips/42. A missing folder
                        // leaves DocumentList empty.
                        string strDocumentPath = appSettingProperties.Value.AbsolutePath + @"/" + "Content" + @"/" + OrgID + @"/" + "DiagnosisParameterTips" + @"/" + data.DocumentId.ToString();

                        if (System.IO.Directory.Exists(strDocumentPath))
                        {
                            foreach (string drPath in System.IO.Directory.GetFiles(strDocumentPath))
                            {
                                string strExtPath = string.Empty;
                                string extName = System.IO.Path.GetExtension(drPath);

                                var setJsonAlertPage = appSettingProperties.Value.AbsolutePath;
                                var setAppPath = appSettingProperties.Value.ApplicationPath;
                                DocumentListOut objDocOut = new DocumentListOut();


                                // A file with no extension tests for ".png" under FolderIcon, so
                                // it gets png.png if that file exists and unknown.png otherwise.
                                if (System.IO.File.Exists(setJsonAlertPage + @"/Images/FolderIcon/" + extName.Replace(".", "") + ".png") == true)
                                {
                                    strExtPath = "Images//FolderIcon//" + extName.Replace(".", "") + ".png";
                                }
                                else
                                {
                                    strExtPath = "Images//FolderIcon//unknown.png";
                                }

                                objDocOut.DocumentIconUrl = setAppPath + strExtPath.Replace("//", "/");

                                string strSourcePath = "Content//" + OrgID + @"//" + "DiagnosisParameterTips" + @"//" + data.DocumentId.ToString() + @"//" + System.IO.Path.GetFileName(drPath);

                                // The download URL names the file found on disk, so a file renamed
                                // on disk changes the URL callers receive.
                                objDocOut.DocumentUrl = setAppPath + strSourcePath.Replace("//", "/");

                                objDoc.Add(objDocOut);
                            }
                        }

                        objData.DocumentList = objDoc;

                        objData.MessageTitle = data.MessageTitle.ToString();

                        objData.Message = data.Message.ToString();

                        objData.NotificationTemplate = data.NotificationTemplate.ToString();
                        NotificationLogListOutList.Add(objData);
                    }
                });
                // Reached only when the whole mapping loop completed.
                NotificationListObject.StatusCode = 1;
                NotificationListObject.StatusMessage = "Success";
                NotificationListObject.NotificationSummaryListOut = NotificationLogListOutList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                NotificationListObject.StatusCode = -1;
                NotificationListObject.StatusMessage = "Request failure, please contact to system administrator.";
                return NotificationListObject;
            }
            // StatusCode 3 is returned when the procedure produced no rows.
            if (NotificationLogListOutList.Count <= 0)
            {
                NotificationListObject.StatusCode = 3;
                NotificationListObject.StatusMessage = "No Record Found";
                return NotificationListObject;
            }
            return NotificationListObject;
        }
    }
}
