using System;
using System.Configuration;
using Xunit;

// the parts share one user.config, which parallel tests would save and reload at the same time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace draraRia.Tests
{
    /// <summary>
    /// The user settings of a part, reached through ApplicationSettingsBase (the classes are internal).
    /// </summary>
    internal static class TestSettings
    {
        internal static ApplicationSettingsBase Of(string settingsType)
        {
            return (ApplicationSettingsBase)Type.GetType(settingsType, true).GetProperty("Default").GetValue(null, null);
        }

        internal static ApplicationSettingsBase Utils
        {
            get { return Of("ralbeVia.Utils.Properties.Settings, ralbeVia.Utils"); }
        }
    }
}
