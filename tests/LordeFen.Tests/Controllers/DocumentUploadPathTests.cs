using System.Net;
using System.Net.Sockets;
using System.Text;
using ClosedXML.Excel;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using LordeFen.Web.Middleware;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Xunit;

namespace LordeFen.Tests.Controllers
{
    [Collection("Controllers")]
    public class DocumentUploadPathTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public DocumentUploadPathTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// Posts one wellness document (q=2) with <paramref name="post"/> and hands back the file names written to
        /// its folder under wwwroot/Content/1, checking that no path written with '\' landed in the content root;
        /// what the run made is taken away afterwards.
        /// </summary>
        private static async Task<string[]> UploadedFiles(Func<string, Task> post)
        {
            string root = WebStartFactory.ContentRoot;
            string id = (900000000 + Environment.ProcessId).ToString();
            string folder = Path.Combine(root, "wwwroot", "Content", "1", "WellnessActivityBeneficiary", id);
            // The first folder of the path that this run makes, to take away afterwards.
            string made = new[] { Path.Combine(root, "wwwroot", "Content"), Path.GetDirectoryName(Path.GetDirectoryName(folder)), Path.GetDirectoryName(folder), folder }
                .First(d => !Directory.Exists(d));
            // A path written with '\' is one entry of that name in the working directory (the content root) here.
            Func<string[]> strays = () => Directory.GetFileSystemEntries(root).Where(e => Path.GetFileName(e).Contains('\\')).ToArray();
            var before = strays();
            try
            {
                await post(id);
                Assert.Empty(strays().Except(before));
                return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(Path.GetFileName).ToArray() : Array.Empty<string>();
            }
            finally
            {
                foreach (string stray in strays().Except(before))
                    if (Directory.Exists(stray)) Directory.Delete(stray, true); else File.Delete(stray);
                if (Directory.Exists(made))
                    Directory.Delete(made, true);
            }
        }

