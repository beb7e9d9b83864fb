/*
 * Backs the discount-offer page. It shows a price loaded from a price configuration and a claimed
 * counter that grows at random intervals. The counter starts from the value stored in TempConfig
 * plus a random 10 to 199. Each tick adds 1 or 2 and stores the result back in TempConfig.
 * Accepting the offer starts the installed app with --uninstall-act and exits the uninstaller
 * without running any uninstall action.
 */
using LantanexUI;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Uninstall.Configs;
using Uninstall.Utils;
using MessageBox = System.Windows.MessageBox;

namespace Uninstall.ViewModels
{
    public class GetDiscountsPageVm : UninstallPageVm
    {
        /// <summary>
        /// This fallback price of 9 applies until the constructor assigns the loaded price.
        /// </summary>
        private double _price = 9;
        private int _claimedCount;

        private System.Windows.Threading.DispatcherTimer _claimedCountTimer;

        public double Price
        {
            get => _price;
            set => SetValue(ref _price, value);
        }

        

        public int ClaimedCount
        {
            get => _claimedCount;
            set => SetValue(ref _claimedCount, value);
        }

        public ICommand GetDiscountsCommand => EnsureCommand(this.GetDiscounts);



        public GetDiscountsPageVm()
        {
            // For example, a stored 500 plus a draw of 37 shows 537 and stores 537.
            ClaimedCount = TempConfig.Instance.ClaimedCount + new Random().Next(10, 200);
            TempConfig.Instance.ClaimedCount = ClaimedCount;
            StartClaimedCountTimer();
            Price = LoadUninstallDynamicPrice();
        }
        public double LoadUninstallDynamicPrice()
        {
            try
            {
               // The platform name is passed along with the remote address and a local file path
               // under the user's documents folder. The timestamp query makes each request address
               // distinct.
                ABPriceTest.DynamicPriceLoad($"http://feedback.example/TorlaVexZip/ABTest/windows_unzip_uninstall_dynamic_price.json?{DateTime.Now:yyyyMMddHHmmss}", System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"TorlaVexZIPData\QnyConfig\windows_unzip_uninstall_dynamic_price.json"), App.DataServicesPlatform.ToString());
                ABPriceTestModel abp = ABPriceTest.GetLocationPriceData();
                if (abp != null)
                {
                    if (abp.uninstall != null)
                    {
                        // A missing configuration, a missing uninstall section, or any exception
                        // such as an unparsable price all fall through to the price 9.
                        return double.Parse(abp.uninstall.price) ;
                    }
                }
            }
            catch
            { }
            return 9;
        }

        public virtual void GetDiscounts()
        {
            // The --app-location argument wins when present. Otherwise the install location is
            // read from HKLM in the 64-bit view.
            string appLoc = CommandArgs.Value?.AppLocation;
            if (string.IsNullOrWhiteSpace(appLoc))
            {
                var pinfo = RegistryHelper.GetProductInfo(AppInfo.Instance.ProductCode,
                    RegistryHive.LocalMachine, RegistryView.Registry64);
                appLoc = pinfo?.InstallLocation;
                if (string.IsNullOrWhiteSpace(appLoc))
                {
                    CUI.ShowWarningMessageBox(CUI.GetLang("L_Msg_NotFoundInstalledApp"));
                    return;
                }
            }

            string appExe;
            try
            {
                // Path.Combine throws on invalid path characters. That case is reported as a
                // missing app too.
                appExe = Path.Combine(appLoc, AppInfo.Instance.AppExeName);
            }
            catch
            {
                CUI.ShowWarningMessageBox(CUI.GetLang("L_Msg_NotFoundInstalledApp"));
                return;
            }

            // The result of TryRun is ignored. Exit follows immediately whether or not the app
            // started.
            ProcessHelper.TryRun(appExe, "--uninstall-act", false);
            UninstallProgressVm.Instance.Exit();
        }

        private void StartClaimedCountTimer()
        {
            // The timer is created once. Later calls do nothing while it exists.
            lock (this)
            {
                if (_claimedCountTimer == null)
                {
                    _claimedCountTimer = new System.Windows.Threading.DispatcherTimer();
                    _claimedCountTimer.Interval = GetClaimedCountTimerInterval();
                    _claimedCountTimer.Tick += ClaimedCountTimer_Tick;
                    _claimedCountTimer.Start();
                }
            }
        }

        private void ResetClaimedCountTimer()
        {
            lock (this)
            {
                if (_claimedCountTimer != null)
                {
                    _claimedCountTimer.Stop();
                    // Each reset draws a fresh interval.
                    _claimedCountTimer.Interval = GetClaimedCountTimerInterval();
                    _claimedCountTimer.Start();
                }
            }
        }

        /// <summary>
        /// Unhooks the handler and drops the timer, so a later StartClaimedCountTimer creates a new
        /// one.
        /// </summary>
        private void StopClaimedCountTimer()
        {
            lock (this)
            {
                if (_claimedCountTimer != null)
                {
                    _claimedCountTimer.Stop();
                    _claimedCountTimer.Tick -= ClaimedCountTimer_Tick;
                    _claimedCountTimer = null;
                }
            }
        }

        private TimeSpan GetClaimedCountTimerInterval()
        {
            // Whole seconds from 1 to 9, because the upper bound of Next is exclusive.
            return TimeSpan.FromSeconds(new Random().Next(1, 10));
        }

        private void ClaimedCountTimer_Tick(object sender, EventArgs e)
        {
            // Rescheduling on every tick makes each wait independent; for example, 3 s might be
            // followed by 8 s.
            ResetClaimedCountTimer();

            ClaimedCount += new Random().Next(1, 3);
            TempConfig.Instance.ClaimedCount = ClaimedCount;
        }
    }
}
