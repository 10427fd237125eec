namespace LordeFen.Web {
    
    internal sealed partial class mr {
        
        internal sealed class avfr {
            internal static readonly string s = "";
        }
        
        internal sealed class avfq {
            internal static readonly string s = "";
        }
    }
}