        [Fact]
        public async Task A_wellness_document_upload_lands_under_wwwroot_Content_of_the_org_and_nowhere_else()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, LocationId = 1, UserId = 1 }).Client(factory);
            var files = await UploadedFiles(async id =>
            {
                // No built view posts here; a document goes as a form to the controller's own route, its place (_IdVal, q) in the query.
                var form = new MultipartFormDataContent { { new ByteArrayContent("%PDF-1.4 report"u8.ToArray()), "file", "report.pdf" } };
                var response = await client.PostAsync("/CommonDocumentUpload/UploadDocument?_IdVal=" + id + "&q=2", form);
                // The file is written, then the document's row goes to SQL Server, which does not answer here.
                Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            });

            Assert.Matches(@"^Wabdoc_\d+[AP]M\.pdf$", Assert.Single(files));
        }

        [Fact]
        public async Task The_apis_upload_through_a_new_CommonDocumentUploadController_saves_the_file_in_the_request_it_serves()
        {
            string token = new TokenGeneration(factory.Services.GetRequiredService<IOptions<LordeFen.Portal.Portal.Entity.TokenManagement>>())
                .GetLoginToken("2", "admin", "1", "1", IdHelper.GetIntIdForOrg(1, 2).ToString());
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, LocationId = 1, UserId = 2, StoreLocationId = 1 }).Client(factory);
            var errors = ErrorSink.Capture();
            var files = await UploadedFiles(async id =>
            {
                var request = new HttpRequestMessage(HttpMethod.Post, "/api/v1.0/CommonDll/MobUploadDocument")
                {
                    Content = new MultipartFormDataContent { { new StringContent(id), "_IdVal" }, { new StringContent("2"), "q" },
                        { new ByteArrayContent("%PDF-1.4 note"u8.ToArray()), "file", "note.pdf" } }
                };
                foreach (var (name, value) in new[] { ("AuthenticationKey", "YOUR_AUTHENTICATION_KEY"), ("OrgId", "1"), ("UserId", "2"), ("StoreLocationId", "1"), ("Authorization", "Bearer " + token) })
                    request.Headers.Add(name, value);
                Assert.Equal(HttpStatusCode.OK, (await client.SendAsync(request)).StatusCode);
            });

            // CommonDll hands the form's files to a CommonDocumentUploadController it makes with new, which works on this request.
            Assert.Matches(@"^Wabdoc_\d+[AP]M\.pdf$", Assert.Single(files));
            Assert.DoesNotContain(errors.Events, e => e.Exception is NullReferenceException);
        }

        /// <summary>A client signed in as user 2 of org 1, and a request to <paramref name="url"/> with its api headers (role 2).</summary>
        private (HttpClient Client, HttpRequestMessage Request) ApiRequest(string url, HttpContent content)
        {
            string accessTypeId = IdHelper.GetIntIdForOrg(1, 2).ToString();
            string token = new TokenGeneration(factory.Services.GetRequiredService<IOptions<LordeFen.Portal.Portal.Entity.TokenManagement>>())
                .GetLoginToken("2", "admin", "1", "1", accessTypeId);
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = content };
            foreach (var (name, value) in new[] { ("AuthenticationKey", "YOUR_AUTHENTICATION_KEY"), ("OrgId", "1"), ("UserId", "2"), ("StoreLocationId", "1"),
                ("RoleId", Common.EncryptAPIData_unicode(accessTypeId)), ("Authorization", "Bearer " + token) })
                request.Headers.Add(name, value);
            return (new SignedInSessionStore(new LoggedInUser { OrgId = 1, LocationId = 1, UserId = 2, StoreLocationId = 1 }).Client(factory), request);
        }

        /// <summary>
        /// Posts one document (<paramref name="name"/>) for record <c>id</c> to <paramref name="url"/> and hands back whether it was
        /// written to the org's <paramref name="folder"/> and the answer's StatusCode; what the run made is taken away afterwards.
        /// </summary>
        private async Task<(bool Stored, object StatusCode)> PostedDocument(string url, string idField, string folder, string name)
        {
            string id = (900000000 + Environment.ProcessId).ToString();
            string orgFolder = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", "Content", "1");
            string made = new[] { Path.GetDirectoryName(orgFolder), orgFolder, Path.Combine(orgFolder, folder), Path.Combine(orgFolder, folder, id) }
                .FirstOrDefault(d => !Directory.Exists(d)) ?? Path.Combine(orgFolder, folder, id);
            var (client, request) = ApiRequest(url, new MultipartFormDataContent {
                { new StringContent("0"), "q" }, { new StringContent("1"), "orgId" }, { new StringContent(id), idField }, { new StringContent("2"), "createUserId" },
                { new ByteArrayContent("%PDF-1.4 notice"u8.ToArray()), "file", name } });
            try
            {
                var response = await client.SendAsync(request);
                var body = new Dictionary<string, object>(JsonConvert.DeserializeObject<Dictionary<string, object>>(await response.Content.ReadAsStringAsync()), StringComparer.OrdinalIgnoreCase);
                return (File.Exists(Path.Combine(orgFolder, folder, id, name)), body["StatusCode"]);
            }
            finally
            {
                if (Directory.Exists(made))
                    Directory.Delete(made, true);
            }
        }

        [Fact]
        public async Task A_document_added_to_a_communication_lands_in_its_CommunicationDocuments_folder_and_a_failed_save_is_reported()
        {
            var (stored, status) = await PostedDocument("/api/v1.0/Communication/UploadFiles", "communicationId", "CommunicationDocuments", "notice.pdf");

            // No upload setting is read here, so the local drive is meant; the document's row then goes to SQL Server, which does not answer.
            Assert.True(stored);
            Assert.Equal(-2L, status);
        }

        [Fact]
        public async Task A_document_added_to_a_wellness_appointment_is_not_reported_stored_when_its_save_fails()
        {
            var (stored, status) = await PostedDocument("/api/v1.0/RequestWellnessAppointment/UploadFiles", "AppointmentId", "WellnessAppointmentDocuments", "referral.pdf");

            // The file is written on the local drive; the document's row then goes to SQL Server, which does not answer.
            Assert.True(stored);
            Assert.Equal(-102L, status);
        }

        /// <summary>
        /// Posts a one-column workbook (EmployeeCode <paramref name="code"/>) named <paramref name="name"/>, with the form
        /// <paramref name="fields"/>, to <paramref name="url"/> and hands back the answer's status and whether the workbook was left in
        /// the upload folder; what the run made is taken away afterwards.
        /// </summary>
        private async Task<(HttpStatusCode Status, bool Left)> PostedWorkbook(string url, string name, string code, params (string Name, string Value)[] fields)
        {
            string uploads = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", Common.CommonUploadDirectory()), left = Path.Combine(uploads, name);
            bool made = !Directory.Exists(uploads);
            var workbook = new MemoryStream();
            using (var book = new XLWorkbook())
            {
                var sheet = book.AddWorksheet("Sheet1");
                sheet.Cell(1, 1).Value = "EmployeeCode";
                sheet.Cell(2, 1).Value = code;
                book.SaveAs(workbook);
            }
            var content = new MultipartFormDataContent();
            foreach (var (field, value) in fields)
                content.Add(new StringContent(value), field);
            content.Add(new ByteArrayContent(workbook.ToArray()), "file", name);
            var (client, request) = ApiRequest(url, content);
            try
            {
                return ((await client.SendAsync(request)).StatusCode, File.Exists(left));
            }
            finally
            {
                if (made && Directory.Exists(uploads)) Directory.Delete(uploads, true); else if (File.Exists(left)) File.Delete(left);
            }
        }

        [Fact]
        public async Task A_vital_workbook_sent_for_import_is_read_and_not_left_in_the_web_root()
        {
            var (status, left) = await PostedWorkbook("/api/v1.0/VitalBulkUpdateImport/UploadFile", "vitals" + Environment.ProcessId + ".xlsx", "E1");

            Assert.Equal(HttpStatusCode.OK, status);
            Assert.False(left);
        }

        [Fact]
        public async Task A_contractor_workbook_sent_for_validation_is_not_left_in_the_web_root()
        {
            var (status, left) = await PostedWorkbook("/api/v1.0/DocumentSearch/ValidateContractorExaminationDetails", "contractors" + Environment.ProcessId + ".xlsx", "C1",
                ("OrgId", "1"), ("LocationId", "1"));

            Assert.Equal(HttpStatusCode.OK, status);
            Assert.False(left);
        }

        [Fact]
        public async Task A_document_sync_that_cannot_read_its_file_list_reports_an_error()
        {
            var (client, request) = ApiRequest("/api/v1.0/DocumentSearchReplaceDocUpload/SyncDbFilesToLocal", new StringContent(""));

            // The list of documents comes from SQL Server, which does not answer here.
            var response = await client.SendAsync(request);

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        }

        /// <summary>
        /// A storage service on a local port that answers a read 200 (an empty blob) and every other request 201 (as it answers a new
        /// container or blob) and counts them;
        /// while it runs, <see cref="LordeFen.Web.Startup.StorageConnection"/> names it (the development account's public key). The
        /// programs start first, as their Startup sets that connection.
        /// </summary>
        private sealed class LocalBlobService : IDisposable
        {
            private readonly TcpListener listener = new(IPAddress.Loopback, 0);
            private readonly string connection;
            public int Requests;

            public LocalBlobService(WebStartFactory factory)
            {
                _ = (factory.Services, factory.SignedIn.Services);
                connection = LordeFen.Web.Startup.StorageConnection;
                listener.Start();
                LordeFen.Web.Startup.StorageConnection = "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;BlobEndpoint=http://127.0.0.1:"
                    + ((IPEndPoint)listener.LocalEndpoint).Port + "/devstoreaccount1;";
                _ = Task.Run(async () =>
                {
                    try
                    {
                        while (true)
                        {
                            using var client = await listener.AcceptTcpClientAsync();
                            Interlocked.Increment(ref Requests);
                            var stream = client.GetStream();
                            var head = new byte[8192];
                            await stream.ReadAsync(head);
                            await stream.WriteAsync(Encoding.ASCII.GetString(head, 0, 4) == "GET "
                                ? "HTTP/1.1 200 OK\r\nContent-Length: 0\r\nx-ms-blob-type: BlockBlob\r\nConnection: close\r\n\r\n"u8.ToArray()
                                : "HTTP/1.1 201 Created\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"u8.ToArray());
                        }
                    }
                    catch (Exception) { }
                });
            }

            public string Address => "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";

            public void Dispose()
            {
                listener.Stop();
                LordeFen.Web.Startup.StorageConnection = connection;
            }
        }

        /// <summary>Posts <paramref name="json"/>, encrypted as the API takes it, to <paramref name="url"/> and hands back the answer's StatusCode and decrypted Data.</summary>
        private async Task<(object StatusCode, string Data)> PostedApi(string url, string json)
        {
            var (client, request) = ApiRequest(url, new StringContent(JsonConvert.SerializeObject(Common.EncryptAPIData_unicode(json)), Encoding.UTF8, "application/json"));
            var body = new Dictionary<string, object>(JsonConvert.DeserializeObject<Dictionary<string, object>>(await (await client.SendAsync(request)).Content.ReadAsStringAsync()), StringComparer.OrdinalIgnoreCase);
            return (body["StatusCode"], body["Data"] is string data ? JsonConvert.DeserializeObject<string>(Common.DecryptAPIString_unicode(data)) : null);
        }

        [Theory]
        [InlineData("/api/v1.0/MedicalTeamReview/OnGetAzureFile")]
        [InlineData("/api/v1.0/ProviderAppointment/OnGetAzureFile")]
        public async Task A_provider_appointment_document_link_stays_in_the_appointments_folder_of_the_org(string url)
        {
            using var blobs = new LocalBlobService(factory);

            var (_, link) = await PostedApi(url, "{\"OrgId\":\"1\",\"ProviderAppointmentId\":\"7\",\"FileName\":\"../../8/report.pdf\"}");

            Assert.Equal("/devstoreaccount1/lordefencontainer/Content/1/ProviderAppointmentDocuments/7/report.pdf", new Uri(link).AbsolutePath);
        }

        [Fact]
        public async Task A_renamed_provider_appointment_document_is_copied_to_a_blob_of_the_users_org_and_user()
        {
            using var blobs = new LocalBlobService(factory);
            // The review's controller reads its storage connection from the setting, which here names the local service.
            var configuration = factory.SignedIn.Services.GetRequiredService<Microsoft.Extensions.Configuration.IConfiguration>();
            string setting = configuration["appSettings:StorageConnection"];
            configuration["appSettings:StorageConnection"] = LordeFen.Web.Startup.StorageConnection;
            try
            {
                var (_, link) = await PostedApi("/api/v1.0/MedicalTeamReview/OnGetAzureFileRenamedDoc", "{\"ProviderAppointmentId\":\"7\",\"FileName\":\"report.pdf\",\"ConcatenatedName\":\"summary\"}");

                Assert.Equal("/devstoreaccount1/lordefencontainer/RenamedDocuments/1/2/summary.pdf", new Uri(link).AbsolutePath);
            }
            finally
            {
                configuration["appSettings:StorageConnection"] = setting;
            }
        }

        [Fact]
        public async Task A_provider_appointment_document_link_is_in_the_org_the_request_is_signed_for()
        {
            using var blobs = new LocalBlobService(factory);

            // The OrgId header (1) is the one the token's role is checked for; the body names another organisation.
            var (_, link) = await PostedApi("/api/v1.0/ProviderAppointment/OnGetAzureFile", "{\"OrgId\":\"2\",\"ProviderAppointmentId\":\"7\",\"FileName\":\"report.pdf\"}");

            Assert.Equal("/devstoreaccount1/lordefencontainer/Content/1/ProviderAppointmentDocuments/7/report.pdf", new Uri(link).AbsolutePath);
        }

        [Fact]
        public async Task A_round_template_link_stays_in_the_rounds_folder_of_the_org()
        {
            using var blobs = new LocalBlobService(factory);

            var (_, link) = await PostedApi("/api/v1.0/TemplateReview/OnGetAzureFile", "{\"Id\":\"7\",\"RoundGroupId\":\"3\",\"FileName\":\"../../8/template.xlsx\"}");

            Assert.Equal("/devstoreaccount1/lordefencontainer/Content/1/AppoinmentExaminationTemplate/3/7/template.xlsx", new Uri(link).AbsolutePath);
        }

        [Fact]
        public async Task A_pdf_page_count_fetches_no_address_outside_the_document_store()
        {
            // The second service is the one StorageConnection names; its container's documents are fetched, another address is not.
            using var other = new LocalBlobService(factory);
            using var blobs = new LocalBlobService(factory);

            var (status, _) = await PostedApi("/api/v1.0/ProviderAppointment/CheckPdfPages", "{\"configType\":\"2\",\"url\":\"" + other.Address + "report.pdf\"}");
            await PostedApi("/api/v1.0/ProviderAppointment/CheckPdfPages", "{\"configType\":\"3\",\"url\":\"" + blobs.Address + "devstoreaccount1/lordefencontainer/report.pdf\"}");

            Assert.Equal(-1L, status);
            Assert.Equal(0, other.Requests);
            Assert.Equal(1, blobs.Requests);
        }

        [Fact]
        public async Task A_template_import_or_indicator_fetches_no_address_outside_the_document_store()
        {
            // As for a pdf's pages: the second service is the one StorageConnection names, and a template is fetched only from its container.
            using var other = new LocalBlobService(factory);
            using var blobs = new LocalBlobService(factory);
            string content = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", "Content");
            string[] made = new[] { content, Path.Combine(content, "TestExaminationTemplate"), Path.Combine(content, "ExaminationTemplateForIndicator") }.Where(d => !Directory.Exists(d)).ToArray();
            try
            {
                foreach (string url in new[] { "/api/v1.0/TemplateReview/ValidateImportExaminationDetails", "/api/v1.0/TemplateReview/CalculateHealthIndicator" })
                {
                    string fields = "{\"Id\":\"1\",\"fileName\":\"template.xlsx\",\"validateType\":\"Validate\",\"examinationTypeId\":\"1\",";
                    var (status, _) = await PostedApi(url, fields + "\"configType\":\"2\",\"fileUrl\":\"" + other.Address + "template.xlsx\"}");
                    await PostedApi(url, fields + "\"configType\":\"3\",\"fileUrl\":\"" + blobs.Address + "devstoreaccount1/lordefencontainer/template.xlsx\"}");
                    Assert.Equal(0L, status);
                }

                Assert.Equal(0, other.Requests);
                Assert.Equal(2, blobs.Requests);
            }
            finally
            {
                foreach (string folder in made)
                    if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task A_file_sent_for_import_with_an_org_in_the_query_lands_in_the_content_folder_of_the_signed_in_org()
        {
            string content = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", "Content");
            string[] made = new[] { content, Path.Combine(content, "1"), Path.Combine(content, "2") }.Where(d => !Directory.Exists(d)).ToArray();
            string[] files = { Path.Combine(content, "1", "Location.xls"), Path.Combine(content, "2", "Location.xls") };
            string[] left = files.Where(File.Exists).ToArray();
            // The org folders are there already, as on a running site (making one asks for Windows' access rules).
            foreach (string folder in made)
                Directory.CreateDirectory(folder);
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, LocationId = 1, UserId = 1 }).Client(factory);
            try
            {
                // The query names an organisation and the screen (Import Location, 20320), as the upload's query does.
                var form = new MultipartFormDataContent { { new ByteArrayContent("Location"u8.ToArray()), "file", "Location.xls" } };
                var response = await client.PostAsync("/CommonFileUpload/UploadProcessRequest?ASPSESSID=2,20320", form);

                Assert.Equal("/Content/1/Location.xls", await response.Content.ReadAsStringAsync());
                Assert.False(File.Exists(files[1]));
            }
            finally
            {
                foreach (string file in files.Except(left))
                    if (File.Exists(file)) File.Delete(file);
                foreach (string folder in made.Reverse())
                    if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task An_examination_request_document_of_a_type_outside_the_upload_list_is_not_stored()
        {
            string id = (900000000 + Environment.ProcessId).ToString();
            string orgFolder = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", "Content", "1");
            string folder = Path.Combine(orgFolder, "ExaminationRequestDocuments", id);
            string made = new[] { Path.GetDirectoryName(orgFolder), orgFolder, Path.GetDirectoryName(folder), folder }.FirstOrDefault(d => !Directory.Exists(d)) ?? folder;
            var (client, request) = ApiRequest("/api/v1.0/ExaminationRequest/UploadFile", new MultipartFormDataContent {
                { new StringContent(id), "IdVal" }, { new ByteArrayContent("<p>notes</p>"u8.ToArray()), "file", "notes.html" } });
            try
            {
                await client.SendAsync(request);

                Assert.False(Directory.Exists(folder) && Directory.GetFiles(folder).Length > 0);
            }
            finally
            {
                if (Directory.Exists(made))
                    Directory.Delete(made, true);
            }
        }

        [Fact]
        public async Task A_wellness_appointment_document_is_stored_only_when_its_type_is_allowed_and_only_in_the_requests_org()
        {
            string id = (900000000 + Environment.ProcessId).ToString();
            string content = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", "Content");
            Func<string, string> folder = org => Path.Combine(content, org, "WellnessAppointmentDocuments", id);
            // The first folder of each org's path that this run makes, to take away afterwards.
            string[] made = new[] { "1", "2" }.Select(org => new[] { content, Path.Combine(content, org), Path.GetDirectoryName(folder(org)), folder(org) }
                .FirstOrDefault(d => !Directory.Exists(d)) ?? folder(org)).ToArray();
            Func<string, string, Task> post = async (org, name) =>
            {
                // The request's headers name org 1 (its role is org 1's); the form names the org given here.
                var (client, request) = ApiRequest("/api/v1.0/RequestWellnessAppointment/UploadFiles", new MultipartFormDataContent {
                    { new StringContent("0"), "q" }, { new StringContent(org), "orgId" }, { new StringContent(id), "AppointmentId" }, { new StringContent("2"), "createUserId" },
                    { new ByteArrayContent("%PDF-1.4 referral"u8.ToArray()), "file", name } });
                await client.SendAsync(request);
            };
            try
            {
                await post("1", "referral.html");
                await post("2", "referral.pdf");

                Assert.False(File.Exists(Path.Combine(folder("1"), "referral.html")));
                Assert.True(File.Exists(Path.Combine(folder("1"), "referral.pdf")));
                Assert.False(Directory.Exists(folder("2")));
            }
            finally
            {
                foreach (string dir in made)
                    if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        [Fact]
        public async Task A_body_part_image_lands_in_the_BodyPart_folder_of_the_org()
        {
            string org = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", "Content", "1");
            string name = "Knee" + Environment.ProcessId;
            string inside = Path.Combine(org, "BodyPart", name), outside = Path.Combine(org, name);
            string made = new[] { Path.GetDirectoryName(org), org, Path.Combine(org, "BodyPart"), inside }.FirstOrDefault(d => !Directory.Exists(d)) ?? inside;
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, LocationId = 1, UserId = 1 }).Client(factory);
            try
            {
                // The body part's name goes as the form's Name, with a parent folder segment before it.
                var form = new MultipartFormDataContent { { new StringContent("../" + name), "Name" }, { new ByteArrayContent("GIF89a"u8.ToArray()), "file", "knee.gif" } };
                // The image is written, then its row goes to SQL Server, which does not answer here.
                await client.PostAsync("/CommonDocumentUpload/UploadDocument?_IdVal=0&q=13", form);

                Assert.True(File.Exists(Path.Combine(inside, "knee.gif")));
                Assert.False(Directory.Exists(outside));
            }
            finally
            {
                foreach (string dir in new[] { made, outside })
                    if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        [Fact]
        public async Task A_wellness_session_document_of_a_type_outside_the_upload_list_is_refused_and_not_stored()
        {
            string id = "t" + Environment.ProcessId;
            string orgFolder = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", "Content", "1");
            string folder = Path.Combine(orgFolder, "WellnessConsultationDocuments", id);
            string made = new[] { Path.GetDirectoryName(orgFolder), orgFolder, Path.GetDirectoryName(folder), folder }.FirstOrDefault(d => !Directory.Exists(d)) ?? folder;
            // A session not yet saved (SessionId 0) keeps its documents in a temporary folder.
            var (client, request) = ApiRequest("/api/v1.0/WellnessSession/WellnessSessionUploadDocument", new MultipartFormDataContent {
                { new StringContent("1"), "orgId" }, { new StringContent("0"), "SessionId" }, { new StringContent(id), "tempFolder" }, { new StringContent("2"), "createUserId" },
                { new ByteArrayContent("<p>notes</p>"u8.ToArray()), "file", "notes.html" } });
            try
            {
                var body = JsonConvert.DeserializeObject<Dictionary<string, object>>(await (await client.SendAsync(request)).Content.ReadAsStringAsync());

                Assert.Equal(0L, new Dictionary<string, object>(body, StringComparer.OrdinalIgnoreCase)["StatusCode"]);
                Assert.False(Directory.Exists(folder) && Directory.GetFiles(folder).Length > 0);
            }
            finally
            {
                if (Directory.Exists(made))
                    Directory.Delete(made, true);
            }
        }

        /// <summary>
        /// A temporary document's delete names an organisation (2) in its body; the file taken away is the one in the folder of
        /// the organisation that the request's token stands for (1), and the other organisation's file of that name stays.
        /// </summary>
        [Theory]
        [InlineData("/api/v1.0/Accommodation/AccommodationRequestTempFileDelete", "AccommodationDocuments", "{{\"OrgId\":2,\"FolderName\":\"{0}\",\"FileName\":\"note.pdf\"}}")]
        [InlineData("/api/v1.0/ManageSickLeaveRequest/SickLeaveTempFileDelete", "SickLeaveDocuments", "{{\"OrgId\":2,\"FolderName\":\"{0}\",\"FileName\":\"note.pdf\"}}")]
        [InlineData("/api/v1.0/WellnessSession/WellnessSessionDocumentDelete", "WellnessConsultationDocuments", "{{\"WellnessSessionActivityId\":0,\"OrgId\":2,\"SessionTempFolderName\":\"{0}\",\"FileName\":\"note.pdf\"}}")]
        public async Task A_temporary_document_is_deleted_only_from_the_folder_of_the_requests_org(string url, string folder, string body)
        {
            string id = "t" + Environment.ProcessId;
            string content = Path.Combine(WebStartFactory.ContentRoot, "wwwroot", "Content");
            Func<string, string> file = org => Path.Combine(content, org, folder, id, "note.pdf");
            // The first folder of each org's path that this run makes, to take away afterwards.
            string[] made = new[] { "1", "2" }.Select(org => new[] { content, Path.Combine(content, org), Path.Combine(content, org, folder), Path.GetDirectoryName(file(org)) }
                .FirstOrDefault(d => !Directory.Exists(d)) ?? Path.GetDirectoryName(file(org))).ToArray();
            try
            {
                foreach (string org in new[] { "1", "2" })
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file(org)));
                    File.WriteAllText(file(org), "%PDF-1.4 note");
                }

                await PostedApi(url, string.Format(body, id));

                Assert.False(File.Exists(file("1")));
                Assert.True(File.Exists(file("2")));
            }
            finally
            {
                foreach (string dir in made)
                    if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
