/*
 * Gives two shapes for the JSON key entry: either a list of entries or a single entry object.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Components.EmployeeImportBE
{
    public class EmployeeData_NormeFen
    {
        public List<Entry> entry { get; set; }
    }
    public class EmployeeData_NormeFen_singleobj
    {
        public Entry entry { get; set; }
    }
}
