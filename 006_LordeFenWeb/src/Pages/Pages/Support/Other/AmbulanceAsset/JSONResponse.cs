/*
 * Carries a numeric status code and a message as settable properties, with no logic of its own.
 */
namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAsset
{
    public class JSONResponse
    {
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
    }
}
