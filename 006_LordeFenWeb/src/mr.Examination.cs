namespace LordeFen.Web {
    
    /// <summary>
    /// Holders the Examination report criteria read from mr that are not in mr.Designer.cs: their text
    /// is not in this repository, so each holds none.
    /// </summary>
    internal sealed partial class mr {
        
        internal static readonly string getemployeetype_group = "";
        
        internal static readonly string getemployeetype_group_all = "";
        
        internal static readonly string getselectlist_OtherType = "";
        
        internal static readonly string getemployeetype = "";
        
        internal static readonly string GetEmployeeTypeXPath = "";
        
        internal static readonly string EmployeeTypeLeftNavSQL = "";
        
        internal static readonly string spProSel_DoctorIHC = "";
        
        internal static readonly string spProSel_Doctor = "";
        
        /// <summary>
        /// The text of the holder class of that name; empty when mr has none.
        /// </summary>
        internal static string Get(string name) {
            var holder = typeof(mr).GetNestedType(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            return holder?.GetField("s", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)?.GetValue(null) as string ?? "";
        }
    }
}
