/*
 * Holds the values read from a product's Windows uninstall registry entry by
 * RegistryHelper.GetProductInfo; each property is an empty string when its value is absent.
 */
namespace Uninstall.Models
{
    public class ProductInfo
    {
        public string Comments { get; set; }
        public string DisplayName { get; set; }
        public string DisplayVersion { get; set; }
        public string InstallDate { get; set; }
        public string InstallLocation { get; set; }
        public string Publisher { get; set; }
        public string QuietUninstallString { get; set; }
    }
}
