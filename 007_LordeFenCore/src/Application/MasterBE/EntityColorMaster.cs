/*
 * Plain property bag pairing a colour string with an entity and its type and with an employee's
 * code, name and department, scoped by user, organisation and store location.
 */
namespace LordeFen.Core.Application.MasterBE;

public class EntityColorMaster
{
    public string Color { get; set; }
    public int UserId { get; set; }
    public int OrgId { get; set; }
    public long StoreLocationId { get; set; }
    public long? EntityId { get; set; }
    public string Entity { get; set; }
    public string EmployeeCode { get; set; }
    public string EmployeeName { get; set; }
    public string Department { get; set; }
    public long? EntityTypeId { get; set; }
    public string EntityType { get; set; }
}
