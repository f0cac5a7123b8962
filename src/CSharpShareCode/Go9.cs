/*
 * Tells callers whether Windows itself is 64-bit, whatever this process's bitness.
 */
using System;

namespace CSharpShareCode
{
    public class Go9
    {
        public static bool is64BitWindows()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
