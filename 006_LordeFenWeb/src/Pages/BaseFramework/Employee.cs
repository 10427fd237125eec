namespace LordeFen.Web.Pages.BaseFramework
{
    /// <summary>
    /// This is Parameter model class contains all parameters related employee
    /// </summary>
    public class Employee
    {
        /// <summary>
        /// Staff search criteria. Unset strings stay null, and emptype and pageindex default to
        /// zero.
        /// </summary>
        public string empcode { get; set; }
        public string empfname { get; set; }
        public string emplname { get; set; }
        public int emptype { get; set; }

        public int pageindex { get; set; }

    }
}
