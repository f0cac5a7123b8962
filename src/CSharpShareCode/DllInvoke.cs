/*
 * Loads a native library by path, hands out managed delegates for its exported functions, and
 * frees the library on Dispose or finalization.
 */
using System;
using System.Runtime.InteropServices;



namespace CSharpShareCode
{
    public class DllInvoke:IDisposable
    {
        [DllImport("kernel32.dll")]
        static extern IntPtr LoadLibrary(string path);

        [DllImport("kernel32.dll")]
        static extern IntPtr GetProcAddress(IntPtr lib, String funcName);

        [DllImport("kernel32.dll")]
        static extern bool FreeLibrary(IntPtr lib);

        private IntPtr hLib;
        public DllInvoke(String DLLPath)
        {
            hLib = LoadLibrary(DLLPath);
        }




        ~DllInvoke()
        {

            Dispose();
        }


        /// <summary>
        /// Looks up the export by name and wraps its address in a delegate of type t; a missing
        /// export yields a zero pointer, which makes the conversion throw, so the error is logged
        /// and null returned.
        /// </summary>
        public Delegate Invoke(String APIName, Type t)
        {

            Delegate API = null;
            try
            {
                IntPtr api = GetProcAddress(hLib, APIName);
                API = Marshal.GetDelegateForFunctionPointer(api, t);


               

            }
            catch (Exception e)
            {
                FileLogController.WriteToErrLog("Calling - " + APIName, e);

            }
            return API;
           
        }
        public void Dispose()
        {
            if (hLib != IntPtr.Zero)
            {
                FreeLibrary(hLib);
                // Clearing the handle makes later Dispose calls, including the finalizer's, skip
                // FreeLibrary.
                hLib = IntPtr.Zero;
            }
        }
    }
}
