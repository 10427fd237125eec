/*
 * Keeps three HIRA safety lists in the session through static properties, each passing a fixed
 * "Safety_"-prefixed key to SessionWrapper's GetFromSession_Obj and SetInSession. The available
 * and additional control measures share the HiraControlMeasures element type but sit under
 * separate keys, so filling one list leaves the other unchanged. The constructor only forwards the
 * accessor to the base class.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.Safety.HiraBE;
using LordeFen.SessionHelper;

namespace LordeFen.SessionHelper
{
    public class HiraSession : SessionWrapper
    {
        public HiraSession(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor)
        {
        }
        public static List<HiraControlMeasures> HiraAvailableControlMeasuresList
        {
            get { return GetFromSession_Obj<List<HiraControlMeasures>>("Safety_HiraAvailableControlMeasures"); }
            set { SetInSession("Safety_HiraAvailableControlMeasures", value); }
        }

        public static List<HiraControlMeasures> HiraAdditionalControlMeasuresList
        {
            get { return GetFromSession_Obj<List<HiraControlMeasures>>("Safety_HiraAdditionalControlMeasures"); }
            set { SetInSession("Safety_HiraAdditionalControlMeasures", value); }
        }

        public static List<Tag> HiraTagsList
        {
            get { return GetFromSession_Obj<List<Tag>>("Safety_HiraTags"); }
            set { SetInSession("Safety_HiraTags", value); }
        }
    }
}
