namespace LordeFen.Web.Pages.Pages
{
    public class SharedResources
    {
    }
}
