/*
 * Holds one read-only value set at construction, shaped like ad<T>.
 */
namespace LordeFen.Web.Controllers
{
    public class y<T>
    {
        public y(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
