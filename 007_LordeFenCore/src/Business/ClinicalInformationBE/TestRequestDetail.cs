/*
 * Two unrelated data holders: a round entry for dropdown lists with code, optional title and
 * email, and frequency and schedule ids; and a wrapper that holds a single XML string.
 */
namespace LordeFen.Core.Business.ClinicalInformationBE
{
    public class DDlRoundDropDownList
    {
        public int Id { get; set; }
        public string? Title { get; set; }
        public string Code { get; set; }
        public string? Email { get; set; }
        public short FrequencyId { get; set; }
        public short ScheduleId { get; set; }
        public bool IsObsolete { get; set; }
    }




    public  class TestRequestDetail
    {
        public string XmlString { get; set; }
    }
}
