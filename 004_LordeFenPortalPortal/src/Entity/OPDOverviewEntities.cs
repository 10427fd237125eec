namespace LordeFen.Portal.Portal.Entity
{
    // Use For Search Appoint
    public class SearchAppointmentSpanIn
    {
        /// <summary>
        /// Each request here takes a single id that picks which filter or period to use.
        /// </summary>
        public int ASId { get; set; }
    }

    // Use For Near Expiry
    public class SearchNearExpiryIn
    {
        public int NEId { get; set; }
    }

    // Use For Missed View
    public class MissedFollowUpIn
    {

        public int MonthId { get; set; }
    }

    // Use For Sub Location Wise OPD
    public class SearchSubLocationWiseOPDIn
    {
        public int MonthId { get; set; }
    }


}
