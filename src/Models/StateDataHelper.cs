/*
 * Holds shared state-data objects: a static handler reference, a static record of five integer
 * progress values, and ids for the tracked actions.
 */
using HP.OCF.StateData;
using HP.SupportFramework.Common.Utilities;
using BrisaZa.Models;
using System.Windows;

namespace BrisaZa.Models
{
    internal class StateDataProgressInfo
    {
        public int ActionPercentage { get; set; }
        public int CustomMessagesPercentage { get; set; }
        public int ActionResultsPercentage { get; set; }
        public int OverallResultPercentage { get; set; }
        public int OverallProgress { get; set; }
    }
    internal class StateDataHelper
    {
        /// <summary>
        /// Public and static, so every user of this class shares one handler; the only value
        /// assigned here is null.
        /// </summary>
        public static HP.OCF.StateData.StateDataHandler StateDataHandlerObject = null;
        public static StateDataProgressInfo StateDataOverallProgress = new StateDataProgressInfo();
        public enum ActionsIDs
        {
            BITSDiagnostic,
            DeviceCenterDiagnostic,
            DeviceDiagnostic,
            MaintenanceDiagnostic,
            WindowsUpdateDiagnostic,
            
            WindowsActivationStatus,
            OfficeActivationStatus,
            AntivirusStatus,
            /// <summary>
            /// Counts the members above it: the eight ids take the values 0 to 7, so NumActions
            /// equals 8.
            /// </summary>
            NumActions
        }
    }
}
