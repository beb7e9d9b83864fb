/*
 * Deletes a named shortcut from the desktop and Start Menu folders of both the current user and
 * all users. Each deletion goes through FileHelper.TryDeleteFile, whose result is not checked. A
 * true result therefore only means that no exception escaped while the paths were built and looped
 * over.
 */
using System;
using System.IO;
using System.Linq;
using Uninstall.Utils;

namespace Uninstall.ViewModels
{
    public static class ShortcutHelper
    {
        public static bool TryDeleteDesktopShortcut(string shortcutName)
        {
            try
            {
                // The check ignores case, so App.LNK is kept as is while App becomes App.lnk. A
                // null name throws here, and the method returns false.
                if (!shortcutName.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase))
                {
                    shortcutName += ".lnk";
                }

                // Desktop and DesktopDirectory may resolve to the same folder. A repeat delete of
                // a file that is already gone is left to TryDeleteFile.
                string[] desktopFolders =
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                    Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory)
                };

                foreach (var desktopFolder in desktopFolders)
                {
                    FileHelper.TryDeleteFile(Path.Combine(desktopFolder, shortcutName));
                }

                return true;
            }
            catch { return false; }
        }

        public static bool TryDeleteStartMenuShortcut(string folder, string shortcutName)
        {
            try
            {
                if (!shortcutName.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase))
                {
                    shortcutName += ".lnk";
                }

                string[] startMenuFolders =
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.StartMenu),
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu)
                };

                // Without a folder, shortcuts are looked for directly in Programs. For example,
                // folder Tools and name App give Programs\Tools\App.lnk under both the user and
                // the common Start Menu.
                if (string.IsNullOrWhiteSpace(folder))
                {
                    startMenuFolders = startMenuFolders.Select(p => Path.Combine(p, "Programs")).ToArray();
                }
                else
                {
                    startMenuFolders = startMenuFolders.Select(p => Path.Combine(p, "Programs", folder)).ToArray();
                }

                foreach (var startMenuFolder in startMenuFolders)
                {
                    FileHelper.TryDeleteFile(Path.Combine(startMenuFolder, shortcutName));
                }

                return true;
            }
            catch { return false; }
        }
    }
}
