using System.Web;

namespace LordeFen.Report.SessionHelper
{
    /// <summary>
    /// Typed access to the WebForms session (InProc) of the current request.
    /// </summary>
    public class SessionWrapper
    {
        public static T GetFromSession<T>(string key)
        {
            object value = HttpContext.Current.Session[key];
            return value == null ? default(T) : (T)value;
        }

        /// <summary>
        /// Null removes the key.
        /// </summary>
        public static void SetInSession<T>(string key, T value)
        {
            if (value != null)
                HttpContext.Current.Session[key] = value;
            else
                HttpContext.Current.Session.Remove(key);
        }
    }
}
