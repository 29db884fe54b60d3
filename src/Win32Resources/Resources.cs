/*
 * Loads this assembly's own file as a data-only module and reads Win32 string-table entries from
 * it by numeric id.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;

namespace Win32Resources
{
    public class Resources
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern int LoadString(IntPtr hInstance, uint uID, StringBuilder lpBuffer, int cchBufferMax);

        [DllImport("kernel32.dll")]
        static extern IntPtr LoadLibraryEx(string lpFileName, IntPtr hFile, uint dwFlags);
        
		const uint LOAD_LIBRARY_AS_DATAFILE = 2;
		const uint DONT_RESOLVE_DLL_REFERENCES = 0x00000001;
		const uint LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008;
		const uint LOAD_IGNORE_CODE_AUTHZ_LEVEL = 0x00000010;
        private IntPtr hLibrary = IntPtr.Zero;

        public Resources()
        {
        	// LOAD_LIBRARY_AS_DATAFILE maps the file for resource access only, without running its
        	// code.
        	hLibrary = LoadLibraryEx(Assembly.GetExecutingAssembly().Location, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
        }

        public String GetString(uint stringId)
        {
            StringBuilder lpBuffer = new StringBuilder(1024);
            // The buffer holds 1024 characters, so longer strings are cut off; an unknown id
            // leaves it empty and yields "".
            LoadString(hLibrary, stringId, lpBuffer, 1024);
            return lpBuffer.ToString();
        }
    };
};
