/*
 * Implements IPreMastersetupExceptions with no members of its own beyond an empty parameterless
 * constructor.
 */
using torneTec.SetupGen.PreMastersetup.Core.Properties;
using torneTec.SetupGen.PreMastersetup.Core.Interfaces;

namespace torneTec.SetupGen.PreMastersetup.Core.Implementation
{
    public class PreMastersetupExceptions : IPreMastersetupExceptions
    {
        ///<summary>
        /// Constructor
        /// </summary>
        public PreMastersetupExceptions() { }
    }
}
