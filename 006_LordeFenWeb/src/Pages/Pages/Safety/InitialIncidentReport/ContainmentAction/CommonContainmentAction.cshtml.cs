/*
 * Declares an empty containment-action class whose only member is a parameterless constructor.
 */
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Safety.InitialIncidentReport.ContainmentAction
{
    public class CommonContainmentAction
    {
        public CommonContainmentAction()
        {

        }
    }
}
