/*
 * Kinds of alert recipient, numbered 1 to 4, from role-based to external.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public enum RecipientTypes
    {
        RoleBasedOnFunctionality = 1,
        AllUsersUnderRole = 2,
        SpecificUser = 3,
         ExternalRecipient= 4
    }
}
