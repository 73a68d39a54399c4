/*
 * Collects objects in _clean_up_list and, on Dispose, disposes each one that implements
 * IDisposable, in the order they were added.
 */
using System;
using System.Collections.Generic;

namespace msclr.interop
{
    internal class marshal_context : IDisposable
    {
        /// <summary>
        /// Items that do not implement IDisposable are skipped during cleanup, and CleanUp does not
        /// empty the list.
        /// </summary>
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public marshal_context()
        {
        }

        private void CleanUp()
        {
            foreach (object item in _clean_up_list)
            {
                IDisposable disposable = item as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Cleanup runs only for explicit disposal; when disposing is false, nothing is done.
            if (disposing)
            {
                CleanUp();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
