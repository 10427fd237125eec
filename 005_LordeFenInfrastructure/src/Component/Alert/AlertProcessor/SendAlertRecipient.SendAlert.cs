/*
 * Sends one alert email through one of five transports chosen by Flag. Flags 1 and 2 use
 * System.Net.Mail SMTP, 3 uses the SendGrid API, 4 uses MailKit SMTP and 5 posts through Microsoft
 * Graph with a token from GetGraphTokenAsync. Every branch sends the body returned by
 * ReverseReplaceSpecialChar, splits comma-separated recipient strings, and, when Attachment is not
 * empty, attaches either one file or each file directly inside a folder. Branches 1, 2, 4 and 5
 * catch send failures and only log them, while branch 3 has no catch, so its failures reach the
 * caller. Any other Flag value sends nothing.
 */
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using Microsoft.Graph;
using MimeKit;
using SendGrid;
using SendGrid.Helpers.Mail;
using Serilog;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Text;

namespace LordeFen.Infrastructure.Component.Alert.AlertProcessor
{
    public partial class SendAlertRecipient
    {
        /// <summary>
        /// SMTPServer and SMTPPort matter only to flags 1, 2 and 4. SendPassword serves as the SMTP
        /// password for flags 1 and 4, the SendGrid key for flag 3 and the third token argument for
        /// flag 5. APIKey and SecretKey are flag 2 credentials and flag 5 token inputs.
        /// SendUsername is used only by flag 4.
        /// </summary>
        public async Task SendAlert(string ToEmail, string FromEmail, string MaiBody, int Flag, string SMTPServer, int SMTPPort, string strCC, string strBcc, string Subject, string Attachment
                   , bool isFolder, string SendPassword, bool isSSl, string APIKey, string SecretKey, string SendUsername)
        {


            var localIP = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);

            string NewMailbody;

            // Every branch below sends NewMailbody, never the raw MaiBody.
            NewMailbody = ReverseReplaceSpecialChar(MaiBody);

