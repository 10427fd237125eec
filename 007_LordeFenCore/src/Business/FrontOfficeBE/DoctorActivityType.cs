/*
 * A doctor activity type lookup row: id, code and title.
 */
namespace LordeFen.Core.Business.FrontOfficeBE
{
    public class DoctorActivityType
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
    }
}
