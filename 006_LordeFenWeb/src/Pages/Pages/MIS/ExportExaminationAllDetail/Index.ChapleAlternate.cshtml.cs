/*
 * Searches documents through the API by the posted IDs and returns their versions as JSON, while
 * GET requests are sent to the login page with an encrypted path.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{
    public partial class IndexModel : MasterPageModel
    {


        public async Task<IActionResult> OnPostChapleAsync([FromBody] dynamic Obj)
        {
           
                Guid? SessionReferenceUID = SessionHelper.SessionReferenceUID;

                // The search is limited to the Doctor module and asks for the required language
                // texts plus the document status list, in the session's language.
                DataSet dsMaster = ApiService.Post(

                   "document/search",

                   new
                   {
                       DocumentIDList = Obj.DocumentIdList,
                       DocumentModuleIDList = (new List<Guid>() { Guid.Parse(LordeFen.Infrastructure.Constants.Modules.Doctor) }),
                       LanguageCode = SessionHelper.LanguageCode,
                       LanguageTextIDList = RequireLanguageTextIDList.Plus(
                           LordeFen.Infrastructure.Constants.LanguageTexts.Document_Status_List).ToList()
                   });
            
              
                // Only the DocumentVersion table of the returned set is sent back to the client.
                return new JsonResult(new { DocumentVersionList = dsMaster.Interlace("DocumentVersion", "DocumentVersionID", "DocumentID"), });
             



        }
        public async Task<IActionResult> OnGetAsync()
        {

            // GET never renders this page; it redirects to Login, passing the encrypted path as
            // the crypto route value.
            return RedirectToPage("/Login", new { crypto = CryptographyHelper.Encrypt("/Pages/Admin/UserOccupationMapping/Index") });
        }


    }
}
