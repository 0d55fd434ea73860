// BepInEx stand-in: BepInEx.PluginInfo.
namespace BepInEx
{
    public sealed class PluginInfo
    {
        internal PluginInfo(BepInPlugin metadata)
        {
            Metadata = metadata;
        }

        public BepInPlugin Metadata { get; }
    }
}
