/*
 * Pairs a ticket type id with its display name, nothing more.
 */
namespace LordeFen.Core.Business.CommunicationBE
{
    public class TicketType
    {
        public int TicketTypeId { get; set; }
        public string TicketTypeName { get; set; }
    }
}
