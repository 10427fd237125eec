/*
 * Shapes lookup lists. ListValueTypeMaster describes a list type and can also carry one of its
 * values by code, name and id. ListValueMaster is a single value inside a type, with its own
 * status.
 */
namespace LordeFen.Core.Business.RevenueCycleManagementBE
{
    public class ListValueTypeMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public string ListValueCode { get; set; }
        public string ListValueName { get; set; }
        public int ListValueTypeId { get; set; }
        public int ListValueId { get; set; }
        public int OrgId { get; set; }
    }

    public class ListValueMaster
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int ListValueTypeId { get; set; }
        public bool IsObsolete { get; set; }
        public int OrgId { get; set; }
        public ListValueMasterStatus _ListValueMasterStatus { get; set; }

        /// <summary>
        /// A pass-through to _ListValueMasterStatus, so both properties read and write the same
        /// stored value. Setting one changes what the other returns.
        /// </summary>
        public ListValueMasterStatus ListValueMasterStatus
        {
            get { return _ListValueMasterStatus; }
            set
            {
                _ListValueMasterStatus = value;
            }
        }
    }
}
