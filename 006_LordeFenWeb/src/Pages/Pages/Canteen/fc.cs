/*
 * Keeps two values of any types together; the constructor sets them, and they can still be changed
 * afterwards.
 */
namespace LordeFen.Web.Pages.Pages.Canteen
{
    public class fc<T1, T2>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
        public fc(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }
}
