/*
 * Reports whether accessibility mode is on by reading an accessibility value from the
 * local-machine tray registry key on every property read. A value of 1 means Enabled and anything
 * else means Disabled; when nothing is found the result is also Disabled, with a warning. When the
 * value is 1, the read also writes NoStartPage as 0 under a classes-root applications key,
 * creating that key if needed.
 */
using Meltalia.Tray.Utils.Autofac;
using Meltalia.Tray.Utils.Registry;
using NLog;

namespace Meltalia.Tray.Domain.FeatureToggles
{
    /// <summary>
    /// Defines all the features that can be activated or deactivated.
    /// Features should be added as properties into this class
    /// </summary>
    [RegisterAsImplementedInterfaces(IsSingleton = true)]
    public class FeatureToggles : IFeatureToggles
    {
        private const string AccessibilityValueId = "accessibility";
        private const string NoStartPage = "NoStartPage";
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The result is not cached: each access repeats the registry read, the logging and, when
        /// enabled, the registry write.
        /// </summary>
        public AccessibilityFeature Accessibility
        {
            get
            {
                var trayKey = RegistryKeyAccess.OpenLocalMachineTrayKey();

                var isAccessibilityModeActivated = trayKey
                    .Select(k => RegistryKeyAccess.GetOptionalValue<int>(k, AccessibilityValueId))
                    .Select(v => new { Value = v, Accessibility = v == 1 ? AccessibilityFeature.Enabled : AccessibilityFeature.Disabled })
                    .Do(tuple => { log.Info("Feature {AccessibilityValueId} value in registry is {value} ({accessibility})", AccessibilityValueId, tuple.Value, tuple.Accessibility); })
                    .Do(tuple =>
                    {
                        if (tuple.Value == 1)
                        {
                            var classesRootTrayKey = RegistryKeyAccess.CreateOrOpenClassesRootApplicationsTrayKey();
                            classesRootTrayKey.Do(reg => RegistryKeyAccess.StoreLongValue(reg, NoStartPage, 0));
                        }
                    })
                    .Select(tuple => tuple.Accessibility);

                // The fallback runs only when the chain produced no result, such as when the tray
                // key could not be opened.
                return isAccessibilityModeActivated.ValueOr(() =>
                {
                    var value = AccessibilityFeature.Disabled;
                    log.Warn("Missing feature {key} value in registry, use default ({accessibility})", AccessibilityValueId, value);
                    return value;
                });
            }
        }
    }

    public enum AccessibilityFeature
    {
        Enabled,
        Disabled
    }

    public interface IFeatureToggles
    {
        AccessibilityFeature Accessibility { get; }
    }
}
