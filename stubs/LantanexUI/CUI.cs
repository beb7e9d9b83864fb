/*
 * Stands in for the LantanexUI helper class, which no package registry serves: language strings
 * from the application's resources, a warning message box and a call on the UI thread.
 */
using System;
using System.Windows;

namespace LantanexUI
{
    public static class CUI
    {
        public static string GetLang(string key)
        {
            return Application.Current?.TryFindResource(key) as string;
        }

        public static void ShowWarningMessageBox(string message)
        {
            CheckInvokeOnUI(() => MessageBox.Show(message, GetLang("L_App_ProductName"), MessageBoxButton.OK, MessageBoxImage.Warning));
        }

        public static void CheckInvokeOnUI(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}
