/*
 * Patient list selectors numbered 0 to 4 in declaration order.
 */
namespace LordeFen.Core.Application.SearchBE;

public enum PatientType
{
    AllPatients,        // 0
    AllOpenVisits,      // 1
    IPOpenVisits,       // 2
    AllIPVisits,        // 3
    UnBilledOEPatients  // 4
}
