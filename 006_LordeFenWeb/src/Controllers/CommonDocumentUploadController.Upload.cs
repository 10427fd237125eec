/*
 * Saves an uploaded file into a folder and makes short random names for uploads.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    public partial class CommonDocumentUploadController
    {
        private static readonly Random random = new Random();

        public static string RandomString()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            // Draws five characters, each picked independently from the 36 upper-case letters and
            // digits, such as "K7Q2A".
            return new string(Enumerable.Repeat(chars, 5).Select(s => s[random.Next(s.Length)]).ToArray());
        }

        [NonAction]
        public async Task<int> UploadImage(string strFileName, IFormFile file, string FolderPath)
        {
            try
            {
                // A missing or zero-length file is refused with 400 before any folder is touched.
                if (file == null || file.Length == 0)
                {
                    return (int)HttpStatusCode.BadRequest;
                }
                if (!Directory.Exists(FolderPath))
                {
                    Directory.CreateDirectory(FolderPath);
                }
                // FileMode.Create overwrites a file of the same name. The folder is taken relative
                // to the current directory, as in the check above.
                using (var stream = new FileStream(Path.Combine(Directory.GetCurrentDirectory(), FolderPath, strFileName), FileMode.Create))
                {
                    await file.CopyToAsync(stream);
                }
                return (int)HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any I/O failure is logged and also answered with 400.
                return (int)HttpStatusCode.BadRequest;
            }
        }
    }
}
