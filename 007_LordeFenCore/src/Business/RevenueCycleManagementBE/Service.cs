/*
 * A small service record giving its category, item type, title and code.
 */
namespace LordeFen.Core.Business.RevenueCycleManagementBE
{
    public class Service
    {
        #region Public Property
        public int Id { get; set; }
        public int ServiceCategoryId { get; set; }
        public string ServiceCategoryTitle { get; set; }
        public int ServiceItemType { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }

        #endregion
    }
}
