/*
 * Models a purchase order and its lines, and derives money totals when an order or a line is built
 * from another instance. Each copy constructor copies the stored fields, then works out the gross
 * amount, then the discount pair, then tax and net, because each step reads what the one before it
 * wrote. An order's Amount is the sum of its non-obsolete lines' NetAmount, so the lines must
 * already hold their net figures when the order is copied. Discount objects are copied by
 * reference, so the derived discount values are also written into the source's PurchaseDiscount.
 */
using System;
using System.Collections.Generic;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class PurchaseOrder
    {
        // properties
        public long Id { get; set; }
        public long ParentPurchaseOrderId { get; set; }
        public string PONumber { get; set; }
        public string DraftPONumber { get; set; }
        public string RequestedBy { get; set; }
        public int PaymentDays { get; set; }
        public int StatusId { get; set; }
        public string StatusName { get; set; }
        public decimal Amount { get; set; }
        public PurchaseDiscount PurchaseDiscountData { get; set; }
        public decimal NetAmount { get; set; }
        public decimal RoundedAmount { get; set; }
        public string Remark { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int StoreLocationId { get; set; }
        public string DCNumber { get; set; }
        public DateTime DCDateTime { get; set; }
        public List<PurchaseOrderDetail> GoodsReceiptDetailsDataList { get; set; }
        public String ReceivedBy { get; set; }
        public DateTime GRNCreatedDateTime { get; set; }
        public string GRNNumber { get; set; }
        public int FPSReturnValue { get; set; }
        public PurchaseVendor PurchaseVendorData { get; set; }
        public PurchaseDepartment PurchaseDepartmentData { get; set; }
        public PurchaseLocation PurchaseLocationStoreData { get; set; }
        public PurchaseLocation PurchaseLocationShipToData { get; set; }
        public Dictionary<long, PurchaseOrderDetail> PurchaseOrderDetailDictionary { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// A new order gets an empty PurchaseDiscount rather than null, so a copy made from it
        /// passes the discount null check in the copy constructor.
        /// </summary>
        public PurchaseOrder()
        {
            PurchaseDiscountData = new PurchaseDiscount();
        }

        /// <summary>
        /// Amount and NetAmount are not taken from the source but recomputed; Amount starts at zero
        /// here, so the running sum in GetAmount begins from zero. The source's
        /// PurchaseOrderDetailDictionary must not be null, because GetAmount enumerates it.
        /// StatusName, GRNNumber, DCNumber and several other source fields are not copied and keep
        /// their defaults.
        /// </summary>
        public PurchaseOrder(PurchaseOrder PurchaseOrderData)
        {
            Id = PurchaseOrderData.Id;
            ParentPurchaseOrderId = PurchaseOrderData.ParentPurchaseOrderId;
            PONumber = PurchaseOrderData.PONumber;
            DraftPONumber = PurchaseOrderData.DraftPONumber;
            RequestedBy = PurchaseOrderData.RequestedBy;
            PaymentDays = PurchaseOrderData.PaymentDays;
            StatusId = PurchaseOrderData.StatusId;
            PurchaseDiscountData = PurchaseOrderData.PurchaseDiscountData;
            RoundedAmount = PurchaseOrderData.RoundedAmount;
            Remark = PurchaseOrderData.Remark;
            IsObsolete = PurchaseOrderData.IsObsolete;
            CreatedUserId = PurchaseOrderData.CreatedUserId;
            CreatedDateTime = PurchaseOrderData.CreatedDateTime;
            PurchaseVendorData = PurchaseOrderData.PurchaseVendorData;
            PurchaseDepartmentData = PurchaseOrderData.PurchaseDepartmentData;
            PurchaseLocationStoreData = PurchaseOrderData.PurchaseLocationStoreData;
            PurchaseLocationShipToData = PurchaseOrderData.PurchaseLocationShipToData;
            // The dictionary object is shared with the source, so adding or removing lines through
            // either order affects both.
            PurchaseOrderDetailDictionary = PurchaseOrderData.PurchaseOrderDetailDictionary;
            IsDeleted = PurchaseOrderData.IsDeleted;
            
            GetAmount();

            // The Amount > 0 check keeps SetDiscountData from dividing by zero when only a
            // discount amount is given, since decimal division by zero throws. When the discount
            // is null or the total is zero or negative, NetAmount stays 0 instead of equalling
            // Amount.
            if (PurchaseDiscountData != null && Amount > 0)
            {
                SetDiscountData();
                GetNetAmount();
            }
        }

        /// <summary>
        /// Fills in the missing half of the discount pair, and a positive percentage wins over a
        /// given amount. Amount 1000 with DiscountPercentage 5 gives DiscountAmount 50. Amount 1000
        /// with percentage 0 and DiscountAmount 50 gives DiscountPercentage 5. When neither value
        /// is positive, both are left unchanged.
        /// </summary>
        private void SetDiscountData()
        {
            if (PurchaseDiscountData.DiscountPercentage > 0)
            {
                PurchaseDiscountData.DiscountAmount = Amount * PurchaseDiscountData.DiscountPercentage / 100;
            }
            else if (PurchaseDiscountData.DiscountAmount > 0)
            {
                PurchaseDiscountData.DiscountPercentage = PurchaseDiscountData.DiscountAmount / Amount * 100;
            }
        }

        /// <summary>
        /// Adds onto the current Amount instead of assigning it, so it depends on being called once
        /// on a fresh instance. Lines marked obsolete are left out of the total.
        /// </summary>
        private void GetAmount()
        {
            foreach (var d in PurchaseOrderDetailDictionary)
            {
                if (!d.Value.IsObsolete)
                {
                    Amount += d.Value.NetAmount;
                }
            }
        }

        /// <summary>
        /// With Amount 1000 and DiscountAmount 50 this gives 950. Line-level tax and charges are
        /// already inside Amount through each line's NetAmount.
        /// </summary>
        private void GetNetAmount()
        {
            NetAmount = Amount - PurchaseDiscountData.DiscountAmount;
        }
    }


    public class PurchaseOrderDetail
    {
        // properties
        public long Id { get; set; }
        public int ItemSourceTypeId { get; set; }
        public decimal OrderQuantity { get; set; }
        public decimal ReceivedOrderQuantity { get; set; }
        public decimal ReceivedBonusQuantity { get; set; }
        public decimal CurrentReceiptQuantity { get; set; }
        public decimal CurrentReceiptBonusQuantity { get; set; }
        public decimal BonusQuantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal OtherTaxAmount { get; set; }
        public decimal NetAmount { get; set; }
        public decimal Amount { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public DateTime RequestedDeliverDate { get; set; }
        public PurchaseDiscount PurchaseDiscountData { get; set; }
        public PurchaseItem PurchaseItemData { get; set; }
        public decimal AddOnCharges { get; set; }
        public bool IsSelected { get; set; }
        public long GoodsReceiptNoteDetailId { get; set; }
        public bool IsFreezed { get; set; }
        public int StoreLocationId { get; set; }
        public List<BatchUpdationDetails> BatchUpdationDetailsDataList { get; set; }

        /// <summary>
        /// A new line starts with Id -1 and ItemSourceTypeId 34, and the copy constructor carries
        /// both values over from its source.
        /// </summary>
        public PurchaseOrderDetail()
        {
            Id = -1;
            ItemSourceTypeId = 34;
        }

        /// <summary>
        /// Amount, TaxAmount and NetAmount are not read from the source; they are derived from
        /// quantity, price, discount, the unit's tax rate and the extra charges.
        /// GoodsReceiptNoteDetailId and StoreLocationId are not copied.
        /// </summary>
        public PurchaseOrderDetail(PurchaseOrderDetail PurchaseOrderDetailData)
        {
            Id = PurchaseOrderDetailData.Id;
            ItemSourceTypeId = PurchaseOrderDetailData.ItemSourceTypeId;
            OrderQuantity = PurchaseOrderDetailData.OrderQuantity;
            ReceivedOrderQuantity = PurchaseOrderDetailData.ReceivedOrderQuantity;
            ReceivedBonusQuantity = PurchaseOrderDetailData.ReceivedBonusQuantity;
            CurrentReceiptQuantity = PurchaseOrderDetailData.CurrentReceiptQuantity;
            CurrentReceiptBonusQuantity = PurchaseOrderDetailData.CurrentReceiptBonusQuantity;
            BonusQuantity = PurchaseOrderDetailData.BonusQuantity;
            UnitPrice = PurchaseOrderDetailData.UnitPrice;
            OtherTaxAmount = PurchaseOrderDetailData.OtherTaxAmount;
            IsObsolete = PurchaseOrderDetailData.IsObsolete;
            CreatedUserId = PurchaseOrderDetailData.CreatedUserId;
            RequestedDeliverDate = PurchaseOrderDetailData.RequestedDeliverDate;
            PurchaseDiscountData = PurchaseOrderDetailData.PurchaseDiscountData;
            PurchaseItemData = PurchaseOrderDetailData.PurchaseItemData;
            AddOnCharges = PurchaseOrderDetailData.AddOnCharges;
            IsSelected = PurchaseOrderDetailData.IsSelected;
            IsFreezed = PurchaseOrderDetailData.IsFreezed;
            BatchUpdationDetailsDataList = PurchaseOrderDetailData.BatchUpdationDetailsDataList;

            // Without a discount object none of the amounts are derived and Amount, TaxAmount and
            // NetAmount all stay 0.
            if (PurchaseDiscountData != null)
            {
                GetAmount();

                // A zero or negative gross amount skips discount, tax and net, which also avoids
                // division by zero in SetDiscountData.
                if (Amount > 0)
                {
                    SetDiscountData();

                    // Tax needs the whole item, unit and tax chain. If any link is null, the
                    // discount is still completed but TaxAmount and NetAmount stay 0.
                    if (PurchaseItemData != null && PurchaseItemData.PurchaseUomData != null && PurchaseItemData.PurchaseUomData.PurchaseTaxData != null)
                    {
                        TaxAmount = GetTaxAmount(); // based on purchase uom
                        NetAmount = GetNetAmount();
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same rule as the order-level version: a positive percentage sets the amount,
        /// otherwise a positive amount sets the percentage.
        /// </summary>
        private void SetDiscountData()
        {
            if (PurchaseDiscountData.DiscountPercentage > 0)
            {
                PurchaseDiscountData.DiscountAmount = Amount * PurchaseDiscountData.DiscountPercentage / 100;
            }
            else if (PurchaseDiscountData.DiscountAmount > 0)
            {
                PurchaseDiscountData.DiscountPercentage = PurchaseDiscountData.DiscountAmount / Amount * 100;
            }
        }

        private void GetAmount()
        {
            // Gross line value before discount, tax or charges: 10 units at 20 give 200.
            Amount = OrderQuantity * UnitPrice;
        }

        /// <summary>
        /// Tax is charged on the discounted amount, with TaxRate read as a percentage. Amount 200,
        /// DiscountAmount 20 and TaxRate 5 give (200 − 20) × 5 / 100 = 9.
        /// </summary>
        private decimal GetTaxAmount()
        {
            return (Amount - PurchaseDiscountData.DiscountAmount) * PurchaseItemData.PurchaseUomData.PurchaseTaxData.TaxRate / 100;
        }

        /// <summary>
        /// Continuing the example with OtherTaxAmount 2 and AddOnCharges 3: 200 − 20 + 9 + 2 + 3 =
        /// 194, the figure PurchaseOrder sums into its own Amount.
        /// </summary>
        private decimal GetNetAmount()
        {
            return Amount - PurchaseDiscountData.DiscountAmount + TaxAmount + OtherTaxAmount + AddOnCharges;
        }
    }

    /// <summary>
    /// SetDiscountData in PurchaseOrder and PurchaseOrderDetail fills whichever of these two values
    /// is not positive from the other one and the related Amount.
    /// </summary>
    public class PurchaseDiscount
    {
        // properties
        public decimal DiscountPercentage { get; set; }
        public decimal DiscountAmount { get; set; }
    }
    public class PurchaseVendor
    {
        // properties
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int CreditTerm { get; set; }
    }
    public class PurchaseDepartment
    {
        // properties
        public int Id { get; set; }
        public string DeparmentName { get; set; }
    }
    public class PurchaseLocation
    {
        // properties
        public int Id { get; set; }
        public string Name { get; set; }
    }
    public class PurchaseTax
    {
        // properties
        public int TaxGroupId { get; set; }
        public string TaxCode { get; set; }
        public string TaxTitle { get; set; }
        public decimal TaxRate { get; set; }
    }


    public class PurchaseItem
    {
        // properties
        public int Id { get; set; }
        public int SourceTypeId { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string StockItemName { get; set; }
        public bool IsBatchWiseTracking { get; set; }
        /// <summary>
        /// PurchaseOrderDetail computes tax only when this unit and its PurchaseTaxData are both
        /// set.
        /// </summary>
        public PurchaseUom PurchaseUomData { get; set; }
        public decimal LastPurchasePrice { get; set; }
    }

    public class PurchaseUom
    {
        // properties
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public decimal ConversionFactor { get; set; }
        public PurchaseTax PurchaseTaxData { get; set; }
    }

    public class PurchaseReorder
    {
        // properties
        public string Number { get; set; }
        public int Id { get; set; }
        public String ItemCode { get; set; }
        public String ItemTitle { get; set; }
        public bool IsSelected { get; set; }
        private Boolean _IsSelectAll = false;
        public Boolean IsSelectAll
        {
            get { return _IsSelectAll; }
            set { _IsSelectAll = value; }
        }
        public decimal SystemQuantity { get; set; }
        public decimal ReorderQuantity { get; set; }
    }
}
