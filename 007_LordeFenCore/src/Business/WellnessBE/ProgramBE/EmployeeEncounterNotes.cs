/*
 * Holds one consultation note for an employee, with the consultant, the speciality and the note
 * text; the created time and the consultation date and time all arrive as preformatted strings.
 */
#nullable disable

namespace LordeFen.Core.Business.WellnessBE.ProgramBE
{
    public class EmployeeEncounterNotes
    {
        public long Id { get; set; }
        public string ConsultedBy { get; set; }
        public string ConsultationNumber { get; set; }
        public string ConsultationNotes { get; set; }
        public string CreatedDateTime { get; set; }
        public string ConsultationDate { get; set; }
        public string ConsultationTime { get; set; }
        public string Speciality { get; set; }
    }
}
