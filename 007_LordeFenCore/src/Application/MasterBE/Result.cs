/*
 * Return shape pairing an id, a document number and a numeric code with a message.
 */
namespace LordeFen.Core.Application.MasterBE;

public class Result
{
    public long Id { get; set; }
    public string DocumentNumber { get; set; }
    public long Code { get; set; }
    public string Message { get; set; }

}
