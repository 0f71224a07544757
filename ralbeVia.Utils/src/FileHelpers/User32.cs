/*
 * Declares the Win32 import that frees a native icon handle, so icons created elsewhere do not
 * leak.
 */
using System;


using System.Runtime.InteropServices;


using System.Windows;


namespace ralbeVia.Utils.FileHelpers
{
        public class User32
        {
            [DllImport("User32.dll")]
            public static extern int DestroyIcon(IntPtr hIcon);
        }
    }
