/*
 * Document view shapes nested inside CommonDllDetail, so other code refers to them as
 * CommonDllDetail.MobDocumentView and CommonDllDetail.MobDocumentViewListOut. The outer class has
 * only an empty constructor and holds no state of its own.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class CommonDllDetail
    {
        public CommonDllDetail()
        {
        }
        public class MobDocumentView
        {
            public int DocumentId { get; set; }
            public long EmployeeId { get; set; }
            public int OrgId { get; set; }
            public string FileName { get; set; }
            public string FolderName { get; set; }
            public string mtitle { get; set; }
            public string name { get; set; }
            public string code { get; set; }
            public int Type { get; set; }
            public string setupid { get; set; }
            public string title { get; set; }
            public int flag { get; set; }
        }
        /// <summary>
        /// The list output keeps the document, employee and org ids but drops FileName's folder,
        /// title and setup details, and adds DocumentUrl.
        /// </summary>
        public class MobDocumentViewListOut
        {
            public int DocumentId { get; set; }
            public string FileName { get; set; }
            public long EmployeeId { get; set; }
            public int OrgId { get; set; }
            public string DocumentUrl { get; set; }
        }


    }
}
