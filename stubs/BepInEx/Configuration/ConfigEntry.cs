// BepInEx stand-in: BepInEx.Configuration.ConfigEntry.
namespace BepInEx.Configuration
{
    public sealed class ConfigEntry<T>
    {
        internal ConfigEntry(T value)
        {
            Value = value;
        }

        /// <summary>
        /// Setting Value here raises no SettingChanged event and saves nothing, unlike BepInEx.
        /// </summary>
        public T Value { get; set; }
    }
}
