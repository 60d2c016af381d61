using HP.HPTools.StateData;
using HP.OCF.EasyFixGUI.Utilities;
using HP.OCF.StateData;
using HP.SupportFramework.Common.Utilities;
using HP.SupportFramework.Localization.Interface;
using BrisaZa.Models;
using BrisaZa.UI;
using BrisaZa.UI.BatteryHealthCheck;
using BrisaZa.UI.BatteryReplacement;
using System.Windows;
using static HP.HPTools.StateData.StateDataActionsIDs;
using static BrisaZa.UI.BatteryHealthCheck.BatteryHealthCheckControl;

namespace BrisaZa.Models
{
    /// <summary>
    /// Percentages that make up the progress shown for a state-data run.
    /// </summary>
    internal class StateDataOverallProgress
    {
        public int ActionPercentage { get; set; }
        public int CustomMessagesPercentage { get; set; }
        public int ActionResultsPercentage { get; set; }
        public int OverallResultPercentage { get; set; }
        public int OverallProgress { get; set; }
    }
    internal class StateDataHelper
    {
        public static HP.OCF.StateData.StateDataHandler StateDataHandlerObject = null;
        public static StateDataOverallProgress StateDataOverallProgress = new StateDataOverallProgress();
        /// <summary>
        /// NumActions stays last so that its value equals the number of actions listed before it.
        /// </summary>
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
            NumActions
        }
    }
}
