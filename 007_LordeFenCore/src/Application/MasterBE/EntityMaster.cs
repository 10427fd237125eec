/*
 * Mutable holder that ties an entity and its type to an employee's code, name, designation,
 * department, company email and mobile number within an organisation and store location.
 */
namespace LordeFen.Core.Application.MasterBE;

public class EntityMaster
{
    /// <summary>
    /// EmployeeId, EntityId and EntityTypeId are nullable and can be left unset, while Id,
    /// DesignationId and the other numeric keys read as zero when not filled.
    /// </summary>
    public long? EmployeeId { get; set; }
    public short DesignationId { get; set; }
    public int UserId { get; set; }
    public int Id { get; set; }
    public int OrgId { get; set; }
    public long StoreLocationId { get; set; }
    public long? EntityId { get; set; }
    public string Entity { get; set; }
    public string EmployeeCode { get; set; }
    public string EmployeeCodeUpdate { get; set; }
    public string DesignationName { get; set; }
    public string EmployeeName { get; set; }
    public string Department { get; set; }
    public long? EntityTypeId { get; set; }
    public string EntityType { get; set; }
    public string CompanyEmail { get; set; }
    public string MobileNumber { get; set; }
}
