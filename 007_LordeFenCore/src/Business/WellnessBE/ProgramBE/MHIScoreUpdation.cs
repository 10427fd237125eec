/*
 * Defines the data used in MHI score maintenance: per-participant rows of raw measurements and of
 * category codes, export filters, the options, rows and counts of a bulk import, a generic
 * container for parsed rows and errors, and inputs for building scores in bulk. Raw values are
 * nullable decimals, so a missing measurement stays null rather than zero.
 */
#nullable disable
namespace LordeFen.Core.Business.WellnessBE.ProgramBE;

public class MHIScoreUpdation
{
    public int Id { get; set; }
    /// <summary>
    /// The source id and the source type id together identify the participant;
    /// SearchProgramParticipantList carries the same pair.
    /// </summary>
    public long ParticipantSourceId { get; set; }
    public short ParticipantSourceTypeId { get; set; }
    public int RoundGroupId { get; set; }
    public decimal? BMI { get; set; }
    public decimal? HBA1C { get; set; }
    public decimal? LDL { get; set; }
    public decimal? BPSystolic { get; set; }
    public decimal? BPDiastolic { get; set; }
    public decimal? Stress { get; set; }
    public decimal? LifeStyle { get; set; }
    public int LocationId { get; set; }
    public short InsertType { get; set; }
    public short LastUpdateType { get; set; }
    public string EmployeeName { get; set; }
    public string EmployeeCode { get; set; }
}
/// <summary>
/// Adds a short category code for each area to the raw row, with a single BPCategory covering both
/// BPSystolic and BPDiastolic.
/// </summary>
public class MHIScoreUpdationWithCategory : MHIScoreUpdation
{
    public short BMICategory { get; set; }
    public short HBA1CCategory { get; set; }
    public short LDLCategory { get; set; }
    public short BPCategory { get; set; }
    public short StressCategory { get; set; }
    public short LifestyleCategory { get; set; }
}

public class MHICategoryUpdation
{
    public int Id { get; set; }
    public long ParticipantSourceId { get; set; }
    public short ParticipantSourceTypeId { get; set; }
    public int RoundGroupId { get; set; }
    public short BMICategory { get; set; }
    public string BMICategoryName { get; set; }
    public short HBA1CCategory { get; set; }
    public string HBA1CCategoryName { get; set; }
    public short LDLCategory { get; set; }
    public string LDLCategoryName { get; set; }
    public short BPCategory { get; set; }
    public string BPCategoryName { get; set; }
    public short StressCategory { get; set; }
    public string StressCategoryName { get; set; }
    /// <summary>
    /// Spelled LifeStyleCategory here but LifestyleCategory in MHIScoreUpdationWithCategory, so
    /// mapping by exact property name will not pair them.
    /// </summary>
    public short LifeStyleCategory { get; set; }
    public string LifeStyleCategoryName { get; set; }
    public string EmployeeName { get; set; }
    public string EmployeeCode { get; set; }
    public int LocationId { get; set; }
    public short InsertType { get; set; }
    public short LastUpdateType { get; set; }
}

public class ExportEmployeeCodeForMHI
{
    public string EmployeeCode { get; set; }
}

public class SearchEmployeeCodeForExport
{
    public int LocationId { get; set; }
    public short OrgId { get; set; }
}

public class ImportBulkMHIScoreRequest
{
    public short? InsertType { get; set; }
    public short? OrgId { get; set; }
    public long? UserId { get; set; }
    public int? LocationId { get; set; }
    public short? LastUpdateType { get; set; }
    public int? RoundGroupId { get; set; }
}

public class ImportBulkMHIScoreResponse
{
    /// <summary>
    /// All four counts start at -1 rather than 0, so a count that is never assigned stays distinct
    /// from a real zero; a freshly constructed response reports Inserted as -1, not 0.
    /// </summary>
    public int Inserted { get; set; } = -1;
    public int Updated { get; set; } = -1;
    public int SkippedEmployeeCodeCount { get; set; } = -1;
    public int TotalProcessed { get; set; } = -1;
}

/// <summary>
/// Uses SystolicBP and DiastolicBP where MHIScoreUpdation uses BPSystolic and BPDiastolic, so
/// copying between the two needs explicit mapping.
/// </summary>
public class ImportBulkMHIScore
{
    public string EmployeeCode { get; set; }
    public decimal? BMI { get; set; }
    public decimal? SystolicBP { get; set; }
    public decimal? DiastolicBP { get; set; }
    public decimal? HBA1C { get; set; }
    public decimal? LDL { get; set; }
    public decimal? Stress { get; set; }
    public decimal? LifeStyle { get; set; }
    public int? RoundGroupId { get; set; }
}
public class ImportBulkMHIScoreCategory
{
    public string EmployeeCode { get; set; }
    /// <summary>
    /// The category texts start as empty strings, so a column left unset reads as empty rather than
    /// null.
    /// </summary>
    public string HBA1CCategory { get; set; } = string.Empty;
    public string LDLCategory { get; set; } = string.Empty;
    public string BMICategory { get; set; } = string.Empty;
    public string BPCategory { get; set; } = string.Empty;
    public string StressCategory { get; set; } = string.Empty;
    public string LifestyleCategory { get; set; } = string.Empty;
}
public class ImportBulkMHISurvey
{
    public string EmployeeCode { get; set; }
    public decimal? Stress { get; set; }
    public decimal? LifeStyle { get; set; }
}
public class BulkImportResult<T>
{
    /// <summary>
    /// Success depends only on Errors being empty, not on Data: a result with 5 parsed rows and 1
    /// error is not a success, while one with no rows and no errors is. Errors must not be set to
    /// null, because this property reads its Count.
    /// </summary>
    public bool IsSuccess => Errors.Count == 0;
    public List<T> Data { get; set; } = new();
    public List<string> Errors { get; set; } = new();
}

public class BulkMHIFromExaminationIn
{
    public short OrgId { get; set; }
    public string ExaminationId { get; set; }
    public short InsertType { get; set; }
    public long UserId { get; set; }
    public int LocationId { get; set; }
    public int RoundGroupId { get; set; }
}
public class BulkMHIFromRoundGroupIn
{
    public int MainTypeId { get; set; }
    public int SetupGroupId { get; set; }
    /// <summary>
    /// Holds the setup ids in one string, unlike the single int SetupId of
    /// BulkMHIFromAHCAutomationIn.
    /// </summary>
    public string SetupIds { get; set; }
    public long UserId { get; set; }
    public short OrgId { get; set; }
    public short InsertType { get; set; }
    public int LocationId { get; set; }
}
public class BulkMHIFromAHCAutomationIn
{
    public int SetupGroupId { get; set; }
    public int SetupId { get; set; }
    public int StoreLocationId { get; set; }
    public short OrgId { get; set; }
    public long UserId { get; set; }
    public short InsertType { get; set; }
    public int LocationId { get; set; }
    public bool InProgress { get; set; }
}
