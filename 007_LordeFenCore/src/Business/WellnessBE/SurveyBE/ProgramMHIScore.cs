/*
 * Defines the program MHI score flow: a request carrying raw measurements, one carrying category
 * codes, a response row combining values, category texts, priority and a total count, a paged and
 * sorted search, and a category-based program search.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.SurveyBE;

public class ProgramMHIScoreRequest
{
    public short OrgId { get; set; }
    public long EmployeeId { get; set; }
    /// <summary>
    /// An int here, while MHIScoreUpdation keeps the matching ParticipantSourceTypeId as a short.
    /// </summary>
    public int EmployeeSourceTypeId { get; set; }
    public int RoundGroupId { get; set; }
    public short InsertType { get; set; }
    /// <summary>
    /// The raw values are nullable, so an unmeasured value can be sent as null rather than 0.
    /// </summary>
    public decimal? BMI { get; set; }
    public decimal? SystolicBP { get; set; }
    public decimal? DiastolicBP { get; set; }
    public decimal? HBA1C { get; set; }
    public decimal? LDL { get; set; }
    public decimal? Stress { get; set; }
    public decimal? Lifestyle { get; set; }
    public long UserId { get; set; }
    public int LocationId { get; set; }
}

public class ProgramMHICategoryRequest
{
    public short OrgId { get; set; }
    public long EmployeeId { get; set; }
    public int EmployeeSourceTypeId { get; set; }
    public int RoundGroupId { get; set; }
    public short InsertType { get; set; }

    /// <summary>
    /// Despite the Score suffix these are short codes, the same width as the category fields of
    /// MHIScoreUpdationWithCategory.
    /// </summary>
    public short BMIScore { get; set; }
    public short HBA1CScore { get; set; }
    public short LDLScore { get; set; }
    public short BPScore { get; set; }
    public short StressScore { get; set; }
    public short LifestyleScore { get; set; }

    public long UserId { get; set; }
    public int LocationId { get; set; }
}

public class ProgramMHIScoreResponse
{
    public decimal? HBA1C { get; set; }
    public decimal? LDL { get; set; }
    public decimal? BMI { get; set; }
    /// <summary>
    /// A single string here, rather than the separate systolic and diastolic decimals of the
    /// requests.
    /// </summary>
    public string BP { get; set; }
    public decimal? Biometrics { get; set; }
    public decimal? Stress { get; set; }
    public decimal? Lifestyle { get; set; }

    public int ProgramId { get; set; }
    public long EmployeeId { get; set; }
    public string EmployeeCode { get; set; } = string.Empty;
    public string EmployeeName { get; set; } = string.Empty;
    public string ProgramName { get; set; } = string.Empty;
    public string DepartmentName { get; set; } = string.Empty;

    public string HBA1CCategory { get; set; } = string.Empty;
    public string LDLCategory { get; set; } = string.Empty;
    public string BMICategory { get; set; } = string.Empty;
    public string BPCategory { get; set; } = string.Empty;
    public string BiometricsCategory { get; set; } = string.Empty;
    public string StressCategory { get; set; } = string.Empty;
    public string LifestyleCategory { get; set; } = string.Empty;
    public string SurveyCategory { get; set; } = string.Empty;


    public string MHICategory { get; set; } = string.Empty;
    public string Priority { get; set; } = string.Empty;
    public string LastUpdated { get; set; } = string.Empty;

    /// <summary>
    /// Sits on each row, so a page of results also carries the total for paging.
    /// </summary>
    public int TotalRecords { get; set; }
}
public class ProgramMHIScoreSearch
{
    public long EmployeeId { get; set; }
    public short OrgId { get; set; }
    public int RoundGroupId { get; set; }
    public int ProgramId { get; set; }
    public int PriorityId { get; set; }
    public int DepartmentId { get; set; }
    /// <summary>
    /// A string here, while LocationId is an int on the requests.
    /// </summary>
    public string LocationId { get; set; }
    public short InsertType { get; set; }
    public long UserId { get; set; }
    public int pageindex { get; set; }
    public int PageSize { get; set; }
    public long RecordCount { get; set; }
    public string SortColumnName { get; set; }
    public bool IsAscendingOrder { get; set; }
    public string GlobalSearch { get; set; }
    /// <summary>
    /// Starts at -1 while pageindex starts at 0, so a caller that sets only one leaves the other at
    /// its initializer.
    /// </summary>
    public int PageNumber { get; set; } = -1;
}

public class ProgramSearchRequest
{
    /// <summary>
    /// Selects programs by category within a location and organization for a user.
    /// </summary>
    public int CategoryId { get; set; }
    public int LocationId { get; set; }
    public short OrgId { get; set; }
    public long UserId { get; set; }
}
