/*
 * Renders a report described in session state to PDF with a local ReportViewer, saves the file
 * under ~/ReportPDF, and sends the browser to it, either straight to the file or through a viewer
 * page. Page_Init picks an anti-forgery token from a cookie or creates one. The PreLoad handler
 * stores that token in view state on first render and checks it on postback. Page_Load stops with
 * an alert when the session has no organisation, and otherwise calls CreatePDF. During rendering,
 * LocalReport_SubreportProcessing matches each subreport name to a Fetch method, and each Fetch
 * method runs one stored procedure through clConn and returns its first table.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Web.UI;



namespace LordeFen.Report.Pages
{
    /// <summary>
    /// Web Forms page with no markup dependency in the shown code: every request runs the token
    /// check and then builds and writes a PDF from ReportSession.ReportDetail.
    /// </summary>
    public class ReportPDF : Page
    {
        /// <summary>
        /// Passed to RDLCSubReportProcessing when CreatePDF wires up subreport data; the email
        /// lookup reads the DefaultOrgId app setting instead of this field.
        /// </summary>
        public readonly string DefaultOrgId;
        /// <summary>
        /// Serves both as the cookie name and as the ViewState key, so the cookie value and the
        /// view-state copy can be compared under one name.
        /// </summary>
        private const string AntiXsrfTokenKey = "__AntiXsrfToken";
        /// <summary>
        /// ViewState key under which the user name seen at first render is kept, so a postback from
        /// a different login fails the check.
        /// </summary>
        private const string AntiXsrfUserNameKey = "__AntiXsrfUserName";
        /// <summary>
        /// Token for the current request, set in Page_Init and read again in master_Page_PreLoad;
        /// it lives only for this page instance.
        /// </summary>
        private string _antiXsrfTokenValue;
        /// <summary>
        /// Each access builds a new clConn, so calls such as objC.errorlog and objC.QuerySQL each
        /// use their own instance and share no state through this property.
        /// </summary>
        private clConn objC
        {
            get { return new clConn(); }
        }
        /// <summary>
        /// Runs before view state is loaded. It settles the token first so that ViewStateUserKey is
        /// in place when ASP.NET validates incoming view state.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            // The existing cookie is reused only if its value parses as a Guid. A missing, empty
            // or malformed cookie falls through to the branch that issues a new token.
            var requestCookie = Request.Cookies[AntiXsrfTokenKey];
            Guid requestCookieGuidValue;
            if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
            {
                _antiXsrfTokenValue = requestCookie.Value;

                // ViewStateUserKey is mixed into the view-state MAC, so view state produced under
                // a different token fails validation before any handler runs.
                Page.ViewStateUserKey = _antiXsrfTokenValue;
            }
            else
            {
                // Format "N" gives 32 hex digits without hyphens. Guid.TryParse accepts this form,
                // so on the next request the cookie is reused rather than replaced.
                _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
                Page.ViewStateUserKey = _antiXsrfTokenValue;
                var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                {
                    HttpOnly = true,
                    Value = _antiXsrfTokenValue,
                };
                // The Secure flag is set only when forms authentication requires SSL and this
                // request arrived over HTTPS. An HTTP request gets a cookie without the flag even
                // if RequireSSL is on.
                if (FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                {
                    responseCookie.Secure = true;
                }
                // Set replaces any cookie of the same name already queued on this response, so
                // only one token cookie is sent.
                Response.Cookies.Set(responseCookie);
            }

            // The check is attached to PreLoad because it must run after view state has been
            // restored but before Page_Load starts rendering the report.
            Page.PreLoad += master_Page_PreLoad;
        }

        /// <summary>
        /// On first render it seeds view state with the token and user name. On postback it
        /// requires both values to round-trip unchanged.
        /// </summary>
        protected void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Page.ViewStateUserKey was set in Page_Init, so it equals _antiXsrfTokenValue at
                // this point.
                ViewState[AntiXsrfTokenKey] = Page.ViewStateUserKey;
                // A null name becomes empty, so anonymous users store a value that compares equal
                // on the way back.
                ViewState[AntiXsrfUserNameKey] = Context.User.Identity.Name ?? String.Empty;
            }
            else
            {
                // Both conditions are checked. If either the token or the user name differs from
                // what was stored at first render, the request is rejected.
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue
                        || (string)ViewState[AntiXsrfUserNameKey] != (Context.User.Identity.Name ?? String.Empty))
                {
                    // The exception is not caught here, so the postback ends with an error and
                    // CreatePDF is never reached.
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }
        }

        /// <summary>
        /// SecuritySession.OrgId acts as the session-alive marker. Without it the page writes a
        /// startup script that alerts and closes the window, and no PDF is built.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (SecuritySession.OrgId == null)
            {
                // The script key "showalert" keeps ScriptManager from registering the same script
                // twice on one page.
                ScriptManager.RegisterStartupScript(this, this.GetType(), "showalert", "alert('Session Timeout');window.close();", true);
                return;
            }
            // Runs on every load that passes the session check, postbacks included, so each
            // request renders and writes a fresh file.
            CreatePDF();
        }

        /// <summary>
        /// Builds the report, renders it to PDF bytes, chooses a folder from ReportDetail flags,
        /// makes sure the folder exists, writes or reuses the file, then redirects and in one
        /// branch emails a link. Any exception that reaches the outer catch is logged by message
        /// and swallowed, so the page then finishes without a redirect.
        /// </summary>
        private void CreatePDF()
        {
            try
            {

                Warning[] warnings;
                string[] streamids;
                string mimeType = string.Empty;
                string encoding = string.Empty;



                // The viewer is created only in code and never added to the page. It is used only
                // for its LocalReport, which processes the RDLC on the server from the data
                // sources supplied below.
                ReportViewer ReportViewer1 = new ReportViewer();
                ReportViewer1.ProcessingMode = ProcessingMode.Local;

                // "ReportInfo" comes from the first table of the first subreport entry's DataSet.
                // An empty SubReport list or a DataSet with no tables throws here, and the outer
                // catch logs it.
                ReportDataSource ReportInfoDataSource = new ReportDataSource("ReportInfo", ReportSession.ReportDetail.SubReport[0].DataSet.Tables[0]);
                // The collection is cleared before any source is added, so only the sources added
                // in this method reach the report.
                ReportViewer1.LocalReport.DataSources.Clear();
                ReportViewer1.LocalReport.DataSources.Add(ReportInfoDataSource);

                ReportDataSource ReportInfoDataSource1 = new ReportDataSource(ReportSession.ReportDetail.DataSetName, ReportSession.ReportDetail.DataSet.Tables[0]);
                // RDLCSubReportProcessing is built with DefaultOrgId and receives the ReportInfo
                // source and the viewer. At that moment the local report holds only ReportInfo,
                // because the main dataset is added on the next line.
                RDLCSubReportProcessing RDLCSubReportProc = new RDLCSubReportProcessing(DefaultOrgId);
                RDLCSubReportProc.AddSubReportDataSource(ReportInfoDataSource, ReportViewer1);
                // The main dataset is registered under ReportDetail.DataSetName. That name must
                // match a dataset declared in the RDLC, or the report cannot bind it.
                ReportViewer1.LocalReport.DataSources.Add(ReportInfoDataSource1);

                // A second dataset is optional. It is added only when both its name and its
                // DataSet are non-null, and it uses that DataSet's first table.
                if (ReportSession.ReportDetail.DataSetName2 != null && ReportSession.ReportDetail.DataSet2 != null)
                {
                    ReportDataSource ReportInfoDataSource2 = new ReportDataSource(ReportSession.ReportDetail.DataSetName2, ReportSession.ReportDetail.DataSet2.Tables[0]);
                    ReportViewer1.LocalReport.DataSources.Add(ReportInfoDataSource2);
                }

                // ReportLocationPath is an app-relative path. MapPath turns it into the physical
                // .rdlc file that LocalReport loads.
                ReportViewer1.LocalReport.ReportPath = Server.MapPath(ReportSession.ReportDetail.ReportLocationPath);

                // The handler must be attached before Render, because subreports ask for their
                // data while rendering is under way.
                ReportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(LocalReport_SubreportProcessing);
                // A null deviceInfo lets the PDF renderer use the page size defined in the report.
                // Only an exact, case-sensitive "Legal" overrides it to 8.5 by 14 inches.
                string deviceInfo = null;
                if (ReportSession.ReportDetail.PaperSize == "Legal")
                {
                    deviceInfo =
                  "<DeviceInfo>" +
                  "<OutputFormat>PDF</OutputFormat>" +
                  "<PageWidth>8.5in</PageWidth>" +
                  "<PageHeight>14in</PageHeight>" +
                  "</DeviceInfo>";


                }

                byte[] bytes;
                try
                {
                    // Render returns the whole PDF as one byte array. The discarded out parameter
                    // is the file-name extension, which is not needed because ".pdf" is appended
                    // by hand.
                    bytes = ReportViewer1.LocalReport.Render("PDF",
                        deviceInfo,
                        out mimeType, out encoding, out _, out streamids, out warnings);
                }
                catch (Exception ex)
                {
                    // The full exception text is logged here before rethrowing. The outer catch
                    // then logs the message a second time.
                    objC.errorlog("PDF Render Error: " + ex.ToString());
                    throw;
                }
                string destinationPath2, destinationPath;
                // The Guid is used as the file name only in the branch without CustomFileName, so
                // each such render gets a distinct file.
                var guid = Guid.NewGuid();
                // Folder choice. IsCustomFile with a CustomFolderName gives
                // ~/ReportPDF/{OrgId}{CustomFolderName}. IsCustomFile without one gives
                // ~/ReportPDF/{OrgId}.
                if (ReportSession.ReportDetail.IsCustomFile)
                {
                    if (!String.IsNullOrEmpty(ReportSession.ReportDetail.CustomFolderName))
                    {
                        // CustomFolderName is joined straight onto the OrgId text, so any
                        // separator must come from CustomFolderName itself: OrgId 12 with "/Cards"
                        // maps ~/ReportPDF/12/Cards.
                        destinationPath = Server.MapPath("~/ReportPDF/" + ReportSession.ReportDetail.OrgId.ToString() + ReportSession.ReportDetail.CustomFolderName);
                    }
                    else
                    {
                        destinationPath = Server.MapPath("~/ReportPDF/" + ReportSession.ReportDetail.OrgId.ToString());
                    }
                }
                else
                {
                    // When IsCustomFile is false, a CustomFileName sends the file to
                    // ~/ReportPDF/TempReportForMail/{OrgId}. Without a CustomFileName the file
                    // goes to ~/ReportPDF/{OrgId}.
                    if (!String.IsNullOrEmpty(ReportSession.ReportDetail.CustomFileName))
                    {
                        destinationPath = Server.MapPath("~/ReportPDF/TempReportForMail/" + ReportSession.ReportDetail.OrgId.ToString());

                    }
                    else
                    {
                        destinationPath = Server.MapPath("~/ReportPDF/" + ReportSession.ReportDetail.OrgId.ToString());
                    }
                }

                // Create directory if it doesn't exist
                try
                {
                    // The access rule is added only when the folder is created now. A folder that
                    // already exists keeps whatever permissions it has.
                    if (!Directory.Exists(destinationPath))
                    {
                        Directory.CreateDirectory(destinationPath);
                        DirectoryInfo info = new DirectoryInfo(destinationPath);
                        // WindowsIdentity.GetCurrent is the identity this request thread runs
                        // under. It gets full control on the new folder, inherited by files and
                        // subfolders created in it later.
                        var identity = WindowsIdentity.GetCurrent();
                        DirectorySecurity ds = info.GetAccessControl();
                        ds.AddAccessRule(
                            new FileSystemAccessRule(
                                identity.Name,
                                FileSystemRights.FullControl,
                                InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,
                                PropagationFlags.None,
                                AccessControlType.Allow
                            )
                        );
                        // AddAccessRule changes only the in-memory DirectorySecurity.
                        // SetAccessControl writes it back to the folder.
                        info.SetAccessControl(ds);
                    }
                }
                catch (Exception ex)
                {
                    // Failures to create the folder or to set its ACL are logged with full detail
                    // and rethrown, so no write is attempted.
                    objC.errorlog("Directory Creation Error: " + ex.ToString());
                    throw;
                }

                // Save the file
                if (ReportSession.ReportDetail.IsCustomFile)
                {
                    // FileMode.Create overwrites a file of the same name. This branch neither
                    // redirects nor emails, so the request ends once the file is written.
                    var fs1 = new FileStream(Path.Combine(destinationPath, ReportSession.ReportDetail.CustomFileName + ".pdf"), FileMode.Create);
                    fs1.Write(bytes, 0, bytes.Length);
                    fs1.Close();
                }
                else
                {
                    // CustomFileName without IsCustomFile names the file after the caller's value
                    // in the TempReportForMail folder.
                    if (!string.IsNullOrEmpty(ReportSession.ReportDetail.CustomFileName))
                    {
                        FileStream fs;
                        // If a file with this name already exists, it is opened read-only and
                        // closed again. The bytes just rendered are not written, so the first PDF
                        // saved under a name is the one served for that name.
                        if (File.Exists(Path.Combine(destinationPath, ReportSession.ReportDetail.CustomFileName + ".pdf")))
                        {
                            // If file exists, open it for reading
                            fs = new FileStream(Path.Combine(destinationPath, ReportSession.ReportDetail.CustomFileName + ".pdf"), FileMode.Open, FileAccess.Read);
                        }
                        else
                        {
                            // If file doesn't exist, create a new file and write the byte array to it
                            fs = new FileStream(Path.Combine(destinationPath, ReportSession.ReportDetail.CustomFileName + ".pdf"), FileMode.CreateNew);
                            // FileMode.CreateNew is used only after the existence check, and it
                            // writes the new bytes to the new file.
                            fs.Write(bytes, 0, bytes.Length);
                        }

                        // The handle is released before the redirect so the file can be served
                        // right away.
                        fs.Dispose(); // Release the file

                        // Redirect or provide the file path
                        destinationPath2 = destinationPath + @"\" + ReportSession.ReportDetail.CustomFileName + ".pdf";
                        // The physical path is cut down to its part below the application root,
                        // backslashes become slashes, and three parent steps are prefixed. For
                        // example, root C:\site\ and C:\site\ReportPDF\TempReportForMail\12\a.pdf
                        // give ..\..\..\ReportPDF/TempReportForMail/12/a.pdf.
                        string newPath2 = @"..\..\..\" + destinationPath2.Substring(System.Web.HttpContext.Current.Request.PhysicalApplicationPath.Length).Replace("\\", "/");

                        // The OnPageView setting is compared case-insensitively with "false". If
                        // the key is missing, ToLower throws and the outer catch logs it.
                        if (System.Configuration.ConfigurationManager.AppSettings["OnPageView"].ToLower() == "false")
                        {
                            // With endResponse false, execution continues past the redirect and
                            // the rest of this method still runs in the same request.
                            Response.Redirect(newPath2, false);
                        }
                        else
                        {
                            string SchemaPart = Request.Url.Scheme + "://" + Request.Url.Authority + Request.ApplicationPath.TrimEnd('/');
                            // Builds the public URL of the file just saved, matching the
                            // TempReportForMail/{OrgId} folder chosen above.
                            string PdfPath = SchemaPart + @"/ReportPDF/TempReportForMail/" + ReportSession.ReportDetail.OrgId.ToString() + "/" + ReportSession.ReportDetail.CustomFileName + ".pdf";
                            // Session["RequestUrl"] must be set, or ToString on null throws. It is
                            // joined directly with "Pages/...", so it has to end with a slash.
                            string requestUrl = System.Web.HttpContext.Current.Session["RequestUrl"].ToString();
                            // A non-zero ComplianceReportID adds that ID to the viewer query
                            // string. In this case only, localhost or plain HTTP hosts get the
                            // physical path in place of the URL.
                            if (ReportSession.ReportDetail.ComplianceReportID != 0)
                            {
                                if (SchemaPart.Contains("//localhost") || IsHttp(SchemaPart))
                                {
                                    PdfPath = destinationPath2;
                                }

                                // Here PdfPath is appended as it is, while TaskId and
                                // ComplianceReportID go through DefaultReport.Encode.
                                Response.Redirect(requestUrl + "Pages/Examination/ReportCriteria/ViewReport?filePath=" + PdfPath +
                                    "&TaskId=" + DefaultReport.Encode(SecuritySession.TaskId) + "&ComplianceReportID=" + DefaultReport.Encode(ReportSession.ReportDetail.ComplianceReportID.ToString()));


                            }
                            else
                            {
                                Response.Redirect(requestUrl + "Pages/Examination/ReportCriteria/ViewReport?filePath=" + PdfPath + "&TaskId=" + DefaultReport.Encode(SecuritySession.TaskId));
                            }


                        }
                    }
                    else
                    {
                        // The name is a fresh Guid, so OpenOrCreate creates a new file here.
                        var fs1 = new FileStream(Path.Combine(destinationPath, guid + ".pdf"), FileMode.OpenOrCreate);
                        fs1.Write(bytes, 0, bytes.Length);
                        fs1.Close();
                        // Redirect or provide the file path
                        destinationPath2 = destinationPath + @"\" + guid + ".pdf";
                        // Relative path built as in the named branch; it is also the link handed
                        // to the email sender below.
                        string newPath2 = @"..\..\..\" + destinationPath2.Substring(System.Web.HttpContext.Current.Request.PhysicalApplicationPath.Length).Replace("\\", "/");

                        // Same OnPageView switch as the named branch. A missing key throws and is
                        // logged by the outer catch.
                        if (System.Configuration.ConfigurationManager.AppSettings["OnPageView"].ToLower() == "false")
                        {
                            // Because endResponse is false, control goes on to the email step
                            // below within this request.
                            Response.Redirect(newPath2, false);
                        }
                        else
                        {
                            string SchemaPart = Request.Url.Scheme + "://" + Request.Url.Authority + Request.ApplicationPath.TrimEnd('/');
                            // Public URL under ~/ReportPDF/{OrgId}, matching the folder used when
                            // there is no CustomFileName.
                            string PdfPath = SchemaPart + @"/ReportPDF/" + ReportSession.ReportDetail.OrgId.ToString() + "/" + guid + ".pdf";
                            string requestUrl = System.Web.HttpContext.Current.Session["RequestUrl"].ToString();
                            // Same ComplianceReportID rule as the named branch: localhost or HTTP
                            // hosts get the physical path, and the ID is added to the query
                            // string.
                            if (ReportSession.ReportDetail.ComplianceReportID != 0)
                            {
                                if (SchemaPart.Contains("//localhost") || IsHttp(SchemaPart))
                                {
                                    PdfPath = destinationPath2;
                                }

                                // In this branch PdfPath itself is passed through
                                // DefaultReport.Encode, together with TaskId and
                                // ComplianceReportID.
                                Response.Redirect(requestUrl + "Pages/Examination/ReportCriteria/ViewReport?filePath=" + DefaultReport.Encode(PdfPath) +
                                    "&TaskId=" + DefaultReport.Encode(SecuritySession.TaskId) + "&ComplianceReportID=" + DefaultReport.Encode(ReportSession.ReportDetail.ComplianceReportID.ToString()));


                            }
                            else
                            {
                                // Without a ComplianceReportID, only the encoded file path and
                                // TaskId are sent to the viewer page.
                                Response.Redirect(requestUrl + "Pages/Examination/ReportCriteria/ViewReport?filePath=" + DefaultReport.Encode(PdfPath) + "&TaskId=" + DefaultReport.Encode(SecuritySession.TaskId));
                            }

                        }

                        // A mail is attempted only when the session holds a non-empty
                        // HealthCardCompanyEmail. It happens only in the Guid-named branch, after
                        // the redirect has been issued.
                        if (Session["HealthCardCompanyEmail"] != null && !string.IsNullOrEmpty(Session["HealthCardCompanyEmail"].ToString()))
                        {
                            try
                            {
                                // EventId supplies @rMailTypeId in the configuration lookup.
                                // MailTypeId supplies @rId and is the value SendExternalEmail
                                // receives.
                                int MailTypeId = 2, EventId = 2;
                                // Text after "--" is an SQL comment, so the filter applies only to
                                // OrgId and MailTypeId.
                                string Query = "select SMTPPort,FromMail,SendPassword,SendUserName,SMTPServer,isnull(APIKey,'') as APIKey,isnull(SecretKey,'') as SecretKey, EnableSSL from sAlert.tEmailConfiguration where OrgId=@rOrgId and MailTypeId=@rMailTypeId -- and Id = @rId";

                                // The organisation comes from the DefaultOrgId app setting, not
                                // from the session's OrgId. The parameter values are passed as
                                // strings with an Int type and size 4.
                                var ds = objC.QueryDataReader(Query, new[] {
                                                        objC.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, System.Configuration.ConfigurationManager.AppSettings["DefaultOrgId"].ToString()),
                                                        objC.GetSqlParam("@rMailTypeId", System.Data.SqlDbType.Int, 4, EventId.ToString()),
                                                        objC.GetSqlParam("@rId", System.Data.SqlDbType.Int, 4, MailTypeId.ToString())});

                                // Only the first configuration row is read. No row, or an
                                // unparsable port or SSL flag, throws into the inner catch, and
                                // the mail is skipped.
                                int SMTPPort = int.Parse(ds.Tables[0].Rows[0]["SMTPPort"].ToString());
                                string FromMail = ds.Tables[0].Rows[0]["FromMail"].ToString();
                                string SendPassword = ds.Tables[0].Rows[0]["SendPassword"].ToString();
                                string SendUserName = ds.Tables[0].Rows[0]["SendUserName"].ToString();
                                string SMTPServer = ds.Tables[0].Rows[0]["SMTPServer"].ToString();
                                string APIKey = ds.Tables[0].Rows[0]["APIKey"].ToString();
                                string SecretKey = ds.Tables[0].Rows[0]["SecretKey"].ToString();
                                // bool.Parse accepts "True" or "False" in any case, which is what
                                // a bit column gives through ToString.
                                bool EnableSSL = bool.Parse(ds.Tables[0].Rows[0]["EnableSSL"].ToString());

                                // The template is looked up with AlertModeId 1 and EventId 1. Both
                                // are fixed here, unlike the configuration lookup above.
                                string QueryTemplate = @"select Isnull(Template,'') Template,Isnull(MailSubject,'') MailSubject From sAlert.tEventTemplate where OrgId=@rOrgId and AlertModeId=@rAlertModeId and EventId =@rEventId ";
                                string TemplateData = "Your Health Card Report";
                                string TemplateSubject = "Your Health Card Report";

                                var dsTemplate = objC.QueryDataReader(QueryTemplate, new[] {
                          objC.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, System.Configuration.ConfigurationManager.AppSettings["DefaultOrgId"].ToString()),
                          objC.GetSqlParam("@rAlertModeId", System.Data.SqlDbType.Int, 4, "1"),
                          objC.GetSqlParam("@rEventId", System.Data.SqlDbType.Int, 4, "1")});

                                // The built-in subject and body stay in use unless the template
                                // query returns at least one row. A row with NULLs yields empty
                                // strings because of the IsNull wrappers.
                                if (dsTemplate != null && dsTemplate.Tables.Count > 0 && dsTemplate.Tables[0].Rows.Count > 0)
                                {
                                    TemplateData = dsTemplate.Tables[0].Rows[0]["Template"].ToString();
                                    TemplateSubject = dsTemplate.Tables[0].Rows[0]["MailSubject"].ToString();
                                }

                                // The recipient comes from the session, and the report is
                                // referenced by newPath2, the relative path built above.
                                objC.SendExternalEmail(MailTypeId, Session["HealthCardCompanyEmail"].ToString()
                                    , FromMail, TemplateSubject, TemplateData
                                    , "", "", newPath2, APIKey, SecretKey, SMTPPort, SMTPServer,
                                    SendPassword, EnableSSL, SendUserName);
                                // The session value is cleared after sending, so a reload does not
                                // mail the same address again.
                                Session["HealthCardCompanyEmail"] = null;
                            }
                            catch
                            {
                                // The value is also cleared on any failure, so a failed mail is
                                // not retried and no error is logged.
                                Session["HealthCardCompanyEmail"] = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Last-chance handler: errors from any step above end here and only the exception
                // message is logged, so the page returns without a PDF or redirect.
                Console.WriteLine(ex.ToString(), ex.Message);
                objC.errorlog(ex.Message);
            }

        }
        public static bool IsHttp(string url)
        {
            return url.StartsWith("http://", StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Called by LocalReport once for each subreport instance during Render. e.ReportPath holds
        /// the subreport name, and the first value of its first parameter is the key passed to the
        /// matching Fetch method. A name with no case here gets no data source added.
        /// </summary>
        public void LocalReport_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            switch (e.ReportPath)
            {
                case "EmploymentDetail":
                    {
                        // Each case reads Parameters[0].Values[0], so every subreport listed here
                        // must declare at least one parameter and pass it a value.
                        string ExaminationID = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("Employment", FetchHealthCardEmployment(ExaminationID)));
                        break;
                    }
                case "HealthCardFullGeneralSub":
                    {
                        string ExaminationID = e.Parameters[0].Values[0].ToString();
                        // The data-source name must equal the dataset name inside the subreport
                        // definition. Three general variants all bind "HealthCardFull_General"
                        // from the same procedure.
                        e.DataSources.Add(new ReportDataSource("HealthCardFull_General", FetchHealthCardGeneral(ExaminationID)));
                        break;
                    }

                case "HealthCardFullGeneralSub_New2":
                    {
                        string ExaminationID = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("HealthCardFull_General", FetchHealthCardGeneral(ExaminationID)));
                        break;
                    }

                case "HealthCardFullTestSub":
                    {
                        string ExaminationID = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("HealthCardFull_Test", FetchHealthCardFullTestSub(ExaminationID)));
                        break;
                    }
                case "PulmanaryResult":
                    {
                        string ExaminationID = e.Parameters[0].Values[0].ToString();
                        // The case label and the data-source name differ in spelling. Each must
                        // match its own side: the subreport name and the dataset name in that
                        // subreport.
                        e.DataSources.Add(new ReportDataSource("PulmonaryResult", FetchPulmonaryResult(ExaminationID)));
                        break;
                    }
                case "AudiometryTest":
                    {
                        string ExaminationID = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("Audiometry", FetchAudiometry(ExaminationID)));
                        break;
                    }
                case "AudiometryTest_Welletia":
                    {
                        string ExaminationID = e.Parameters[0].Values[0].ToString();
                        // Both audiometry subreports bind the same "Audiometry" data from
                        // FetchAudiometry.
                        e.DataSources.Add(new ReportDataSource("Audiometry", FetchAudiometry(ExaminationID)));
                        break;
                    }
                case "HealthCardFullGeneralSub_Filter":
                    {
                        string ExaminationID = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("HealthCardFull_General", FetchHealthCardGeneral(ExaminationID)));
                        break;
                    }
                case "ClaimStatus":
                    {
                        string PolicyId = e.Parameters[0].Values[0].ToString();
                        // The claim subreports pass a policy key. Each binds a data source named
                        // after its own case label, fed by one sSupport procedure.
                        e.DataSources.Add(new ReportDataSource("ClaimStatus", FetchClaimStatus(PolicyId)));
                        break;
                    }
                case "ClaimRelationship":
                    {
                        string PolicyId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("ClaimRelationship", FetchClaimRelationship(PolicyId)));
                        break;
                    }
                case "ClaimCare":
                    {
                        string PolicyId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("ClaimCare", FetchClaimCare(PolicyId)));
                        break;
                    }
                case "ClaimTopHospitals":
                    {
                        string PolicyId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("ClaimTopHospitals", FetchClaimTopHospitals(PolicyId)));
                        break;
                    }
                case "ClaimTopAilments":
                    {
                        string PolicyId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("ClaimTopAilments", FetchClaimTopAilments(PolicyId)));
                        break;
                    }
                case "ClaimTreatment":
                    {
                        string PolicyId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("ClaimTreatment", FetchClaimTreatment(PolicyId)));
                        break;
                    }
                case "ClaimTopAilmentCare":
                    {
                        string PolicyId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("ClaimTopAilmentCare", FetchClaimTopAilmentCare(PolicyId)));
                        break;
                    }
                case "ClaimTopAilmentRelationship":
                    {
                        string PolicyId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("ClaimTopAilmentRelationship", FetchClaimTopAilmentRelationship(PolicyId)));
                        break;
                    }
                case "ApproversList":
                    {
                        string PermitNumber = e.Parameters[0].Values[0].ToString();
                        // The permit key is passed as text, because FetchPermitNumber sends it as
                        // NVarChar.
                        e.DataSources.Add(new ReportDataSource("ApproversList", FetchPermitNumber(PermitNumber)));
                        break;
                    }
                case "IncidentTeamFormation":
                    {
                        string IncidentId = e.Parameters[0].Values[0].ToString();
                        // The incident subreports each bind a data source named like the case to
                        // the sSafety procedure for that step, keyed by the incident ID.
                        e.DataSources.Add(new ReportDataSource("IncidentTeamFormation", CFTFromation(IncidentId)));
                        break;
                    }
                case "InitialProblemDescription":
                    {
                        string IncidentId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("InitialProblemDescription", ProblemDescription(IncidentId)));
                        break;
                    }
                case "ContainmentAction":
                    {
                        string IncidentId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("ContainmentAction", ContainmentAction(IncidentId)));
                        break;
                    }
                case "RootCauseInvestigation":
                    {
                        string IncidentId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("RootCauseInvestigation", RootCauseInvestigation(IncidentId)));
                        break;
                    }
                case "RootCauseValidation":
                    {
                        string IncidentId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("RootCauseValidation", RootCauseValidation(IncidentId)));
                        break;
                    }
                case "IncidentCorrectiveAction":
                    {
                        string IncidentId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("IncidentCorrectiveAction", IncidentCorrectiveAction(IncidentId)));
                        break;
                    }
                case "CorrectiveActionValidation":
                    {
                        string IncidentId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("CorrectiveActionValidation", CorrectiveActionValidation(IncidentId)));
                        break;
                    }
                case "PreventOccurrence":
                    {
                        string IncidentId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("PreventOccurrence", PreventOccurrence(IncidentId)));
                        break;
                    }
                case "TeamRecognition":
                    {
                        string IncidentId = e.Parameters[0].Values[0].ToString();
                        e.DataSources.Add(new ReportDataSource("TeamRecognition", TeamRecognition(IncidentId)));
                        break;
                    }
            }
        }

        /** Incident Report Start Here **/
        public DataTable CFTFromation(string IncidentId)
        {
            var ds = new DataSet();
            // Name of the stored procedure run by QuerySQL. The ID string is bound as
            // SqlDbType.Int, so it has to hold an integer value.
            string query = "sSafety.pRptIncidentTeamFormationGet";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, IncidentId)});

            // Only the first result table is returned. The procedure must produce at least one
            // result set, or Tables[0] throws while the report is being rendered.
            return ds.Tables[0];
        }
        public DataTable TeamRecognition(string IncidentId)
        {
            var ds = new DataSet();
            string query = "sSafety.pRptIncidentTeamRecognitionGet";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, IncidentId)});

            return ds.Tables[0];
        }
        /// <summary>
        /// Feeds the PreventOccurrence subreport from sSafety.pRptPreventOccurrenceGet, keyed by
        /// incident ID.
        /// </summary>
        public DataTable PreventOccurrence(string IncidentId)
        {
            var ds = new DataSet();
            string query = "sSafety.pRptPreventOccurrenceGet";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, IncidentId)});

            return ds.Tables[0];
        }
        /// <summary>
        /// Feeds the CorrectiveActionValidation subreport, keyed by incident ID.
        /// </summary>
        public DataTable CorrectiveActionValidation(string IncidentId)
        {
            var ds = new DataSet();
            string query = "sSafety.pRptCorrectiveActionValidationGet";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, IncidentId)});

            return ds.Tables[0];
        }
        /// <summary>
        /// Feeds the IncidentCorrectiveAction subreport, keyed by incident ID.
        /// </summary>
        public DataTable IncidentCorrectiveAction(string IncidentId)
        {
            var ds = new DataSet();
            string query = "sSafety.pRptIncidentCorrectiveActionGet";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, IncidentId)});

            return ds.Tables[0];
        }
        /// <summary>
        /// Feeds the RootCauseValidation subreport, keyed by incident ID.
        /// </summary>
        public DataTable RootCauseValidation(string IncidentId)
        {
            var ds = new DataSet();
            string query = "sSafety.pRptRootCauseValidationGet";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, IncidentId)});

            return ds.Tables[0];
        }
        /// <summary>
        /// Feeds the RootCauseInvestigation subreport, keyed by incident ID.
        /// </summary>
        public DataTable RootCauseInvestigation(string IncidentId)
        {
            var ds = new DataSet();
            string query = "sSafety.pRptRootCauseInvestigationGet";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, IncidentId)});

            return ds.Tables[0];
        }
        /// <summary>
        /// Feeds the ContainmentAction subreport, keyed by incident ID.
        /// </summary>
        public DataTable ContainmentAction(string IncidentId)
        {
            var ds = new DataSet();
            string query = "sSafety.pRptContainmentActionGet";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, IncidentId)});

            return ds.Tables[0];
        }
        /// <summary>
        /// Feeds the InitialProblemDescription subreport, keyed by incident ID.
        /// </summary>
        public DataTable ProblemDescription(string IncidentId)
        {
            var ds = new DataSet();
            string query = "sSafety.pRptInitialProblemDescriptionGet";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rIncidentId", System.Data.SqlDbType.Int, IncidentId)});

            return ds.Tables[0];
        }
        /** Incident Report End Here **/
        public DataTable FetchPermitNumber(string PermitNumber)
        {
            var ds = new DataSet();
            // Unlike the other fetches, the parameter is @PermitNumber, without the "r" prefix,
            // and is typed NVarChar, so the key need not be numeric.
            string query = "[sPermit].[pApproverPermitListGet]";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@PermitNumber", System.Data.SqlDbType.NVarChar,  PermitNumber)});

            return ds.Tables[0];
        }

        public DataTable FetchClaimStatus(string PolicyId)
        {
            var ds = new DataSet();
            string query = "[sSupport].[pRptClaimStatus]";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rPolicyId", System.Data.SqlDbType.Int,  PolicyId)});

            return ds.Tables[0];
        }

        /// <summary>
        /// Feeds the ClaimRelationship subreport, keyed by policy ID.
        /// </summary>
        public DataTable FetchClaimRelationship(string PolicyId)
        {
            var ds = new DataSet();
            string query = "[sSupport].[pRptClaimRelationShip]";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rPolicyId", System.Data.SqlDbType.Int,  PolicyId)});

            return ds.Tables[0];
        }

        /// <summary>
        /// Feeds the ClaimCare subreport, keyed by policy ID.
        /// </summary>
        public DataTable FetchClaimCare(string PolicyId)
        {
            var ds = new DataSet();
            string query = "sSupport.pRptClaimCare";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rPolicyId", System.Data.SqlDbType.Int,  PolicyId)});

            return ds.Tables[0];
        }

        /// <summary>
        /// Feeds the ClaimTopHospitals subreport, keyed by policy ID.
        /// </summary>
        public DataTable FetchClaimTopHospitals(string PolicyId)
        {
            var ds = new DataSet();
            string query = "sSupport.pRptClaimTopHospitals";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rPolicyId", System.Data.SqlDbType.Int,  PolicyId)});

            return ds.Tables[0];
        }

        /// <summary>
        /// Feeds the ClaimTopAilments subreport, keyed by policy ID.
        /// </summary>
        public DataTable FetchClaimTopAilments(string PolicyId)
        {
            var ds = new DataSet();
            string query = "sSupport.pRptClaimTopAilments";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rPolicyId", System.Data.SqlDbType.Int,  PolicyId)});

            return ds.Tables[0];
        }

        /// <summary>
        /// Feeds the ClaimTreatment subreport, keyed by policy ID.
        /// </summary>
        public DataTable FetchClaimTreatment(string PolicyId)
        {
            var ds = new DataSet();
            string query = "sSupport.pRptClaimTreatment";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rPolicyId", System.Data.SqlDbType.Int,  PolicyId)});

            return ds.Tables[0];
        }

        /// <summary>
        /// The ClaimTopAilmentCare subreport is fed by the care-type-wise procedure.
        /// </summary>
        public DataTable FetchClaimTopAilmentCare(string PolicyId)
        {
            var ds = new DataSet();
            string query = "sSupport.pRptClaimTopAilmentCareTypeWise";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rPolicyId", System.Data.SqlDbType.Int,  PolicyId)});

            return ds.Tables[0];
        }

        /// <summary>
        /// The ClaimTopAilmentRelationship subreport is fed by the relation-wise procedure.
        /// </summary>
        public DataTable FetchClaimTopAilmentRelationship(string PolicyId)
        {
            var ds = new DataSet();
            string query = "sSupport.pRptClaimTopAilmentRelationWise";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rPolicyId", System.Data.SqlDbType.Int,  PolicyId)});

            return ds.Tables[0];
        }

        //[232] HEALTHY CARD-GENERAL REPORT
        public DataTable FetchHealthCardGeneral(string ExaminationIdText)
        {
            var ds = new DataSet();
            // The examination fetches bind @rExaminationId as BigInt, so the key from the
            // subreport parameter has to fit a 64-bit integer.
            string query = "sExamination.pRptGetHealthCardSubGeneralParameters";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt,  ExaminationIdText)});

            return ds.Tables[0];
        }

        /// <summary>
        /// Feeds the EmploymentDetail subreport, keyed by examination ID.
        /// </summary>
        public DataTable FetchHealthCardEmployment(string ExaminationIdText)
        {
            var ds = new DataSet();
            string query = "[sExamination].[pRptGetHealthCardEmploymentDetail]";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt,  ExaminationIdText)});

            return ds.Tables[0];
        }

        //[232] HEALTHY CARD-TEST REPORT
        public DataTable FetchHealthCardFullTestSub(string ExaminationIdText)
        {
            var ds = new DataSet();
            // Feeds the HealthCardFullTestSub subreport through the "HealthCardFull_Test" data
            // source.
            string query = "sExamination.pRptGetHealthCardSubTestsParameters";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt,  ExaminationIdText)});

            return ds.Tables[0];
        }
        //[238] HEALTHY CARD-PULMANARY-RESULT REPORT
        public DataTable FetchPulmonaryResult(string ExaminationIdText)
        {
            var ds = new DataSet();
            // Feeds the PulmanaryResult subreport through the "PulmonaryResult" data source.
            string query = "sExamination.pRptPulmonaryResult";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt,  ExaminationIdText)});

            return ds.Tables[0];
        }

        //[233] AUDIOMETRY- REPORT
        public DataTable FetchAudiometry(string ExaminationIdText)
        {
            var ds = new DataSet();
            // Shared by both audiometry subreport cases; returns the first table of the audiometry
            // procedure.
            string query = "sExamination.pRptAudiometrytest";
            ds = objC.QuerySQL(query, new[] {
                            objC.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt,  ExaminationIdText)});

            return ds.Tables[0];
        }
    }
}
