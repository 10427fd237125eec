namespace LordeFen.Web.Controllers
{
    public static class MediclaimCardController
    {
        /// <summary>
        /// An employee's request for the e-card of the mediclaim service, and for its download.
        /// </summary>
        public class MediclaimCardRequest
        {
            public string employeeCode { get; set; }
            public bool isFamilyEcardRequired { get; set; }
            public string eCardUrl { get; set; }
            public string cardType { get; set; }
        }
    }
}
