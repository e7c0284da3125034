/*
 * Logging contract with five levels, each taking one message string; PreMsLogger implements it.
 */
namespace torneTec.SetupGen.PreMastersetup.Core.Interfaces
{
    public interface IPreMsLogger
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Trace(string message);
        void Debug(string message);
    }
}
