namespace BrisaZa.Models
{
    /// <summary>
    /// The five troubleshooting packages. The values follow StateDataHelper.ActionsIDs, since the
    /// two are cast into each other, and DataReporting maps them to the indices 18 to 22.
    /// </summary>
    public enum EasyFixType
    {
        BITSDiagnostic,
        DeviceCenterDiagnostic,
        DeviceDiagnostic,
        MaintenanceDiagnostic,
        WindowsUpdateDiagnostic
    }

    /// <summary>
    /// Oldest major Windows version a package runs on, compared with the version in ProductName.
    /// </summary>
    public enum SupportedWindowsVersion : uint
    {
        Windows7 = 7,
        Windows10 = 10
    }

    /// <summary>
    /// Oldest build a package needs, compared with CurrentBuildNumber.
    /// </summary>
    public enum WindowsSpecificBuildRequired : uint
    {
        NotRequired = 0,
        EasyFixBITS = 10240
    }

    /// <summary>
    /// One troubleshooting package as EasyFixManager and PowerShellScript use it.
    /// </summary>
    internal interface IEasyFixCab
    {
        EasyFixType Type { get; }
        string Name { get; }
        string Path { get; }
        string AnswerFile { get; }
        double Timeout { get; }
        bool IsSupported { get; }
        bool TimeoutOccurred { get; }
        string TimeoutErrorMessage { get; }
        string WindowsVersionErrorMessage { get; }
        bool Run();
        EasyFixResultReport GetResults();
    }
}
