/*
 * Two outcomes, Fail 0 and Success 1; default(Enums) is Fail.
 */
namespace LordeFen.Web.Controllers
{
    public enum Enums
    {
        Fail = 0,
        Success = 1
    }
}
