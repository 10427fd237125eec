/*
 * Holds one employee's personal record: birth date, gender, religion, nationality, marital status,
 * identification marks, blood group, qualification, colour vision, family doctor details,
 * disability flags and remarks, and fire and first-aid training flags with dates, plus update
 * audit values.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE;

public class EmployeePersonalDetail
{
    public long EmployeePersonalDetailId { get; set; }

    public long EmployeeId { get; set; }

    public string? UIDNumber { get; set; }

    public DateTime DateOfBirth { get; set; }

    public int GenderId { get; set; }
    public string? Gender { get; set; }

    public int ReligionId { get; set; }
    public string? Religion { get; set; }

    public int NationalityId { get; set; }
    public string? Nationality { get; set; }
    public int MaritalStatusId { get; set; }
    public string? MaritalStatus { get; set; }

    public string? IdentificationMark1 { get; set; }

    public string? IdentificationMark2 { get; set; }

    public int BloodGroupId { get; set; }

    public string? BloodGroup { get; set; }

    public int HigestQualificationId { get; set; }
    public int DesignatedPositionId { get; set; }

    public int ColorVisionId { get; set; }
    public string? ColorVision { get; set; }

    public string? HigestQualification { get; set; }

    public string? FamilyDoctorName { get; set; }

    public string? FamilyDoctorContactNo { get; set; }

    public string? FamilyDoctorAddress1 { get; set; }

    public string? FamilyDoctorAddress2 { get; set; }

    public string? FamilyDoctorAddress3 { get; set; }

    public bool IsDisability { get; set; }

    public string? DisabilityRemark { get; set; }
    public bool IsDisabilityCertified { get; set; }
    public string? DisabilityCertifiedRemark { get; set; }

    public bool IsFireTraining { get; set; }
    public bool IsFirstAidTraining { get; set; }

    public DateTime FireTrainingDate { get; set; }

    public DateTime FirstAidDate { get; set; }
    /// <summary>
    /// Stored on its own; nothing here computes it from FirstAidDate, and like the other training
    /// dates it reads as DateTime.MinValue when unset.
    /// </summary>
    public DateTime FirstAidDueDate { get; set; }
    public long UpdatedUserId { get; set; }

    public DateTime UpdatedDateTime { get; set; }

    /// <summary>
    /// Kept beside DateOfBirth; setting it neither clears nor changes the date, so a reader sees
    /// whatever date was last assigned.
    /// </summary>
    public bool IsBirthDateUnknown { get; set; }
    public DateTime RandomFirstAidTrainingDate { get; set; }
    /// <summary>
    /// Same type as its owner, so each item can hold its own list in turn; nothing here limits that
    /// nesting or fills the list.
    /// </summary>
    public List<EmployeePersonalDetail>? EmployeePersonalDetailList { get; set; }
    public bool IsHistoryForward { get; set; }
}
