/*
 * The hand-written half of Settings. Mono's settings provider reads application-scoped values
 * from the entry assembly's .config only; where there is no entry assembly (an app domain a test
 * runner made) it reads none, so the values are taken from the app domain's configuration file,
 * which is where .NET reads them from.
 */
using System.Configuration;

namespace FreeBusyLib.Properties
{
    internal sealed partial class Settings
    {
        protected override void OnSettingsLoaded(object sender, SettingsLoadedEventArgs e)
        {
            base.OnSettingsLoaded(sender, e);
            if (System.Reflection.Assembly.GetEntryAssembly() != null)
            {
                return;
            }
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = System.AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            ClientSettingsSection section = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).GetSection("applicationSettings/FreeBusyLib.Properties.Settings") as ClientSettingsSection;
            if (section != null)
            {
                foreach (SettingElement setting in section.Settings)
                {
                    SettingsPropertyValue value = this.PropertyValues[setting.Name];
                    value.SerializedValue = setting.Value.ValueXml.InnerText;
                    value.Deserialized = false;
                }
            }
        }
    }
}
