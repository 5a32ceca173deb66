namespace GalreNex
{
    /// <summary>
    /// Clase de contexto de sincronización que permite asegurar que un metodo no se ejecute si está en curso
    /// </summary>
    public class SyncContext
    {
        public delegate void SyncMethod();

        private object _synObj = new object[0];
        
        private bool _runnig = false;
        /// <summary>
        /// A call made while another is running, from another thread or recursively, returns at
        /// once without running expr. The finally block clears the flag, so an exception from expr
        /// does not block later calls.
        /// </summary>
        public void SyncRun(SyncMethod expr)
        {
            lock (_synObj)
            {
                if (_runnig) return;
                _runnig = true;
            }
            try
            {
                expr();
            }
            finally
            {
                lock (_synObj)
                {
                    _runnig = false;
                }
            }
        }
    }
}
