/*
 * Returns the local computer's name, as reported by Environment.MachineName.
 */
using System;

namespace elmeTia.Utilities.Utilities
{
    public static class Cl_WorkstationGetter
    {
        public static string GetWorkstationName()
        {
            return Environment.MachineName;
        }
    }
}
