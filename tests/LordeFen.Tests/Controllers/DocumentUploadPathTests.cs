using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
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

        [Fact]
        public async Task A_wellness_document_upload_lands_under_wwwroot_Content_of_the_org_and_nowhere_else()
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
            // No built view posts here; a document goes as a form to the controller's own route, its place (_IdVal, q) in the query.
            var form = new MultipartFormDataContent { { new ByteArrayContent("%PDF-1.4 report"u8.ToArray()), "file", "report.pdf" } };
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, LocationId = 1, UserId = 1 }).Client(factory);
            try
            {
                var response = await client.PostAsync("/CommonDocumentUpload/UploadDocument?_IdVal=" + id + "&q=2", form);

                // The file is written, then the document's row goes to SQL Server, which does not answer here.
                Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                Assert.Matches(@"^Wabdoc_\d+[AP]M\.pdf$", Path.GetFileName(Assert.Single(Directory.GetFiles(folder))));
                Assert.Empty(strays().Except(before));
            }
            finally
            {
                foreach (string stray in strays().Except(before))
                    if (Directory.Exists(stray)) Directory.Delete(stray, true); else File.Delete(stray);
                if (Directory.Exists(made))
                    Directory.Delete(made, true);
            }
        }
    }
}
