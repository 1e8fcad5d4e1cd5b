/*
 * Keeps one process-wide user-experience recorder and its on/off setting, stored as a DWord under
 * the current user's registry key named by ConfigReader.ConfigRoot. The setting is read once, when
 * the class is first used. If the registry value is missing, it is taken from the application
 * config, defaulting to false, and then written to the registry so later runs find it there. Start
 * and Log pass their arguments to the recorder, with enum values sent as integers.
 */
using System;
using Microsoft.Win32;

namespace PAShell.Feature.UserExp
{
    internal static class UserExp
    {
        private static UserExperience.UserExperienceRecorder _recorder;

        internal static bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // The registry is written only when the value really changes. The cached value is
                // updated even when the registry key does not exist.
                if (_isEnabled != value)
                {
                    SetIsUserExpEnabled(value);
                    _isEnabled = value;
                }
            }
        }
        private static bool _isEnabled = false;

        static UserExp()
        {
            _recorder = new UserExperience.UserExperienceRecorder();
            // Read once here, so later registry edits made outside this class are not seen.
            _isEnabled = GetIsUserExpEnabled();
        }

        internal static void Start(UserExpProductID product, string version)
        {
            // The enum is passed as its underlying integer, the same as in the int overload.
            _recorder.Startup((int)product, version);
        }

        internal static void Start(int product, string version)
        {
            _recorder.Startup(product, version);
        }

        internal static void Log(UEEventType type, UEEvent evt, string message)
        {
            _recorder.RecordEvent((int)type, (int)evt, message);
        }


        private static bool GetIsUserExpEnabled()
        {
            bool result = false;
            using (RegistryKey configRoot
                = Registry.CurrentUser.OpenSubKey(PAShell.PASystem.ConfigReader.ConfigRoot, false))
            {
                if (configRoot != null
                    && configRoot.GetValue(PAShell.PASystem.ConfigReader.UserExpEnabledKey) != null)
                {
                    // A stored DWord of 1 or 0 converts to true or false.
                    result = Convert.ToBoolean(
                        configRoot.GetValue(PAShell.PASystem.ConfigReader.UserExpEnabledKey)
                        );
                }
                else
                {
                    bool value = false; // default value
                    // The fallback order is the registry value, then the "Settings" section of the
                    // config, then false.
                    object configValue = PAShell.PASystem.ConfigReader.GetConfigValue("Settings",
                        PAShell.PASystem.ConfigReader.UserExpEnabledKey);
                    if (configValue != null)
                        value = Convert.ToBoolean(configValue);

                    // CreateSubKey opens the key or creates it, so the value seeded here is found
                    // in the registry on the next start.
                    using (RegistryKey newConfigRoot = Registry.CurrentUser.CreateSubKey(PAShell.PASystem.ConfigReader.ConfigRoot))
                    if (newConfigRoot != null)
                    {
                        newConfigRoot.SetValue(PAShell.PASystem.ConfigReader.UserExpEnabledKey, value,
                            RegistryValueKind.DWord);
                    }
                    result = value;
                }
            }
            return result;
        }

        private static void SetIsUserExpEnabled(bool isEnabled)
        {
            using (RegistryKey configRoot
                = Registry.CurrentUser.OpenSubKey(PAShell.PASystem.ConfigReader.ConfigRoot, true))
            if (configRoot != null)
            {
                configRoot.SetValue(PAShell.PASystem.ConfigReader.UserExpEnabledKey,
                    isEnabled ? 1 : 0, RegistryValueKind.DWord);
            }
        }
    }
}
