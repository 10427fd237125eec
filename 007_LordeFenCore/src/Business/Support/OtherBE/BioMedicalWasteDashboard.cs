/*
 * Defines the request and response of the biomedical waste dashboard. A date range, agency, store
 * location and organisation go in. Four headline totals and six lists of chart rows come out, each
 * row a label with its amount. The dashboard row classes hold data only and share no base type.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.OtherBE
{
    public class BioMedicalWasteDashboardRequest
    {
        /// <summary>
        /// Nullable, so either end of the range can be left out; if the value passes through
        /// Common.ConvertDateToStringNull, a null becomes a SQL NULL.
        /// </summary>
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public int AgencyId { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
    }

    public class BioMedicalWasteDashboardResponse
    {
        public decimal TotalBiomedicalWaste { get; set; }
        public long TotalCollections { get; set; }
        public decimal TotalDisposalCost { get; set; }
        /// <summary>
        /// Held as its own value, not computed here from TotalBiomedicalWaste and TotalCollections
        /// (120 over 8 collections would give 15); whatever fills it must deal with zero
        /// collections.
        /// </summary>
        public decimal AverageWastePerCollection { get; set; }
        /// <summary>
        /// None of the lists has an initializer, so each is null until filled and must be checked
        /// before iterating.
        /// </summary>
        public List<MonthlyBiomedicalWasteDashboardRow> MonthlyBiomedicalWaste { get; set; }
        public List<MonthlyDisposalCostDashboardRow> MonthlyDisposalCost { get; set; }
        public List<WasteCategoryDashboardRow> WasteCategory { get; set; }
        public List<VendorWasteCollectionDashboardRow> VendorWasteCollection { get; set; }
        public List<VendorWiseCostDashboardRow> VendorWiseCost { get; set; }
        public List<SubLocationWiseCollectionDashboardRow> SubLocationWiseCollection { get; set; }
    }

    public class MonthlyBiomedicalWasteDashboardRow
    {
        public string Month { get; set; }
        public decimal TotalWaste { get; set; }
    }

    public class MonthlyDisposalCostDashboardRow
    {
        public string Month { get; set; }
        public decimal TotalCost { get; set; }
    }

    public class WasteCategoryDashboardRow
    {
        public string Category { get; set; }
        public decimal Waste { get; set; }
        /// <summary>
        /// Share sits beside Waste as a separate value; nothing here ties the two together.
        /// </summary>
        public decimal Share { get; set; }
    }

    public class VendorWasteCollectionDashboardRow
    {
        public string Vendor { get; set; }
        public decimal TotalWaste { get; set; }
    }

    public class VendorWiseCostDashboardRow
    {
        public string Vendor { get; set; }
        public decimal TotalCost { get; set; }
    }

    public class SubLocationWiseCollectionDashboardRow
    {
        public string SubLocation { get; set; }
        /// <summary>
        /// CollectionCount is text, unlike the numeric amounts of the other rows, so it needs
        /// parsing before it can be summed; sorted as text, "10" comes before "9".
        /// </summary>
        public string CollectionCount { get; set; }
    }

    /// <summary>
    /// One collection record of the waste listing, with its vendor's name.
    /// </summary>
    public class BioMedicalWasteCollectionResponse : BioMedicalWaste
    {
    }
}