            if (Flag == 1 || Flag == 2)
            {
                // Flags 1 and 2 build the same message and differ only in the credentials set
                // further down.
                using (var client = new System.Net.Mail.SmtpClient(SMTPServer, SMTPPort))
                {
                    // ToEmail goes straight into the MailMessage constructor, which accepts a
                    // comma-separated address list.
                    using (var message = new MailMessage(FromEmail, ToEmail))
                    {
                        if (strCC != string.Empty)
                        {
                            var emailArray = strCC.Split(',');
                            for (var i = 0; i < emailArray.Length; i++)
                            {
                                if (!String.IsNullOrWhiteSpace(emailArray[i]))
                                {
                                    MailAddress address = new MailAddress(emailArray[i].Trim());
                                    message.CC.Add(address);
                                }
                            }
                        }
                        if (strBcc != string.Empty)
                        {
                            var emailArray = strBcc.Split(',');
                            for (var i = 0; i < emailArray.Length; i++)
                            {
                                if (!String.IsNullOrWhiteSpace(emailArray[i]))
                                {
                                    MailAddress address = new MailAddress(emailArray[i].Trim());
                                    message.Bcc.Add(address);
                                }
                            }
                        }
                        message.Subject = Subject;
                        message.Body = NewMailbody;

                        // The body is always marked as UTF-8 HTML here, whatever its content.
                        message.BodyEncoding = System.Text.Encoding.UTF8;
                        message.IsBodyHtml = true;

                        if (Attachment != string.Empty)
                        {
                            if (isFolder)
                            {
                                // When the folder does not exist, no attachment is added and no
                                // error is raised.
                                if (System.IO.Directory.Exists(Attachment))
                                {
                                    // GetFiles returns only files directly in the folder, not
                                    // those in subfolders.
                                    string[] FileList = System.IO.Directory.GetFiles(Attachment);
                                    foreach (string file in FileList)
                                    {
                                        // Path.Combine of the folder and the bare file name
                                        // rebuilds the same full path that GetFiles returned.
                                        System.Net.Mail.Attachment attachment = new System.Net.Mail.Attachment(Path.Combine(Attachment, Path.GetFileName(file)), System.Net.Mime.MediaTypeNames.Application.Octet);
                                        message.Attachments.Add(attachment);
                                    }
                                }
                            }
                            else
                            {
                                // The file is opened here, outside the try below, so a missing or
                                // locked file throws to the caller before any send is attempted.
                                System.Net.Mail.Attachment attachment = new System.Net.Mail.Attachment(Attachment, System.Net.Mime.MediaTypeNames.Application.Octet);
                                message.Attachments.Add(attachment);
                            }
                        }
                        if (Flag == 1)
                        {
                            // Flag 1 logs in as the sender address with SendPassword.
                            var basicCredential = new NetworkCredential(FromEmail, SendPassword);                           
                            client.EnableSsl = isSSl;
                            client.UseDefaultCredentials = false;
                            client.Credentials = basicCredential;
                        }
                        else
                        {
                            client.DeliveryMethod = SmtpDeliveryMethod.Network;
                            client.EnableSsl = isSSl;
                            client.UseDefaultCredentials = false;
                            // Flag 2 uses APIKey as the user name and SecretKey as the password.
                            client.Credentials = new NetworkCredential(APIKey, SecretKey);
                        }
                        // Only the send is guarded; a failure is logged and the method still
                        // completes normally.
                        try
                        {
                            Log.Error("Email : Send Start");

                            await client.SendMailAsync(message);
                            Log.Error("Email : Send end");
                        }
                        catch (Exception ex)
                        {

                            Log.Error("Email : Error -----" + ex.ToString(), ex.Message);
                        }
                        finally
                        {
                            // Disposing each attachment releases the file handle it opened, before
                            // the message itself is disposed.
                            foreach (var attachment in message.Attachments)
                            {
                                attachment.Dispose();
                            }
                            message.Dispose();
                        }
                    }
                }
            }
            else if (Flag == 3)
            {
                // SendPassword is passed to SendGridClient as its API key.
                var client = new SendGridClient(SendPassword);
                var from = new SendGrid.Helpers.Mail.EmailAddress(FromEmail, "");
                string subject = Subject;
                var to = new SendGrid.Helpers.Mail.EmailAddress(ToEmail, "");
                string plainTextContent = "";
                string htmlContent = "";
                // Exactly one of the two content strings receives the body; the other stays empty.
                if (ContainsHtml(NewMailbody))
                {
                    htmlContent = NewMailbody;
                }
                else
                {
                    plainTextContent = NewMailbody;
                }

                Log.Error("Email : Send Start");
                // prepare email message with all recipients
                var emails = ToEmail.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                var toEmails = emails.Select(email => new SendGrid.Helpers.Mail.EmailAddress(email.Trim())).ToList();

                // The message is built from the trimmed list, and AddTos below passes the same
                // list to the message again.
                var msg = MailHelper.CreateSingleEmailToMultipleRecipients(from, toEmails, subject, plainTextContent, htmlContent);

                // Add an attachment
                if (Attachment != string.Empty)
                {
                    if (isFolder)
                    {
                        if (System.IO.Directory.Exists(Attachment))
                        {
                            string[] FileList = System.IO.Directory.GetFiles(Attachment);
                            foreach (string file in FileList)
                            {
                                // The whole file is read into memory and base64 encoded, because
                                // AddAttachment takes the content as a base64 string.
                                var bytes = await System.IO.File.ReadAllBytesAsync(file);
                                var file_name = Convert.ToBase64String(bytes);
                                msg.AddAttachment(Path.GetFileName(file), file_name);
                            }
                        }
                    }
                    else
                    {
                        var bytes = await System.IO.File.ReadAllBytesAsync(Attachment);
                        string file = Convert.ToBase64String(bytes);
                        msg.AddAttachment(Path.GetFileName(Attachment), file);
                    }
                }

                msg.AddTos(toEmails);

                // Nothing around this call catches, so network or API exceptions propagate out of
                // SendAlert.
                var response = await client.SendEmailAsync(msg);

                Log.Error("Email : Send end");
            }
            else if (Flag == 4)
            {
                // MailKit branch; only ToEmail addresses are added, split and trimmed like the
                // SendGrid list.
                var message = new MimeMessage();
                message.From.Add(new MailboxAddress("", FromEmail));
                foreach (var email in ToEmail.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    message.To.Add(new MailboxAddress("", email.Trim()));          
                }

                message.Subject = Subject;
                // The same text goes into both a plain and an HTML part, so clients that cannot
                // render one can show the other.
                var plain = new TextPart("plain") { Text = NewMailbody };                
                var html = new TextPart("html") { Text = NewMailbody };
                var alt = new Multipart("alternative");
                alt.Add(plain);
                alt.Add(html);
                // The mixed container holds the alternative pair first and then one part per
                // attachment.
                var parts = new Multipart("mixed");                
                parts.Add(alt);
                if (Attachment != string.Empty)
                {
                    if (isFolder)
                    {
                        if (System.IO.Directory.Exists(Attachment))
                        {
                            string[] FileList = System.IO.Directory.GetFiles(Attachment);
                            foreach (string file in FileList)
                            {
                                // The file streams opened here are disposed with the message
                                // once it is sent.
                                var attachment = new MimePart("application", "octet-stream")
                                {
                                    Content = new MimeContent(System.IO.File.OpenRead(file), ContentEncoding.Default),                                   
                                };

                                attachment.ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment);
                                // Base64 transfer encoding keeps binary file content intact over
                                // SMTP.
                                attachment.ContentTransferEncoding = ContentEncoding.Base64;
                                attachment.FileName = Path.GetFileName(Path.GetFileName(file));
                                parts.Add(attachment);
                            }
                        }
                    }
                    else
                    {
                        // Unlike flags 1 and 2, a missing single file is skipped quietly here
                        // rather than throwing.
                        if (!string.IsNullOrEmpty(Attachment) && System.IO.File.Exists(Attachment))
                        {
                            var attachment = new MimePart("application", "octet-stream")
                            {
                                Content = new MimeContent(System.IO.File.OpenRead(Attachment), ContentEncoding.Default),
                            };

                            attachment.ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment);
                            attachment.ContentTransferEncoding = ContentEncoding.Base64;
                            attachment.FileName = Path.GetFileName(Path.GetFileName(Attachment));
                            parts.Add(attachment);
                        }
                    }
                }

