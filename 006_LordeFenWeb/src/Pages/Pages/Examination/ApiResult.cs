namespace LordeFen.Web.Pages.Pages
{
    /// <summary>
    /// The JSON body the Examination handlers answer with: the value, and a status code where one is given.
    /// </summary>
    public class ApiResult<T>
    {
        public ApiResult(T data) { Data = data; }

        public T Data { get; }
    }

    public class ApiResult<T, TStatus> : ApiResult<T>
    {
        public ApiResult(T data, TStatus status) : base(data) { Status = status; }

        public TStatus Status { get; }
    }
}
