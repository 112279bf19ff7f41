namespace ELNORO.Data.Models.Ralvavex.ResponseData
{
    /// <summary>
    /// One validation error of an order.
    /// </summary>
    public class Error
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
