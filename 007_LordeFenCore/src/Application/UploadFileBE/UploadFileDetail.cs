/*
 * Holds an uploaded file's name, path and full name as three independent strings.
 */
namespace LordeFen.Core.Application.UploadFileBE
{
    public class UploadFileDetail
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string FullFileName { get; set; }
    }
}
