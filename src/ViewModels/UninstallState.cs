namespace Uninstall.ViewModels
{
    /// <summary>
    /// 卸载流程的状态
    /// </summary>
    public enum UninstallState
    {
        initial,
        Uninstalling,
        Uninstalled
    }

    /// <summary>
    /// 卸载时按注册顺序执行的动作
    /// </summary>
    public delegate void UninstallAction(UninstallContext context);
}
