/*
 * Loads a native library through kernel32 when constructed, keeps its handle for the object's
 * lifetime and frees it in the finalizer. Invoke finds an exported function by name and wraps it
 * as a delegate of the caller's type.
 */
using System;
using System.Runtime.InteropServices;
using Go9Util;

namespace SolnoVel
{
    public class DllInvoke
    {
        private IntPtr hLib;

        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string path);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr lib,string funcName);

        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr lib);

        public DllInvoke(String DLLPath)
        {
            hLib=LoadLibrary(DLLPath);
            // LoadLibrary returns a zero handle on failure, so a bad path fails here rather than
            // at the first lookup.
            if(hLib==IntPtr.Zero)
                throw new System.ApplicationException("Can't find the DLL: " + DLLPath);
        }

        /// <summary>
        /// Runs on the finalizer thread once the object is collected; delegates from Invoke point
        /// into the library and must not be called after that.
        /// </summary>
        ~DllInvoke()
        {
            FreeLibrary(hLib); 
        }

        /// <summary>
        /// Lookup and conversion failures are logged here rather than thrown, and null is returned.
        /// </summary>
        public Delegate Invoke(String APIName,Type t)
        {
            Delegate APIObj=null;
            try
            {
                IntPtr api=GetProcAddress(hLib,APIName);
                // An unknown name makes GetProcAddress return IntPtr.Zero, which
                // GetDelegateForFunctionPointer rejects by throwing, so the caller gets null.
                APIObj=Marshal.GetDelegateForFunctionPointer(api,t);
            }
            catch (Exception ex)
            {
                ErrorLogController.WriteToHiddenSysErrLog("StatusForm Calling govc32sc.dll - " + APIName, ex);
            }

            return APIObj;
        }
    }
}
