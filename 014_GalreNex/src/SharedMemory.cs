using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace GalreNex
{
    /// <summary>
    /// Permet de partager des données via la mémoire. Utilise la classe FileMappingApi
    /// </summary>
    public class SharedMemory: IDisposable
    {
        private Microsoft.Win32.SafeHandles.SafeFileHandle _hMap = null;
        private string _memFileName;
        private string _acceptLockName;
        private string _syncLockName;
        private string _retLockName;
        private EventWaitHandle _accept;
        private EventWaitHandle _sync;
        private EventWaitHandle _return;
        
        /// <summary>
        /// Create splits this value into high and low 32-bit halves for CreateFileMapping, so
        /// values above 4 GB are passed through intact.
        /// </summary>
        private long _bufferSize = FileMappingApi.OneMeg;
        /// <summary>
        /// Taille du buffer. Doit être multiple de la taille d'une page windows
        /// </summary>
        public long BufferSize
        {
            get { return _bufferSize; }
            set { _bufferSize = value; }
        }

        /// <summary>
        /// Stays 0 until Open or Create succeeds. Open sets read access, Create sets read and
        /// write, and MapView passes the value unchanged.
        /// </summary>
        private uint _mapViewAccess = 0;

        private bool IsValid(Microsoft.Win32.SafeHandles.SafeFileHandle handle)
        {
            return handle != null && !handle.IsInvalid && !handle.IsClosed;
        }

        /// <summary>
        /// True si le fichier mappé est ouvert
        /// </summary>
        public bool Valid
        {
            get { return IsValid(_hMap); }
        }

        /// <summary>
        /// Closes any previous mapping and events first, so one instance can be reused for another
        /// name. The "_ACC", "_SYN" and "_RET" suffixes must match on both sides of a call.
        /// </summary>
        private void Prepare(string name)
        {
            Close();
            _memFileName = name;
            _acceptLockName = name + "_ACC";
            _syncLockName = name + "_SYN";
            _retLockName = name + "_RET";
        }

        /// <summary>
        /// Ouvre un fichier mappé pour le client
        /// </summary>
        /// <param name="name">Nom du fichier en mémoire</param>
        /// <returns>True si le fichier est ouvert en mappage en lecture</returns>
        public bool Open(string name)
        {
            // The client side opens only the mapping, read-only. The three events are not opened
            // here and stay null.
            Prepare(name);
            //open memory file
            Microsoft.Win32.SafeHandles.SafeFileHandle handle = FileMappingApi.OpenFileMapping(FileMappingApi.FILE_MAP_READ, false, name);
            if (IsValid(handle))
            {
                _hMap = handle;
                _mapViewAccess = FileMappingApi.FILE_MAP_READ;
            }
            // Returns false without throwing when no mapping of that name exists.
            return Valid;
        }

        /// <summary>
        /// Crée un fichier mappé pour le serveur
        /// </summary>
        /// <param name="name"></param>
        public void Create(string name)
        {
            Prepare(name);
            bool createdNew;
            // The accept event doubles as an ownership check. If it already exists, another server
            // holds the name, so nothing else is created and the call throws.
            _accept = new EventWaitHandle(false, EventResetMode.AutoReset, _acceptLockName, out createdNew);
            if (createdNew)
            {
                // _sync starts signalled and _return unsignalled. Both are manual-reset, so they
                // stay in their state until AcceptCall resets them.
                _sync = new EventWaitHandle(true, EventResetMode.ManualReset, _syncLockName);
                _return = new EventWaitHandle(false, EventResetMode.ManualReset, _retLockName);
                //creates memory file
                byte[] lengths = BitConverter.GetBytes(_bufferSize);
                //initialisation of SD for access by everyone
                IntPtr sa = IntPtr.Zero;
                // The descriptor and attribute buffers are freed in the finally block, on success
                // and on failure alike.
                IntPtr saSd = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FileMappingApi.SECURITY_DESCRIPTOR)));
                try
                {
                    if (saSd != IntPtr.Zero)
                    {
                        if (FileMappingApi.InitializeSecurityDescriptor(saSd, FileMappingApi.SECURITY_DESCRIPTOR_REVISION))
                        {
                            //toutes les autorisations pour tout le monde
                            bool ddacl = FileMappingApi.SetSecurityDescriptorDacl(saSd, true, IntPtr.Zero, false);
                            FileMappingApi.SECURITY_ATTRIBUTES attrib = new FileMappingApi.SECURITY_ATTRIBUTES();
                            attrib.nLength = Marshal.SizeOf(typeof(FileMappingApi.SECURITY_ATTRIBUTES));
                            attrib.lpSecurityDescriptor = saSd;
                            attrib.bInheritHandle = false;
                            sa = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FileMappingApi.SECURITY_ATTRIBUTES)));
                            Marshal.StructureToPtr(attrib, sa, true);

                            // INVALID_HANDLE_VALUE backs the mapping with the paging file. Bytes
                            // 4..7 form the high size word and 0..3 the low one; for 1 MiB that is
                            // high 0, low 0x100000.
                            Microsoft.Win32.SafeHandles.SafeFileHandle handle = FileMappingApi.CreateFileMapping(new IntPtr(FileMappingApi.INVALID_HANDLE_VALUE), sa,
                                FileMappingApi.PAGE_READWRITE, BitConverter.ToUInt32(lengths, 4), BitConverter.ToUInt32(lengths, 0), name);
                            _hMap = handle;
                            // On failure this throws Win32Exception with the last error, and the
                            // finally block still frees both buffers.
                            AssertValid(this.Valid);
                            _mapViewAccess = FileMappingApi.FILE_MAP_READ | FileMappingApi.FILE_MAP_WRITE;
                        }
                    }
                }
                finally
                {
                    //release memory
                    if (sa != IntPtr.Zero)
                        Marshal.FreeHGlobal(sa);
                    if (saSd != IntPtr.Zero)
                        Marshal.FreeHGlobal(saSd);
                }
            }
            else
            {
                // Releases this instance's handle to the existing event, so the failed instance
                // holds nothing.
                _accept.Close();
                throw new ArgumentException("Name already in use");
            }
        }

        /// <summary>
        /// Attend un appel du client
        /// </summary>
        public void AcceptCall()
        {
            // Both events are reset before _accept is set, so a client woken by _accept cannot see
            // signals left over from the previous call. WaitOne then blocks until the client or
            // Close sets _sync.
            _sync.Reset();
            _return.Reset();
            _accept.Set();
            _sync.WaitOne();
            // Close closes the map before setting _sync. A wait released by Close therefore finds
            // Valid false and returns without replying.
            if (this.Valid)
            {
                // The request is a length-prefixed block at offset 0. The reply overwrites it at
                // the same offset.
                byte[] buffer = ReadSizedFromMemory(0);
                if (this.OnCall != null)
                {
                    try
                    {
                        CallEventArgs args = new CallEventArgs();
                        args.Buffer = buffer;
                        this.OnCall(this, args);
                        this.WriteSizedToMemory(0, args.Buffer);
                    }
                    catch (Exception)
                    {
                        // A handler exception is swallowed and the client receives an empty reply
                        // (length 0).
                        this.WriteSizedToMemory(0, null);
                    }
                }
                else
                    this.WriteSizedToMemory(0, null); //can accept no result
                // Tells the client that the reply is in memory.
                _return.Set();
            }
        }

        /// <summary>
        /// Evénement déclenché lors d'un appel du client
        /// </summary>
        public event EventHandler<CallEventArgs> OnCall;

        /// <summary>
        /// Maps only the requested range. Windows requires the offset to be a multiple of the
        /// allocation granularity, and the callers here use 0.
        /// </summary>
        protected IntPtr MapView(uint offset, int size)
        {
            // Throws InvalidOperationException when no mapping is open. A failed MapViewOfFile
            // throws Win32Exception.
            AssertValid();
            IntPtr ptr = FileMappingApi.MapViewOfFile(_hMap, _mapViewAccess, 0, offset, size);
            AssertValid(ptr != IntPtr.Zero);
            return ptr;
        }

        protected void UnmapView(IntPtr ptr)
        {
            bool res = FileMappingApi.UnmapViewOfFile(ptr);
            AssertValid(res);
        }

        /// <summary>
        /// Ecrit un buffer en mémoire partagée à l'offset spécifié
        /// </summary>
        /// <param name="buffer"></param>
        public void WriteToMemory(byte[] buffer)
        {
            WriteToMemory(0, 0, buffer.Length, buffer);
        }

        /// <summary>
        /// Ecrit un buffer en mémoire partagée à l'offset spécifié
        /// </summary>
        /// <param name="buffer"></param>
        public void WriteToMemory(uint offset, int offsetInBuffer, int size, byte[] buffer)
        {
            // Each call maps and unmaps its own view. The finally block unmaps even when the copy
            // throws.
            IntPtr ptr = MapView(offset, size);
            try
            {
                Marshal.Copy(buffer, offsetInBuffer, ptr, size);
            }
            finally { UnmapView(ptr); }
        }

        /// <summary>
        /// Ecrit un buffer en mémoire partagée à l'offset spécifié
        /// </summary>
        /// <param name="buffer">null ou tableau vide le tout sera lu comme une chaine vide</param>
        public void WriteSizedToMemory(uint offset, byte[] buffer)
        {
            // The layout is an 8-byte Int64 length in machine byte order, then the payload. On
            // little-endian, 3 bytes become 11: 03 00 00 00 00 00 00 00 plus the data. Null and
            // empty both write only a zero header.
            long length = buffer != null ? buffer.Length : 0;
            byte[] lengths = BitConverter.GetBytes(length);
            byte[] sizedBuffer = new byte[length + lengths.Length];
            Buffer.BlockCopy(lengths, 0, sizedBuffer, 0, lengths.Length);
            if (length > 0)
                Buffer.BlockCopy(buffer, 0, sizedBuffer, lengths.Length, buffer.Length);
            WriteToMemory(offset, 0, sizedBuffer.Length, sizedBuffer);
        }

        public byte[] ReadFromMemory(int size)
        {
            return ReadFromMemory(0, size);
        }

        public byte[] ReadFromMemory(uint offset, int size)
        {
            IntPtr ptr = MapView(offset, size);
            try
            {
                byte[] buffer = new byte[size];
                Marshal.Copy(ptr, buffer, 0, size);
                return buffer;
            }
            finally { UnmapView(ptr); }
        }

        public byte[] ReadSizedFromMemory(uint offset)
        {
            // The length comes from the first four of the eight header bytes. A length of 0
            // returns null, so an empty reply and a null reply read the same.
            byte[] lengths = ReadFromMemory(offset, 8);
            int length = BitConverter.ToInt32(lengths, 0);
            if (length > 0)
            {
                // Reads header and payload through one view, then drops the 8 header bytes.
                lengths = ReadFromMemory(offset, length + 8);
                byte[] buffer = new byte[length];
                Buffer.BlockCopy(lengths, 8, buffer, 0, length);
                return buffer;
            }
            return null;
        }

        protected void AssertValid()
        {
            AssertValid(this.Valid, false);
        }

        protected void AssertValid(bool condition)
        {
            AssertValid(condition, true);
        }

        /// <summary>
        /// With onOperation true, this throws Win32Exception from the last Win32 error, so call it
        /// right after the native call. With false, it throws InvalidOperationException.
        /// </summary>
        protected void AssertValid(bool condition, bool onOperation)
        {
            if (!condition)
            {
                if (onOperation)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                else
                    throw new InvalidOperationException("Object is not valid");
            }
        }

        /// <summary>
        /// Ferme le fichier mappé et libère les ressources associées
        /// </summary>
        public void Close()
        {
            // The map is closed first, then _sync and _return are set before closing so any thread
            // blocked on them wakes. Errors from the events are ignored, and repeated calls do
            // nothing.
            if (_hMap != null && !_hMap.IsClosed)
            {
                _hMap.Close();
                _hMap = null;
            }
            if (_accept != null)
            {
                try { _accept.Close(); }
                catch {}
                _accept = null;
            }
            if (_sync != null)
            {
                try { _sync.Set(); _sync.Close(); }
                catch {}
                _sync = null;
            }
            if (_return != null)
            {
                try { _return.Set(); _return.Close(); }
                catch {}
                _return = null;
            }
        }

        /// <summary>
        /// This is an explicit implementation, so callers must cast to IDisposable or call Close
        /// directly.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Close();
            GC.SuppressFinalize(this);
        }

        ~SharedMemory()
        {
            this.Close();
        }

        /// <summary>
        /// Classe d'argument de l'évènement OnCall. Permet ne fournissant un buffer en entrée de
        /// recevoir la réponse du serveur dans le même buffer. Le serveur peut répondre par une
        /// Exception auquel cas le buffer passé est perdu.
        /// </summary>
        public class CallEventArgs : EventArgs
        {
            /// <summary>
            /// Holds the request on entry and the reply on return. Setting it to null or empty
            /// sends an empty reply.
            /// </summary>
            public byte[] Buffer
            {
                get;
                set;
            }
        }
    }
}
