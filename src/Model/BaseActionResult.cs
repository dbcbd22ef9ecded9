namespace Toolkit.Model
{
    /// <summary>
    /// The reply of the remote data service: {success, result, message}.
    /// </summary>
    public class BaseActionResult
    {
        public bool Success { get; set; }
        public object Result { get; set; }
        public string Message { get; set; }
    }
}
