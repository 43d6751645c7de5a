// Stand-in for the PluginConfigurator mod's config menu. Menu maps each field's guid to its text input.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PluginConfig.API
{
    public class ConfigPanel
    {
    }

    public class PluginConfigurator
    {
        public static readonly Dictionary<string, Action<string>> Menu = new Dictionary<string, Action<string>>();

        public ConfigPanel rootPanel { get; } = new ConfigPanel();

        /// <summary>
        /// Both arguments are ignored here, unlike PluginConfigurator, which registers the menu
        /// under the guid and shows the display name.
        /// </summary>
        public static PluginConfigurator Create(string displayName, string guid) => new PluginConfigurator();
    }
}

namespace PluginConfig.API.Fields
{
    public class BoolField
    {
        public bool value;

        public BoolField(ConfigPanel parentPanel, string displayName, string guid, bool defaultValue)
        {
            value = defaultValue;
            PluginConfigurator.Menu[guid] = text => value = bool.Parse(text);
        }
    }

    public class FloatField
    {
        private readonly float min, max;
        private float current;

        public FloatField(ConfigPanel parentPanel, string displayName, string guid, float defaultValue, float min, float max)
        {
            this.min = min;
            this.max = max;
            value = defaultValue;
            PluginConfigurator.Menu[guid] = text => value = float.Parse(text, CultureInfo.InvariantCulture);
        }

        public float value
        {
            get => current;
            set => current = Math.Max(min, Math.Min(max, value));
        }
    }
}
