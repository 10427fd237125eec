namespace LordeFen.Core.Application.UploadFileBE
{
    /// <summary>
    /// A file uploaded against a source record (SourceTypeId says what kind of record).
    /// </summary>
    public class UploadFile
    {
        public long Id { get; set; }
        public int OrgId { get; set; }
        public int SourceTypeId { get; set; }
        public long SourceId { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string ContentType { get; set; }
        public int Count { get; set; }
    }
}
