/*
 * Holds one diagnostic task's description, status text, StateData result id and colour string as
 * plain settable properties, with no logic of its own.
 */
using HP.OCF.StateData;
using System.Net.NetworkInformation;

namespace BrisaZa.Models
{
    public class EasyFixDiagnosticResult
    {
        public string HPInternalTaskDescription { get; set; }
        public string HPInternalStatus { get; set; }
        public StateData_ResultId HPInternalResultId { get; set; }
        public string StatusColor { get; set; }
    }
}
