/*
 * View model for the exit-survey dialog shown before uninstalling. It fills a fixed list of eight
 * reasons and exposes them through a collection view. It offers two commands: one closes with
 * Result false, the other joins the selected reasons and the mail text with # and closes with
 * Result true. The dialog host reads Result and must set CloseAction before either command runs,
 * because both call it without a null check.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

namespace Uninstall.ViewModels
{
    public class UninstallInfomatVM : ViewModelBase, IDialogResultable<bool>
    {
        #region 字段定义
        private ICollectionView toastViewData;
        private string mails;
        private InfomatModel selectedItem;
        private List<InfomatModel> selectItemList;
        #endregion

        #region 属性
        public ICollectionView ToastViewData
        {
            get
            {
                if (toastViewData == null)
                {
                    // The view is created lazily on first read over the itemData collection, so
                    // later changes to that collection show through it.
                    toastViewData = CollectionViewSource.GetDefaultView(itemData);
                }
                return toastViewData;
            }
        }
        public bool Result { get; set; }
        public Action CloseAction { get; set; }
        public RelayCommand  SendReportInstallCMD{ get; set; }
        public RelayCommand SendReportCMD { get; set; }
        
        public string Mails { get => mails; set => mails = value; }
        public InfomatModel SelectedItem { get => selectedItem; set { selectedItem = value; RaisePropertyChanged(nameof(SelectedItem)); } }
        public ObservableCollection<InfomatModel> itemData { get; set; } = new ObservableCollection<InfomatModel>();
        public List<InfomatModel> SelectItemList { get => selectItemList; set => selectItemList = value; }
        #endregion

        #region 构造
        public UninstallInfomatVM()
        {
            GetListBoxSource();
            // With keepTargetAlive set to false, each command holds its handler weakly. This view
            // model owns the commands, so the handlers live as long as it does.
            SendReportCMD = new RelayCommand(SendReportCMDAction, false);
            SendReportInstallCMD = new RelayCommand(SendReportInstallCMDAction, false);
        }
        #endregion

        #region 方法
        /// <summary>
        /// This is the decline path: Result false tells the caller not to start the uninstall.
        /// </summary>
        private void SendReportCMDAction()
        {
            Result = false;
            CloseAction();
        }
        /// <summary>
        /// The selected names are joined with # in list order, without a leading #. For example,
        /// selecting IDs 1 and 3 gives name#name. No selection gives an empty string.
        /// </summary>
        private string GetSelectMsg()
        {
            string MessageStr = "";
            foreach (InfomatModel ss in itemData)
            {
                if (ss.IsSelect)
                {
                    if (!string.IsNullOrEmpty(MessageStr))
                    {
                        MessageStr += "#" + ss.Name;
                    }
                    else
                    {
                        MessageStr = ss.Name;
                    }
                }
            }
            return MessageStr;
        }
        private void SendReportInstallCMDAction()
        {
            string selectMessage = GetSelectMsg();
            // Non-empty mail text is appended after another #, even when no reason is selected,
            // which gives a text starting with #.
            if (!string.IsNullOrEmpty(Mails)) selectMessage += "#" + Mails;
            // Result true makes the caller go on with the uninstall.
            Result = true;
            CloseAction();
        }
        #endregion
        #region 填充绑定用的ListBox 数据
        /// <summary>
        /// Called once by the constructor; a second call would add all eight items again. IDs run 0
        /// to 7, but the entry with ID 7 is listed after the one with ID 6.
        /// </summary>
        public void GetListBoxSource()
        {
            itemData.Add(new InfomatModel() { Name = "使用的少，不需要继续使用",ID = 0 });
            itemData.Add(new InfomatModel() { Name = "不想开通会员",ID = 1 });
            itemData.Add(new InfomatModel() { Name = "使用时，崩溃卡顿", ID = 2 });
            itemData.Add(new InfomatModel() { Name = "会员太贵", ID = 3 });
            itemData.Add(new InfomatModel() { Name = "无法注册登录", ID = 4 });
            itemData.Add(new InfomatModel() { Name = "功能少，找不到想要的功能", ID = 5 });
            itemData.Add(new InfomatModel() { Name = "其他", ID = 6 });
            itemData.Add(new InfomatModel() { Name = "解压/压缩功能不好用", ID = 7 });
        }
        #endregion
    }

    public class InfomatModel 
    {
        public string Name { get; set; }
        public int ID { get; set; }
        /// <summary>
        /// GetSelectMsg reads this flag to choose which reasons to include.
        /// </summary>
        public bool IsSelect { get; set; }
    }
}
