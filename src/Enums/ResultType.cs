/*
 * Serializable severity levels with fixed values, from None at 0 up to Error at 3.
 */
using System;

namespace torneTec.SetupGen.PreMastersetup.Core.Enums
{
    [Serializable]
    public enum ResultType
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 3
    }
}
