/*
 * Gathers many values in one object: counts of groups, items, check point groups and descriptions,
 * completed and pending totals, and a SelectListItem type list. It also holds the current check
 * point's ids and value, the in-charge employee, and schedule dates including the next and last
 * schedule. Nothing here computes any of these values; each is set by whoever fills the object.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace LordeFen.Core.Business.Support.CheckItemGroup
{
    public class MyCheckPoint
    {
        public MyCheckPoint()
        { }
        /// <summary>
        /// SelectListItem comes from ASP.NET Core MVC. The list has no initializer and is null
        /// until it is set.
        /// </summary>
        public List<SelectListItem> ddlTypeList {  get; set; }
        public int Id { get; set; }
        public int cntGroup { get; set; }
        public int cntMaster { get; set; }
        public int StatusId { get; set; }
        public int cntCheckPointGroup { get; set; }
        public int cntCheckPointDescription { get; set; }
        public int CheckPointProgressId { get; set; }
        public int CheckItemCheckPointId { get; set; }
        public int OrgId { get; set; }
        public int CheckItemGroupId { get; set; }
        public int StoreLocationId { get; set; }
        public int  CheckPointId { get; set; }
        public int  FrequencyId { get; set; }
        public int CheckItemMasterId { get; set; }
        
        /// <summary>
        /// Completed, Pending and Checkpending are independent ints, and none of them is derived
        /// from another.
        /// </summary>
        public int Completed   { get; set; }
        public int Pending  { get; set; }
        public string CheckPointValue { get; set; }
        public string CheckItemGroup { get; set; }
        public string CheckPointGroup { get; set; }
        public string CheckPointDescription { get; set; }
        public string CheckItemMaster { get; set; }
        public bool IsChkList { get; set; }
        public bool IsCompleted { get; set; }
        public string Remark { get; set; }
        public long InChargeEmployeeId { get; set; }
        public string InChargeEmployeeName { get; set; }
        public Boolean IsObsolete { get; set; }
        public long UserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public DateTime ScheduleDate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime CheckDate { get; set; }
        public string CreatedDate { get; set; }
        /// <summary>
        /// Spelled Allowbulk, unlike AllowBulk on CheckItemMaster, so code that maps properties by
        /// exact name will not pair the two.
        /// </summary>
        public bool Allowbulk { get; set; }
        public int Checkpending { get; set; }
        public short Type { get; set; }
        public short TypeForDate { get; set; }
        public string DefaultValue { get; set; }
        /// <summary>
        /// ExpiryDate is a string, while FixDate, FixDay and both schedule dates are DateTime
        /// values.
        /// </summary>
        public string ExpiryDate { get; set; }
        public System.DateTime FixDate { get; set; }
        public System.DateTime FixDay { get; set; }
        public System.DateTime NextScheduleDate { get; set; }
        public System.DateTime LastScheduleDate { get; set; }

        public string AdditionalRemark { get; set; }
    }
    
}
