// Stand-in for the host's customer feedback survey service (a plain stand-in: no survey is
// shown or sent). Written for BrisaZa from its calls, not the host's code.
using HP.SupportFramework.Common.Utilities;

namespace HP.SupportFramework
{
    public class CustomerFeedback
    {
        /// <summary>
        /// The survey service would decide when to ask; this stand-in always asks.
        /// </summary>
        public bool ShowFeedbackPrompt(string appName)
        {
            return true;
        }

        public void LaunchCustomerFeedback(int feedbackContext)
        {
            if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Customer feedback requested, context " + feedbackContext);
        }
    }
}
