namespace LordeFen.Core
{
    /// <summary>
    /// The value a screen's JSON handler answers with.
    /// </summary>
    public class ActionResult<T>
    {
        public ActionResult(T data)
        {
            Data = data;
        }

        public T Data { get; }
    }
}
