/*
 * A service category record. It holds its organisation, item type, title, code and an obsolete
 * state kept both as a bool and as a string.
 */
namespace LordeFen.Core.Business.RevenueCycleManagementBE
{
    public class ServiceCategory
    {
        #region Public Property
        public int Id { get; set; }
        public int OrgId { get; set; }
        public int ServiceItemType { get; set; }
        public string ServiceItemTypeTitle { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public bool IsObsolete { get; set; }
        /// <summary>
        /// This string sits beside the bool IsObsolete. Nothing here keeps the two in step, so both
        /// must be set.
        /// </summary>
        public string IsObsoleteYN { get; set; }
        #endregion
    }
}
