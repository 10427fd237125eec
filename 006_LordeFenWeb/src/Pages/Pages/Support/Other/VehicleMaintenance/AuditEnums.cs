/*
 * Audit action kinds and the Support reference module number, 2023.
 */
namespace LordeFen.Web.Pages.Pages.Support.Other.VehicleMaintenance
{
    public enum CRUDEnum { Save = -1, Delete = -2, Update = -3 }
    public enum ReferenceModuleEnum { Support = 2023 }
}