                message.Body = parts;



                using (var smtp = new MailKit.Net.Smtp.SmtpClient())
                {
                    try
                    {
                        // The port picks the TLS mode: 587 upgrades with STARTTLS, 465 starts in
                        // TLS, and any other port, such as 25, lets MailKit choose.
                        if (SMTPPort == 587)
                            await smtp.ConnectAsync(SMTPServer, SMTPPort, SecureSocketOptions.StartTls);
                        else if (SMTPPort == 465)
                            await smtp.ConnectAsync(SMTPServer, SMTPPort, SecureSocketOptions.SslOnConnect);
                        else
                            await smtp.ConnectAsync(SMTPServer, SMTPPort, SecureSocketOptions.Auto);
                        
                        // Authentication always runs, using SendUsername rather than the sender
                        // address.
                        await smtp.AuthenticateAsync(SendUsername, SendPassword);

                        await smtp.SendAsync(message);

                        Log.Error("Email : Sent end");
                    }
                    catch (Exception Ex)
                    {
                        // Connect, authentication and send failures all land here and are logged
                        // with only the exception message.
                        Log.Error("Error sending email: " + Ex.Message);
                    }
                    finally
                    {
                        // Release the message and the attachment streams it holds
                        message.Dispose();
                        // Passing true sends the SMTP QUIT command before closing the connection.
                        await smtp.DisconnectAsync(true);
                    }
                }
            }
            else if (Flag == 5)
            {
                try
                {
                    string accessToken = string.Empty;

                    Log.Error("Email (Graph) : Send Start");
                    // The token comes from APIKey, SecretKey and SendPassword in that order. A
                    // failure in this step is caught by the catch at the end of this branch.
                    accessToken = await GetGraphTokenAsync(APIKey, SecretKey, SendPassword);


                    // The delegate stamps the same bearer token onto every request this client
                    // makes.
                    var graphClient = new GraphServiceClient(
                        new DelegateAuthenticationProvider(
                            async requestMessage =>
                            {
                                requestMessage.Headers.Authorization =
                                    new AuthenticationHeaderValue("Bearer", accessToken);
                            }
                        )
                    );


                    // Graph receives the body as HTML content, and the To list is split and
                    // trimmed like the other branches.
                    var message = new Microsoft.Graph.Message
                    {
                        Subject = Subject,
                        Body = new ItemBody
                        {
                            ContentType = BodyType.Html,
                            Content = NewMailbody
                        },
                        ToRecipients = ToEmail.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                           .Select(e => new Recipient { EmailAddress = new Microsoft.Graph.EmailAddress { Address = e.Trim() } })
                                           .ToList()
                    };
                    // CC and BCC lists are set only when their strings are not blank, and empty
                    // pieces are dropped.
                    if (!String.IsNullOrWhiteSpace(strCC))
                    {
                        message.CcRecipients = strCC.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                               .Select(e => new Recipient { EmailAddress = new Microsoft.Graph.EmailAddress { Address = e.Trim() } })
                                               .ToList();
                    }
                    if (!String.IsNullOrWhiteSpace(strBcc))
                    {
                        message.BccRecipients = strBcc.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                               .Select(e => new Recipient { EmailAddress = new Microsoft.Graph.EmailAddress { Address = e.Trim() } })
                                               .ToList();
                    }
                    if (!string.IsNullOrWhiteSpace(Attachment))
                    {
                        message.Attachments = new MessageAttachmentsCollectionPage();
                        // If isFolder is true but the folder is missing, control falls through to
                        // the File.Exists check on the same path; if neither exists, the message
                        // carries an empty attachment collection.
                        if (isFolder && System.IO.Directory.Exists(Attachment))
                        {
                            string[] FileList = System.IO.Directory.GetFiles(Attachment);
                            foreach (string file in FileList)
                            {
                                message.Attachments.Add(new FileAttachment
                                {
                                    ODataType = "#microsoft.graph.fileAttachment",
                                    Name = Path.GetFileName(file),
                                    ContentBytes = await System.IO.File.ReadAllBytesAsync(file)
                                });
                            }
                        }
                        else if (System.IO.File.Exists(Attachment))
                        {
                            message.Attachments.Add(new FileAttachment
                            {
                                ODataType = "#microsoft.graph.fileAttachment",
                                Name = Path.GetFileName(Attachment),
                                ContentBytes = await System.IO.File.ReadAllBytesAsync(Attachment),
                            });
                        }
                    }
                    // The mail is sent as the mailbox FromEmail, and false keeps it out of that
                    // mailbox's Sent Items.
                    await graphClient.Users[FromEmail].SendMail(message, false).Request().PostAsync();
                    Log.Error("Email (Graph) : Send End");
                }
                catch (Exception Ex)
                {
                    // Any failure in this branch, from token retrieval through sending, is logged
                    // and not rethrown.
                    Log.Error("Email (Graph) : Error", Ex);
                }
            }
        }
    }
}
