/*
 * Checks which SMTP commands clConn.SendExternalEmail sends, using a fake mail server on a
 * loopback socket. The server records the first word of each command it receives, and the test
 * compares those words once the send has run.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using LordeFen.Report.Pages;
using Xunit;

namespace LordeFen.Report.Tests
{
    public class ClConnTests
    {
        // A mail server on port 25 or any port other than 587/465 that offers STARTTLS is asked for
        // it before the sign-in.
        [Fact]
        public void Mail_on_another_port_starts_tls_before_signing_in_when_the_server_offers_it()
        {
            // Port 0 lets the system pick a free port. The port is read back from the listener's
            // endpoint so the send can be pointed at it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var commands = new List<string>();
            Task server = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream()))
                using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                {
                    writer.WriteLine("220 localhost ready");
                    string line;
                    // Only the first two commands are recorded. Every command, STARTTLS included,
                    // gets the same multi-line reply offering STARTTLS and AUTH, so nothing past
                    // that point is expected to work.
                    while (commands.Count < 2 && (line = reader.ReadLine()) != null)
                    {
                        commands.Add(line.Split(' ')[0].ToUpperInvariant());
                        writer.WriteLine("250-localhost");
                        writer.WriteLine("250-STARTTLS");
                        writer.WriteLine("250 AUTH PLAIN LOGIN");
                    }
                }
            });

            // Record.Exception absorbs whatever failure the send meets once the fake server stops
            // answering; only the recorded commands are checked.
            Record.Exception(() => new clConn().SendExternalEmail(4, "to@example.com", "from@example.com", "Subject", "Body", "", "", "", "", "", port, "127.0.0.1", "secret", false, "user"));
            // The wait is capped at ten seconds, so a client that never connects cannot hang the
            // test.
            server.Wait(10000);
            listener.Stop();

            Assert.Equal(new[] { "EHLO", "STARTTLS" }, commands);
        }
    }
}
