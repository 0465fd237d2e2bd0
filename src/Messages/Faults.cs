/*
 * Fault shapes: an empty unexpected-error marker, and a validation fault listing messages per key.
 */
namespace Telravex.Acs.Services.Faults
{
    using System.Collections.Generic;

    public class UnexpectedFault
    {
    }

    public class ValidationFault
    {
        public string OperationName { get; set; }
        public Dictionary<string, List<string>> Errors { get; set; }
    }
}
