/*
 * Wraps a native log object, created and destroyed through Module1, in one lazily created shared
 * instance. getInstance builds it under a static mutex. The constructor records whether the native
 * object was obtained, and AddUserLog returns without sending until that succeeded. Dispose
 * destroys the native object and clears both the pointer and the flag, so later AddUserLog calls
 * return early.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

using Peldabex.Util;

namespace WebLogWrapper
{
      public class CWebLogWrapper:IDisposable
      {
        /// <summary>
        /// Creates the native log object; the init flag says whether that worked.
        /// </summary>
        unsafe
        private CWebLogWrapper()
        {
            m_pWebLog = Module1.CreateExportObj();
            m_initFlag = m_pWebLog != null;
        }

        public static CWebLogWrapper getInstance()
        {
            if (null == m_instance)
            {
                _mut.WaitOne();
                // Checked again because another thread may have created the instance while this
                // one waited on the mutex.
                if (null==m_instance)
                {
                    m_instance=new CWebLogWrapper();
                }
                _mut.ReleaseMutex();
            }
            return m_instance;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsInit()
        {
            return m_initFlag;
        }

        /// <summary>
        /// Hands one record to the native log; nothing is sent before init succeeded.
        /// </summary>
        unsafe
        public void AddUserLog(LogInfo info)
        {
            if (!m_initFlag)
            {
                return;
            }
            // Null strings become empty ones so fixed gets a valid pointer, and pinning keeps the
            // characters in place while native code reads them.
            fixed (char* version = info.Version ?? "", email = info.RegisterName ?? "")
            {
                Module1.AddUserLog(m_pWebLog, info.Opcode, info.ProductID, info.LanguageID, info.SiteID, version, email);
            }
        }

        unsafe
        private void DestroyNativeLog()
        {
            IWebLog* webLog =m_pWebLog;

            if (webLog != null)
            {
                Module1.DestroyExportObj(webLog);
            }
        }

        public void Dispose()
        {
           Dispose(true);
            GC.SuppressFinalize(this);
        }

        static Mutex _mut = new Mutex();

        static CWebLogWrapper m_instance;


        unsafe IWebLog* m_pWebLog;

        bool m_initFlag;

       unsafe protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
             if (disposing)
             {
               IWebLog* webLog =m_pWebLog;

               if (webLog != null)

               {

                       Module1.DestroyExportObj(webLog);
                       // Clearing the pointer and flag makes a second Dispose skip the destroy
                       // call.
                       m_pWebLog = null;
                       m_initFlag = false;

                 }

             }
        }
    }
    

  
}
