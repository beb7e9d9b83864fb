/*
 * Singleton that drives the uninstall flow. It keeps the ordered pages and the current page, runs
 * the registered actions on a worker thread, and animates a progress value. Uninstall increments a
 * per-user counter, switches to the flagged progress page, and starts a timer that climbs to 99 in
 * about 60 seconds. After the actions finish, the timer speeds up so the rest takes about half a
 * second. Once the value passes 100, the state becomes Uninstalled and the next page is shown, or
 * the app exits if there is none. RegisterPage and RegisterUninstallActions are expected before
 * Uninstall.
 */
using LantanexUI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Uninstall.Configs;
using Uninstall.Models;
using Uninstall.Utils;

namespace Uninstall.ViewModels
{
    public class UninstallProgressVm : UIVm
    {
        private UninstallPageItem _currentPageItem;
        private Control _currentPage;
        private bool _topPage;
        private bool _isRoleB = false;
        private System.Windows.Threading.DispatcherTimer _progressTimer;
        /// <summary>
        /// Set to true once the actions finish and never reset. It switches the tick handler from
        /// capping at 99 to finishing at 100.
        /// </summary>
        private bool _isProgressDone;
        private UninstallState _state;
        private float _installProgressValue;
        /// <summary>
        /// The order of each list is both the display order and the execution order.
        /// </summary>
        readonly List<UninstallPageItem> _pages = new List<UninstallPageItem>();
        readonly List<UninstallAction> _uninstallActions = new List<UninstallAction>();

        public static UninstallProgressVm Instance => SingleInstanceBuilder<UninstallProgressVm>.Get();

        public UninstallPageItem CurrentPageItem
        {
            get => _currentPageItem;
            set => SetValue(ref _currentPageItem, value, OnCurrentPageItemChanged);
        }
        /// <summary>
        /// Keeps CurrentPage and TopPage in step with the item. A null item clears the page and
        /// sets TopPage to false.
        /// </summary>
        private void OnCurrentPageItemChanged(UninstallPageItem newValue, UninstallPageItem oldValue)
        {
            if (newValue == null)
            {
                CurrentPage = null;
                TopPage = false;
                return;
            }

            CurrentPage = newValue.Page;
            TopPage = newValue.Top;
        }

        public Control CurrentPage
        {
            get => _currentPage;
            private set => SetValue(ref _currentPage, value);
        }

        public bool TopPage
        {
            get => _topPage;
            private set => SetValue(ref _topPage, value);
        }

        public void RegisterPage(params UninstallPageItem[] items)
        {
            // Replaces any earlier registration and skips null entries. The first remaining item
            // becomes current, or null when none remain.
            _pages.Clear();
            if (items != null && items.Count() > 0)
            {
                foreach (var item in items)
                {
                    if (item != null) _pages.Add(item);
                }
            }
            this.CurrentPageItem = _pages.FirstOrDefault();
        }

