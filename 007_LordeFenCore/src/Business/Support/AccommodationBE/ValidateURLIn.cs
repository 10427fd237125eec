/*
 * Wraps a single string, named url in lowercase, as an input object.
 */
namespace LordeFen.Core.Business.Support.AccommodationBE
{
    public class ValidateURLIn
    {
        public string url { get; set; }
    };
}
