/*
 * Gathers, in one mutable class with no logic, the values for defining a criteria group, the lists
 * for its choice fields, paging and sorting settings, the columns of a result row, and mail and
 * message content. Plural id members such as DepartmentIds are single strings that sit beside
 * lists of CommonIDTitle<int, string>, and nothing here converts between the two. It nests three
 * classes, two of which back its list members.
 */
using System;
using System.Collections.Generic;
using LordeFen.Core.Business.FrontOfficeBE;

namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class CriteriaGroup
    {
        public class DDlRoundDropDown
        {
            public string MailSubject { get; set; }
            public string Template { get; set; }
        }
        public int Id { get; set; }
        public long eid { get; set; }
        public int OrgId { get; set; }
        public int LocationId { get; set; }
        public int pageindex { get; set; }
        public int PageSize { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// PageNumber starts at -1, so a newly created instance reads -1 until a caller sets it,
        /// while pageindex and PageSize read 0.
        /// </summary>
        public int PageNumber { get; set; } = -1;
        public int MainTypeId { get; set; }
        public string Remark { get; set; }
        public string DepartmentIds { get; set; }
        public string TargetGroupIds { get; set; }
        public string ProcessTypeIds { get; set; }
        public string GenderIds { get; set; }
        public string EmployeeTypeIds { get; set; }
        public string GradeIds { get; set; }
        public string DesignationIds { get; set; }
        public string Round { get; set; }
        public string EmployeeCode { get; set; }
        /// <summary>
        /// AgeFrom, AgeTo and AreaTypeId are Int16, so they hold only -32768 to 32767 and need a
        /// cast when assigned from an int; nothing checks that AgeFrom is not above AgeTo.
        /// </summary>
        public Int16 AgeFrom { get; set; }
        public Int16 AgeTo { get; set; }
        public int FrequencyMonths { get; set; }
        public bool IsObsolete { get; set; }
        public long CreatedUserId { get; set; }
        public long UpdatedUserId { get; set; }
        /// <summary>
        /// None of the list members has an initialiser, so each is null rather than empty, and code
        /// that adds to or loops over one must create it or check for null first.
        /// </summary>
        public List<CriteriaGroupDetail> CriteriaGroupDetailList { get; set; }
        public List<CriteriaGroup> CriteriaGroupList { get; set; }
        public string MainType { get; set; }
        public int AreaId { get; set; }
        public string AreaName { get; set; }
        public string AreaType { get; set; }
        public bool IsActive { get; set; }
        public Int16 AreaTypeId { get; set; }
        public int SourceTypeId { get; set; }
        public int SourceId { get; set; }
        public string Parameter { get; set; }
        public int SetupId { get; set; }
        public List<CriteriaGroup> CriteriaGroupAreaDataList { get; set; }
        public bool IsSubAreaEntry { get; set; }
        public string DueMonths { get; set; }
        public string FunctionIds { get; set; }
        public string DepartmentGroupIds { get; set; }
        public string SectorIds { get; set; }
        public string VerticalIds { get; set; }
        public string CompanyIds { get; set; }
        public string CompanyGroupIds { get; set; }
        public string StoreLocationIds { get; set; }
        public string EmployeeSubTypeIds { get; set; }
        public string DesignatedPositionIds { get; set; }
        public List<CommonIDTitle<int, string>> DepartmentGroupList { get; set; }
        public List<CommonIDTitle<int, string>> Function { get; set; }
        public List<CommonIDTitle<int, string>> TargetGroup { get; set; }
        public List<CommonIDTitle<int, string>> ProcessType { get; set; }
        public List<CommonIDTitle<int, string>> Gender { get; set; }
        public List<CommonIDTitle<int, string>> EmployeeType { get; set; }
        public List<CommonIDTitle<int, string>> Grade { get; set; }
        public List<CommonIDTitle<int, string>> Designation { get; set; }
        public List<CommonIDTitle<int, string>> Business { get; set; }
        public List<CommonIDTitle<int, string>> Vertical { get; set; }
        public List<CommonIDTitle<int, string>> CompanyGroup { get; set; }
        public List<CommonIDTitle<int, string>> Company { get; set; }

        public string DepartmentGroup { get; set; }
        public string Mode { get; set; }
        public string AlertMode { get; set; }
        public List<CommonIDTitle<int, string>> DueIn { get; set; }

        public List<CommonIDTitle<int, string>> SubLocation { get; set; }

        public bool DepartmentGroupCheckbox { get; set; }
        public long EmployeeId { get; set; }
        public long RecordCount { get; set; }
        public string SortColumnName { get; set; }
        public bool IsAscendingOrder { get; set; }
        public string GlobalSearch { get; set; }
        public string DepartmentName { get; set; }
        public string TargetGroupName { get; set; }
        public string CriteriaGroupName { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Age { get; set; }
        public string LastExamination { get; set; }
        public string Frequency { get; set; }
        public string DueDate { get; set; }
        public string DueInMonth { get; set; }
        public string DueInDays { get; set; }
        public string CompanyEmail { get; set; }
        public string MobileNumber { get; set; }
        /// <summary>
        /// This class holds a DataTableAjaxPostModel as a member but inherits nothing, whereas
        /// ComplianceReport both inherits DataTableSearchModel and holds one.
        /// </summary>
        public DataTableAjaxPostModel AjaxPostModel { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public bool ismail { get; set; }
        public List<CommonIDTitle<int, string>> RoundList { get; set; }
        public int TargetGroupId { get; set; }
        public int CriteriaGroupId { get; set; }
        public int HeadEmployeeId { get; set; }
        public long ExaminationId { get; set; }
        public long TestRequestDetailId { get; set; }
        
        public long GeneralTemplateDetailId { get; set; }
        public int IsNewDiabatic { get; set; }
        public string IsNewHyperTension { get; set; }
        /// <summary>
        /// FromDate and ToDate are non-nullable DateTime, so an unset range reads DateTime.MinValue
        /// for both, and nothing checks that FromDate is not after ToDate.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }


    /// <summary>
    /// Despite its indentation, this class sits inside CriteriaGroup's braces, so outside code
    /// names it CriteriaGroup.CriteriaGroupDetail; CriteriaGroupDetailList holds these.
    /// </summary>
    public class CriteriaGroupDetail
        {
            public int CriteriaGroupDetailId { get; set; }
            public int TestFrequency { get; set; }
            public int AreaId { get; set; }
        }

        /// <summary>
        /// smsdetails is a member of CriteriaGroup itself, declared between the nested classes, and
        /// it is null until set.
        /// </summary>
        public List<smsDetaile> smsdetails { get; set; } 

        /// <summary>
        /// smsDetaile.DueDate is a DateTime while CriteriaGroup.DueDate is a string, so copying
        /// between them needs a conversion.
        /// </summary>
        public class smsDetaile
        {
            public string MobileNo { get; set; }
            public string Email { get; set; }
            public string Code { get; set; }
            public string Name { get; set; }
            public long EmployeeId { get; set; }
            public DateTime DueDate { get; set; }
        }
    }
    
}
