/*
 * Contract for supplying a help title and header text as strings.
 */
namespace torneTec.SetupGen.PreMastersetup.Core.Interfaces
{
    public interface IHelpText
    {
       string GetHelpTitle();

       string GetHelpHeaderText();       
    }
}
