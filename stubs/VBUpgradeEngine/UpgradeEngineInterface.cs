// Stand-in for the Visual Basic 6 upgrade engine's interfaces (Microsoft.VisualBasic.UpgradeEngineInterface,
// a COM engine that ships with an IDE and that no registry serves). Only the members VB6ToVB7Compiler calls.
// The engine itself is not rebuilt: the stand-in's UpgradeProject reports through the status object that
// no upgrade engine is present, as the real engine reports a cancelled upgrade.
namespace Microsoft.VisualBasic.UpgradeEngineInterface
{
    /// <summary>The error log a property bag may write read errors to.</summary>
    public interface IErrorLog
    {
    }

    /// <summary>The upgrade options the caller hands the engine.</summary>
    public interface IVBUpgradePropertyBag
    {
        void Read(string propertyName, ref object Value, IErrorLog log);
        void Write(string propertyName, ref object value);
    }

    /// <summary>The caller's progress sink.</summary>
    public interface IVBUpgradeStatus
    {
        void ShowStatus(string statusMessage);
        void UpdateStatus(string statusMessage);
        void UpgradeCancelled(string reason);
        void UpgradeComplete(string xmlReport, string VBNetOutputProjectFilename);
        void UpdateTotalProgress(float percentProgress);
    }

    public interface IVBUpgradeEngine
    {
        void UpgradeProject(string sourceProjectFile, string destinationDirectory, string destinationProjectFile,
            IVBUpgradePropertyBag options, IVBUpgradeStatus status, string logFile);
        void Wait();
    }

    /// <summary>The engine: absent here, so every upgrade is cancelled with that reason.</summary>
    public class VBUpgradeEngineClass : IVBUpgradeEngine
    {
        public const string NoEngine = "Operation cancelled: the Visual Basic 6 upgrade engine is not installed on this machine.";

        public void UpgradeProject(string sourceProjectFile, string destinationDirectory, string destinationProjectFile,
            IVBUpgradePropertyBag options, IVBUpgradeStatus status, string logFile)
        {
            status.UpgradeCancelled(NoEngine);
        }

        public void Wait()
        {
        }
    }
}
