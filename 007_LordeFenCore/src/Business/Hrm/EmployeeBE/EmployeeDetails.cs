/*
 * Gathers one employee's full profile: identity, name, status, contact, type, location and process
 * values, plus nested communication, personal, family, job, history and address objects, photo and
 * signature bytes, and registration markers. Nested members stay null until assigned, and three
 * static properties hold state shared by every instance.
 */
namespace LordeFen.Core.Business.Hrm.EmployeeBE;

public class EmployeeDetails
{
    /// <summary>
    /// Values are fixed at 1 to 3, so an int such as EmployeeFamilyDetails.OperationState can be
    /// cast to it; no member is 0, so an unset int cast here names no operation.
    /// </summary>
    public enum OperationState
    {
        AddRecord = 1,
        EditRecord = 2,
        DeleteRecord = 3
    }

    public long Id { get; set; }
    public int OrgId { get; set; }
    public long EmployeeId { get; set; }
    public int ParticipantSourceType { get; set; }
    public string? Code { get; set; }

    public int EmployeeDesignationId { get; set; }
    public string? EmployeeDesignation { get; set; }
    public int DesignatedPositionId { get; set; }
    public string? DesignatedPosition { get; set; }

    public string? FirstName { get; set; }

    public string? MiddleName { get; set; }

    public string? LastName { get; set; }

    public string? EmployeeFullName { get; set; }

    public string? DepartmentName { get; set; }
    public string? EmployeeDepartmentName { get; set; }

    public int StatusId { get; set; }

    public int SetupId { get; set; }

    public string? Status { get; set; }

    public string? Email { get; set; }

    public DateTime DateOfBirth { get; set; }
    public int GenderId { get; set; }
    public string? Gender { get; set; }

    public string? MobileNo { get; set; }

    public string? UIDNumber { get; set; }

    public bool IsObsolete { get; set; }

    public long CreatedUserId { get; set; }

    public DateTime CreatedDateTime { get; set; }

    public long UpdatedUserId { get; set; }

    public DateTime UpdatedDateTime { get; set; }
    public DateTime DateOfJoining { get; set; }
    public int EmployeeTypeId { get; set; }
    public int EmployeeSubTypeId { get; set; }
    public string? EmployeeTypeGroupName { get; set; }
    public int EmployeeTypeGroupId { get; set; }
    public string? EmployeeTypeGroup { get; set; }
    public string? EmployeetypeName { get; set; }
    public int EmployeeLocationId { get; set; }
    public int DepartmentId { get; set; }
    public int StoreLocationId { get; set; }
    public int LocationId { get; set; }
    public int ProcessTypeId { get; set; }
    public string? ProcessTypeName { get; set; }
    public string? SelectedValue { get; set; }
    public string? ContractorName { get; set; }
    /// <summary>
    /// Nullable, unlike most ids here, so null can mark no value apart from 0; WorkLocationId works
    /// the same way.
    /// </summary>
    public int? CSRBenefiterTypeId { get; set; }
    public string? CSRBenefiterType { get; set; }
    public int? WorkLocationId { get; set; }
    public string? WorkLocation { get; set; }

    /// <summary>
    /// One record here and a list of the same type on the next line; filling one does not fill the
    /// other.
    /// </summary>
    public EmployeeCommunication? EmployeeCommunicationData { get; set; }
    public List<EmployeeCommunication>? EmployeeCommunicaionDetails { get; set; }
    public List<EmployeePersonalDetail>? EmployeePersonalDetailList { get; set; }
    public List<EmployeeFamilyDetails>? EmployeeFamilyDetailsDataList { get; set; }
    public EmployeeJobDetails? EmployeeJobDetailsData { get; set; }
    public List<EmploymentHistory>? EmploymentHistoryDataList { get; set; }
    public EmployeeAddress? EmployeePresentAddress { get; set; }
    public EmployeeAddress? EmployeePermanentAddress { get; set; }
    public EmployeeAddress? EmployeeEmergencyAddress { get; set; }

    public bool IsBirthDateUnknown { get; set; }

    /// <summary>
    /// Raw bytes; PhotoType is a separate string that nothing here derives from or checks against
    /// them.
    /// </summary>
    public byte[]? EmployeePhoto { get; set; }
    public byte[]? EmployeeSign { get; set; }
    public string? PhotoType { get; set; }
    public string? Title { get; set; }
    public bool IsCodeSearch { get; set; }
    public string? Remark { get; set; }
    public string? TemporaryCode { get; set; }
    public bool IsTemporaryRegistration { get; set; }
    public int TargetGroupId { get; set; }
    public string? ReferenceCode { get; set; }
    /// <summary>
    /// A string here but a DateTime on EmployeeJobDetails, so copying between them needs parsing or
    /// formatting.
    /// </summary>
    public string? MedicalDate { get; set; }

    /// <summary>
    /// Static, so these three values are shared by all instances and all callers in the process; a
    /// value set while handling one employee stays for the next reader until overwritten.
    /// </summary>
    public static bool IsExistingEmployee { get; set; } = false;
    public static long ExistingEmployeeId { get; set; }
    public static string? ExistingEmployeeCode { get; set; }


    /// <summary>
    /// A plain settable string, not computed from EmployeeId as
    /// EmployeeSearchResultData.strEmployeeId is.
    /// </summary>
    public string? EncodeEmployeeId { get; set; }
    public string? EmployeePrefix { get; set; }
}
