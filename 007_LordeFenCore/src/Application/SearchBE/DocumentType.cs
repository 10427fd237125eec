namespace LordeFen.Core.Application.SearchBE;

/// <summary>
/// The integers in the trailing comments are the implicit values; inserting a member shifts all
/// that follow.
/// </summary>
public enum DocumentType
{
    Billing,            // 0
    DebitNote,          // 1
    CreditNote,         // 2
    Collection,         // 3
    Refund,             // 4
    POS,                // 5
    SHK                 // 6
}
