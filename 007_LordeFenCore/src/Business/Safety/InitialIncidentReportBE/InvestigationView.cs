/*
 * Models an investigation screen for one incident. It holds the screen and action being shown,
 * nine string slots named ClassD1 to ClassD9, and a list of which screens are done. Two small
 * companion types carry per-screen completion and nine dynamic result slots.
 */
using System.Collections.Generic;

namespace LordeFen.Core.Business.Safety.InitialIncidentReportBE
{
    public class InvestigationView
    {
        public int IncidentId { get; set; }
        public int OrgId { get; set; }
        public int StoreLocationId { get; set; }
        public int ScreenId { get; set; }
        public string ActionName { get; set;}
        public string ClassD1 { get; set; }
        public string ClassD2 { get; set; }
        public string ClassD3 { get; set; }
        public string ClassD4 { get; set; }
        public string ClassD5 { get; set; }
        public string ClassD6 { get; set; }
        public string ClassD7 { get; set; }
        public string ClassD8 { get; set; }
        public string ClassD9 { get; set; }
        public string IncidentIIRNo { get; set; }

        /// <summary>
        /// Each entry pairs a ScreenId with a Completed flag. The list is not created here, so it
        /// is null until assigned.
        /// </summary>
        public List<CompletedScreens> CompletedScreensList { get; set; }

    }
    /// <summary>
    /// One screen's completion state. A screen with no entry in the list has no recorded state.
    /// </summary>
    public class CompletedScreens
    {
        public int ScreenId { get; set; }
        public bool Completed { get; set; }
    }

    /// <summary>
    /// Nine untyped slots, D1 to D9. Because they are dynamic, any value can be put in each one and
    /// nothing is checked at compile time.
    /// </summary>
    public class InititalIncidentLogOut
    {
        public dynamic D1 { get; set; }
        public dynamic D2 { get; set; }
        public dynamic D3 { get; set; }
        public dynamic D4 { get; set; }
        public dynamic D5 { get; set; }
        public dynamic D6 { get; set; }
        public dynamic D7 { get; set; }
        public dynamic D8 { get; set; }
        public dynamic D9 { get; set; }
    }
}
