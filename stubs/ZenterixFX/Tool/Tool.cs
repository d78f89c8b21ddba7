// Stand-in for the ZenterixFX framework's start-with-Windows tool, through the current user's Run registry key.
using System;
using Microsoft.Win32;

namespace ZenterixFX.Tool
{
    public class Tool
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        public static Tool Impl { get; } = new Tool();

        public bool IsStartUp(string name)
        {
            if (!OperatingSystem.IsWindows())
                return false;
            using (var key = Registry.CurrentUser.OpenSubKey(RunKey))
                return key?.GetValue(name) != null;
        }

        public void SetStartUp(string dir, string exe, string name, bool enable, string fullPath, string args, string desc)
        {
            if (!OperatingSystem.IsWindows())
                return;
            using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                if (enable)
                    key.SetValue(name, $"\"{fullPath}\" {args}");
                else
                    key.DeleteValue(name, false);
            }
        }
    }
}
