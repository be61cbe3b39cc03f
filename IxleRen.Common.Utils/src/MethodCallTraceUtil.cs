/*
 * Collects a method name and ordered name/value pairs for its arguments, then renders them as
 * text: the name on the first line, then one "name: value" line for each added parameter, in the
 * order they were added.
 */
using System.Collections.Generic;
using System.Text;

namespace IxleRen.Common.Utils
{
    public class MethodCallTraceUtil
    {
        private List<GenericPair<string, string>> fParameter = new List<GenericPair<string,string>>();

        public MethodCallTraceUtil(string methodName)
        {
            this.MethodName = methodName;
        }

        public string MethodName { get; set; }

        public void AddParameter(string name, string value)
        {
            // Duplicates are kept, and nothing checks the names, so a repeated name prints twice.
            this.fParameter.Add(new GenericPair<string, string>(name, value));
        }

        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder($"Method name: ");
            buffer.AppendLine(this.MethodName);
            foreach (GenericPair<string, string> argv in this.fParameter)
            {
                buffer.AppendLine($"{argv.First}: {argv.Second}");
            }
            return buffer.ToString();
        }
    }
}
