/*
 * Limits how many callers may run at once for each key. Each key gets its own Semaphore, created
 * on first use with Size free slots. Enter blocks until a slot is free and returns a handle whose
 * Dispose releases that slot. The lock guards only creation, and waiting happens outside it, so a
 * busy key does not block other keys.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace DataObjects
{
    public class ProcessPipeline
    {
        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }
        Dictionary<string, Semaphore> _pipes = new Dictionary<string, Semaphore>();

        private int _size;
        public ProcessPipeline(int size)
        {
            _size = size;
        }
        public IDisposable Enter(string key)
        {
            Semaphore sem = null;
            lock (_pipes)
            {
                if (!_pipes.TryGetValue(key, out sem))
                {
                    // Changing Size later affects only keys first seen after the change.
                    int ssize = Size;
                    sem = new Semaphore(ssize, ssize);
                    _pipes.Add(key, sem);
                }
            }
            PipeSession ps = new PipeSession(sem);
            ps.Enter();
            return ps;
        }
        private class PipeSession : IDisposable
        {
            Semaphore _semafore;
            public PipeSession(Semaphore sem)
            {
                _semafore = sem;
            }
            public void Enter()
            {
                _semafore.WaitOne();
            }

            #region IDisposable Members

            public void Dispose()
            {
                _semafore.Release();
            }

            #endregion
        }
    }
}
