/*
 * A reply that carries a status code and message together with an employee's mobile number, gender
 * and language ids, height and weight, and free-text medical history, habit and lifestyle fields.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class EmployeeMedicalDetailOut
    {
        /// <summary>
        /// The status pair sits beside the data, as on the list replies that EmployeeSearchService
        /// fills through its Status helper.
        /// </summary>
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public string MobileNumber { get; set; }
        public int GenderId { get; set; }
        public int LanguagePreferenceId { get; set; }
        public decimal Height { get; set; }
        public decimal Weight { get; set; }
        public string Allergies { get; set; }
        public string CurrentMedications { get; set; }
        public string PastMedications { get; set; }
        public string ChronicDiseases { get; set; }
        public string Injuries { get; set; }
        public string Surgeries { get; set; }
        public string SmokingHabits { get; set; }
        public string AlcoholConsumption { get; set; }
        public string ActivityLevel { get; set; }
        public string FoodPreferences { get; set; }
    }
}
