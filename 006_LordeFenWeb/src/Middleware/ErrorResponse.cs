/*
 * JSON error body AntiXssMiddleware writes, holding a code and a description.
 */
namespace LordeFen.Web.Middleware
{
    public class ErrorResponse
    {
        public int ErrorCode { get; set; }

        public string Description { get; set; }

        public ErrorResponse()
        {
        }
    }
}
