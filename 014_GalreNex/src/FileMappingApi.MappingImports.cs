/*
 * Win32 declarations for named shared-memory sections: access and page-protection constants, plus
 * P/Invoke signatures to build a security descriptor, create or open a file mapping, and map and
 * unmap views of it. A typical flow gets a section handle from CreateFileMapping or
 * OpenFileMapping, passes it to MapViewOfFile with FILE_MAP_* rights, and hands the returned
 * address to UnmapViewOfFile when done.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Security;

namespace GalreNex
{
    /// <summary>
    /// Manipulação de arquivos mapeados
    /// </summary>
    public static partial class FileMappingApi
    {
        /// <summary>
        /// The values match the FILE_MAP_* constants below: Copy equals SECTION_QUERY (1), Write is
        /// 2, Read is 4 and Execute is 0x20. AllAccess is 0xF0000 | 0x1F = 0xF001F, the same as
        /// SECTION_ALL_ACCESS.
        /// </summary>
        public enum EMapFileAccess : uint
        {
            Copy = 0x00000001,
            Write = 0x00000002,
            Read = 0x00000004,
            AllAccess = 0x000f0000 | 0x00000001 | 0x00000002 | 0x00000004 | 0x00000008 | 0x00000010,
            Execute = 0x00000020,
        }

        public const uint STANDARD_RIGHTS_REQUIRED = 0x000f0000;
        public const uint SECTION_QUERY = 0x00000001;
        public const uint SECTION_MAP_WRITE = 0x00000002;
        public const uint SECTION_MAP_READ = 0x00000004;
        public const uint SECTION_MAP_EXECUTE = 0x00000008;
        public const uint SECTION_EXTEND_SIZE = 0x00000010;
        public const uint SECTION_MAP_EXECUTE_EXPLICIT = 0x00000020; // not included in SECTION_ALL_ACCESS
        /// <summary>
        /// Worked value: 0x000F0000 | 0x1 | 0x2 | 0x4 | 0x8 | 0x10 = 0x000F001F.
        /// </summary>
        public const uint SECTION_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED |
            SECTION_QUERY|
            SECTION_MAP_WRITE |
            SECTION_MAP_READ |
            SECTION_MAP_EXECUTE |
            SECTION_EXTEND_SIZE);

        /// <summary>
        /// These go into dwDesiredAccess of OpenFileMapping and MapViewOfFile and are bit flags, so
        /// they can be ORed together, for example FILE_MAP_READ | FILE_MAP_WRITE = 6.
        /// </summary>
        public const uint FILE_MAP_COPY = SECTION_QUERY;
        public const uint FILE_MAP_WRITE = SECTION_MAP_WRITE;
        public const uint FILE_MAP_READ = SECTION_MAP_READ;
        public const uint FILE_MAP_ALL_ACCESS = SECTION_ALL_ACCESS;
        public const uint FILE_MAP_EXECUTE = SECTION_MAP_EXECUTE_EXPLICIT;

        /// <summary>
        /// These go into flProtect of CreateFileMapping, and one of them is chosen.
        /// </summary>
        public const uint PAGE_NOACCESS = 0x01;
        public const uint PAGE_READONLY = 0x02;
        public const uint PAGE_READWRITE = 0x04;
        public const uint PAGE_WRITECOPY = 0x08;
        public const uint PAGE_EXECUTE = 0x10;
        public const uint PAGE_EXECUTE_READ = 0x20;
        public const uint PAGE_EXECUTE_READWRITE = 0x40;
        public const uint PAGE_EXECUTE_WRITECOPY = 0x80;
        /// <summary>
        /// Passed as hFile (as an IntPtr of -1), it makes CreateFileMapping back the section with
        /// the system paging file instead of a disk file.
        /// </summary>
        public const Int32 INVALID_HANDLE_VALUE = -1;
        public const Int32 SECURITY_DESCRIPTOR_REVISION = 1;

        [DllImport("Advapi32.dll", SetLastError = true)]
        public static extern Boolean InitializeSecurityDescriptor(IntPtr pSecurityDescriptor, Int32 dwRevision);

        [DllImport("Advapi32.dll", SetLastError = true)]
        public static extern Boolean SetSecurityDescriptorDacl(IntPtr pSecurityDescriptor, Boolean bDaclPresent, IntPtr pDacl, Boolean bDaclDefaulted);

        /// <summary>
        /// The size is split into 32-bit halves, so 5 GiB (0x1_4000_0000) is high 1 and low
        /// 0x40000000. The name is marshalled as an ANSI string. On failure, the returned handle is
        /// invalid, and Marshal.GetLastWin32Error gives the cause because SetLastError is true.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true)]
        public static extern SafeFileHandle CreateFileMapping(IntPtr hFile, IntPtr lpAttributes, UInt32 flProtect, UInt32 dwMaximumSizeHigh, UInt32 dwMaximumSizeLow, [MarshalAs(UnmanagedType.LPStr)] String lpName);

        [DllImport("Kernel32.dll", SetLastError = true)]
        public static extern SafeFileHandle OpenFileMapping(UInt32 dwDesiredAccess, Boolean bInheritHandle, [MarshalAs(UnmanagedType.LPStr)] String lpName);

        /// <summary>
        /// A byte count of 0 maps from the offset to the end of the section. IntPtr.Zero signals
        /// failure, and each non-zero address should later go to UnmapViewOfFile.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true)]
        public static extern IntPtr MapViewOfFile(SafeFileHandle hFileMappingObject, UInt32 dwDesiredAccess, UInt32 dwFileOffsetHigh, UInt32 dwFileOffsetLow, Int32 dwNumberOfBytesToMap);

        [DllImport("Kernel32.dll", SetLastError = true)]
        public static extern Boolean UnmapViewOfFile(IntPtr lpBaseAddress);
    }
}
