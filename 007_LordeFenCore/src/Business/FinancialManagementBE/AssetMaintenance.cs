/*
 * Records one maintenance entry for an asset: when and by whom it was done, the reason, the cost
 * and the next due date. It also carries display names for the asset's location, department,
 * category and status.
 */
using System;


namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class AssetMaintenance
    {
        public Int32 OrgId { get; set; }
        public Int32 Id { get; set; }
        public String Number { get; set; }
        public Int32 LocationId { get; set; }
        public String Remark { get; set; }
        /// <summary>
        /// StatusId is a string here, while AssetStatus below is an Int32; the two are separate
        /// properties.
        /// </summary>
        public String StatusId { get; set; }
        public Int64 CreatedUserId { get; set; }
        public Int32 AssetId { get; set; }        
        public DateTime MaintenenceDate { get; set; }
        public String MaintenenceBy { get; set; }
        public String MaintenenceReason { get; set; }
        public Decimal MaintenenceCost { get; set; }
        public DateTime NextMaintenenceDate { get; set; }
        public Int32 AssetStatus { get; set; }

        public String AssetName { get; set; }
        public String AssetCode { get; set; }
        public Int32 AssetCategoryId { get; set; }
        public String AssetModelNo { get; set; }
        public String DocumentNo { get; set; }
        public DateTime DocumentDate { get; set; }
        public Int32 StoreLocationId { get; set; }
        public String LocationName { get; set; }
        public String DepartmentName { get; set; }
        public String CategoryName { get; set; }
        public String StatusName { get; set; }


        /// <summary>
        /// ModelNumber and AssetModelNo exist side by side as separate strings, and nothing here
        /// keeps them in sync.
        /// </summary>
        public String ModelNumber { get; set; }

    }
}
