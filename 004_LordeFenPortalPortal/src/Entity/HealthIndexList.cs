/*
 * Shapes for a health index dashboard, broken down by sector, grade, function, vertical, location
 * and employee. Each breakdown has an In type holding filters and an Out row holding a name, a
 * nullable Percentage, the ids that place the row, and optional ColorCode and ForeColor strings.
 * Most breakdowns also have a list wrapper that adds StatusCode and StatusMessage. Filter ids on
 * the In types are strings, while the matching ids on the Out rows are ints, so reusing a row's id
 * as a filter needs a conversion to string. No type here validates, computes or converts anything.
 */
namespace LordeFen.Portal.Portal.Entity
{
    /// <summary>
    /// Carries a single long EmployeeId and nothing else.
    /// </summary>
    public class HealthIndexDashboardMaster
    {
        public long EmployeeId { get; set; }
    }
    /// <summary>
    /// The round group drop-down request takes only the organisation id.
    /// </summary>
    public class LoadRoundGroupDropDownIn
    {
        public int OrgId { get; set; }
    }
    public class LoadRoundGroupDropDownOut
    {
        public int Id { get; set; }
        public string RoundGroupName { get; set; }
    }
    public class LoadEmployeeTypeGroupDropDownOut
    {
        public int Id { get; set; }
        public string EmployeeTypeGroupName { get; set; }
    }

    /// <summary>
    /// Wraps both drop-down sources in one reply. The constructor sets each list to an empty list,
    /// so a caller can add rows to either one without a null check. A reply can carry one list
    /// filled and the other empty.
    /// </summary>
    public class DropDownList
    {
        public DropDownList()
        {
            LoadRoundGroupDropDownOut = new List<LoadRoundGroupDropDownOut>();
            LoadEmployeeTypeGroupDropDownOut = new List<LoadEmployeeTypeGroupDropDownOut>();

        }
        /// <summary>
        /// StatusCode is 0 and StatusMessage is null until set, as on every wrapper in this file.
        /// </summary>
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<LoadRoundGroupDropDownOut> LoadRoundGroupDropDownOut { get; set; }
        public List<LoadEmployeeTypeGroupDropDownOut> LoadEmployeeTypeGroupDropDownOut { get; set; }
    }

