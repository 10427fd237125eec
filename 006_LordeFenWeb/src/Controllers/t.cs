/*
 * Pairs two values fixed at construction; as a class without an Equals override, two instances
 * compare by reference.
 */
namespace LordeFen.Web.Controllers
{
    public class t<T1, T2>
    {
        public t(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; }
        public T2 Item2 { get; }
    }
}
