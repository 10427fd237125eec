
/*
 * Describes a generic master screen and one of its rows. It carries the same screen and field
 * settings and Master* values as CommonMaster, adds the row's Code, Remark and VisibilityId, and
 * omits StoreLocationId and PagePath.
 */
namespace LordeFen.Core.Framework.UtilityBE
{
    public class GeneralMaster
    {
    
        public string ScreenTitle { get; set; }

        public int OrgId { get; set; } 
      
        public string TableTitle { get; set; }

        public string IdField { get; set; }

        public string CodeField { get; set; }

        public string RemarkField { get; set; }

        /// <summary>
        /// Names the visibility column. The row's own value is held separately in VisibilityId.
        /// </summary>
        public string VisibilityField { get; set; }

        public string CodeFieldLabel { get; set; }

        public string RemarkFieldLabel { get; set; }

        public bool IsObsolete { get; set; }

        public bool IsStatic1to100 { get; set; }

        public bool IsShow { get; set; }

        public int MenuID { get; set; }

        public int CodeContentPrecision { get; set; }

        public int RemarkContentLength { get; set; }

        public int CodeContentScale { get; set; }

        public int MasterID { get; set; }

        public string Result { get; set; }

        public string MasterCode { get; set; }

        public string MasterDescription { get; set; }

        public decimal MasterValue { get; set; }

        public long UserId { get; set; }

        public int CodeFieldResourceKeyId { get; set; }

        public int  RemarkFieldResourceKeyId { get; set; }

        public int  ScreenTitleResourceKeyId { get; set; }

        public string IsDeletedText { get; set; }

        public int TaskId { get; set; }

        public int Id { get; set; }

        public string Title { get; set; }

        public string ResultCode { get; set; }

        public  bool IsRemarkNumeric { get; set; }

        public int StaticId { get; set; }

        /// <summary>
        /// Code and Remark hold the row's values, while CodeField and RemarkField hold the column
        /// names.
        /// </summary>
        public string Code { get; set; }

        public string Remark { get; set; }

        public int VisibilityId { get; set; }
    }
}
