/*
 * Holds one import's id, remark and type, with the type held both as text and as an id.
 */
namespace LordeFen.Core.Application.UploadFileBE
{
    public class Import
    {
        public long ImportId { get; set; }
        public string ImportRemark { get; set; }
        public string importtype { get; set; }
        public int ImportTypeId { get; set; }
    }
}
