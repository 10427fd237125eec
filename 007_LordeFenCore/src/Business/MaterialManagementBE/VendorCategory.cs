/*
 * Holds one vendor category with its code, title, obsolete flag, creating and updating users and
 * the account it maps to, each through a private backing field.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class VendorCategory
    {
        private int _Id;
        private string _code;
        private string _title;
        private bool _isObsolete;
        private long _CreatedUserId;
        /// <summary>
        /// UpdatedBy is a non-nullable long, so an unset value reads as 0.
        /// </summary>
        private long _UpdatedBy; 
        /// <summary>
        /// AccountId and AccountCode are set separately and nothing here keeps them in step.
        /// </summary>
        private int _accountId;
        private string _accountCode;

        public string Code { get => _code; set => _code = value; }
        public string Title { get => _title; set => _title = value; }
        public bool IsObsolete { get => _isObsolete; set => _isObsolete = value; }
        public long CreatedUserId { get => _CreatedUserId; set => _CreatedUserId = value; }
        public long UpdatedBy { get => _UpdatedBy; set => _UpdatedBy = value; }
        public int Id { get => _Id; set => _Id = value; }
        public int AccountId { get => _accountId; set => _accountId = value; }
        public string AccountCode { get => _accountCode; set => _accountCode = value; }
    }
}