        /// <summary>
        /// Moves forward like NextPage but reports whether it moved. It returns false at the last
        /// page or when the current item is not in the list. From a null current item it jumps to
        /// the last page; with three pages and none current, it shows the third.
        /// </summary>
        private bool NextPageCore()
        {
            if (this.CurrentPageItem == null)
            {
                this.CurrentPageItem = _pages.LastOrDefault();
                return true;
            }
            else
            {
                int index = _pages.FindIndex(p => p == this.CurrentPageItem);
                if (index >= 0 && index < _pages.Count - 1)
                {
                    this.CurrentPageItem = _pages[index + 1];
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Does nothing at the last page. From a null current item it goes to the last page,
        /// whereas PreviousPage goes to the first.
        /// </summary>
        public void NextPage()
        {

            if (this.CurrentPageItem == null)
            {
                this.CurrentPageItem = _pages.LastOrDefault();
                return;
            }


            int index = _pages.FindIndex(p => p == this.CurrentPageItem);
            if (index >= 0 && index < _pages.Count - 1)
            {
                this.CurrentPageItem = _pages[index + 1];
            }
        }

        public void PreviousPage()
        {
            if (this.CurrentPageItem == null)
            {
                this.CurrentPageItem = _pages.FirstOrDefault();
                return;
            }

            int index = _pages.FindIndex(p => p == this.CurrentPageItem);
            // Does nothing at the first page or when the current item is not in the list.
            if (index > 0 && index < _pages.Count)
            {
                this.CurrentPageItem = _pages[index - 1];
            }
        }

        public bool IsRoleB
        {
            get
            {
                return _isRoleB;
            }
            set
            {
                _isRoleB = value;
            }
        }

        public UninstallState State
        {
            get => _state;
            private set => SetValue(ref _state, value);
        }

        public float InstallProgressValue
        {
            get => _installProgressValue;
            set => SetValue(ref _installProgressValue, value);
        }

        /// <summary>
        /// The double check keeps a single timer. seconds is the time for 100 steps: 60 gives a 600
        /// ms interval in integer arithmetic, and values below 1 become 1, which gives 10 ms.
        /// </summary>
        private void StartProgressTimer(int seconds = 60)
        {
            if (_progressTimer == null)
            {
                lock (this)
                {
                    if (_progressTimer == null)
                    {
                        if (seconds < 1) { seconds = 1; }
                        _progressTimer = new System.Windows.Threading.DispatcherTimer();
                        _progressTimer.Interval = TimeSpan.FromMilliseconds(seconds * 1000 / 100);
                        _progressTimer.Tick += ProgressTimer_Tick;
                        _progressTimer.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Disabling the timer and dropping the reference lets a later StartProgressTimer create a
        /// new timer.
        /// </summary>
        private void StopProgressTimer()
        {
            if (_progressTimer != null)
            {
                lock (this)
                {
                    if (_progressTimer != null)
                    {
                        _progressTimer.IsEnabled = false;
                        _progressTimer = null;
                    }
                }
            }
        }

        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
            // Before completion the value stops at 99, however long the actions take. After
            // completion it rises by one per tick. When it passes 100 it is clamped to 100, the
            // timer stops, and OnInstalled runs once.
            float value = this.InstallProgressValue;

            if (_isProgressDone)
            {
                value++;
                if (value > 100)
                {
                    this.InstallProgressValue = 100;
                    StopProgressTimer();
                    OnInstalled();
                }
                else
                {
                    this.InstallProgressValue = value;
                }
            }
            else
            {
                if (value > 99)
                {
                    this.InstallProgressValue = 99;
                    return;
                }

                value++;
                if (value > 99)
                {
                    this.InstallProgressValue = 99;
                }
                else
                {
                    this.InstallProgressValue = value;
                }
            }
        }

        public void ProgressDo(int seconds = 60)
        {
            // The value resets to 0 on each run. The timer is started on the UI thread because a
            // DispatcherTimer ticks on the dispatcher of the thread that created it.
            this.InstallProgressValue = 0;
            CUI.CheckInvokeOnUI(() =>
            {
                StartProgressTimer(seconds);
            });
        }

        /// <summary>
        /// The completed branch uses _progressTimer without a null check, so the timer must already
        /// be running from ProgressDo.
        /// </summary>
        public void ProgressDone(bool isCompleted = true)
        {
            if (isCompleted)
            {
                // The interval is 500 ms divided by the remaining percent, clamped to the range 1
                // to 100. For example, at 40 the remaining 60 gives about 8.3 ms per tick, so the
                // last 61 ticks take about half a second.
                float seconds = 100f - InstallProgressValue;
                if (seconds < 1) { seconds = 1; }
                if (seconds > 100) { seconds = 100; }
                var value = 500 / seconds;

                _progressTimer.IsEnabled = false;
                _progressTimer.Interval = TimeSpan.FromMilliseconds(value);
                _isProgressDone = true;
                _progressTimer.IsEnabled = true;
            }
            else
            {
                // With isCompleted false, the timer just stops where it is and OnInstalled never
                // runs.
                CUI.CheckInvokeOnUI(StopProgressTimer);
            }
        }

        private void OnInstalled()
        {
            State = UninstallState.Uninstalled;

            // In the flows without a progress page the current item is null here, so NextPageCore
            // shows the last page.
            if (!NextPageCore()) { Exit(); }
        }

        public void RegisterUninstallActions(params UninstallAction[] actions)
        {
            _uninstallActions.Clear();
            if (actions != null && actions.Count() > 0)
            {
                foreach (var action in actions)
                {
                    if (action != null) _uninstallActions.Add(action);
                }
            }
        }

        /// <summary>
        /// This is async void, so callers cannot await it. It returns to them at the first await
        /// while the actions run.
        /// </summary>
        public async void Uninstall()
        {
            try
            {
                // The counter sits under the prefix key, with value name platform_UninstallTimes.
                // For example, 4 becomes 5. A missing value name reads as 0 and becomes 1. A
                // missing key makes GetValue return null, so parsing fails and nothing is written.
                // A non-string value throws on the cast, and the catch lets the uninstall go on.
                var keyName = "HKEY_CURRENT_USER\\Software\\TorlaVex\\" + App.ProgIdPrefix;
                var valueName = App.DataServicesPlatform.ToString() + "_UninstallTimes";
                if (int.TryParse( (string)Registry.GetValue(keyName, valueName, "0"), out int times))
                {
                    times++;
                    Registry.SetValue(keyName, valueName, times.ToString());
                }
            }
            catch
            { }
            

            // The state is set before the page switch. From here until OnInstalled, the window
            // refuses to close.
            State = UninstallState.Uninstalling;

            // The result is null when no page is flagged, which clears the displayed page.
            this.CurrentPageItem = _pages.FirstOrDefault(p => p.IsUninstallProgressPage);
            ProgressDo();
            // Product info is read on the worker thread and shared by all actions through one
            // context. An action that throws is passed over, so the next ones still run and
            // ProgressDone is reached.
            await Task.Run(() =>
            {
                var pinfo = RegistryHelper.GetProductInfo(AppInfo.Instance.ProductCode, 
                    RegistryHive.LocalMachine, RegistryView.Registry64);
                var context = new UninstallContext {  ProductInfo= pinfo };
                foreach (var action in _uninstallActions)
                {
                    try
                    {
                        action.Invoke(context);
                    }
                    catch
                    {
                    }
                }
            });
            ProgressDone();
        }

        public void Exit()
        {
            // Shuts down the WPF application, after which App.OnExit tries to delete the
            // executable's directory.
            App.Current.Shutdown();
        }
    }

    /// <summary>
    /// Carries the product info to each uninstall action. ProductInfo is null when the product is
    /// not registered.
    /// </summary>
    public class UninstallContext
    {
        public ProductInfo ProductInfo { get; set; }
    }
}
