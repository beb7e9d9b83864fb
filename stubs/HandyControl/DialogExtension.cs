/*
 * Stands in for HandyControl's dialog extensions and IDialogResultable, which the package
 * registry here does not serve: the shown view's DataContext is handed to the caller, and its
 * CloseAction closes the dialog and completes the task with its Result.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using HandyControl.Controls;

namespace HandyControl.Tools.Extension
{
    public interface IDialogResultable<T>
    {
        T Result { get; set; }

        Action CloseAction { get; set; }
    }

    public static class DialogExtension
    {
        public static Dialog Initialize<TViewModel>(this Dialog dialog, Action<TViewModel> configure)
        {
            configure?.Invoke((TViewModel)((FrameworkElement)dialog.Content).DataContext);
            return dialog;
        }

        public static Task<TResult> GetResultAsync<TResult>(this Dialog dialog)
        {
            var completion = new TaskCompletionSource<TResult>();
            var resultable = (IDialogResultable<TResult>)((FrameworkElement)dialog.Content).DataContext;
            resultable.CloseAction = () =>
            {
                dialog.Close();
                completion.TrySetResult(resultable.Result);
            };
            return completion.Task;
        }
    }
}
