/*
 * Stands in for the platform enum of the TorlaVex common library, which no package registry
 * serves. The installed app's config names one of these values as its PackageChannel.
 */
namespace TorlaVex.Common.Enums
{
    public enum DataServicesPlatform
    {
        EvritraIntermodal,
        IntermodalStandAlone,
        FenvitorIntermodal
    }
}
