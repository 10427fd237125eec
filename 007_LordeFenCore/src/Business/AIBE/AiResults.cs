namespace LordeFen.Core.Business.AIBE
{
    /// <summary>
    /// The result code of an AI request, as the page answers it.
    /// </summary>
    public class FrmResult<T>
    {
        public FrmResult(T result)
        {
            Result = result;
        }

        public T Result { get; set; }
    }

    /// <summary>
    /// The data of a stored AI suggestion, as the page answers it.
    /// </summary>
    public class GenericRespons<T>
    {
        public GenericRespons(T data)
        {
            Data = data;
        }

        public T Data { get; set; }
    }
}
