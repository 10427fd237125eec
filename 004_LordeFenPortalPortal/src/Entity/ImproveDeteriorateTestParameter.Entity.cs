/*
 * Rows of test parameters with a text value for each of two rounds and an int status, wrapped in a
 * list with status fields.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class ImproveDeteriorateTestParameterOut
    {
        public long TestParameterId { get; set; }
        public string TestParameter { get; set; }
        public string Round1 { get; set; }
        public string Round2 { get; set; }
        public int Status { get; set; }
    }
    public class ImproveDeteriorateTestParameterList
    {
        public ImproveDeteriorateTestParameterList()
        {
            // The list starts empty, so a reply with no parameters carries an empty list.
            ImproveDeteriorateTestParameterOut = new List<ImproveDeteriorateTestParameterOut>();
        }
        public int StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public List<ImproveDeteriorateTestParameterOut> ImproveDeteriorateTestParameterOut { get; set; }
    }
}
