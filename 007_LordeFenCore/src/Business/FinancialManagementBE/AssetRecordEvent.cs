/*
 * Records one event against an asset: who logged it and when, a remark and a status. It also
 * carries the asset's code, name, department, location and category as display strings.
 */
using System;

namespace LordeFen.Core.Business.FinancialManagementBE
{
    public class AssetRecordEvent
    {
        public Int32 Id { get; set; }
        public String Number { get; set; }
        public String Remark { get; set; }
        /// <summary>
        /// StatusId is a string, not a number.
        /// </summary>
        public String StatusId { get; set; }
        public Int64 CreatedUserId { get; set; }       
        public Int32 AssetId { get; set; }
        public String AssetDescription { get; set; }
        public String EventBy { get; set; }        
        public DateTime EventDate { get; set; }
        public Int32 StoreLocationId { get; set; }


        public String AssetCode { get; set; }
        public String AssetName { get; set; }
        public String DepartmentName { get; set; }
        public String LocationName { get; set; }
        public String CategoryName { get; set; }
       


    }
}
