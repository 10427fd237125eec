/*
 * Template channel, numbered like AlertMode: Email is 1, SMS is 2.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public enum TemplateDesigner
    {
        Email = 1,
        SMS = 2
    }
}
