using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;

namespace GalreNex
{
    /// <summary>
    /// Api utiisée dans l'objet SharedMemory
    /// </summary>
    internal class FileMappingApi
    {
        public const int SECURITY_DESCRIPTOR_REVISION = 1;
        public const uint FILE_MAP_ALL_ACCESS = 0xf001f;
        public const uint FILE_MAP_WRITE = 2;
        public const uint FILE_MAP_READ = 4;
        public const int INVALID_HANDLE_VALUE = -1;
        public const uint PAGE_READWRITE = 4;
        public const uint OneMeg = 0x100000;

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern SafeFileHandle CreateFileMapping(IntPtr hFile, IntPtr lpAttributes, uint flProtect,
            uint dwMaximumSizeHigh,
            uint dwMaximumSizeLow, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        public static extern SafeFileHandle OpenFileMapping(uint dwDesiredAccess, bool bInheritHandle,
            string lpName);

        [DllImport("Kernel32.dll", SetLastError = true)]
        public static extern IntPtr MapViewOfFile(SafeFileHandle hFileMapping, uint dwDesiredAccess,
            uint dwFileOffsetHigh, uint dwFileOffsetLow, int dwNumberOfBytesToMap);

        [DllImport("Kernel32.dll", SetLastError = true)]
        public static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool ConvertSidToStringSid(IntPtr Sid,
            [MarshalAs(UnmanagedType.LPTStr)] out string StringSid);
        
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool InitializeSecurityDescriptor(IntPtr sd, int dwRevision);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool SetSecurityDescriptorDacl(IntPtr sd, bool daclPresent, IntPtr dcl, bool daclDefaulted);

        [StructLayout(LayoutKind.Sequential)]
        public struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public IntPtr lpSecurityDescriptor;
            public bool bInheritHandle;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SECURITY_DESCRIPTOR
        {
            public byte revision;
            public byte size;
            public short control;
            public IntPtr owner;
            public IntPtr group;
            public IntPtr sacl;
            public IntPtr dacl;
        }
    }
}
