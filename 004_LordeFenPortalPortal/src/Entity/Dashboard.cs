/*
 * Request and response shapes for a health-index dashboard that drills down by location, employee,
 * age group, sector and vertical, plus a per-employee trend. Each level pairs an In type carrying
 * the filter values with an Out row type, and a List wrapper that holds StatusCode, StatusMessage
 * and the rows. Every wrapper's constructor creates its row list, so a response with no rows still
 * exposes an empty list. Row IDs are ints while most request filter IDs are strings, so an ID
 * taken from one query's result and fed into the next needs converting.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Portal.Portal.Entity
{
    /// <summary>
    /// Wraps HealthIndexLocationOut rows with a status code and message.
    /// </summary>
    public class LocationList
    {
        public LocationList() 
        { 
            // Without this line the list property would start as null, and an Add or foreach
            // before any assignment would throw NullReferenceException; the setter can still
            // replace the list, including with null.
            HealthIndexLocationOut = new List<HealthIndexLocationOut>();
        }
        /// <summary>
        /// StatusCode and StatusMessage have no defaults of their own here, so an unfilled wrapper
        /// reports code 0 and a null message; the meaning of each code is set by whatever fills the
        /// wrapper.
        /// </summary>
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HealthIndexLocationOut> HealthIndexLocationOut { get; set; }
    }


    /// <summary>
    /// Filter for the employee-level query. The organisational filters are nullable strings, so
    /// each can be left out on its own, while OrgId, SetupGroupId, Flag, EmployeeTypeGroupId and
    /// IsCurrent are ints that read as 0 when never set.
    /// </summary>
    public class HealthIndexEmployeeIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public string? VerticalId { get; set; }
        public string? StoreLocationId { get; set; }
        public string? SectorId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public int Flag { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; }
    }

    /// <summary>
    /// One employee row. EmployeeId and SetupId are strings here, but HealthIndexTrendIn.EmployeeId
    /// is Int64, so passing a row's ID into a trend request needs a parse: "1024" becomes 1024L,
    /// and null or non-numeric text fails to parse.
    /// </summary>
    public class HealthIndexEmployeeOut
    {
        public int Id { get; set; }
        public string? EmployeeName { get; set; }
        public string? EmployeeCode { get; set; }
        public string? EmployeeId { get; set; }
        public string? SetupId { get; set; }
        /// <summary>
        /// Nullable, so "no value" stays distinct from 0. C# lifted arithmetic carries the null
        /// through, e.g. null + 5 gives null, so totals and formatting must check HasValue.
        /// </summary>
        public decimal? Percentage { get; set; }
        /// <summary>
        /// ColorCode and ForeColor arrive with the row as text; nothing in this file computes them
        /// from Percentage.
        /// </summary>
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
    }

    /// <summary>
    /// Response wrapper for employee rows; its constructor starts the row list empty.
    /// </summary>
    public class EmployeeList
    {
        public EmployeeList() { HealthIndexEmployeeOut = new List<HealthIndexEmployeeOut>(); }
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HealthIndexEmployeeOut> HealthIndexEmployeeOut { get; set; }
    }


    /// <summary>
    /// Filter for the age-group breakdown: the same fields as the employee request minus Flag, and
    /// with no AgeGroupId because this query returns the groups themselves.
    /// </summary>
    public class HealthIndexAgeGroupIn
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
        public int IsCurrent { get; set; }
    }
    /// <summary>
    /// AgeGroupId is an int, the same type as AgeGroupId on the sector, vertical, location and
    /// employee age-group requests. A chosen row's ID can therefore be copied into those requests
    /// as is.
    /// </summary>
    public class HealthIndexAgeGroupOut
    {
        public string? AgeGroup { get; set; }
        public decimal? Percentage { get; set; }
        public string? ColorCode { get; set; }
        public int AgeGroupId { get; set; }
        public string? ForeColor { get; set; }
    }
    public class AgeGroupList
    {
        public AgeGroupList() { HealthIndexAgeGroupOut = new List<HealthIndexAgeGroupOut>(); }
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HealthIndexAgeGroupOut> HealthIndexAgeGroupOut { get; set; }
    }

    /// <summary>
    /// Adds AgeGroupId to the usual filter set; when it is not set it reads as 0, which is sent
    /// like any other value.
    /// </summary>
    public class HealthIndexAgeGroupSectorIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public int AgeGroupId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; }
    }
    /// <summary>
    /// SectorId is an int here but a string on the requests, so reusing it as a filter needs
    /// ToString, e.g. 7 becomes "7".
    /// </summary>
    public class HealthIndexAgeGroupSectorOut
    {
        public string? SectorName { get; set; }
        public decimal? Percentage { get; set; }
        public string? ColorCode { get; set; }
        public int AgeGroupId { get; set; }
        public int SectorId { get; set; }
        public string? ForeColor { get; set; }
    }
    public class AgeGroupSectorList
    {
        public AgeGroupSectorList() { HealthIndexAgeGroupSectorOut = new List<HealthIndexAgeGroupSectorOut>(); }
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HealthIndexAgeGroupSectorOut> HealthIndexAgeGroupSectorOut { get; set; }
    }


    /// <summary>
    /// Request for the vertical breakdown inside one age group; it has the same fields as the
    /// sector request.
    /// </summary>
    public class HealthIndexAgeGroupVerticalIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public int AgeGroupId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; }
    }
    /// <summary>
    /// Each row keeps AgeGroupId, SectorId and VerticalId as ints, so a caller can drill further
    /// without holding its own copy of the parent keys.
    /// </summary>
    public class HealthIndexAgeGroupVerticalOut
    {
        public string? VerticalName { get; set; }
        public decimal? Percentage { get; set; }
        public string? ColorCode { get; set; }
        public int AgeGroupId { get; set; }
        public int SectorId { get; set; }
        public int VerticalId { get; set; }
        public string? ForeColor { get; set; }
    }
    public class AgeGroupVerticalList
    {
        public AgeGroupVerticalList() { HealthIndexAgeGroupVerticalOut = new List<HealthIndexAgeGroupVerticalOut>(); }
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HealthIndexAgeGroupVerticalOut> HealthIndexAgeGroupVerticalOut { get; set; }
    }


    /// <summary>
    /// The location-level age-group request adds Flag to the filter set; this file does not
    /// interpret its values.
    /// </summary>
    public class HealthIndexAgeGroupLocationIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public int AgeGroupId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public string? StoreLocationId { get; set; }
        public int Flag { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; }
    }
    /// <summary>
    /// Flag comes back on each location row as well as the row's AgeGroupId, SectorId, VerticalId
    /// and StoreLocationId.
    /// </summary>
    public class HealthIndexAgeGroupLocationOut
    {
        public string? LocationName { get; set; }
        public decimal? Percentage { get; set; }
        public string? ColorCode { get; set; }
        public int AgeGroupId { get; set; }
        public int SectorId { get; set; }
        public int VerticalId { get; set; }
        public int StoreLocationId { get; set; }
        public string? ForeColor { get; set; }
        public int Flag { get; set; }
    }
    /// <summary>
    /// Response wrapper for age-group location rows; the row list starts empty.
    /// </summary>
    public class AgeGroupLocationList
    {
        public AgeGroupLocationList() { HealthIndexAgeGroupLocationOut = new List<HealthIndexAgeGroupLocationOut>(); }
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HealthIndexAgeGroupLocationOut> HealthIndexAgeGroupLocationOut { get; set; }
    }


    /// <summary>
    /// Request for employees inside one age group, with Flag and the full filter set.
    /// </summary>
    public class HealthIndexAgeGroupEmployeeIn
    {
        public int OrgId { get; set; }
        public int SetupGroupId { get; set; }
        public int AgeGroupId { get; set; }
        public string? SectorId { get; set; }
        public string? VerticalId { get; set; }
        public string? StoreLocationId { get; set; }
        public string? CompanyGroupId { get; set; }
        public string? CompanyId { get; set; }
        public string? GradeId { get; set; }
        public string? FunctionId { get; set; }
        public int Flag { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; }
    }
    /// <summary>
    /// Has the same members as HealthIndexEmployeeOut but is a separate type, so one cannot be
    /// assigned to the other; converting means copying field by field.
    /// </summary>
    public class HealthIndexAgeGroupEmployeeOut
    {
        public int Id { get; set; }
        public string? EmployeeCode { get; set; }
        public string? EmployeeName { get; set; }
        public decimal? Percentage { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
        public string? EmployeeId { get; set; }
        public string? SetupId { get; set; }
    }
    public class AgeGroupEmployeeList
    {
        public AgeGroupEmployeeList() { HealthIndexAgeGroupEmployeeOut = new List<HealthIndexAgeGroupEmployeeOut>(); }
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HealthIndexAgeGroupEmployeeOut> HealthIndexAgeGroupEmployeeOut { get; set; }
    }


    /// <summary>
    /// A generic name, count, ID and colour row. FieldCount is a nullable decimal rather than an
    /// int, so it can hold fractions or be absent.
    /// </summary>
    public class HelathIndexLocationHealthWiseOut
    {
        public string? FieldName { get; set; }
        public decimal? FieldCount { get; set; }
        public int FieldId { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
    }
    public class HealthIndexLocationHealthWiseList
    {
        /// <summary>
        /// The property name differs from the row type's name. Code, and any mapping or serializer
        /// that matches members by name, must use this property name.
        /// </summary>
        public HealthIndexLocationHealthWiseList() { HelathIndexLocationHealthTypeWiseOut = new List<HelathIndexLocationHealthWiseOut>(); }
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HelathIndexLocationHealthWiseOut> HelathIndexLocationHealthTypeWiseOut { get; set; }
    }


    /// <summary>
    /// Trend request: only OrgId and a 64-bit EmployeeId, with none of the organisational filters
    /// used by the other requests.
    /// </summary>
    public class HealthIndexTrendIn
    {
        public int OrgId { get; set; }
        public Int64 EmployeeId { get; set; }
    }
    public class HealthIndexTrendOut
    {
        public string? SetupName { get; set; }
        /// <summary>
        /// A string, not a DateTime, so ordering rows by this property compares text: ordinally
        /// "10/01" sorts before "9/01". Parse it before sorting by date.
        /// </summary>
        public string? ExaminationDate { get; set; }
        public decimal? HealthIndex { get; set; }
    }
    public class HealthIndexTrendList
    {
        public HealthIndexTrendList() { HealthIndexTrendOut = new List<HealthIndexTrendOut>(); }
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HealthIndexTrendOut> HealthIndexTrendOut { get; set; }
    }


    /// <summary>
    /// Filter for the sector indicator grid; its fields match HealthIndexAgeGroupIn, but it is a
    /// distinct type.
    /// </summary>
    public class HealthIndicatorSectorIn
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
        public int IsCurrent { get; set; }
    }
    /// <summary>
    /// Sector row with TotalEmployee and six nullable decimal bands, each with its own colour
    /// string, plus a row ColorCode. Nothing here ties the bands to each other or to TotalEmployee.
    /// </summary>
    public class HealthIndicatorSectorOut
    {
        public string? SectorName { get; set; }
        public int SectorId { get; set; }
        public int TotalEmployee { get; set; }
        public decimal? HighRisk { get; set; }
        public decimal? ModerateRisk { get; set; }
        public decimal? LowRisk { get; set; }
        public decimal? Healthy { get; set; }
        public decimal? VeryHealthy { get; set; }
        public decimal? ClassicWell { get; set; }
        public string? ColorCode { get; set; }
        public string? HighRiskColor { get; set; }
        public string? ModerateRiskColor { get; set; }
        public string? LowRiskColor { get; set; }
        public string? HealthyColor { get; set; }
        public string? VeryHealthyColor { get; set; }
        public string? ClassicWellColor { get; set; }
    }
    /// <summary>
    /// Response wrapper for sector indicator rows; the row list starts empty.
    /// </summary>
    public class HealthIndicatorSectorList
    {
        public HealthIndicatorSectorList() { HealthIndicatorSectorOut = new List<HealthIndicatorSectorOut>(); }
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HealthIndicatorSectorOut> HealthIndicatorSectorOut { get; set; }
    }

    /// <summary>
    /// Vertical indicator request with the same fields as the sector indicator request.
    /// </summary>
    public class HealthIndicatorVerticalIn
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
        public int IsCurrent { get; set; }
    }
    /// <summary>
    /// Same banded layout as the sector row, with VerticalId added alongside SectorId.
    /// </summary>
    public class HealthIndicatorVerticalOut
    {
        public string? VerticalName { get; set; }
        public int VerticalId { get; set; }
        public int SectorId { get; set; }
        public int TotalEmployee { get; set; }
        public decimal? HighRisk { get; set; }
        public decimal? ModerateRisk { get; set; }
        public decimal? LowRisk { get; set; }
        public decimal? Healthy { get; set; }
        public decimal? VeryHealthy { get; set; }
        public decimal? ClassicWell { get; set; }
        public string? ColorCode { get; set; }
        public string? HighRiskColor { get; set; }
        public string? ModerateRiskColor { get; set; }
        public string? LowRiskColor { get; set; }
        public string? HealthyColor { get; set; }
        public string? VeryHealthyColor { get; set; }
        public string? ClassicWellColor { get; set; }
    }
    public class HealthIndicatorVerticalList
    {
        public HealthIndicatorVerticalList() { HealthIndicatorVerticalOut = new List<HealthIndicatorVerticalOut>(); }
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HealthIndicatorVerticalOut> HealthIndicatorVerticalOut { get; set; }
    }

    /// <summary>
    /// Location indicator request; it adds Flag to the sector and vertical filter set.
    /// </summary>
    public class HealthIndicatorLocationIn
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
        public int Flag { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; }
    }

    /// <summary>
    /// Location row that carries StoreLocationId, VerticalId and SectorId as ints, plus the six
    /// band values and their colours.
    /// </summary>
    public class HealthIndicatorLocationOut
    {
        public string? StoreLocationName { get; set; }
        public int StoreLocationId { get; set; }
        public int VerticalId { get; set; }
        public int SectorId { get; set; }
        public int TotalEmployee { get; set; }
        public decimal? HighRisk { get; set; }
        public decimal? ModerateRisk { get; set; }
        public decimal? LowRisk { get; set; }
        public decimal? Healthy { get; set; }
        public decimal? VeryHealthy { get; set; }
        public decimal? ClassicWell { get; set; }
        public string? ColorCode { get; set; }
        public string? HighRiskColor { get; set; }
        public string? ModerateRiskColor { get; set; }
        public string? LowRiskColor { get; set; }
        public string? HealthyColor { get; set; }
        public string? VeryHealthyColor { get; set; }
        public string? ClassicWellColor { get; set; }
    }

    public class HealthIndicatorLocationList 
    {
        public HealthIndicatorLocationList() { HealthIndicatorLocationOut = new List<HealthIndicatorLocationOut>(); }
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HealthIndicatorLocationOut> HealthIndicatorLocationOut { get; set; }
    }

    /// <summary>
    /// Employee indicator request with the same fields as the location indicator request.
    /// </summary>
    public class HealthIndicatorEmployeeIn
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
        public int Flag { get; set; }
        public int EmployeeTypeGroupId { get; set; }
        public int IsCurrent { get; set; }
    }

    /// <summary>
    /// Employee indicator row: a single Percentage with its colours instead of the six bands, and
    /// string IDs like the other employee rows.
    /// </summary>
    public class HealthIndicatorEmployeeOut
    {
        public int Id { get; set; }
        public string? EmployeeName { get; set; }
        public decimal? Percentage { get; set; }
        public string? ColorCode { get; set; }
        public string? ForeColor { get; set; }
        public string? EmployeeCode { get; set; }
        public string? EmployeeId { get; set; }
        public string? SetupId { get; set; }
    }

    /// <summary>
    /// Response wrapper for employee indicator rows; the row list starts empty.
    /// </summary>
    public class HealthIndicatorEmployeeList
    {
        public HealthIndicatorEmployeeList() { HealthIndicatorEmployeeOut = new List<HealthIndicatorEmployeeOut>(); }
        public int StatusCode { get; set; }
        public string? StatusMessage { get; set; }
        public List<HealthIndicatorEmployeeOut> HealthIndicatorEmployeeOut { get; set; }
    }
}
