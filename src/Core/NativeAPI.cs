using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Installer.Core
{
    class NativeAPI
    {
        [DllImport("user32", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Retrieves the identifier of the thread that created the specified window and, optionally, the identifier of the process that created the window.
        /// </summary>
        /// <param name="hWnd">A handle to the window.</param>
        /// <param name="lpdwProcessId">A pointer to a variable that receives the process identifier. If this parameter is not NULL, GetWindowThreadProcessId copies the identifier of the process to the variable; otherwise, it does not. </param>
        /// <returns>The return value is the identifier of the thread that created the window.</returns>
        [DllImport("user32", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        /// <summary>
        /// Attaches or detaches the input processing mechanism of one thread to that of another thread.
        /// </summary>
        /// <param name="currentForegroundWindowThreadId">The identifier of the thread to be attached to another thread.</param>
        /// <param name="thisWindowThreadId">The identifier of the thread to which the other thread will be attached.</param>
        /// <param name="isAttach">If this parameter is TRUE, the two threads are to be attached; if the parameter is FALSE, the threads are to be detached.</param>
        /// <returns>If the function succeeds, the return value is nonzero.</returns>
        [DllImport("user32", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool AttachThreadInput(uint currentForegroundWindowThreadId, uint thisWindowThreadId, bool isAttach);

        /// <summary>
        /// The low byte (Type mask) says how the path arguments are read. The higher bits are
        /// behaviour flags OR'd onto exactly one type value.
        /// </summary>
        public enum SHChangeNotifyFlags : uint
        {
            // wParam is an IDlist
            IdList = 0,

            // wParam is a pointer to a null-terminated string of up to MAX_PATH characters.
            PathA = 1,

            // wParam is an PIDL of a printer.
            PrinterA = 2,

            // wParam is a DWORD. In a handler for SHCNE_UPDATEDIR or SHCNE_UPDATEITEM, and Explorer will
            // flush that path from the cache and update the view if that path is currently open. SHCNE_UPDATEITEM
            // will not update the tree view. SHChangeDWORDs { DWORD dwItem1; DWORD dwItem2} are not supported with these events.
            // 
            // Note that this differs from the interpretation of dwItem in the form without SHCNF_FLUSH(NOWAIT).
            // Without FLUSH(NOWAIT), SHCNF_DWORD is DWORD item1, DWORD item2. With FLUSH(NOWAIT), dwItem1 is treated
            // as unused, and dwItem2 is used the same way that lParam would be if SHCNF_FLUSH(NOWAIT) were not specified.
            // 
            Dword = 3,

            // Version 5.0: wParam is a pointer to a null-terminated string of up to MAX_PATH characters.
            PathW = 5,

            // Version 5.0: wParam is an PIDL of a printer.
            PrinterW = 6,

            // The type is either SHCNF_PATHW, SHCNF_PRINTERW, SHCNF_DWORD, or zero.
            Type = 0x000000FF,

            Flush = 0x00001000,
            /// <summary>
            /// 0x3000 contains the 0x1000 bit, so a test for Flush also matches FlushNoWait.
            /// </summary>
            FlushNoWait = 0x00003000,
            // Version 5.0. The function returns after notifying the first-level child items.
            // Those items, in turn, notify their child items. 
            NotifyRecursive = 0x00010000,
        };

        /// <summary>
        /// Bit flags. The composite members below are ORs of the single-bit members.
        /// </summary>
        [Flags]
        public enum SHChangeNotifyEvents : uint
        {
            RenameItem = 0x00000001, // Item name changed. SHChangeNotify sends both the old and the new PIDLs through lParam. 

            Create = 0x00000002, // Item created. lParam contains the PIDL of the created item. 

            Delete = 0x00000004, // Item deleted. lParam contains the PIDL of the deleted item. 

            MkDir = 0x00000008, // Folder created. lParam contains the PIDL of the created folder. 

            RmDir = 0x00000010, // Folder deleted. lParam contains the PIDL of the deleted folder. 

            MediaInserted = 0x00000020, // Media was inserted into a drive. lParam contains the PIDL of the drive's root folder. 

            MediaRemoved = 0x00000040, // Media was removed from a drive. lParam contains the PIDL of the drive's root folder. 

            DriveRemoved = 0x00000080,	// Drive was removed. lParam contains the PIDL of the drive's root folder.

            DriveAdd = 0x00000100, // Nondrive was removed. lParam contains the PIDL of the drive's root folder. 

            NetShare = 0x00000200,	// Drive was designated as a network share. lParam contains the PIDL of the folder that was shared. 

            NetUnshare = 0x00000400,	// Drive is no longer shared. lParam contains the PIDL of the folder. 

            Attributes = 0x00000800,	//The attributes of an item or folder changed. lParam contains the PIDL of the item or folder. 

            UpdateDir = 0x00001000, //The contents of an existing folder changed, but the folder still exists and has not been renamed. lParam contains the PIDL of the folder. 

            UpdateItem = 0x00002000,	// An existing nonfolder item changed, but the item still exists and has not been renamed. lParam contains the PIDL of the item. 

            ServerDisconnect = 0x00004000,	// The computer has disconnected from a server. lParam contains the server name. 

            UpdateImage = 0x00008000, //An image in the system image list has changed. dwItem1 contains the index in the system image list that has changed. dwItem2 is not used and should be NULL. 

            DriveAddGui = 0x00010000,	// Reserved.

            RenameFolder = 0x00020000, // Not currently used. 

            FreeSpace = 0x00040000,   //The amount of free space on a drive has changed. lParam contains the PIDL of the drive. 
            ExtendedEvent = 0x04000000,   //Not currently used. 
            AssocChanged = 0x08000000,   //A file type association has changed. SHCNF_FLUSH must be set in the uFlags parameter. lParam must be NULL. 
            /// <summary>
            /// 0x0002381F = RenameItem|Create|Delete|MkDir|RmDir (0x1F) + Attributes (0x800) +
            /// UpdateDir (0x1000) + UpdateItem (0x2000) + RenameFolder (0x20000).
            /// </summary>
            DiskEvents = 0x0002381F, // Allow the caller to register for events related to changes to the contents of a disk. (NOT SURE ABOUT THIS).
            /// <summary>
            /// 0x0C0581E0 = MediaInserted|MediaRemoved|DriveRemoved|DriveAdd (0x1E0) + UpdateImage
            /// + DriveAddGui + FreeSpace + ExtendedEvent + AssocChanged.
            /// </summary>
            GlobalEvents = 0x0C0581E0, // Allow the caller to register for events related to changes to the system in general, not just changes to the contents of a disk. (NOT SURE ABOUT THIS).
            /// <summary>
            /// AllEvents sets every bit except the top one. Interrupt is that top bit, which fits
            /// only because the enum is uint.
            /// </summary>
            AllEvents = 0x7FFFFFFF, // The caller is interested in all notifications. Note that SHCNE_INTERRUPT has a value of 0x80000000 and is not included in SHCNE_ALLEVENTS.
            Interrupt = 0x80000000, // PRIVATE: Register with a unique connection ID. Sources that need to send a message immediately - perhaps because it is interrupt intensive - can use this value. The recipients will not be able to coalesce adjacent messages from this source, which can lead to reduced system efficiency.
        };

        /// <summary>
        /// CharSet.Unicode marshals both strings as UTF-16, so callers must pass a wide-path type
        /// such as PathW. PathA would make the shell read the text as ANSI.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern void SHChangeNotify(
        SHChangeNotifyEvents eventID,
        SHChangeNotifyFlags flags,
        String path,
        String path2);

        public static void NotifyItemChanged(string fullPath)
        {
            // OR-ing NotifyRecursive sets only high bits, so the type byte stays 5 (PathW), which
            // matches the Unicode marshalling. The second path is unused for UpdateItem and passed
            // as null.
            SHChangeNotify(SHChangeNotifyEvents.UpdateItem, SHChangeNotifyFlags.PathW | SHChangeNotifyFlags.NotifyRecursive, fullPath, null);
        }

        /// <summary>
        /// Used to indicate an invalid handle pointer.
        /// </summary>
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// File finding methods. Used in <see cref="NativeAPI.CheckDirectoryEmpty(string)"/>.
        /// </summary>
        #region File Finding methods

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct WIN32_FIND_DATA
        {
            /// <summary>
            /// Field order and sizes must match the native WIN32_FIND_DATA exactly, or later fields
            /// read garbage. CharSet.Auto here and on FindFirstFile keeps the string widths
            /// consistent.
            /// </summary>
            public uint dwFileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            public uint dwReserved0;
            public uint dwReserved1;
            /// <summary>
            /// 260 is MAX_PATH. 14 is the fixed buffer for the 8.3 short name.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string cFileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
            public string cAlternateFileName;
        }
        /// <summary>
        /// SetLastError is needed so the failure code can be turned into an exception when the
        /// handle is invalid.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr FindFirstFile(string lpFileName, out WIN32_FIND_DATA lpFindFileData);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool FindNextFile(IntPtr hFindFile, out WIN32_FIND_DATA lpFindFileData);
        [DllImport("kernel32.dll")]
        private static extern bool FindClose(IntPtr hFindFile);

        /// <summary>
        /// Check if directory is empty.
        /// </summary>
        /// <param name="path">Target path.</param>
        /// <returns>True is empty. False is not.</returns>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="Exception"/>
        public static bool CheckDirectoryEmpty(string path)
        {
            // A null or empty path throws before any filesystem access.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException(path);
            }
            else
            {
                WIN32_FIND_DATA find;
                IntPtr findHandle;
                bool empty = false;

                if (Directory.Exists(path))
                {
                    // Appends "\*" so the search enumerates the directory's contents. The
                    // trailing-separator check avoids a doubled separator.
                    if (path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        path += "*";
                    }
                    else
                    {
                        path += Path.DirectorySeparatorChar + "*";
                    }

                    findHandle = FindFirstFile(path, out find);

                    if (findHandle != INVALID_HANDLE_VALUE)
                    {
                        try
                        {
                            empty = true;
                            // "." and ".." do not count as content. The loop stops at the first
                            // other entry, so a large directory costs only a few calls.
                            do
                            {
                                if (find.cFileName != "." && find.cFileName != "..")
                                {
                                    empty = false;
                                }
                            } while (empty && FindNextFile(findHandle, out find));
                        }
                        finally
                        {
                            // The search handle is closed even if enumeration throws.
                            FindClose(findHandle);
                        }
                        return empty;
                    }
                    else
                    {
                        throw new Exception("Failed to get directory first file",
                            Marshal.GetExceptionForHR(Marshal.GetHRForLastWin32Error()));
                    }
                }
                else
                {
                    // A missing directory is created and then DirectoryNotFoundException is
                    // thrown. Callers see the exception, but the directory exists afterwards.
                    Directory.CreateDirectory(path);
                    throw new DirectoryNotFoundException();
                }
            }
        }
        #endregion
    }
}
