namespace LordeFen.Web {
    
    internal sealed partial class mr {
        
        internal sealed class auma {
            internal static readonly string s = "";
        }
    }
}
