/*
 * Provides the data and messaging helpers the report pages call. It resolves a per-organisation
 * SQL Server connection string, runs stored procedures or SQL text over short-lived connections,
 * sends email through one of several transports, signs read links for Azure blobs and writes a
 * daily text log. Each database method opens its own connection from GetConnectionString, adds the
 * caller's parameters, runs with a 6000-second timeout and disposes everything before returning,
 * so no connection state carries over between calls. The email methods choose a transport from an
 * integer Flag and take every server, port and credential value as an argument. CreateEmailLog
 * reaches the database through CreateSMSLog and getDataSet, and the attachment mapping and
 * errorlog need HttpContext.Current, so they only work inside an ASP.NET request.
 */
namespace LordeFen.Report.Pages
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Configuration;
    using System.Net;
    using System.Net.Mail;
    using SendGrid;
    using SendGrid.Helpers.Mail;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Web;
    using System.IO;
    using System.Web.Script.Serialization;
    using System.Security.Policy;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Microsoft.Identity.Client;
    using Microsoft.WindowsAzure.Storage;
    using Microsoft.WindowsAzure.Storage.Blob;
    using System.Linq;
    using System.IO.Compression;

    /// <summary>
    /// Has no instance state besides the MaxMessageSizeInBytes constant, so a new instance can be
    /// made for each call; each call picks the database again from the session's OrgId.
    /// </summary>
    public class clConn
    {
        /// <summary>
        /// Limit for the Flag 4 MailKit paths. It is compared with the whole serialized MIME
        /// message (headers, both body parts and base64 attachments), not the raw file size. Base64
        /// grows data by a third, so a 1,600,000-byte file already encodes to about 2,133,000 bytes
        /// and goes over it.
        /// </summary>
        private const long MaxMessageSizeInBytes = 2000000;

        /// <summary>
        /// Get Connection String
        /// </summary>
        /// <returns></returns>
        public string GetConnectionString()
        {
            // Each organisation has its own connection string named by its OrgId. With no OrgId in
            // the session, the shared "BELTAVAN" entry is used. A missing entry makes the indexer
            // return null, and ToString then throws NullReferenceException.
            if ((SecuritySession.OrgId != null))
            {
                return System.Configuration.ConfigurationManager.ConnectionStrings[SecuritySession.OrgId].ToString();
            }
            else
            {
                return System.Configuration.ConfigurationManager.ConnectionStrings["BELTAVAN"].ToString();
            }
        }

        public static string GetAzureConnectionString()
        {
            // If the StorageConnection setting is absent, the indexer returns null and ToString
            // throws NullReferenceException; GetAzureFile catches this and returns an empty
            // string.
            return System.Configuration.ConfigurationManager.AppSettings["StorageConnection"].ToString();
        }

        /// <summary>
        /// Get SQL Param
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Type"></param>
        /// <param name="Size"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public System.Data.SqlClient.SqlParameter GetSqlParam(string Name, System.Data.SqlDbType Type, int Size, string Value)
        {
            System.Data.SqlClient.SqlParameter oSqlParam = null;

            // Size -1 picks the constructor without a size, so the provider sizes the parameter
            // from the value; any other number sets the declared length.
            if (Size == -1)
            {
                oSqlParam = new System.Data.SqlClient.SqlParameter(Name, Type);
                // Value is always a string. For non-character types such as Int, the provider
                // converts it when the command runs, so "42" works and a non-numeric string fails
                // at execution.
                oSqlParam.Value = Value;
               
                return oSqlParam;
            }
            else
            {
                oSqlParam = new System.Data.SqlClient.SqlParameter(Name, Type, Size);
                oSqlParam.Value = Value;
                return oSqlParam;
            }


        }

        /// <summary>
        /// Get SQL Param
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Type"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public System.Data.SqlClient.SqlParameter GetSqlParam(string Name, System.Data.SqlDbType Type, string Value)
        {
            System.Data.SqlClient.SqlParameter oSqlParam = null;

         
                // Behaves like the four-argument overload with Size -1: no declared size, and the
                // string Value is converted to Type when the command runs.
                oSqlParam = new System.Data.SqlClient.SqlParameter(Name, Type);
                oSqlParam.Value = Value;

                return oSqlParam;
            
           
        }

        /// <summary>
        /// Query Data Set
        /// </summary>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParamList"></param>
        /// <returns></returns>
        public DataSet QuerySQL(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            // Runs ProcedureName as a stored procedure and fills one DataTable per result set it
            // returns; a procedure with no SELECT gives a DataSet with no tables.
            DataSet oDataSet = new DataSet();

            try
            {
                using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(GetConnectionString()))
                {
                    using (SqlCommand cmd = new SqlCommand(ProcedureName, con))
                    {

                        cmd.CommandType = CommandType.StoredProcedure;

                        // 6000 seconds is 100 minutes before the command is cancelled with a
                        // timeout exception.
                        cmd.CommandTimeout = 6000;
                        if ((sqlParamList != null))
                        {
                            foreach (SqlParameter sqlParam in sqlParamList)
                            {
                                // The caller's SqlParameter objects are added as they are, and a
                                // SqlParameter can belong to only one parameter collection at a
                                // time. Build new parameters for each call, for example through
                                // GetSqlParam, instead of reusing an array.
                                cmd.Parameters.Add(sqlParam);
                            }
                        }

                        // SqlDataAdapter.Fill leaves an already open connection open, so the using
                        // block, not the adapter, closes it.
                        con.Open();
                        using (SqlDataAdapter adp = new SqlDataAdapter(cmd))
                        {
                            adp.Fill(oDataSet);
                        }

                    }
                }
                return oDataSet;
            }
            catch (Exception ex)
            {
                // Any connection, parameter or procedure error goes on to the caller; the using
                // blocks have already closed the connection by then.
                throw ex;
            }
        }

        /// <summary>
        /// Execute SQL
        /// </summary>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParamList"></param>
        public void ExecuteSQL(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            try
            {
                // Stored-procedure version of QueryExecuteSQL; the parameter rules are the same as
                // in QuerySQL.
                using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(GetConnectionString()))
                {
                    using (SqlCommand cmd = new SqlCommand(ProcedureName, con))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandTimeout = 6000;
                        if ((sqlParamList != null))
                        {
                            foreach (SqlParameter sqlParam in sqlParamList)
                            {
                                cmd.Parameters.Add(sqlParam);
                            }
                        }

                        con.Open();
                        // The affected-row count from ExecuteNonQuery is discarded, so the caller
                        // learns of a failure only through an exception.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Query ScalarSQL
        /// </summary>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParamList"></param>
        /// <returns></returns>
        public Object QueryScalarSQL(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            Object oScalarValue = null;
            try
            {
                using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(GetConnectionString()))
                {
                    using (SqlCommand cmd = new SqlCommand(ProcedureName, con))
                    {

                        cmd.CommandType = CommandType.StoredProcedure;

                        cmd.CommandTimeout = 6000;
                        if ((sqlParamList != null))
                        {
                            foreach (SqlParameter sqlParam in sqlParamList)
                            {
                                cmd.Parameters.Add(sqlParam);
                            }
                        }

                        con.Open();
                        // ExecuteScalar returns the first column of the first row. It gives null
                        // when there are no rows and DBNull.Value when that cell is NULL, so
                        // callers must check for both before casting.
                        oScalarValue = cmd.ExecuteScalar();
                    }
                }
                return oScalarValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Query Data Set
        /// </summary>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParamList"></param>
        /// <returns></returns>
        public DataSet QueryDataReader(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            // Takes the same arguments as QuerySQL but runs ProcedureName as SQL text
            // (CommandType.Text below). It returns a filled DataSet holding every result set, and
            // no data reader is handed to the caller.
            DataSet oDataSet = new DataSet();

            try
            {
                using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(GetConnectionString()))
                {
                    using (SqlCommand cmd = new SqlCommand(ProcedureName, con))
                    {

                        // Parameters bind by name to the @ placeholders in the text, so every
                        // parameter passed in must match a name used in that SQL.
                        cmd.CommandType = CommandType.Text;

                        cmd.CommandTimeout = 6000;
                        if ((sqlParamList != null))
                        {
                            foreach (SqlParameter sqlParam in sqlParamList)
                            {
                                cmd.Parameters.Add(sqlParam);
                            }
                        }

                        con.Open();
                        using (SqlDataAdapter adp = new SqlDataAdapter(cmd))
                        {
                            adp.Fill(oDataSet);
                        }

                    }
                }
                return oDataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Execute SQL
        /// </summary>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParamList"></param>
        public void QueryExecuteSQL(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            try
            {
                using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(GetConnectionString()))
                {
                    using (SqlCommand cmd = new SqlCommand(ProcedureName, con))
                    {
                        // Text mode, as in QueryDataReader: ProcedureName holds the SQL statement
                        // itself.
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandTimeout = 6000;
                        if ((sqlParamList != null))
                        {
                            foreach (SqlParameter sqlParam in sqlParamList)
                            {
                                cmd.Parameters.Add(sqlParam);
                            }
                        }

                        con.Open();
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Query ScalarSQL
        /// </summary>
        /// <param name="ProcedureName"></param>
        /// <param name="sqlParamList"></param>
        /// <returns></returns>
        public Object pQueryScalarSQL(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            // Text-mode version of QueryScalarSQL that does not throw. On any failure it logs and
            // returns the value held so far, which is null when Open or ExecuteScalar fails. A
            // null result therefore cannot tell a failed query from one that returned no rows.
            Object oScalarValue = null;
            try
            {
                using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(GetConnectionString()))
                {
                    using (SqlCommand cmd = new SqlCommand(ProcedureName, con))
                    {

						cmd.CommandType = CommandType.Text;

						cmd.CommandTimeout = 6000;
						if ((sqlParamList != null))
						{
							foreach (SqlParameter sqlParam in sqlParamList)
							{
								cmd.Parameters.Add(sqlParam);
							}						
						}



						con.Open();
                        oScalarValue = cmd.ExecuteScalar();
                    }
                }
                return oScalarValue;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the SQL text or the stack trace.
                errorlog("error-" + ex.Message);
                return oScalarValue;
            }
        }

        /// <summary>
        /// Uses the client-credentials flow: the application signs in with its own secret, no user
        /// signs in, and the .default scope asks for whatever Graph application permissions have
        /// been granted to clientId in tenantId. Each call builds a new client application, so each
        /// send requests its own token.
        /// </summary>
        private static string GetGraphAccessToken(string tenantId, string clientId, string clientSecret)
        {
            var app = ConfidentialClientApplicationBuilder
                .Create(clientId)
                .WithClientSecret(clientSecret)
                .WithAuthority($"https://login.microsoftonline.com/{tenantId}")
                .Build();

            var scopes = new[] { "https://graph.microsoft.com/.default" };

            // Blocks the calling thread until the token endpoint answers; a wrong tenant, client
            // or secret shows up here as an MSAL exception.
            var result = app.AcquireTokenForClient(scopes).ExecuteAsync().GetAwaiter().GetResult();
            return result.AccessToken;
        }


        /// <summary>
        /// Sends the external email.(Flag - 1 : Gmail, Flag - 2 : Outlook, Flag - 3 : For Send Grid,Flag -4 Outlook Send, Flag -5 O365 Graph Api)
        /// </summary>
        /// <param name="ToEmail">To email.</param>
        /// <param name="FromEmail">From email.</param>
        /// <param name="Subject">The subject.</param>
        /// <param name="MaiBody">The mai body.</param>
        /// <param name="strCC">The string cc.</param>
        /// <param name="strBcc">The string BCC.</param>
        /// <param name="Attachment">The attachment.</param>
        /// <param name="SendPassword">The send password.</param>
        /// <param name="IsEnable">if set to <c>true</c> [is enable].</param>
        /// <param name="Flag">The flag.</param>
        [STAThread]
        public void SendExternalEmail(int Flag, string ToEmail, string FromEmail, string Subject,
                                                string MaiBody, string strCC, string strBcc, string Attachment,string APIKey, string SecretKey, int SMTPPort, string SMTPServer, string SendPassword, Boolean IsEnable,string SendUserName)
        {

            var ToEmailNew = ToEmail;

            var FromEmailNew = FromEmail;

            // The System.Net.Mail message is built for every Flag, even though only the SMTP
            // branches send it. Its constructor parses FromEmail and ToEmail, so an empty or
            // malformed address throws here before any transport is chosen. ToEmail may hold
            // several comma-separated addresses.
            MailMessage mailMessage = new MailMessage(FromEmailNew, ToEmailNew);
            string strMessageBody = MaiBody;
            // The check compares with string.Empty, so callers skip CC by passing an empty string:
            // null passes this test and new MailAddress(null) throws. MailAddress parses exactly
            // one address.
            if (strCC != string.Empty)
            {
                mailMessage.CC.Add(new MailAddress(strCC));
            }

            if (strBcc != string.Empty)
            {
                mailMessage.Bcc.Add(new MailAddress(strBcc));
            }

            mailMessage.Subject = Subject;
            mailMessage.Body = strMessageBody;
            mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
            mailMessage.IsBodyHtml = true;
           
            // Attachment is a virtual path that is mapped to a disk path through the current
            // request, and the file is attached with the generic octet-stream media type.
            if (Attachment != String.Empty)
            {
                System.Net.Mail.Attachment m_Attachment =
                     new System.Net.Mail.Attachment(
                     System.Web.HttpContext.Current.Server.MapPath(Attachment),
                     System.Net.Mime.MediaTypeNames.Application.Octet);
                mailMessage.Attachments.Add(m_Attachment);
            }

            // Created for every Flag, but set up and used only by Flag 1 and the fallback branch.
            SmtpClient smtp = new SmtpClient(SMTPServer, SMTPPort);

            // Flag 1 signs in with the sender address as the user name and SendPassword as the
            // password; IsEnable turns SSL on or off.
            if (Flag == 1)
            {
               
                System.Net.NetworkCredential basicCredential = new System.Net.NetworkCredential(FromEmailNew, SendPassword);

                smtp.EnableSsl = IsEnable;
                smtp.UseDefaultCredentials = false;
                smtp.Credentials = basicCredential;
            }
            else if (Flag == 3)
            {
                // For Flag 3, SendPassword holds the SendGrid API key; SMTPServer and SMTPPort
                // play no part in this branch.
                SendGridClient client = new SendGridClient(SendPassword);
                EmailAddress from = new EmailAddress(FromEmailNew, "");
                string subject = Subject;
                string plainTextContent = "";
                string htmlContent = "";

                // Check if the message body contains HTML tags
                if (ContainsHtml(strMessageBody))
                {
                    // If body content is HTML, add to htmlContent
                    htmlContent = strMessageBody;
                }
                else
                {
                    // If body content is plain text, add to plainTextContent
                    plainTextContent = strMessageBody;
                }
                // Splits ToEmail on commas, drops empty pieces and trims each one, so "a, b,"
                // gives [a, b]. The first address goes into CreateSingleEmail and the rest are
                // added below; if nothing is left after splitting, toEmails[0] throws
                // ArgumentOutOfRangeException.
                List<string> toEmails = ToEmailNew.ToString()
                                 .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                 .Select(email => email.Trim())
                                 .ToList();
                var msg = MailHelper.CreateSingleEmail(from, new EmailAddress(toEmails[0]), subject, plainTextContent, htmlContent);


                for (int i = 1; i < toEmails.Count; i++)
                {
                    msg.AddTo(new EmailAddress(toEmails[i]));
                }

                // File.ReadAllBytes reads the Attachment path after mapping it against the site
                // root, as above.
                if (Attachment != String.Empty)
                {
                    // Read the attachment file into a byte array
                    byte[] attachmentBytes = File.ReadAllBytes(System.Web.HttpContext.Current.Server.MapPath(Attachment));

                    // Encode the attachment to Base64
                    string base64String = Convert.ToBase64String(attachmentBytes);

                    // Add the Base64-encoded attachment to the email
                    msg.AddAttachment(Path.GetFileName(Attachment), base64String);
                }

                // Waits on the send synchronously. SendGrid answers a successful submission with a
                // 2xx code such as 202, and any 4xx or 5xx status, for example 401 for a rejected
                // key, becomes an exception carrying that status.
                var response = client.SendEmailAsync(msg).GetAwaiter().GetResult();
                if ((int)response.StatusCode >= 400)
                {
                    throw new Exception("SendGrid send returned " + response.StatusCode);
                }


            }
            else if (Flag == 4)
            {
                // Flag 4 builds its own MimeKit message and sends it through MailKit, so the
                // MailMessage and SmtpClient prepared above play no part here.
                MimeKit.MimeMessage LocalmailMessage = new MimeKit.MimeMessage();
                LocalmailMessage.From.Add(new MimeKit.MailboxAddress("", FromEmailNew));
                var emailList = ToEmailNew.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var v in emailList)
                    LocalmailMessage.To.Add(new MimeKit.MailboxAddress("", v.Trim()));

                LocalmailMessage.Subject = Subject;

               

                // Create the text body part (plain text alternative for HTML)
                var plainTextPart = new MimeKit.TextPart("plain")
                {
                    Text = strMessageBody
                };

                // Create the HTML body part
                var htmlPart = new MimeKit.TextPart("html")
                {
                    Text = strMessageBody
                };

                // Combine both body parts in an "alternative" multipart
                var bodyAlternative = new MimeKit.Multipart("alternative");
                // Both alternatives get the same strMessageBody, so when the body is HTML the
                // plain part carries raw markup. By the multipart/alternative convention the last
                // part is preferred, which makes HTML the preferred version.
                bodyAlternative.Add(plainTextPart);
                bodyAlternative.Add(htmlPart);

                // Create a "mixed" multipart to combine the body and attachment
                var multipart = new MimeKit.Multipart("mixed");
                // The alternative body always comes first in the mixed container, with any
                // attachment after it.
                multipart.Add(bodyAlternative);

                // Add the attachment if it exists
                if (Attachment != string.Empty && !string.IsNullOrEmpty(System.Web.HttpContext.Current.Server.MapPath(Attachment)) && File.Exists(System.Web.HttpContext.Current.Server.MapPath(Attachment)))
                {
                    // The part takes the bare file name of the mapped path; calling
                    // Path.GetFileName a second time leaves that name unchanged.
                    var attachment = new MimeKit.MimePart("application", "octet-stream")
                    {
                        Content = new MimeKit.MimeContent(
                            File.OpenRead(System.Web.HttpContext.Current.Server.MapPath(Attachment)),
                            MimeKit.ContentEncoding.Default),
                        ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                        ContentTransferEncoding = MimeKit.ContentEncoding.Base64, // Ensure Base64 encoding
                        FileName = Path.GetFileName(Path.GetFileName(System.Web.HttpContext.Current.Server.MapPath(Attachment)))
                    };
                    multipart.Add(attachment);
                }

                // Set the message body
                LocalmailMessage.Body = multipart;

                // Compress the attachment if the message size exceeds the limit
                if (Attachment != string.Empty && !string.IsNullOrEmpty(System.Web.HttpContext.Current.Server.MapPath(Attachment)) && File.Exists(System.Web.HttpContext.Current.Server.MapPath(Attachment)))
                {
                    // Error check for message size
                    using (var messageSizeChecker = new MemoryStream())
                    {
                        // Serializes the whole message into memory only to measure it, so the full
                        // encoded message is held in RAM once before sending.
                        LocalmailMessage.WriteTo(messageSizeChecker);
                        long messageSize = messageSizeChecker.Length;

                        // Example: the body plus a 1,600,000-byte file encodes to more than
                        // 2,000,000 bytes, so the file is gzipped. A 1,000,000-byte file encodes
                        // to about 1,333,000 bytes and is sent as it is.
                        if (messageSize > MaxMessageSizeInBytes)
                        {
                            // A random name in the system temp folder keeps concurrent sends from
                            // writing to the same file.
                            string compressedFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".gz");

                            // Compress the file
                            using (FileStream fileStream = new FileStream(System.Web.HttpContext.Current.Server.MapPath(Attachment), FileMode.Open, FileAccess.Read))
                            using (FileStream compressedFileStream = new FileStream(compressedFilePath, FileMode.Create, FileAccess.Write))
                            using (GZipStream gzipStream = new GZipStream(compressedFileStream, CompressionMode.Compress))
                            {
                                // The using statements dispose in reverse order, so the GZipStream
                                // closes first and writes the gzip trailer. The temp file is
                                // complete only after this block ends.
                                fileStream.CopyTo(gzipStream);
                            }

                            // Create compressed attachment
                            var compressedAttachment = new MimeKit.MimePart("application", "x-gzip")
                            {
                                Content = new MimeKit.MimeContent(
                                    File.OpenRead(compressedFilePath),
                                    MimeKit.ContentEncoding.Default),
                                ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                                ContentTransferEncoding = MimeKit.ContentEncoding.Base64, // Ensure Base64 encoding
                                FileName = "attachment.gz"
                            };

                            // Replace original attachment with compressed one
                            multipart.Clear();
                            // After Clear, the container is rebuilt with the same body and only
                            // the gzip part, so the recipient gets one attachment named
                            // attachment.gz whatever the original file was called.
                            multipart.Add(bodyAlternative);
                            multipart.Add(compressedAttachment);
                        }
                    }
                }
                using (MailKit.Net.Smtp.SmtpClient smtpClient = new MailKit.Net.Smtp.SmtpClient())
                {
                    try
                    {
                        // Connect to the SMTP server using the security option for the port
                        if (SMTPPort == 587)
                        {
                            // Port 587 connects in plain text and upgrades with STARTTLS, and 465
                            // expects TLS from the first byte. Any other port uses MailKit's Auto
                            // option, which decides from the port and the server's capabilities.
                            smtpClient.Connect(SMTPServer, SMTPPort, MailKit.Security.SecureSocketOptions.StartTls);

                        }
                        else if (SMTPPort == 465)
                        {
                            smtpClient.Connect(SMTPServer, SMTPPort, MailKit.Security.SecureSocketOptions.SslOnConnect);
                        }
                        else
                        {
                            smtpClient.Connect(SMTPServer, SMTPPort, MailKit.Security.SecureSocketOptions.Auto);
                        }

                        // Authenticate using provided credentials
                        smtpClient.Authenticate(SendUserName, SendPassword);

                        // Send the email
                        smtpClient.Send(LocalmailMessage);

                        // Success is also written to errorlog with the recipient list, so the
                        // daily log records each Flag 4 send.
                        errorlog($"Email-{ToEmailNew}");
                    }
                    catch (Exception ex)
                    {
                        errorlog($"Email-{ToEmailNew}");
                        errorlog($"Flag-{Flag}");
                        errorlog("error-" + ex.Message);
                        // After logging, the exception goes on to the caller, and the finally
                        // block still disconnects first.
                        throw ex;
                    }
                    finally
                    {
                        // Disconnect(true) sends QUIT to the server before closing the socket.
                        smtpClient.Disconnect(true);
                    }
                }
            }
            else if (Flag == 5)
            {
                try
                {
                    errorlog($"Email (Graph) : Send Start");
                    // The arguments map by position: APIKey is the tenant id, SecretKey is the
                    // client id and SendPassword is the client secret.
                    var accessToken = GetGraphAccessToken(APIKey, SecretKey, SendPassword);
                    // Each Graph request built from this client gets the same bearer token through
                    // the delegate; the token is not refreshed during the call.
                    var graphClient = new Microsoft.Graph.GraphServiceClient(new Microsoft.Graph.DelegateAuthenticationProvider((request) =>
                    {
                        request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
                        return System.Threading.Tasks.Task.CompletedTask;
                    }));


                    // Graph always receives the body as HTML, with no ContainsHtml check, and gets
                    // ToEmail split on commas and trimmed.
                    var message = new Microsoft.Graph.Message
                    {
                        Subject = Subject,
                        Body = new Microsoft.Graph.ItemBody
                        {
                            ContentType = Microsoft.Graph.BodyType.Html,
                            Content = strMessageBody
                        },
                        ToRecipients = ToEmail.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                            .Select(e => new Microsoft.Graph.Recipient
                                            {
                                                EmailAddress = new Microsoft.Graph.EmailAddress { Address = e.Trim() }
                                            }).ToList()
                    };

                    // Optional CC
                    if (!string.IsNullOrEmpty(strCC))
                    {
                        message.CcRecipients = strCC.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                                    .Select(e => new Microsoft.Graph.Recipient
                                                    {
                                                        EmailAddress = new Microsoft.Graph.EmailAddress { Address = e.Trim() }
                                                    }).ToList();
                    }

                    // Optional Bcc
                    if (!string.IsNullOrEmpty(strBcc))
                    {
                        message.BccRecipients = strBcc.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                                      .Select(e => new Microsoft.Graph.Recipient
                                                      {
                                                          EmailAddress = new Microsoft.Graph.EmailAddress { Address = e.Trim() }
                                                      }).ToList();
                    }

                    // Optional attachment
                    if (!string.IsNullOrEmpty(Attachment))
                    {
                        // Attachment is mapped through the request as in the SMTP path. A
                        // directory attaches each file directly inside it but not its subfolders,
                        // and a file attaches itself. A path that is neither attaches nothing and
                        // leaves the attachment collection empty.
                        message.Attachments = new Microsoft.Graph.MessageAttachmentsCollectionPage();
                        string attachmentPath = System.Web.HttpContext.Current.Server.MapPath(Attachment);

                        if (Directory.Exists(attachmentPath))
                        {
                            foreach (var file in Directory.GetFiles(attachmentPath))
                            {
                                message.Attachments.Add(new Microsoft.Graph.FileAttachment
                                {
                                    ODataType = "#microsoft.graph.fileAttachment",
                                    Name = Path.GetFileName(file),
                                    ContentBytes = File.ReadAllBytes(file)
                                });
                            }
                        }
                        else if (File.Exists(attachmentPath))
                        {
                            message.Attachments.Add(new Microsoft.Graph.FileAttachment
                            {
                                ODataType = "#microsoft.graph.fileAttachment",
                                Name = Path.GetFileName(attachmentPath),
                                ContentBytes = File.ReadAllBytes(attachmentPath)
                            });
                        }
                    }

                    // Sends from the FromEmail mailbox; false means no copy is saved to its Sent
                    // Items.
                    graphClient.Users[FromEmail]
                        .SendMail(message, false)
                        .Request()
                        .PostAsync().GetAwaiter().GetResult();
                    errorlog($"Email (Graph) : Send End");

                }
                catch (Exception ex)
                {
                    // The full error text is logged but not rethrown, so a failed Graph send
                    // returns normally to the caller.
                    errorlog($"Email (Graph) : Error - {ex.ToString()}");
                }

            }
            else
            {
                // Every Flag other than 1, 3, 4 and 5, including 2, ends up here, and APIKey and
                // SecretKey become the SMTP user name and password.
                smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                smtp.EnableSsl = IsEnable;
                smtp.UseDefaultCredentials = false;
                smtp.Credentials = new NetworkCredential(APIKey, SecretKey);
            }
            try
            {
                // Flags 3, 4 and 5 have already sent or failed inside their own branches, so only
                // the SMTP-configured flags reach smtp.Send.
                if (Flag != 4 && Flag != 3 && Flag != 5)
                {
                    smtp.Send(mailMessage);
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

        }

        /// <summary>
        /// List-based version of SendExternalEmail, in which each Attachment entry is a disk path
        /// used as it is, not a virtual path. Flags 1 and 2 send through System.Net.Mail, 3 through
        /// SendGrid, 4 through MailKit with per-file compression, and 5 through Graph. Any other
        /// Flag sends nothing and returns silently. Unlike the single-attachment method, the Graph
        /// branch rethrows after logging.
        /// </summary>
        [STAThread]
        public void SendExternalEmailWithMultipleAttahment(int Flag, string ToEmail, string FromEmail, string Subject,
                                               string MaiBody, string strCC, string strBcc, List<string> Attachment, string APIKey, string SecretKey, int SMTPPort, string SMTPServer, string SendPassword, Boolean IsEnable, string SendUserName)
        {

            var ToEmailNew = ToEmail;

            var FromEmailNew = FromEmail;

            string strMessageBody = MaiBody;

            // Only Flags 1 and 2 build a MailMessage here, so this version has no SMTP fallback
            // for other flags.
            if (Flag == 1 || Flag == 2)
            {
                using (SmtpClient smtp = new SmtpClient(SMTPServer, SMTPPort))
                {
                    MailMessage mailMessage = new MailMessage(FromEmailNew, ToEmailNew);

                    if (strCC != string.Empty)
                    {
                        mailMessage.CC.Add(new MailAddress(strCC));
                    }

                    if (strBcc != string.Empty)
                    {
                        mailMessage.Bcc.Add(new MailAddress(strBcc));
                    }

                    mailMessage.Subject = Subject;
                    mailMessage.Body = strMessageBody;
                    mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
                    mailMessage.IsBodyHtml = true;

                    if (Attachment != null)
                    {
                        foreach (string attachmentPath in Attachment)
                        {
                            // A path to a missing file is skipped silently and the send goes ahead
                            // without it.
                            if (File.Exists(attachmentPath))
                            {
                                System.Net.Mail.Attachment m_Attachment = new System.Net.Mail.Attachment(
                                    attachmentPath,
                                    System.Net.Mime.MediaTypeNames.Application.Octet);

                                // Set the attachment name explicitly
                                string attachmentName = Path.GetFileName(attachmentPath);
                                // Name sets the file name the recipient sees.
                                m_Attachment.Name = attachmentName;

                                mailMessage.Attachments.Add(m_Attachment);
                            }
                        }
                    }

                    if (Flag == 1)
                    {

                        System.Net.NetworkCredential basicCredential = new System.Net.NetworkCredential(FromEmailNew, SendPassword);

                        smtp.EnableSsl = IsEnable;
                        smtp.UseDefaultCredentials = false;
                        smtp.Credentials = basicCredential;
                    }
                    else
                    {
                        // Flag 2 uses APIKey and SecretKey as SMTP credentials, as the fallback
                        // branch of SendExternalEmail does.
                        smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                        smtp.EnableSsl = IsEnable;
                        smtp.UseDefaultCredentials = false;
                        smtp.Credentials = new NetworkCredential(APIKey, SecretKey);
                    }
                    try
                    {
                        smtp.Send(mailMessage);
                    }
                    catch (Exception ex)
                    {
                        throw (ex);
                    }
                    finally
                    {
                        // Disposing each attachment releases the file handles it holds, whether
                        // the send succeeded or threw.
                        foreach (var attachment in mailMessage.Attachments)
                        {
                            attachment.Dispose();
                        }
                    }
                }
            }
            // This is a separate if, not an else-if: after Flags 1 and 2 nothing in this chain
            // matches and the method ends.
            if (Flag == 3)
            {
                SendGridClient client = new SendGridClient(SendPassword);
                EmailAddress from = new EmailAddress(FromEmailNew, "");
                string subject = Subject;
                string plainTextContent = "";
                string htmlContent = "";

                if (ContainsHtml(strMessageBody))
                {
                    htmlContent = strMessageBody;
                }
                else
                {
                    plainTextContent = strMessageBody;
                }
                var toEmailAddresses = ToEmailNew.ToString()
                                    .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                    .Select(email => email.Trim())
                                    .ToList();

                var msg = MailHelper.CreateSingleEmail(from, new EmailAddress(toEmailAddresses[0]), subject, plainTextContent, htmlContent);



                for (int i = 1; i < toEmailAddresses.Count; i++)
                {
                    msg.AddTo(new EmailAddress(toEmailAddresses[i]));
                }



                // There is no null check on Attachment here, so Flag 3 needs a list, which may be
                // empty. Empty entries are skipped, but a path to a missing file makes
                // ReadAllBytes throw FileNotFoundException before anything is sent.
                foreach (var attachmentPath in Attachment)
                {
                    if (!string.IsNullOrEmpty(attachmentPath))
                    {
                        // Read the attachment file into a byte array
                        byte[] attachmentBytes = File.ReadAllBytes(attachmentPath);

                        // Encode the attachment to Base64
                        string base64String = Convert.ToBase64String(attachmentBytes);

                        // Add the Base64-encoded attachment to the email
                        msg.AddAttachment(Path.GetFileName(attachmentPath), base64String);
                    }
                }

                try
                {
                    // Same status rule as the single-attachment SendGrid path: any 4xx or 5xx
                    // response becomes an exception.
                    var response = client.SendEmailAsync(msg).GetAwaiter().GetResult();
                    if ((int)response.StatusCode >= 400)
                    {
                        throw new Exception("SendGrid send returned " + response.StatusCode);
                    }
                }
                catch (Exception ex)
                {
                    throw (ex);
                }
            }
            else if (Flag == 4)
            {
                // Builds the same plain/HTML alternative inside a mixed container as
                // SendExternalEmail, then attaches each listed file that exists.
                MimeKit.MimeMessage LocalmailMessage = new MimeKit.MimeMessage();
                LocalmailMessage.From.Add(new MimeKit.MailboxAddress("", FromEmailNew));
                var emailList = ToEmailNew.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var v in emailList)
                    LocalmailMessage.To.Add(new MimeKit.MailboxAddress("", v.Trim()));
                LocalmailMessage.Subject = Subject;



                // Create the text body part (plain text alternative for HTML)
                var plainTextPart = new MimeKit.TextPart("plain")
                {
                    Text = strMessageBody
                };

                // Create the HTML body part
                var htmlPart = new MimeKit.TextPart("html")
                {
                    Text = strMessageBody
                };

                // Combine both body parts in an "alternative" multipart
                var bodyAlternative = new MimeKit.Multipart("alternative");
                bodyAlternative.Add(plainTextPart);
                bodyAlternative.Add(htmlPart);

                // Create a "mixed" multipart to combine the body and attachment
                var multipart = new MimeKit.Multipart("mixed");
                multipart.Add(bodyAlternative);

                // Add the attachment if it exists
                if (Attachment != null)
                {
                    foreach (var attachmentPath in Attachment)
                    {
                        // Only non-empty paths to existing files become parts, each attached as
                        // octet-stream under its own file name.
                        if (!string.IsNullOrEmpty(attachmentPath) && File.Exists(attachmentPath))
                        {
                            var attachment = new MimeKit.MimePart("application", "octet-stream")
                            {
                                Content = new MimeKit.MimeContent(
                                    File.OpenRead(attachmentPath),
                                    MimeKit.ContentEncoding.Default),
                                ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                                ContentTransferEncoding = MimeKit.ContentEncoding.Base64, // Ensure Base64 encoding
                                FileName = Path.GetFileName(Path.GetFileName(attachmentPath))
                            };
                            multipart.Add(attachment);

                        }
                    }
                }
                // Set the message body
                LocalmailMessage.Body = multipart;

                // Compress the attachment if the message size exceeds the limit
                if (Attachment != null)
                {
                    // Checks the size once per attached file and serializes the whole message
                    // again each time, so earlier replacements count toward later checks.
                    foreach (var attachmentPath in Attachment)
                    {
                        if (!string.IsNullOrEmpty(attachmentPath) && File.Exists(attachmentPath))
                        {
                            // Error check for message size
                            using (var messageSizeChecker = new MemoryStream())
                            {
                                LocalmailMessage.WriteTo(messageSizeChecker);
                                long messageSize = messageSizeChecker.Length;

                                // Example: two 1,000,000-byte files encode to about 1,333,000
                                // bytes each, roughly 2,670,000 in all. On the first pass the
                                // first file is gzipped and swapped in. On the second pass the
                                // message is measured again, and the second file is compressed
                                // only if the total is still above 2,000,000.
                                if (messageSize > MaxMessageSizeInBytes)
                                {
                                    string compressedFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".gz");

                                    // Compress the file
                                    using (FileStream fileStream = new FileStream(attachmentPath, FileMode.Open, FileAccess.Read))
                                    using (FileStream compressedFileStream = new FileStream(compressedFilePath, FileMode.Create, FileAccess.Write))
                                    using (GZipStream gzipStream = new GZipStream(compressedFileStream, CompressionMode.Compress))
                                    {
                                        fileStream.CopyTo(gzipStream);
                                    }

                                    // Create compressed attachment
                                    var compressedAttachment = new MimeKit.MimePart("application", "x-gzip")
                                    {
                                        Content = new MimeKit.MimeContent(
                                        File.OpenRead(compressedFilePath),
                                        MimeKit.ContentEncoding.Default),
                                        ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                                        ContentTransferEncoding = MimeKit.ContentEncoding.Base64, // Ensure Base64 encoding
                                        FileName = "attachment.gz"
                                    };

                                    // Replace original attachment with compressed one
                                    var originalAttachment = multipart.OfType<MimeKit.MimePart>().FirstOrDefault(p => p.FileName == Path.GetFileName(attachmentPath));
                                    // The original part is found by its file name. Every
                                    // replacement is named attachment.gz, so a compressed part
                                    // never matches a later file's name; if no part matches, the
                                    // uncompressed attachment stays.
                                    if (originalAttachment != null)
                                    {
                                        // The replacement keeps the part's position in the mixed
                                        // container, so attachments stay in their original order.
                                        multipart[multipart.IndexOf(originalAttachment)] = compressedAttachment;
                                    }
                                }
                            }
                        }
                    }
                }
                using (MailKit.Net.Smtp.SmtpClient smtpClient = new MailKit.Net.Smtp.SmtpClient())
                {
                    try
                    {

                        // Same port rule as SendExternalEmail: 587 uses STARTTLS, 465 uses
                        // implicit TLS, and any other port uses Auto.
                        if (SMTPPort == 587)
                        {
                            smtpClient.Connect(SMTPServer, SMTPPort, MailKit.Security.SecureSocketOptions.StartTls);

                        }
                        else if (SMTPPort == 465)
                        {
                            smtpClient.Connect(SMTPServer, SMTPPort, MailKit.Security.SecureSocketOptions.SslOnConnect);
                        }
                        else
                        {
                            smtpClient.Connect(SMTPServer, SMTPPort, MailKit.Security.SecureSocketOptions.Auto);
                        }

                        // Authenticate using provided credentials
                        smtpClient.Authenticate(SendUserName, SendPassword);

                        // Send the email
                        smtpClient.Send(LocalmailMessage);

                        errorlog($"Email-{ToEmailNew}");
                    }
                    catch (Exception ex)
                    {
                        errorlog($"Email-{ToEmailNew}");
                        errorlog($"Flag-{Flag}");
                        errorlog("error-" + ex.Message);
                        throw ex;
                    }
                    finally
                    {
                        smtpClient.Disconnect(true);
                    }
                }
            }
            else if (Flag == 5)
            {
                try
                {

                    errorlog($"Email (Graph) : Send Start");
                    // Same mapping by position as the single-attachment method: APIKey is the
                    // tenant id, SecretKey the client id and SendPassword the secret.
                    var accessToken = GetGraphAccessToken(APIKey, SecretKey, SendPassword);
                    var graphClient = new Microsoft.Graph.GraphServiceClient(new Microsoft.Graph.DelegateAuthenticationProvider((request) =>
                    {
                        request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
                        return System.Threading.Tasks.Task.CompletedTask;
                    }));

                    var message = new Microsoft.Graph.Message
                    {
                        Subject = Subject,
                        Body = new Microsoft.Graph.ItemBody
                        {
                            ContentType = Microsoft.Graph.BodyType.Html,
                            Content = MaiBody
                        },
                        ToRecipients = ToEmail.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                            .Select(e => new Microsoft.Graph.Recipient
                                            {
                                                EmailAddress = new Microsoft.Graph.EmailAddress { Address = e.Trim() }
                                            }).ToList()
                    };

                    // Because the check is IsNullOrWhiteSpace, a CC made only of spaces is
                    // skipped, and a comma list gives one recipient per address.
                    if (!string.IsNullOrWhiteSpace(strCC))
                    {
                        message.CcRecipients = strCC.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                                    .Select(e => new Microsoft.Graph.Recipient
                                                    {
                                                        EmailAddress = new Microsoft.Graph.EmailAddress { Address = e.Trim() }
                                                    }).ToList();
                    }

                    if (!string.IsNullOrWhiteSpace(strBcc))
                    {
                        message.BccRecipients = strBcc.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                                      .Select(e => new Microsoft.Graph.Recipient
                                                      {
                                                          EmailAddress = new Microsoft.Graph.EmailAddress { Address = e.Trim() }
                                                      }).ToList();
                    }


                    // The attachment collection is created only when the list has entries. Files
                    // that do not exist are skipped, so a list of missing files sends the email
                    // with an empty attachment collection.
                    if (Attachment != null && Attachment.Count > 0)
                    {
                        message.Attachments = new Microsoft.Graph.MessageAttachmentsCollectionPage();

                        foreach (var filePath in Attachment)
                        {
                            if (!string.IsNullOrWhiteSpace(filePath) && System.IO.File.Exists(filePath))
                            {
                                message.Attachments.Add(new Microsoft.Graph.FileAttachment
                                {
                                    ODataType = "#microsoft.graph.fileAttachment",
                                    Name = System.IO.Path.GetFileName(filePath),
                                    ContentBytes = System.IO.File.ReadAllBytes(filePath)
                                });
                            }
                        }
                    }

                    graphClient.Users[FromEmail]
                        .SendMail(message, false)
                        .Request()
                        .PostAsync().GetAwaiter().GetResult();

                    errorlog($"Email (Graph) : Send End");
                }
                catch (Exception ex)
                {
                    errorlog($"Email (Graph) : Error - {ex.ToString()}");
                    // A bare throw rethrows the original exception unchanged after logging, so
                    // callers of this version do see Graph failures.
                    throw;
                }
            }
        }

        /// <summary>
        /// Decides HTML versus plain text for SendGrid by looking for anything shaped like a tag: a
        /// &lt; followed by at least one character other than &gt; and then a &gt;. "Hello
        /// &lt;b&gt;x&lt;/b&gt;" matches, and so does "a &lt; b and c &gt; d", while "&lt;&gt;" and
        /// text without angle brackets do not. Null, empty and whitespace-only input return false.
        /// </summary>
        public static bool ContainsHtml(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return false;

            // Regular expression to check for HTML tags
            Regex htmlRegex = new Regex("<[^>]+>");
            return htmlRegex.IsMatch(input);
        }

        /// <summary>
        /// Returns a read-only link to a blob in the lordefencontainer container, made of the
        /// blob's URI with a shared access signature appended. The signature is computed locally
        /// from the account key in the storage connection string, without checking that the blob
        /// exists, so a wrong filePath still gives a URL that only fails when opened. Any failure
        /// returns string.Empty after writing the message to the console.
        /// </summary>
        public static string GetAzureFile(string filePath)
        {
            try
            {
                CloudStorageAccount cloudStorageAccount = CloudStorageAccount.Parse(GetAzureConnectionString());
                CloudBlobClient cloudBlobClient = cloudStorageAccount.CreateCloudBlobClient();
                CloudBlobContainer container = cloudBlobClient.GetContainerReference("lordefencontainer");
                CloudBlockBlob blockBlob = container.GetBlockBlobReference(filePath);
                // The link grants read access only and expires one hour after it is created,
                // measured in UTC.
                string sasToken = blockBlob.GetSharedAccessSignature(new SharedAccessBlobPolicy
                {
                    Permissions = SharedAccessBlobPermissions.Read,
                    SharedAccessExpiryTime = DateTime.UtcNow.AddHours(1) // URL expires in 1 hour
                });
                // The signature string is appended directly to the blob URI to form a single URL.
                string sasUrl = blockBlob.Uri?.ToString() + sasToken;
                return sasUrl;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error generating SAS URL: " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Get Dataset object from result set of Stored Procedure
        /// </summary>
        /// <param name="ProcedureName">Name of Stored Procedure</param>
        /// <param name="sqlParamList">Objects of type SqlParameter</param>
        /// <returns>Returns DataSet object of the stored procedure results</returns>
        /// <remarks></remarks>
        /// 
        public DataSet getDataSet(string ProcedureName, params SqlParameter[] sqlParamList)
        {
            // Queries a stored procedure like QuerySQL, but has no catch block and copies the
            // parameters instead of reusing them: each one is recreated through AddWithValue from
            // its name and value only.
            DataSet ds = new DataSet();
            using (SqlConnection oSqlConn = new SqlConnection(GetConnectionString()))
            {
                if (oSqlConn.State == ConnectionState.Closed)
                {
                    oSqlConn.Open();
                }
                using (SqlCommand cmd = new SqlCommand(ProcedureName, oSqlConn))
                {
                  
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandTimeout = 6000;

                        // An empty array is treated the same as null, and the command runs with no
                        // parameters.
                        if (sqlParamList != null && sqlParamList.Length != 0)
                        {
                            foreach (SqlParameter sqlParam in sqlParamList)
                            {
                                // AddWithValue infers the SQL type from the value, so the
                                // SqlDbType and Size set by GetSqlParam are dropped and a string
                                // value goes as nvarchar even when Int was asked for. Because
                                // copies are added, the caller's parameter objects stay free for
                                // reuse.
                                cmd.Parameters.AddWithValue(sqlParam.ParameterName, sqlParam.Value);
                            }
                        }

                       
                        using (SqlDataAdapter adp = new SqlDataAdapter(cmd))
                        {
                            adp.Fill(ds);
                        }
                    
                }

            }

            return ds;
        }



        /// <summary>
        /// Get Dataset async object from result set of Stored Procedure
        /// </summary>
        /// <param name="ProcedureName">Name of Stored Procedure</param>
        /// <param name="_commandType">Type of the command</param>
        /// <param name="sqlParamList">Objects of type SqlParameter</param>
        /// <returns>Returns DataSet object of the stored procedure results</returns>
        /// <remarks></remarks>
        /// 
        public async Task<DataSet> getDataSetAsync(string ProcedureName, CommandType _commandType,params SqlParameter[] sqlParamList)
        {
            // Copies parameters the same way as getDataSet, but the caller chooses the
            // CommandType, so ProcedureName may be a procedure name or SQL text.
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection con = new SqlConnection(GetConnectionString()))
                {
                    if (con.State == ConnectionState.Closed)
                    {
                        // The connection opens synchronously; only Fill is moved off the calling
                        // thread.
                        con.Open();
                    }
                    using (SqlCommand cmd = new SqlCommand(ProcedureName, con))
                    {
                        cmd.CommandType= _commandType;
                        cmd.CommandTimeout = 6000;

                        if (sqlParamList != null && sqlParamList.Length != 0)
                        {
                            foreach (SqlParameter sqlParam in sqlParamList)
                            {
                                cmd.Parameters.AddWithValue(sqlParam.ParameterName, sqlParam.Value);
                            }
                        }


                        using (SqlDataAdapter ada = new SqlDataAdapter(cmd))
                        {
                            // Fill runs on a thread-pool thread, and awaiting it inside the using
                            // blocks keeps the connection, command and adapter alive until it
                            // finishes. The DataSet is filled in place and Fill's row count is
                            // discarded.
                            await Task.Run(() =>
                            {
                                return ada.Fill(ds);
                            });
                        }
                    }

                }
            }
            catch
            {
                // Rethrows the exception unchanged; the catch adds no handling of its own.
                throw;
            }

            return ds;
        }

        /// <summary>
        /// Records one sent email as a single AlertLog row: it builds a small XML document and
        /// passes it with OrgId to CreateSMSLog, and the DataSet that comes back is not used here.
        /// A null EmailId, MsgText or Subject throws NullReferenceException on its ToString call.
        /// </summary>
        [STAThread]
        public void CreateEmailLog(string EmailId, String MsgText, string Subject, string SourceEvent, int EventId, int OrgId, string UserId)
        {
            DataSet ds = new DataSet();
            StringBuilder strXML = new StringBuilder();

            strXML.Append("<Table>");
            strXML.Append("<AlertLog>");
            strXML.Append("<ContactId>" + EmailId.ToString() + "</ContactId>");
            // Escaping stops markup in the message from opening new elements: a body "<b>Hi</b>"
            // is stored as "#lt;b#gt;Hi#lt;/b#gt;".
            strXML.Append("<AlertMessage>" + ReplaceSpecialCharstatic(MsgText.ToString()) + "</AlertMessage>");

            strXML.Append("<AlertSubject>" + ReplaceSpecialCharstatic(Subject.ToString()) + "</AlertSubject>");

            // StatusId and AlertModeId are fixed numbers written as text, and ResultMessage and
            // SMSType are written empty.
            strXML.Append("<StatusId>" + 0.ToString() + "</StatusId>");
            strXML.Append("<ResultMessage>" + string.Empty + "</ResultMessage>");
            strXML.Append("<SMSType></SMSType>");
            strXML.Append("<SourceEvent>" + SourceEvent + "</SourceEvent>");
            strXML.Append("<EventId>" + EventId.ToString() + "</EventId>");
            strXML.Append("<AlertModeId>" + 1.ToString() + "</AlertModeId>");
            strXML.Append("<CreatedUserId>" + UserId + "</CreatedUserId>");

            strXML.Append("</AlertLog>");

            strXML.Append("</Table>");


            // GetConnectionString picks the database from the session's OrgId; the OrgId argument
            // only goes in as the @rOrgId parameter.
            ds = CreateSMSLog(strXML.ToString(), OrgId);
        }

        /// <summary>
        /// Calls sAlert.pAlertLogAdd with the XML and the organisation id. Because it goes through
        /// getDataSet, both parameters are sent as nvarchar: AddWithValue retypes the Int parameter
        /// from its string value.
        /// </summary>
        public DataSet CreateSMSLog(String XML, int OrgId)
        {
            DataSet ds = new DataSet();
            string SpName = "sAlert.pAlertLogAdd";
            try
            {
                ds = getDataSet(SpName, GetSqlParam("@rXML", SqlDbType.NVarChar, XML), GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
            }
            catch (Exception ex)
            {
                // Errors from getDataSet go straight on to the caller.
                throw (ex);
            }
            return ds;
        }

        /// <summary>
        /// Replaces the five XML-special characters with #-prefixed tokens, not real XML entities:
        /// it's "A&amp;B" becomes it#39;s #quot;A#amp;B#quot;. No token contains a replaced
        /// character, so the order of the calls does not change the result. Null input throws
        /// NullReferenceException.
        /// </summary>
        private string ReplaceSpecialCharstatic(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");

            return str;
        }

        /// <summary>
        /// Turns each row into an object mapping column name to value, then removes every [ and ]
        /// from the JSON text. One row gives a bare object such as {"Id":1}, two rows give
        /// {"Id":1},{"Id":2} with no enclosing array, and an empty table gives an empty string.
        /// </summary>
        public string DataTableToJSON(DataTable table)
        {
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            // Setting Int32.MaxValue lifts the serializer's default length limit, so large tables
            // do not throw during serialization.
            jsSerializer.MaxJsonLength = Int32.MaxValue;
            List<Dictionary<string, object>> objresult = new List<Dictionary<string, object>>();
            Dictionary<string, object> objrow;
            foreach (DataRow dr in table.Rows)
            {
                objrow = new Dictionary<string, object>();
                foreach (DataColumn col in table.Columns)
                {
                    objrow.Add(col.ColumnName, dr[col]);
                }
                objresult.Add(objrow);
            }

            return jsSerializer.Serialize(objresult).Replace("[", "").Replace("]", "");

        }

        /// <summary>
        /// Converts rows the same way as DataTableToJSON but returns the full JSON array: [] for an
        /// empty table and [{"Id":1},{"Id":2}] for two rows. DateTime values come out in
        /// JavaScriptSerializer's "\/Date(...)\/" form.
        /// </summary>
        public string DataTableToJSONArray(DataTable table)
        {
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            jsSerializer.MaxJsonLength = Int32.MaxValue;
            List<Dictionary<string, object>> objresult = new List<Dictionary<string, object>>();
            Dictionary<string, object> objrow;
            foreach (DataRow dr in table.Rows)
            {
                objrow = new Dictionary<string, object>();
                foreach (DataColumn col in table.Columns)
                {
                    objrow.Add(col.ColumnName, dr[col]);
                }
                objresult.Add(objrow);
            }

            return jsSerializer.Serialize(objresult);

        }
        /// <summary>
        /// Packs an organisation id and a per-organisation id into one long: orgId 12 and id 345
        /// give 12,000,000,345. The result stays unique only while id is below 1,000,000,000. An
        /// orgId above about 9,223,372,036 overflows long, which wraps silently unless the build
        /// turns on overflow checking.
        /// </summary>
        public long GetBigIntIdForOrg(long orgId, long id)
        {
            return orgId * 1000000000 + id;
        }

        /// <summary>
        /// Appends a timestamped block to a daily text file in the site's ExceptionDetailsFile
        /// folder, creating the folder and the file when they are absent. Every exception,
        /// including a call outside a web request where HttpContext.Current is null, is caught
        /// here, so logging never interrupts the caller.
        /// </summary>
        public void errorlog(string textlog)
        {
            string breakLine = System.Environment.NewLine + System.Environment.NewLine;

            try
            {
                // A live request is needed to map this virtual folder to a disk path.
                string logfilepath = System.Web.HttpContext.Current.Server.MapPath("/ExceptionDetailsFile/");
                if (!Directory.Exists(logfilepath))
                {
                    Directory.CreateDirectory(logfilepath);
                }
                // The file name is the day in ddMMyyyy form followed by _log.txt, so a new file
                // starts each day by the server's local date.
                logfilepath = logfilepath + DateTime.Today.ToString("ddMMyyyy") + "_log.txt";

                if (!File.Exists(logfilepath))
                {
                    File.Create(logfilepath).Dispose();
                }

                // Each entry is a header line with the local time, a dashed separator, the text
                // and an End marker.
                using (StreamWriter stw = File.AppendText(logfilepath))
                {
                    stw.WriteLine("-----------Log Details on  " + DateTime.Now.ToString() + "-----------------");

                    stw.WriteLine("-------------------------------------------------------------------------------------");
                    stw.WriteLine(textlog);

                    stw.WriteLine("--------------------------------*End*------------------------------------------");
                    stw.Flush();
                    stw.Close();
                }
            }
            catch (Exception ex2)
            {
                // A logging failure ends here with nothing written.
                ex2.ToString();
            }
        }
    }
}
