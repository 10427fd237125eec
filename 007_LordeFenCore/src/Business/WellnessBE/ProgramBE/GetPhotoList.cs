/*
 * Describes one photo file: its name, its path, a photo string and a size.
 */
namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
   public class GetPhotoList
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string photo { get; set; }
        public string size { get; set; }
    }
}
