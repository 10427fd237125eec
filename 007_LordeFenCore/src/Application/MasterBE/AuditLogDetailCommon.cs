 
/*
 * Carries the common fields of an audit-log entry (code, title, remark, obsolete flag and the
 * users who created and last updated it) through plain get/set properties over private backing
 * fields.
 */
namespace LordeFen.Core.Application.MasterBE
{
    public class AuditLogDetailCommon
    {       
        /// <summary>
        /// Backing field for Id; the property adds no checks, so any int, including zero or a
        /// negative value, is stored as given.
        /// </summary>
        private int _Id;       
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        public int OrgId { get; set; }
        private string _Code;
        private string _Title;
        private string _Remark;
        private bool _IsObsolete;        
        /// <summary>
        /// User ids are held as long while Id and OrgId are int; keep that width when copying to or
        /// from other user-id fields.
        /// </summary>
        private long _CreateduserId;
        private long _UpdateduserId;        
      
        public string Code
        {
            get { return _Code; }
            set { _Code = value; }
        }
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
        public bool IsObsolete
        {
            get { return _IsObsolete; }
            set { _IsObsolete = value; }
        }
        public long CreatedUserId
        {
            get { return _CreateduserId; }
            set { _CreateduserId = value; }
        }
        public long UpdateduserId
        {
            get { return _UpdateduserId; }
            set { _UpdateduserId = value; }
        }
    }
}
