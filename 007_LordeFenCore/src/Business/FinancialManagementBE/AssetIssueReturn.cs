/*
 * Carries an asset issue or return row together with a copy of the asset's master fields, largely
 * the same set as AssetMaster. Issue and return date ranges, employee details and XML string
 * payloads sit beside the asset data in the same object. None of the members has any logic.
 */
using System;

namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class AssetIssueReturn
    {
        public Int32 OrgId { get; set; }
        /// <summary>
        /// Select is a plain flag with no logic attached, and it defaults to false.
        /// </summary>
        public Boolean Select { get; set; }
        /// <summary>
        /// The four From/To dates are non-nullable, so an unset bound reads as DateTime.MinValue
        /// rather than null. Callers must test for that value to detect an absent range.
        /// </summary>
        public DateTime FromIssueDate { get; set; }
        public DateTime ToIssueDate { get; set; }
        public DateTime FromReturnDate { get; set; }
        public DateTime ToReturnDate { get; set; }
        public DateTime IssueDate { get; set; }
        /// <summary>
        /// IssueDates and ReturnDates are string companions to the DateTime fields beside them.
        /// Nothing here keeps each pair in sync.
        /// </summary>
        public String IssueDates { get; set; }
        public DateTime ReturnDate { get; set; }
        public String ReturnDates { get; set; }
        public Int64 EmployeeId { get; set; }
        public Int32 Id { get; set; }
        public Int32 AssetIssueId { get; set; }
        public Int32 AssetId { get; set; }
        public Boolean IsReturned { get; set; }
        public String EmployeeCode { get; set; }
        public String EmployeeName { get; set; }
        /// <summary>
        /// Both properties hold XML as raw strings, and this class neither builds nor parses them.
        /// </summary>
        public String AssetIssueXML { get; set; }
        public String AssetIssueReturnXML { get; set; }


        public String AssetCode { get; set; }
        public String AssetTitle { get; set; }
        public String Code { get; set; }
        public String MultiCode { get; set; }
        public String Title { get; set; }
        public String Specification { get; set; }
        public String Accessories { get; set; }
        public Int32 LocationId { get; set; }
        public Int32 StatusId { get; set; }
        public Int32 NoOfRecords { get; set; }
        /// <summary>
        /// Initialized to false explicitly, which matches the bool default.
        /// </summary>
        public Boolean IsMaintanaceDetail { get; set; } = false;
        public DateTime DepreaciationUptoDate { get; set; }
        /// <summary>
        /// Typed Int32 rather than Boolean, so any integer can be stored here.
        /// </summary>
        public Int32 IsFullyDepreciated { get; set; }
        public Int32 VendorId { get; set; }
        public String GoodsReceiptNumber { get; set; }
        public DateTime GoodsReceiptDate { get; set; }
        public Boolean IsInstallationRequired { get; set; }
        public DateTime InstallationDate { get; set; }
        public Int32 CategoryId { get; set; }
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
        /// Nullable, unlike most dates here, so a missing maintenance date stays null.
        /// </summary>
        public DateTime? LastMaintenenceData { get; set; }
        public DateTime? NextMaintenenceDate { get; set; }
        public String ModalNumber { get; set; }
        public Boolean IsCritical { get; set; }
        public Boolean IsObsolete { get; set; } = false;
        /// <summary>
        /// This nested object is null until assigned, so reading its members needs a null check.
        /// </summary>
        public ProcurementInformation ProcurementInformationData { get; set; }
        public Int64 CreatedUserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public Int64 UpdatedUserId { get; set; }
        public DateTime UpdatedDateTime { get; set; }


        /// <summary>
        /// An Int32 flag, not a Boolean.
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
        /// Nullable, so checker and check status can stay empty, while the non-nullable
        /// CheckedLastDate defaults to DateTime.MinValue.
        /// </summary>
        public Int64? CheckedByUserId { get; set; }
        public Int16? CheckedStatusId { get; set; }
        public String CheckedRemark { get; set; }
      
        public Boolean IsRenewRequired { get; set; }
        public DateTime RenewLastDate { get; set; }
        public DateTime RenewNextDate { get; set; }
        public String RenewRemark { get; set; }
        public String RenewCheckList { get; set; }
        public Int16? RenewAlertBeforeDays { get; set; }
        public String UserTitle { get; set; }
        /// <summary>
        /// A Single, a 32-bit float, unlike the Decimal StandardPrice and service costs, so it
        /// keeps only about seven significant digits.
        /// </summary>
        public Single PurchaseCost { get; set; }
    }   
}
