/*
 * Wraps one value of any type, set by the constructor and read-only afterwards.
 */
namespace LordeFen.Web.Controllers
{
    public class ad<T>
    {
        public ad(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
