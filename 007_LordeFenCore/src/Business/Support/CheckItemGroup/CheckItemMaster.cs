/*
 * Models a check item and the rows around it. CheckItemMaster holds the item with its group,
 * frequency, dates and location, plus four child lists: in-charge employees, approval authorities,
 * check points and custom fields, each row linked back by CheckItemMasterId.
 * CheckItemCheckPointValidFile is a flat, mostly text form of a check point. CheckListLog records
 * one check item's progress, with its schedule, from, to and check dates and with the group, item
 * and check point names copied in as text.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.Support.CheckItemGroup
{
    public class CheckItemMaster
    {
        /// <summary>
        /// Only the in-charge and check point lists are created here. The approval authority and
        /// custom field lists stay null until set, so code touching them needs a null check.
        /// </summary>
        public CheckItemMaster()
        {
            CheckItemInChargeEmployeeList = new List<CheckItemInChargeEmployee>();
            CheckItemCheckPointList = new List<CheckItemCheckPoint>();
        }
        public int Id { get; set; }
        public int CheckItemGroupId { get; set; }
        /// <summary>
        /// CheckItemGroup is a name string held beside CheckItemGroupId, and nothing here keeps the
        /// two in step.
        /// </summary>
        public string CheckItemGroup { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int OrderIndex { get; set; }
        public int FrequencyId { get; set; }
        public string CheckedBy { get; set; }
        public string Frequency { get; set; }
        /// <summary>
        /// RepeatDays, FrequencyId and Frequency are stored independently of each other, and no
        /// schedule is computed in this class.
        /// </summary>
        public int RepeatDays { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime CheckDate { get; set; }
        public Boolean AllowBulk { get; set; }
        public Boolean IsObsolete { get; set; }
        public string  EmployeeName { get; set; }
        public short OrgId { get; set; }
        public long UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int LocationId { get; set; }
        public string StoreLocationName  { get; set; }      
        public DateTime CreatedDateTime { get; set; }    
        public string ItemLocation { get; set; }
        public int TypeId { get; set; }
        public short TypeForDate { get; set; }
        public string SerialNumber { get; set; }
        public short Duplicate { get; set; }
        /// <summary>
        /// FixDate and FixDay are both DateTime values and read as DateTime.MinValue when not set.
        /// </summary>
        public DateTime FixDate { get; set; }
        public DateTime FixDay { get; set; }
        public short StatusId { get; set; }
        public List<CheckItemInChargeEmployee> CheckItemInChargeEmployeeList { get; set; }
        public List<CheckItemApprovalAuthorityEmployee> CheckItemApprovalAuthorityEmployeeList { get; set; }
        public List<CheckItemCheckPoint> CheckItemCheckPointList { get; set; }
        public List<CheckItemCustomFieldList> CheckItemCustomFieldList { get; set; }
    }

    /// <summary>
    /// One employee in charge of a check item, linked by CheckItemMasterId, with its own obsolete
    /// flag and creating user.
    /// </summary>
    public class CheckItemInChargeEmployee
    {
        public CheckItemInChargeEmployee() { } 
        public int Id { get; set; }
        public int CheckItemMasterId { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public Boolean IsObsolete { get; set; }
        public long UserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public int StoreLocationId { get; set; }
        public short OrgId { get; set; }
    }

    /// <summary>
    /// Adds StatusId, OrderIndex, Remark and UpdatedDateTime to the in-charge shape, so each
    /// approver row keeps its own status, position and remark.
    /// </summary>
    public class CheckItemApprovalAuthorityEmployee
    {
        public CheckItemApprovalAuthorityEmployee() { }
        public int Id { get; set; }
        public int CheckItemMasterId { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public Boolean IsObsolete { get; set; }
        public long UserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public int StoreLocationId { get; set; }
        public short OrgId { get; set; }
        public short StatusId { get; set; }
        public int OrderIndex { get; set; }
        public string Remark { get; set; }
        public DateTime UpdatedDateTime { get; set; }       
    }

    /// <summary>
    /// One check point of an item. TypeValueList, CheckDateTime and ExpiryDate are strings, while
    /// FixDate and FixDay are DateTime values.
    /// </summary>
    public class CheckItemCheckPoint
    {
        public CheckItemCheckPoint() { }
        public int Id { get; set; }
        public int CheckItemMasterId { get; set; }
        public string CheckPointGroup { get; set; }
        public string CheckPointDescription { get; set; }
        public int TypeId { get; set; }
        public string TypeValueList { get; set; }
        public string DefaultValue { get; set; }
        public string Instruction { get; set; }
        public int OrderIndex { get; set; }
        public Boolean IsObsolete { get; set; }
        public long UserId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string TypeTitle { get; set; }
        public string CheckDateTime { get; set; }

        public string ExpiryDate { get; set; }
        public System.DateTime FixDate { get; set; }
        public System.DateTime FixDay { get; set; }
    }

    /// <summary>
    /// Type and List are strings where CheckItemCheckPoint has TypeId and TypeValueList. The class
    /// holds no Id or CheckItemMasterId, so a row does not say which item it belongs to.
    /// </summary>
    public class CheckItemCheckPointValidFile
    {
        public CheckItemCheckPointValidFile() { }
        public string CheckPointGroup { get; set; }
        public string CheckPoint { get; set; }
        public string Type { get; set; }
        public string List { get; set; }
        public string DefaultValue { get; set; }
        public string Instruction { get; set; }
        public int OrderIndex { get; set; }
    }
    /// <summary>
    /// A title and value pair for a check item, with CustomType as an int and its own obsolete
    /// flag.
    /// </summary>
    public class CheckItemCustomFieldList
    {
        public CheckItemCustomFieldList() { }
        public int Id { get; set; }
        public int CheckItemMasterId { get; set; }
        public string CustomTitle { get; set; }
        public string CustomValue { get; set; }
        public int CustomType { get; set; }
        public Boolean IsObsolete { get; set; }
    }
    /// <summary>
    /// The ids, the status and the schedule, from, to and check dates are stored as values. The
    /// string fields repeat the group, item and check point names as text.
    /// </summary>
    public class CheckListLog
    {
        public CheckListLog() { }
        public int Id { get; set; }
        public int ProgressId { get; set; }
        public int CheckItemMasterId { get; set; }
        public int StatusId { get; set; }
        public long InChargeEmployeeId { get; set; }
        public DateTime ScheduleDate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public DateTime CheckDate { get; set; }
        public short OrgId { get; set; }
        public long UserId { get; set; }
        public int StoreLocationId { get; set; }
        public int CheckItemGroupId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string Title { get; set; }
        public string CheckedBy { get; set; }
        public string CheckPointGroup { get; set; } 
        public string CheckPointValue { get; set; }
        public string CheckItemGroup { get; set; }
        public string CheckItemMaster { get; set; }
        public string Remark { get; set; }
        public string CheckPointDescription { get; set; }
        public int FrequencyId { get; set; }
        public int LocationId { get; set; }
        
    }
}
