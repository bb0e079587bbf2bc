/*
 * Drives a window's Win32 system menu through user32. Items are greyed or enabled by their SC_
 * command id. Show tracks the menu as a popup, gets back the picked command and posts it to the
 * window as WM_SYSCOMMAND, as if the user had chosen it there. RECT and MONITORINFOEX copy Win32
 * layouts field by field for marshalling.
 */
using System;
using System.Runtime.InteropServices;

namespace Dravoto.CustomControls
{
    /// <summary>
    /// The Win32 system menu of a window: its items are enabled or greyed, and Show opens it at a
    /// screen point and sends the chosen command to the window.
    /// </summary>
    public class SystemMenu
    {
        private const uint MF_BYCOMMAND = 0x0;
        private const uint MF_ENABLED = 0x0;
        private const uint MF_GRAYED = 0x1;
        private const uint TPM_LEFTBUTTON = 0x0;
        private const uint TPM_RETURNCMD = 0x100;
        private const uint WM_SYSCOMMAND = 0x0112;
        internal const uint SC_SIZE = 0xF000;
        private const uint SC_MOVE = 0xF010;
        private const uint SC_MINIMIZE = 0xF020;
        private const uint SC_MAXIMIZE = 0xF030;
        private const uint SC_RESTORE = 0xF120;

        private readonly IntPtr _menu;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        private static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        [DllImport("user32.dll")]
        private static extern uint TrackPopupMenuEx(IntPtr hMenu, uint uFlags, int x, int y, IntPtr hWnd, IntPtr lptpm);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        public SystemMenu(IntPtr windowHandle)
        {
            // With bRevert false, the call returns the window's own menu for changes instead of
            // resetting it to the default.
            _menu = GetSystemMenu(windowHandle, false);
        }

        public void EnableMoveItem(bool enable) => Enable(SC_MOVE, enable);
        public void EnableSizeItem(bool enable) => Enable(SC_SIZE, enable);
        public void EnableMaxItem(bool enable) => Enable(SC_MAXIMIZE, enable);
        public void EnableRestoreItem(bool enable) => Enable(SC_RESTORE, enable);
        public void EnableMinItem(bool enable) => Enable(SC_MINIMIZE, enable);

        public void Show(IntPtr windowHandle, int x, int y)
        {
            // TPM_RETURNCMD makes the call return the chosen id instead of sending it; a result of
            // 0 means the menu was dismissed.
            var command = TrackPopupMenuEx(_menu, TPM_LEFTBUTTON | TPM_RETURNCMD, x, y, windowHandle, IntPtr.Zero);
            if (command != 0)
            {
                // Posting rather than sending lets the window handle the command after this method
                // returns.
                PostMessage(windowHandle, WM_SYSCOMMAND, new IntPtr(command), IntPtr.Zero);
            }
        }

        private void Enable(uint item, bool enable)
        {
            // MF_BYCOMMAND makes item a command id, not a position in the menu.
            EnableMenuItem(_menu, item, MF_BYCOMMAND | (enable ? MF_ENABLED : MF_GRAYED));
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    /// <summary>
    /// A class, so GetMonitorInfo's [In, Out] parameter passes it by reference as Win32 expects.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public class MONITORINFOEX
    {
        /// <summary>
        /// Win32 reads this field as the structure's size, so it must be set to Marshal.SizeOf of
        /// this class before the call.
        /// </summary>
        public int cbSize;
        public RECT rcMonitor;
        public RECT rcWork;
        public int dwFlags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szDevice;
    }
}
