/*
 * Wraps one value of any type as Data, set by the constructor.
 */
namespace LordeFen.Web.Pages.Pages.HealthTracker.CompareDiagnosis
{
    public class ResponseModel<T>
    {
        public ResponseModel(T data)
        {
            Data = data;
        }

        public T Data { get; set; }
    }
}
