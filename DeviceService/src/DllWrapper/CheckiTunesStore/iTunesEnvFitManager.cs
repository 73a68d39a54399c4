/*
 * Defines the event types and a wrapper that turns results of an iTunes environment check into
 * managed events. OnFittedTunesEnv passes a success flag to CheckiTunrsFitEvent.
 * OnFittedTunesEnvError packs an error code and message into event args and raises
 * iTunesFitterErrorEvent. The wrapper holds native pointers to a manager and a callback, and
 * Dispose releases them.
 */
using System;
using System.Runtime.InteropServices;

namespace DllWrapper.CheckiTunesStore
{
    /// <summary>
    /// The U1 attribute marshals the flag as a single byte.
    /// </summary>
    public delegate void CheckiTunrsFitEventHandler(object sender, [MarshalAs(UnmanagedType.U1)] bool state);

    public class iTunesFittedErrorEventArgs : EventArgs
    {
        private int m_errorCode;
        private string m_msg;
        public int errorCode()
        {
            return m_errorCode;
        }
        public void setErrorCode(int errorCode)
        {
            m_errorCode = errorCode;
        }

        public string msg()
        {
            return m_msg;
        }

        public void setMsg(string msg)
        {
            m_msg = msg;
        }

    };

    public delegate void iTunesFittedErrorEventHandler(object sender,iTunesFittedErrorEventArgs args);

    /// <summary>
    /// Results run from -1 for none through 2, and COUNT (3) equals the number of real results, 0
    /// to 2.
    /// </summary>
    public enum TunesEnvResult
    {
        TAG_TUNES_ENV_RESULT_NONE = -1,
        TAG_TUNES_ENV_RESULT_HAS_ITUNES = 0,
        TAG_TUNES_ENV_RESULT_HAS_ITUNES_FROM_STORE = 1,
        TAG_TUNES_ENV_RESULT_NO_ITUNES = 2,
        TAG_TUNES_ENV_RESULT_COUNT = 3
    };

    public unsafe partial class iTunesEnvFitWrapper : ManagedObject, IDisposable
    {

        private TunesEnvFit.IiTunesEnvFitManager* m_iTunesEnvFitManager;
        private TunesEnvFit.IiTunesEnvFitCallback* m_callback;

        public event CheckiTunrsFitEventHandler CheckiTunrsFitEvent;
        public event iTunesFittedErrorEventHandler iTunesFitterErrorEvent;

        public void OnFittedTunesEnv([MarshalAs(UnmanagedType.U1)]bool success)
        {
            // Copying the event to a local first means a subscriber that detaches between the null
            // check and the call can't cause a null invocation.
            CheckiTunrsFitEventHandler handler = this.CheckiTunrsFitEvent;
            if (handler != null)
                handler(this, success);
        }

        public void OnFittedTunesEnvError(int errorCode,string msg)
        {
            // A new args object is built for each error, even when no handler is subscribed.
            iTunesFittedErrorEventArgs args = new iTunesFittedErrorEventArgs();
            args.setErrorCode(errorCode);
            args.setMsg(msg);
            iTunesFittedErrorEventHandler handler = this.iTunesFitterErrorEvent;
            if (handler != null)
                handler(this,args);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Native resources are released only when disposing is true. A call with false
            // releases nothing.
            if (disposing)
            {
                ReleaseUnMangerResource();
            }
        }
       	
        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after Dispose(true) stops the runtime from finalizing an
            // already released object.
            GC.SuppressFinalize(this);
        }

    }
}