    /// <summary>
    /// Sector filter. Each string id narrows the set and can be left null. EmployeeTypeGroupId is a
    /// plain int, so an unset value reads 0 rather than null.
    /// </summary>
    public class HealthIndexSectorIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        /// <summary>
        /// The initializer sets IsCurrent to 0, so a new instance holds 0 until it is assigned.
        /// </summary>
        public int IsCurrent { get; set; } = 0;
    }
    public class HealthIndexSectorOut
    {
        public string SectorName { get; set; }
        /// <summary>
        /// Percentage is nullable, so a row with no value stays distinct from a row at 0. The same
        /// holds on every Out row in this file.
        /// </summary>
        public decimal? Percentage { get; set; }
        public int SectorId { get; set; }
        /// <summary>
        /// ColorCode and ForeColor are optional strings carried as given; nothing here checks their
        /// format.
        /// </summary>
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
    }

    /// <summary>
    /// Sector reply. The constructor starts HealthIndexSectorOut as an empty list, so rows can be
    /// appended directly.
    /// </summary>
    public class SectorList
    {
        public SectorList()
        {
            HealthIndexSectorOut = new List<HealthIndexSectorOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexSectorOut> HealthIndexSectorOut { get; set; }
    }

    /// <summary>
    /// The grade filter has the same string filters as the sector filter but no EmployeeTypeGroupId
    /// or IsCurrent, so a grade request cannot carry either one.
    /// </summary>
    public class HealthIndexGradeIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
    }
    public class HealthIndexGradeOut
    {
        public string Grade { get; set; }
        public decimal? Percentage { get; set; }
        public int GradeId { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
    }
    /// <summary>
    /// Grade reply. As with the other wrappers, its list starts empty.
    /// </summary>
    public class GradeList
    {
        public GradeList()
        {
            HealthIndexGradeOut = new List<HealthIndexGradeOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexGradeOut> HealthIndexGradeOut { get; set; }
    }
    /// <summary>
    /// Holds the same nine values as HealthIndexGradeIn, listed in a different order.
    /// </summary>
    public class HealthIndexGradeSectorIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? GradeId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
    }
    /// <summary>
    /// Each grade-by-sector row carries both GradeId and SectorId as ints, which ties the row to
    /// one grade and sector pair.
    /// </summary>
    public class HealthIndexGradeSectorOut
    {
        public string SectorName { get; set; }
        public decimal? Percentage { get; set; }
        public int GradeId { get; set; }
        public int SectorId { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
    }
    /// <summary>
    /// Grade-by-sector reply. Its list starts empty.
    /// </summary>
    public class GradeSectorList
    {
        public GradeSectorList()
        {
            HealthIndexGradeSectorOut = new List<HealthIndexGradeSectorOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexGradeSectorOut> HealthIndexGradeSectorOut { get; set; }
    }
    public class HealthIndexGradeVerticalIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? GradeId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
    }
    /// <summary>
    /// Grade-by-vertical rows add VerticalId to the grade and sector ids, one more level of
    /// placement than the sector rows have.
    /// </summary>
    public class HealthIndexGradeVerticalOut
    {
        public string VerticalName { get; set; }
        public decimal? Percentage { get; set; }
        public int GradeId { get; set; }
        public int SectorId { get; set; }
        public int VerticalId { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
    }
    /// <summary>
    /// Grade-by-vertical reply. Its list starts empty.
    /// </summary>
    public class GradeVerticalList
    {
        public GradeVerticalList()
        {
            HealthIndexGradeVerticalOut = new List<HealthIndexGradeVerticalOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexGradeVerticalOut> HealthIndexGradeVerticalOut { get; set; }
    }

    /// <summary>
    /// The grade-by-location filter adds Flag, an int these types only carry; when unset it is 0.
    /// </summary>
    public class HealthIndexGradeLocationIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? GradeId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
        public int Flag { get; set; }
    }
    public class HealthIndexGradeLocationOut
    {
        public string LocationName { get; set; }
        public decimal? Percentage { get; set; }
        public int GradeId { get; set; }
        public int SectorId { get; set; }
        public int VerticalId { get; set; }
        /// <summary>
        /// StoreLocationId is an int on the row but a string on the request.
        /// </summary>
        public int StoreLocationId { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
        /// <summary>
        /// The row has its own Flag, separate from the one on the request.
        /// </summary>
        public int Flag { get; set; }
    }
    /// <summary>
    /// Grade-by-location reply. Its list starts empty.
    /// </summary>
    public class GradeLocationList
    {
        public GradeLocationList()
        {
            HealthIndexGradeLocationOut = new List<HealthIndexGradeLocationOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexGradeLocationOut> HealthIndexGradeLocationOut { get; set; }
    }

    /// <summary>
    /// The grade-by-employee filter holds the same ids as the location filter, with StoreLocationId
    /// placed ahead of the company ids, plus Flag.
    /// </summary>
    public class HealthIndexGradeEmployeeIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? GradeId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? StoreLocationId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? FunctionId { get; set; }
        public int Flag { get; set; }
    }
    public class HealthIndexGradeEmployeeOut
    {
        /// <summary>
        /// Employee rows are keyed by an int Id and carry a name instead of the placement ids the
        /// other rows hold.
        /// </summary>
        public int Id { get; set; }
        public string EmployeeName { get; set; }
        public decimal? Percentage { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
    }
    /// <summary>
    /// Grade-by-employee reply. Its list starts empty.
    /// </summary>
    public class GradeEmployeeList
    {
        public GradeEmployeeList()
        {
            HealthIndexGradeEmployeeOut = new List<HealthIndexGradeEmployeeOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexGradeEmployeeOut> HealthIndexGradeEmployeeOut { get; set; }
    }

    /// <summary>
    /// The function filter matches the sector filter field for field, including EmployeeTypeGroupId
    /// and IsCurrent, which default to 0.
    /// </summary>
    public class HealthIndexFunctionIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; } = 0;
    }
    public class HealthIndexFunctionOut
    {
        public string FunctionName { get; set; }
        public decimal? Percentage { get; set; }
        public int FunctionId { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
    }
    /// <summary>
    /// Function reply. Its list starts empty.
    /// </summary>
    public class FunctionList
    {
        public FunctionList()
        {
            HealthIndexFunctionOut = new List<HealthIndexFunctionOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexFunctionOut> HealthIndexFunctionOut { get; set; }
    }
    /// <summary>
    /// The function-by-sector, function-by-vertical, function-by-location and function-by-employee
    /// filters all carry EmployeeTypeGroupId and IsCurrent, unlike the grade-side filters.
    /// </summary>
    public class HealthIndexFunctionSectorIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? FunctionId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? StoreLocationId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; } = 0;
    }
    public class HealthIndexFunctionSectorOut
    {
        public string SectorName { get; set; }
        public decimal? Percentage { get; set; }
        /// <summary>
        /// Each row carries both SectorId and FunctionId, which ties it to one sector and function
        /// pair.
        /// </summary>
        public int SectorId { get; set; }
        public int FunctionId { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
    }
    /// <summary>
    /// Function-by-sector reply. Its list starts empty.
    /// </summary>
    public class HealthIndexFunctionSectorList
    {
        public HealthIndexFunctionSectorList()
        {
            HealthIndexFunctionSectorOut = new List<HealthIndexFunctionSectorOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexFunctionSectorOut> HealthIndexFunctionSectorOut { get; set; }
    }
    public class HealthIndexFunctionVerticalIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? FunctionId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? StoreLocationId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; } = 0;
    }
    /// <summary>
    /// Function-by-vertical rows place each vertical under a sector and a function through three
    /// int ids.
    /// </summary>
    public class HealthIndexFunctionVerticalOut
    {
        public string VerticalName { get; set; }
        public decimal? Percentage { get; set; }
        public int SectorId { get; set; }
        public int FunctionId { get; set; }
        public int VerticalId { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
    }
    /// <summary>
    /// Function-by-vertical reply. Its list starts empty.
    /// </summary>
    public class HealthIndexFunctionVerticalList
    {
        public HealthIndexFunctionVerticalList()
        {
            HealthIndexFunctionVerticalOut = new List<HealthIndexFunctionVerticalOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexFunctionVerticalOut> HealthIndexFunctionVerticalOut { get; set; }
    }
    /// <summary>
    /// Flag sits beside EmployeeTypeGroupId and IsCurrent; all three are ints that read 0 when
    /// never set.
    /// </summary>
    public class HealthIndexFunctionLocationIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? FunctionId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? StoreLocationId { get; set; }
        public int Flag { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; } = 0;
    }
    public class HealthIndexFunctionLocationOut
    {
        public string LocationName { get; set; }
        public decimal? Percentage { get; set; }
        public int SectorId { get; set; }
        public int FunctionId { get; set; }
        public int VerticalId { get; set; }
        public int StoreLocationId { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
        /// <summary>
        /// The row has its own Flag, separate from the one on HealthIndexFunctionLocationIn.
        /// </summary>
        public int Flag { get; set; }
    }
    /// <summary>
    /// Function-by-location reply. Its list starts empty.
    /// </summary>
    public class HealthIndexFunctionLocationList
    {
        public HealthIndexFunctionLocationList()
        {
            HealthIndexFunctionLocationOut = new List<HealthIndexFunctionLocationOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexFunctionLocationOut> HealthIndexFunctionLocationOut { get; set; }
    }
    public class HealthIndexFunctionEmployeeIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? FunctionId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? StoreLocationId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public int Flag { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; } = 0;
    }
    /// <summary>
    /// Employee rows in the function breakdown carry an int Id plus string EmployeeId, SetupId and
    /// EmployeeCode. Id and EmployeeId are separate properties of different types.
    /// </summary>
    public class HealthIndexFunctionEmployeeOut
    {
        public int Id { get; set; }
        public string EmployeeName { get; set; }
        public decimal? Percentage { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
        public string? EmployeeId { get; set; }
        public string? SetupId { get; set; }
        public string? EmployeeCode { get; set; }

    }
    /// <summary>
    /// Function-by-employee reply. The constructor starts the employee list empty.
    /// </summary>
    public class HealthIndexFunctionEmployeeList
    {
        public HealthIndexFunctionEmployeeList()
        {
            HealthIndexFunctionEmployeeOut = new List<HealthIndexFunctionEmployeeOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexFunctionEmployeeOut> HealthIndexFunctionEmployeeOut { get; set; }
    }

    /// <summary>
    /// The vertical filter has the same fields as the sector and function filters.
    /// </summary>
    public class HealthIndexVerticalIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; } = 0;
    }
    public class HealthIndexVerticalOut
    {
        public string VerticalName { get; set; }
        public decimal? Percentage { get; set; }
        public int VerticalId { get; set; }
        /// <summary>
        /// Each vertical row also carries a SectorId, which ties it to one sector.
        /// </summary>
        public int SectorId { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
    }
    /// <summary>
    /// Vertical reply. Its list starts empty.
    /// </summary>
    public class VerticalList
    {
        public VerticalList()
        {
            HealthIndexVerticalOut = new List<HealthIndexVerticalOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<HealthIndexVerticalOut> HealthIndexVerticalOut { get; set; }
    }


    /// <summary>
    /// This is the only health index filter here with a StateId, a string like the other filter
    /// ids.
    /// </summary>
    public class HealthIndexLocationIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? VerticalId { get; set; }
        public string? SectorId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public string? StateId { get; set; }
        public string? StoreLocationId { get; set; }
        public int Flag { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; } = 0;
    }

    /// <summary>
    /// Location rows carry VerticalId, SectorId and StoreLocationId as ints, plus a Flag of their
    /// own.
    /// </summary>
    public class HealthIndexLocationOut
    {
        public string LocationName { get; set; }
        public decimal? Percentage { get; set; }
        public int VerticalId { get; set; }
        public int StoreLocationId { get; set; }
        public int SectorId { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
        public int Flag { get; set; }
    }
}
