using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.FamilyDetails
{
    /// <summary>
    /// The session lists of the family and employment history screens, kept as JSON by the
    /// session helper.
    /// </summary>
    public static class SessionExtensions
    {
        public static void SetComplexData(this ISession session, string key, object value)
            => LordeFen.SessionHelper.SessionExtensions.SetObject(session, key, value);

        public static T GetComplexData<T>(this ISession session, string key)
            => LordeFen.SessionHelper.SessionExtensions.GetObject<T>(session, key);
    }
}
