/*
 * Carries a service item master record together with paging and service-cost fields. The paging
 * fields let one instance double as a list query and its result. ServiceItem and
 * ServiceItemParameterWise share almost every property, but neither inherits from the other, so a
 * change to one class is not reflected in the other. The cost part links a stock item, a
 * consumption quantity and a cost id to the service.
 */
namespace LordeFen.Core.Business.RevenueCycleManagementBE
{
    public class ServiceItem
    {
        #region Public Property
        public int ServiceAreaId { get; set; }
        public int OrgId { get; set; }
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int TaxGroupId { get; set; }
        public string TaxGroupName { get; set; }
        public int ServiceCategoryId { get; set; }
        public string ServiceCategoryName { get; set; }
        public int ServiceItemTypeId { get; set; }
        public string ServiceItemTypeName { get; set; }
        public int ServiceAccountId { get; set; }
        public string ServiceAccountName { get; set; }
        public int OrganizationDepartmentId { get; set; }
        public string OrganizationDepartmentName { get; set; }
        public int RateTypeId { get; set; }
        public string RateTypeName { get; set; }
        public decimal StandardPrice { get; set; }
        public decimal LuxuryTaxRate { get; set; }
        public bool IsPrintDoctorName { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsOutSource { get; set; }
        public long CreatedBy { get; set; }
        public long UpdatedBy { get; set; }
        /// <summary>
        /// PageNo, RowsPerPage, NoOfRecords, StartIndex, PageSize and TotalRecords are independent
        /// fields. None is computed from another here, so the caller must set each one it relies
        /// on.
        /// </summary>
        public int PageNo { get; set; }
        public int RowsPerPage { get; set; }
        public int NoOfRecords { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int TotalRecords { get; set; }

        /// <summary>
        /// ServiceCost and ItemConsumptionQunatity are decimals. StockItemId ties the consumed
        /// stock item to ServiceId.
        /// </summary>
        public decimal ServiceCost { get; set; } 
        public int ServiceId { get; set; }
        public decimal ItemConsumptionQunatity { get; set; }
        public int StockItemId { get; set; }
        public int ServiceCostId { get; set; }
        /// <summary>
        /// MainTypeId and ConsumerCategoryId are shorts, limited to 32767, while ConsumerTypeId is
        /// an int.
        /// </summary>
        public short MainTypeId { get; set; }
        public short ConsumerCategoryId { get; set; }
        public int ConsumerTypeId { get; set; }
        /// <summary>
        /// A plain flag, false unless it is set.
        /// </summary>
        public bool Ischecked { get; set; }

        #endregion
    }

    /// <summary>
    /// Mirrors ServiceItem, with ServiceItemParameterWiseTypeId and its name in place of
    /// ServiceItemTypeId. It adds ServiceSourceTypeId and ServiceSourceId. It is a separate class,
    /// so a property added to ServiceItem must be added here as well.
    /// </summary>
    public class ServiceItemParameterWise
    {
        #region Public Property
        public int ServiceAreaId { get; set; }
        public int OrgId { get; set; }
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int TaxGroupId { get; set; }
        public string TaxGroupName { get; set; }
        public int ServiceCategoryId { get; set; }
        public string ServiceCategoryName { get; set; }
        public int ServiceItemParameterWiseTypeId { get; set; }
        public string ServiceItemParameterWiseTypeName { get; set; }
        public int ServiceAccountId { get; set; }
        public string ServiceAccountName { get; set; }
        public int OrganizationDepartmentId { get; set; }
        public string OrganizationDepartmentName { get; set; }
        public int RateTypeId { get; set; }
        public string RateTypeName { get; set; }
        public decimal StandardPrice { get; set; }
        public decimal LuxuryTaxRate { get; set; }
        public bool IsPrintDoctorName { get; set; }
        public bool IsObsolete { get; set; }
        public bool IsOutSource { get; set; }
        public long CreatedBy { get; set; }
        public long UpdatedBy { get; set; }
        public int PageNo { get; set; }
        public int RowsPerPage { get; set; }
        public int NoOfRecords { get; set; }
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int TotalRecords { get; set; }

        public decimal ServiceCost { get; set; }
        public int ServiceId { get; set; }
        public decimal ItemConsumptionQunatity { get; set; }
        public int StockItemId { get; set; }
        public int ServiceCostId { get; set; }
        public short MainTypeId { get; set; }
        public short ConsumerCategoryId { get; set; }
        public int ConsumerTypeId { get; set; }
        /// <summary>
        /// ServiceSourceTypeId is a short while ServiceSourceId is an int.
        /// </summary>
        public short ServiceSourceTypeId { get; set; }
        public int ServiceSourceId { get; set; }
        public bool Ischecked { get; set; }
        #endregion
    }
}
