/*
 * Sends one HTML email through one of five transports chosen by an integer flag: System.Net.Mail
 * SMTP with sender-password credentials (1) or key/secret credentials (2), the SendGrid API (3),
 * MailKit SMTP (4), or Microsoft Graph (5). The method first passes the body through
 * ReverseReplaceSpecialChar. Each branch then parses comma-separated recipient strings, optionally
 * attaches one file or every top-level file in a folder, and sends. Errors raised by the send
 * calls are logged through Serilog rather than rethrown, except in the SendGrid branch, which has
 * no try block.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Net;
using System.Data;
using System.Net.Security;
using System.Net.Sockets;
using System.Threading.Tasks;
using MailKit.Net.Smtp;
using SendGrid;
using SendGrid.Helpers.Mail;
using Microsoft.Graph;
using System.Net.Http.Headers;
using System.Net.Http;
using MimeKit;
using Serilog;
using Microsoft.Identity.Client;
using System.IO;
namespace LordeFen.Infrastructure.Component.Alert.AlertProcessor
{
    public partial class SendAlertRecipient 
    {
        /// <summary>
        /// Flag decides which other parameters are read. Flag 1 authenticates with
        /// FromEmail/SendPassword. Flag 2 uses APIKey/SecretKey. Flag 3 uses SendPassword as the
        /// SendGrid key. Flag 4 uses SendUsername/SendPassword. Flag 5 hands APIKey, SecretKey and
        /// SendPassword to GetGraphTokenAsync. Any other Flag value sends nothing and returns
        /// normally. strCC and strBcc are read only by flags 1, 2 and 5.
        /// </summary>
        public async Task SendEmailGraph(string ToEmail, string FromEmail, string MaiBody, int Flag = 0, string SMTPServer = "", int SMTPPort = 0, string strCC = "", string strBcc = "", string Subject = "", string Attachment = "", bool isFolder = false, string SendPassword = "", bool isSSl = false, string APIKey = "", string SecretKey = "", string SendUsername = "")
        {
            IPAddress ipp = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork);
            // The body is converted once, before branching, so every transport sends the converted
            // text.
            MaiBody = ReverseReplaceSpecialChar(MaiBody);
            // Flags 1 and 2 share message building and differ only in how the SmtpClient is
            // configured below.
            if (Flag == 1 || Flag == 2)
            {
                using (var emailClient = new System.Net.Mail.SmtpClient(SMTPServer, SMTPPort))
                using (var message = new MailMessage(FromEmail, ToEmail))
                {
                    if (strCC != string.Empty)
                    {
                        var cc = strCC.Split(',');
                        for (int i = 0; i < cc.Length; i++)
                        {
                            if (!string.IsNullOrWhiteSpace(cc[i]))
                            {
                                message.CC.Add(new MailAddress(cc[i].Trim()));
                            }
                        }
                    }
                    if (strBcc != string.Empty)
                    {
                        var bcc = strBcc.Split(',');
                        for (int i = 0; i < bcc.Length; i++)
                        {
                            if (!string.IsNullOrWhiteSpace(bcc[i]))
                            {
                                message.Bcc.Add(new MailAddress(bcc[i].Trim()));
                            }
                        }
                    }
                    // The body is always marked as HTML here, whatever ContainsHtml would say
                    // about it.
                    message.Subject = Subject;
                    message.Body = MaiBody;
                    message.BodyEncoding = System.Text.Encoding.UTF8;
                    message.IsBodyHtml = true;
                    if (Attachment != string.Empty)
                    {
                        // With isFolder set, a path that is not an existing directory adds no
                        // attachment and raises no error. Directory.GetFiles lists only top-level
                        // files, not subfolders.
                        if (isFolder)
                        {
                            if (System.IO.Directory.Exists(Attachment))
                            {
                                // Attach all files from the folder
                                var files = System.IO.Directory.GetFiles(Attachment);
                                foreach (var file in files)
                                {
                                    // Path.Combine(Attachment, GetFileName(file)) rebuilds the
                                    // same full path GetFiles returned. Every file is labelled
                                    // application/octet-stream.
                                    var attachment = new System.Net.Mail.Attachment(System.IO.Path.Combine(Attachment, System.IO.Path.GetFileName(file)), "application/octet-stream");
                                    message.Attachments.Add(attachment);
                                }
                            }
                        }
                        else
                        {
                            // The single-file path is not checked for existence. A missing file
                            // throws here, before the try, so the exception reaches the caller.
                            var attachment = new System.Net.Mail.Attachment(Attachment, "application/octet-stream");
                            message.Attachments.Add(attachment);
                        }
                    }

                    // Setting up credentials and SMTP configuration
                    if (Flag == 1)
                    {
                        // Flag 1 logs in as the sender address itself, using SendPassword.
                        var credentials = new NetworkCredential(FromEmail, SendPassword);
                        emailClient.EnableSsl = isSSl;
                        emailClient.UseDefaultCredentials = false;
                        emailClient.Credentials = credentials;
                    }
                    else
                    {
                        // Flag 2 uses APIKey and SecretKey as the SMTP username and password.
                        emailClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                        emailClient.EnableSsl = isSSl;
                        emailClient.UseDefaultCredentials = false;
                        emailClient.Credentials = new NetworkCredential(APIKey, SecretKey);
                    }

                    try
                    {
                        // Sending the email
                        Log.Error("Email : Send Start");

                        // Send start and end markers are written at Error level, the same level as
                        // real failures.
                        await emailClient.SendMailAsync(message);
                        Log.Error("Email : Send end");
                    }
                    catch (Exception Ex)
                    {
                        // A send failure is only logged, so the returned task still completes
                        // successfully.
                        Log.Error("Email : Error -----" + Ex.ToString(), Ex.Message);
                    }
                    finally
                    {
                        // Disposing the attachments releases the file handles that
                        // Attachment(path) opened.
                        foreach (var attachment in message.Attachments)
                        {
                            attachment.Dispose();
                        }
                        message.Dispose();
                    }
                }
            }
            else if (Flag == 3)
            {
                // SendPassword doubles as the SendGrid API key in this branch.
                var apiKey = SendPassword;
                var client = new SendGridClient(apiKey);

                var from = new SendGrid.Helpers.Mail.EmailAddress(FromEmail, "");
                var subject = Subject;
                var plainTextContent = "";
                var htmlContent = "";
                // ContainsHtml puts the body into exactly one of the two content fields, and the
                // other stays an empty string.
                if (ContainsHtml(MaiBody))
                {
                    htmlContent = MaiBody;
                }
                else
                {
                    plainTextContent = MaiBody;
                }

                Log.Error("Email : Send Start");

                var toEmails = ToEmail.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                var tos = toEmails.Select(email => new SendGrid.Helpers.Mail.EmailAddress(email.Trim())).ToList();

                var msg = MailHelper.CreateSingleEmailToMultipleRecipients(from, tos, subject, plainTextContent, htmlContent);

                if (Attachment != string.Empty)
                {
                    if (isFolder)
                    {
                        if (System.IO.Directory.Exists(Attachment))
                        {
                            // Files are read fully into memory and base64-encoded, as SendGrid
                            // attachments require. A nonexistent folder adds nothing.
                            var files = System.IO.Directory.GetFiles(Attachment);
                            foreach (var file in files)
                            {
                                var fileBytes = await System.IO.File.ReadAllBytesAsync(file);
                                var fileString = Convert.ToBase64String(fileBytes);
                                msg.AddAttachment(System.IO.Path.GetFileName(file), fileString);
                            }
                        }
                    }
                    else
                    {
                        // No existence check here either, so ReadAllBytesAsync throws for a
                        // missing file.
                        var fileBytes = await System.IO.File.ReadAllBytesAsync(Attachment);
                        var fileString = Convert.ToBase64String(fileBytes);
                        msg.AddAttachment(System.IO.Path.GetFileName(Attachment), fileString);
                    }
                }

                msg.AddTos(tos);

                // This branch has no try/catch. File-read and send exceptions propagate to the
                // caller, and the response object is not inspected.
                await client.SendEmailAsync(msg);

                Log.Error("Email : Send end");
            }
            else if (Flag == 4)
            {
                // The MIME tree built below is multipart/mixed, holding a multipart/alternative
                // body followed by one part per attachment.
                var message = new MimeMessage();
                message.From.Add(new MailboxAddress("", FromEmail));
                foreach (var email in ToEmail.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    message.To.Add(new MailboxAddress("", email.Trim()));
                }
                message.Subject = Subject;

                // The plain and HTML alternatives carry the identical body string, and the mail
                // client chooses which to render.
                var textPart = new TextPart("plain")
                {
                    Text = MaiBody
                };
                
                var htmlPart = new TextPart("html")
                {
                    Text = MaiBody 
                };

                var bodyBuilder = new Multipart("alternative");
                bodyBuilder.Add(textPart);
                bodyBuilder.Add(htmlPart);
                var multipart = new Multipart("mixed");
                multipart.Add(bodyBuilder);

                if (Attachment != string.Empty)
                {
                    if (isFolder)
                    {
                        if (System.IO.Directory.Exists(Attachment))
                        {
                            // Attach all files from the folder
                            var files = System.IO.Directory.GetFiles(Attachment);
                            foreach (var file in files)
                            {
                                // Each file stream is opened immediately and left open until the
                                // message is disposed in the finally block below. Content is
                                // base64 transfer-encoded.
                                MimeKit.MimePart mimeMessage = new MimeKit.MimePart("application", "octet-stream")
                                {
                                    Content = new MimeKit.MimeContent(System.IO.File.OpenRead(file), MimeKit.ContentEncoding.Default),
                                    ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                                    ContentTransferEncoding = MimeKit.ContentEncoding.Base64,
                                    FileName = Path.GetFileName(Path.GetFileName(file))
                                };
                                multipart.Add(mimeMessage);
                            }
                        }
                    }
                    else
                    {
                        // Unlike flags 1 and 2, a missing single file is skipped silently here
                        // instead of throwing.
                        if (!string.IsNullOrEmpty(Attachment) && System.IO.File.Exists(Attachment))
                        {
                            MimeKit.MimePart mimeMessage = new MimeKit.MimePart("application", "octet-stream")
                            {
                                Content = new MimeKit.MimeContent(System.IO.File.OpenRead(Attachment), MimeKit.ContentEncoding.Default),
                                ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
                                ContentTransferEncoding = MimeKit.ContentEncoding.Base64,
                                FileName = Path.GetFileName(Path.GetFileName(Attachment))
                            };
                            multipart.Add(mimeMessage);

                        }
                    }
                }
                message.Body = multipart;

                using (var smtpClient = new MailKit.Net.Smtp.SmtpClient())
                {
                    try
                    {
                        // Port chooses the TLS mode: 587 upgrades with STARTTLS, 465 uses TLS from
                        // the first byte, and any other port, such as 25, lets MailKit choose
                        // Auto.
                        if (SMTPPort == 587)
                        {
                            await smtpClient.ConnectAsync(SMTPServer, SMTPPort, MailKit.Security.SecureSocketOptions.StartTls);
                        }
                        else if (SMTPPort == 465)
                        {
                            await smtpClient.ConnectAsync(SMTPServer, SMTPPort, MailKit.Security.SecureSocketOptions.SslOnConnect);
                        }
                        else
                        {
                            await smtpClient.ConnectAsync(SMTPServer, SMTPPort, MailKit.Security.SecureSocketOptions.Auto);
                        }

                        // This branch authenticates with SendUsername, not FromEmail as flag 1
                        // does.
                        await smtpClient.AuthenticateAsync(SendUsername, SendPassword);
                        // Send the message
                        await smtpClient.SendAsync(message);

                        Log.Error("Email : Sent end");
                    }
                    catch (Exception ex)
                    {
                        // Connect, authentication and send failures all end here and are only
                        // logged.
                        Log.Error($"Error sending email: {ex.Message}");
                    }
                    finally
                    {
                        // Release the message and the attachment streams it holds
                        message.Dispose();
                        // Disconnect from the server
                        await smtpClient.DisconnectAsync(true);
                    }
                }
            }
            else if (Flag == 5)
            {
                // Microsoft Graph Mail
                try
                {
                    // Token acquisition is inside the try, so a token failure is logged like a
                    // send failure and nothing is sent.
                    Log.Error("Email (Graph) : Send Start");

                    // Acquire token
                    var tok = await GetGraphTokenAsync(APIKey, SecretKey, SendPassword);
                    // The token is fetched once per call and captured by the delegate below, which
                    // stamps it as a Bearer header on each Graph request.
                    var accessToken = tok;

                    var graphClient = new GraphServiceClient(
                        new DelegateAuthenticationProvider((requestMessage) =>
                        {
                            requestMessage.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                            return Task.CompletedTask;
                        }));

                    var message = new Microsoft.Graph.Message
                    {
                        Subject = Subject,
                        Body = new ItemBody
                        {
                            ContentType = BodyType.Html,
                            Content = MaiBody
                        },
                        ToRecipients = ToEmail.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(e => new Recipient
                            {
                                EmailAddress = new Microsoft.Graph.EmailAddress { Address = e.Trim() }
                            }).ToList()
                    };

                    // Graph lists are built with RemoveEmptyEntries plus Trim. Unlike the SMTP
                    // branch, a whitespace-only entry therefore becomes an empty address rather
                    // than being skipped.
                    if (!string.IsNullOrWhiteSpace(strCC))
                    {
                        message.CcRecipients = strCC.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(e => new Recipient
                            {
                                EmailAddress = new Microsoft.Graph.EmailAddress { Address = e.Trim() }
                            }).ToList();
                    }

                    if (!string.IsNullOrWhiteSpace(strBcc))
                    {
                        message.BccRecipients = strBcc.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(e => new Recipient
                            {
                                EmailAddress = new Microsoft.Graph.EmailAddress { Address = e.Trim() }
                            }).ToList();
                    }

                    // Attachments
                    if (!string.IsNullOrWhiteSpace(Attachment))
                    {
                        // The collection is created whenever Attachment is non-blank, even if no
                        // file ends up being added.
                        message.Attachments = new MessageAttachmentsCollectionPage();
                        // If isFolder is set but the directory does not exist, control falls to
                        // the File.Exists check. A plain file path still gets attached, and a
                        // nonexistent path is silently ignored.
                        if (isFolder && System.IO.Directory.Exists(Attachment))
                        {
                            var files = System.IO.Directory.GetFiles(Attachment);
                            foreach (var file in files)
                            {
                                var att = message.Attachments;
                                // Graph needs the explicit fileAttachment OData type to
                                // deserialize this as a file. ContentBytes holds the whole file in
                                // memory.
                                var graphAtt = new FileAttachment
                                {
                                    ODataType = "#microsoft.graph.fileAttachment",
                                    Name = System.IO.Path.GetFileName(file),
                                    ContentBytes = await System.IO.File.ReadAllBytesAsync(file)
                                };
                                att.Add(graphAtt);
                            }
                        }
                        else if (System.IO.File.Exists(Attachment))
                        {
                            var att = message.Attachments;
                            var graphAtt = new FileAttachment
                            {
                                ODataType = "#microsoft.graph.fileAttachment",
                                Name = System.IO.Path.GetFileName(Attachment),
                                ContentBytes = await System.IO.File.ReadAllBytesAsync(Attachment)
                            };
                            att.Add(graphAtt);
                        }
                    }

                    // The mail is sent as the FromEmail mailbox, and false tells Graph not to save
                    // a copy in Sent Items.
                    await graphClient.Users[FromEmail]
                        .SendMail(message, false)
                        .Request()
                        .PostAsync();

                    Log.Error("Email (Graph) : Send End");
                }
                catch (Exception ex)
                {
                    // Any Graph, token or file error is logged here and not rethrown.
                    Log.Error("Email (Graph) : Error", ex);
                }
            }
        }

    }
}
