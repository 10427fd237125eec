/*
 * Plain data holders for front-office lookups: a meeting account record, generic id/title pairs
 * used as dropdown items, and bundles that group several such lists so one object can carry every
 * option set a form needs. None of the types has behaviour, and all of them are filled and read
 * through public properties.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.FrontOfficeBE
{
    /// <summary>
    /// Meeting provider account tied to an employee, store location and organisation. The password,
    /// API key and secret pairs and the JWT token are ordinary string properties, and nothing here
    /// encodes them.
    /// </summary>
    public class MeetingAccount
    {
        public int Id { get; set; }
        public int MeetingProviderId { get; set; }
        public long EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string AccountName { get; set; }
        public string AccountEmailId { get; set; }
        public string AccountPassword { get; set; }
        public string APIKey { get; set; }
        public string APISecret { get; set; }
        public string WebAPIKey { get; set; }
        public string WebAPISecret { get; set; }
        public string JWTToken { get; set; }
        public int StoreLocationId { get; set; }
        public int OrgId { get; set; }
    }

    public class RoundList
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }

    /// <summary>
    /// Generic id/title option, where C is the id type and N is the title type; every list in the
    /// bundles below uses CommonIDTitle&lt;int, string&gt;. IsDefault stays false unless it is set.
    /// </summary>
    public class CommonIDTitle<C, N>
    {
        public C Id { get; set; }
        public N Title { get; set; }
        public bool IsDefault { get; set; }
    }

    public class CommonIDWellnessTitle
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public bool IsWellness { get; set; }

        public bool IsDefault { get; set; }
    }


    /// <summary>
    /// Same shape as CommonIDTitle but with the lower-case member names id, title and isDefault, so
    /// code that reads members by name sees those spellings.
    /// </summary>
    public class CommonIDTitleN<C, N>
    {
        public C id { get; set; }
        public N title { get; set; }
        public bool isDefault { get; set; }
    }

    public class DoctorList
    {
        public long EmployeeId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Each list stays null until it is assigned, because no constructor creates them.
    /// </summary>
    public class AppointmentFormLists
    {
        public List<DoctorList> Doctors { get; set; }
        public List<CommonIDTitle<int, string>> PurposeList { get; set; }
        public List<CommonIDTitle<int, string>> VisitTypeList { get; set; }
        public List<CommonIDTitle<int, string>> GenderList { get; set; }
    }

    public class EmployeeAllDetailFormLists
    {
        public List<CommonIDTitle<int, string>> StatusList { get; set; }
        public List<CommonIDTitle<int, string>> BloodGroupList { get; set; }
        public List<CommonIDTitle<int, string>> DepartmentList { get; set; }
        public List<CommonIDTitle<int, string>> CompanyList { get; set; }
        public List<CommonIDTitle<int, string>> EmployeeTypeGroupList { get; set; }
        public List<CommonIDTitle<int, string>> EmployeeTypeList { get; set; }
        public List<CommonIDTitle<int, string>> EmployeeSubTypeList { get; set; }
        public List<CommonIDTitle<int, string>> GradeList { get; set; }
        public List<CommonIDTitle<int, string>> TargetGroupList { get; set; }
        public List<CommonIDTitle<int, string>> ProcessTypeList { get; set; }
        public List<CommonIDTitle<int, string>> GenderList { get; set; }
        public List<CommonIDTitle<int, string>> EmployeeGroupList { get; set; }
        public List<CommonIDTitle<int, string>> DesignatedPositionList { get; set; }
        public List<CommonIDTitle<int, string>> RelationList { get; set; }
    }
}
