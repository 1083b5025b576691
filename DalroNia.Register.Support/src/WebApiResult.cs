namespace DalroNia.Register.Support
{
    /// <summary>
    /// What a function of the page's WebApi answers; the names match the script's object.
    /// </summary>
    public class WebApiResult<T> where T : struct
    {
        public bool success { get; set; }
        public string message { get; set; }
        public T? resultValue { get; set; }
    }
}
