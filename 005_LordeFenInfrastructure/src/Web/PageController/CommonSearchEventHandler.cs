/*
 * Defines a selection callback that passes the sender's client id along with
 * CommonSearchEventArgs.
 */
namespace LordeFen.Infrastructure.Web.PageController;

public static class CommonSearchEventHandler
{
    public delegate void OnItemSelect(string senderClientId, CommonSearchEventArgs e);
}
