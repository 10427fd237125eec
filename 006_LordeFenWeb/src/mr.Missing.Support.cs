namespace LordeFen.Web {
    
    internal sealed partial class mr {
        
        internal sealed class auma {
            internal static readonly string s = "";
        }
        
        internal sealed class auik {
            internal static readonly string s = "";
        }
        
        internal sealed class avdz {
            internal static readonly string s = "";
        }
        
        internal sealed class auuo {
            internal static readonly string s = "";
        }
    }
}
