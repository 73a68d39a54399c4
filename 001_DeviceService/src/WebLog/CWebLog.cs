using System;
using System.Runtime.InteropServices;
using System.Threading;


namespace WebLog
{
      public class CWebLog:IDisposable
      {
        public static CWebLog getInstance()
        {
            if (null == m_instance)
            {
                _mut.WaitOne();
                // Checked again under the mutex because another thread may have created the
                // instance after the first check.
                if (null==m_instance)
                {
                    m_instance=new CWebLog();
                }
                _mut.ReleaseMutex();
            }
            return m_instance;
        }

        /// <summary>
        /// Marshals the result as a one-byte boolean.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsInit()
        {
            return m_initFlag;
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

        static CWebLog m_instance;


        unsafe IWebLog* m_pWebLog;

        bool m_initFlag;

       unsafe protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
             // The native object is released only when disposing is true; a call with false
             // releases nothing.
             if (disposing)
             {
               IWebLog* webLog =m_pWebLog;

               if (webLog != null)

               {

                       Module1.DestroyExportObj(webLog);

                 }

             }
        }
    }
    

  
}
