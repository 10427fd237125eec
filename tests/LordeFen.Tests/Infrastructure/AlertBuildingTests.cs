/*
 * Checks two alert helpers: the HTML table built from a recipient DataSet, and that an email send
 * with an attachment lets go of the attached file afterwards. Recipients builds a single table
 * with MobileNo and MsgText columns, which both HTML tests pass to ConvertDataSetToHTML.
 */
using System.Data;
using System.IO;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Infrastructure.Component.Alert.AlertProcessor;
using LordeFen.Infrastructure.Component.Alert.AlertScheduler;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Infrastructure
{
    public class AlertBuildingTests
    {
        private static DataSet Recipients(params (string Mobile, string Text)[] rows)
        {
            var table = new DataTable();
            table.Columns.Add("MobileNo");
            table.Columns.Add("MsgText");
            foreach (var row in rows)
                table.Rows.Add(row.Mobile, row.Text);
            var ds = new DataSet();
            ds.Tables.Add(table);
            return ds;
        }

        [Fact]
        public void ConvertDataSetToHTML_writes_a_header_of_column_names_and_a_row_per_record()
        {
            string html = SendAlertRequest.ConvertDataSetToHTML(Recipients(("9800000001", "Reminder"), ("9800000002", "Due")));

            Assert.StartsWith("<html>", html);
            Assert.Contains("<b>MobileNo</b>", html);
            Assert.Contains("<b>MsgText</b>", html);
            Assert.Contains("<td align='left' valign='top'>9800000002</td>", html);
            // Two records plus the header row give three "<tr " openings, and splitting on that
            // tag yields one more piece than there are openings.
            Assert.Equal(3, html.Split("<tr ").Length - 1);
            Assert.EndsWith("</html>", html);
        }

        [Fact]
        public void ConvertDataSetToHTML_of_an_empty_table_is_empty()
        {
            // A table that has columns but no rows gives an empty string, not an empty html shell.
            Assert.Equal(string.Empty, SendAlertRequest.ConvertDataSetToHTML(Recipients()));
        }

        [Fact]
        public async Task MailKit_send_with_an_attachment_releases_the_file()
        {
            string file = Path.GetTempFileName();
            var recipient = new SendAlertRecipient(Options.Create(new ConnectionStrings()), Options.Create(new AppSettings()));

            // The send goes to a local address on port 1; nothing about delivery is asserted, only
            // what happens to the file afterwards.
            await recipient.SendEmailGraph("to@example.com", "from@example.com", "Report attached", Flag: 4, SMTPServer: "127.0.0.1", SMTPPort: 1, Attachment: file);

            // Opening with FileShare.None throws while any other handle is still open on the file,
            // so this line is the real check that the send closed its attachment.
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            File.Delete(file);
        }
    }
}
