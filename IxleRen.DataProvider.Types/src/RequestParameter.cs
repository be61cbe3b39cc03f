namespace IxleRen.DataProvider.Types
{
    /// <summary>
    /// A named value of a request.
    /// </summary>
    public class RequestParameter
    {
        public RequestParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }
}
