// Stand-in for the BepInEx loader: the plugin attribute, the plugin base and its config file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin(string guid, string name, string version) : Attribute
    {
        public string GUID => guid;
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        protected ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            var guid = GetType().GetCustomAttribute<BepInPlugin>().GUID;
            Config = new ConfigFile(Path.Combine("BepInEx", "config", guid + ".cfg"));
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// Only reads an existing file, unlike BepInEx, whose ConfigFile writes bound settings and
        /// their defaults back to disk; this stub never creates or saves the file.
        /// </summary>
        public ConfigFile(string path)
        {
            if (!File.Exists(path)) return;
            var section = "";
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                if (line.StartsWith("[")) section = line.Trim('[', ']');
                else if (!line.StartsWith("#") && line.Contains('='))
                {
                    var parts = line.Split('=', 2);
                    values[section + "." + parts[0].Trim()] = parts[1].Trim();
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            Bind(section, key, defaultValue, new ConfigDescription(description));

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription description)
        {
            var entry = new ConfigEntry<T>(description.AcceptableValues);
            entry.Value = values.TryGetValue(section + "." + key, out var text)
                ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue;
            return entry;
        }
    }

    public class ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
    {
        public AcceptableValueBase AcceptableValues => acceptableValues;
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T>(T minValue, T maxValue) : AcceptableValueBase where T : IComparable
    {
        public override object Clamp(object value) =>
            minValue.CompareTo(value) > 0 ? minValue : maxValue.CompareTo(value) < 0 ? maxValue : value;
    }

    public class ConfigEntry<T>(AcceptableValueBase acceptableValues)
    {
        private T value;

        public T Value
        {
            get => value;
            // Setting a value here neither raises SettingChanged nor saves the file, as BepInEx's
            // ConfigEntry does.
            set => this.value = acceptableValues == null ? value : (T)acceptableValues.Clamp(value);
        }
    }
}
