/*
 * Defines the wellness admin dashboard search (locations, coaches and a date range) and the
 * consultation that a popup asks for.
 */
using System;
using System.Collections.Generic;

namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public class WellnessAdminDashboardCommonSearch
    {
        /// <summary>
        /// Each id set is held both as a list and as comma-separated text; nothing here keeps the
        /// two in step, so a caller must fill whichever form is read.
        /// </summary>
        public List<int> LocationIds { get; set; }
        public string LocationIdCSV { get; set; }
        public List<long> CoachIds { get; set; }
        public string CoachIdCSV { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    public class ConsultationPopupRequest
    {
        public long ConsultationId { get; set; }
    }
}
