/*
 * Holds the full master record of an asset: identity, location, status, procurement, maintenance,
 * check, renewal, calibration and file fields. Vendor and invoice data sit in a nested
 * ProcurementInformation object. AssetMovementDetail holds an AssetMaster by reference, and
 * AssetIssueReturn repeats most of the same fields. Every member is a plain property with no
 * logic.
 */
using System;

namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class AssetMaster
    {
        public Int32 OrgId { get; set; }
        /// <summary>
        /// Select has no logic attached and defaults to false.
        /// </summary>
        public Boolean Select { get; set; }
        public Int32 Id { get; set; }
        public String Code { get; set; }
        public String MultiCode { get; set; }
        public String Title { get; set; }
        public String Specification { get; set; }
        public String Accessories { get; set; }
        public Int32 LocationId { get; set; }
        public Int32 StatusId { get; set; }
        public Int32 NoOfRecords { get; set; }
        public Boolean IsMaintanaceDetail { get; set; } = false;

        /// <summary>
        /// IsIssued and EmployeeId are independent properties; nothing here ties a true IsIssued to
        /// a nonzero EmployeeId.
        /// </summary>
        public Boolean IsIssued { get; set; }
        public Int64 EmployeeId { get; set; }

        public DateTime DepreaciationUptoDate { get; set; }

        /// <summary>
        /// An Int32, not a Boolean, so values other than 0 and 1 can be stored.
        /// </summary>
        public Int32 IsFullyDepreciated { get; set; }
        public Int32 VendorId { get; set; }
        public String GoodsReceiptNumber { get; set; }
        public DateTime GoodsReceiptDate { get; set; }
        public Boolean IsInstallationRequired { get; set; }
        public DateTime InstallationDate { get; set; }
        public Int32 CategoryId { get; set; }
        /// <summary>
        /// Decimal, like the service costs, whereas PurchaseCost below is a Single.
        /// </summary>
        public Decimal StandardPrice { get; set; }
        public Int32 MinStockRequired { get; set; }
        public Int32 MaintenancePeriod { get; set; }
        public Boolean IsAmc { get; set; }
        public Int32 MaintenanceAlertPeriod { get; set; }
        public Int32 AmcVendorId { get; set; }
        public String AmcVendorName { get; set; }
        public Int32 UsageStatusId { get; set; }
        public Decimal LastServiceCost { get; set; }
        public Decimal TotalServiceCost { get; set; }
        public Int32 LastDownTime { get; set; }
        public Int32 TotalDownTime { get; set; }
        /// <summary>
        /// These are the only nullable DateTime properties in this class. Every other date defaults
        /// to DateTime.MinValue when unset.
        /// </summary>
        public DateTime? LastMaintenenceData { get; set; }
        public DateTime? NextMaintenenceDate { get; set; }
        public String ModalNumber { get; set; }
        public Boolean IsCritical { get; set; }
        public Boolean IsObsolete { get; set; } = false;
        /// <summary>
        /// Null until assigned, so any code that reads vendor or invoice data through it must check
        /// it first.
        /// </summary>
        public ProcurementInformation ProcurementInformationData { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }


        /// <summary>
        /// An Int32 flag rather than a Boolean.
        /// </summary>
        public Int32 IsWildCard { get; set; }
        public Int32 DeptId { get; set; }
        public DateTime ServiceEntry { get; set; }
        public String DepartmentTitle { get; set; }
        public String LocationTitle { get; set; }
        public String CategoryTitle { get; set; }
        public String StatusTitle { get; set; }
        public Int32 StoreLocationId { get; set; }

        public Boolean IsCheckRequired { get; set; }
        public Int16 CheckFrequencyId { get; set; }
        public String CheckFrequencyTitle { get; set; }
        public String CheckList { get; set; }
        public DateTime CheckedLastDate { get; set; }
        /// <summary>
        /// Nullable, so checker and check status can stay empty, while CheckedLastDate falls back
        /// to DateTime.MinValue.
        /// </summary>
        public Int64? CheckedByUserId { get; set; }
        public Int16? CheckedStatusId { get; set; }
        public String CheckedRemark { get; set; }

        public Boolean IsRenewRequired { get; set; }
        public DateTime RenewLastDate { get; set; }
        public DateTime RenewNextDate { get; set; }
        public String RenewRemark { get; set; }
        public String RenewCheckList { get; set; }
        /// <summary>
        /// A nullable Int16, where null means no alert day count is set.
        /// </summary>
        public Int16? RenewAlertBeforeDays { get; set; }
        public String UserTitle { get; set; }
        public Single PurchaseCost { get; set; }


        public Boolean IsCalibrationRequired { get; set; }
        public DateTime CalibrationDoneDate { get; set; }
        /// <summary>
        /// CalibrationDoneBy is an Int64 id, and CalibrationUserTitle holds a display string beside
        /// it.
        /// </summary>
        public Int64 CalibrationDoneBy { get; set; }
        public string CalibrationRemark { get; set; }
        public string CalibrationUserTitle { get; set; }
        public DateTime CalibrationDueDate { get; set; }
        /// <summary>
        /// File metadata, where FileSize is a Decimal and the two type ids are plain Int32 values.
        /// </summary>
        public String FileExtention { get; set; }
        public Int32 FileTypeId { get; set; }
        public Int32 FileStoredTypeId { get; set; }
        public Decimal FileSize { get; set; }

    }

    /// <summary>
    /// Groups vendor and invoice details, which AssetMaster and AssetIssueReturn reference through
    /// ProcurementInformationData.
    /// </summary>
    public class ProcurementInformation
    {
        public string VendorName { get; set; }
        public string VendorInvoiceNumber { get; set; }
        public DateTime VendorInvoiceDate { get; set; }
        public string AMCVendorName { get; set; }
    }

}
