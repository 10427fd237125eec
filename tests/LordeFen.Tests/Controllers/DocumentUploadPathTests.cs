using System.Net;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using LordeFen.Web.Middleware;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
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
                foreach (var (name, value) in new[] { ("OrgId", "1"), ("UserId", "2"), ("StoreLocationId", "1"), ("Authorization", "Bearer " + token) })
                    request.Headers.Add(name, value);
                Assert.Equal(HttpStatusCode.OK, (await client.SendAsync(request)).StatusCode);
            });

            // CommonDll hands the form's files to a CommonDocumentUploadController it makes with new, which works on this request.
            Assert.Matches(@"^Wabdoc_\d+[AP]M\.pdf$", Assert.Single(files));
            Assert.DoesNotContain(errors.Events, e => e.Exception is NullReferenceException);
        }
    }
}
