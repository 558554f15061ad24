// Stand-in for MCM (MCM.Abstractions): the base class that gives one shared settings object, and the
// two attributes that describe the settings page; they only carry their values. The host's
// Name=value arguments stand for the menu.
using System;

namespace MCM.Abstractions.Base.Global
{
    public abstract class GlobalSettings<T> where T : GlobalSettings<T>, new()
    {
        private static T _instance;

        /// <summary>The one settings object, made on first use.</summary>
        public static T Instance => _instance ?? (_instance = new T());

        public abstract string Id { get; }

        public abstract string DisplayName { get; }

        public virtual string FolderName => "";

        public virtual string FormatType => "json";
    }

    public abstract class AttributeGlobalSettings<T> : GlobalSettings<T> where T : GlobalSettings<T>, new() { }
}

namespace MCM.Abstractions.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SettingPropertyGroupAttribute : Attribute
    {
        public SettingPropertyGroupAttribute(string groupName)
        {
            GroupName = groupName;
        }

        public string GroupName { get; }

        public int GroupOrder { get; set; }
    }
}

namespace MCM.Abstractions.Attributes.v1
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class SettingPropertyAttribute : Attribute
    {
        public SettingPropertyAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        public SettingPropertyAttribute(string displayName, int minValue, int maxValue) : this(displayName)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public string DisplayName { get; }

        public int MinValue { get; }

        public int MaxValue { get; }

        public bool RequireRestart { get; set; }

        public string HintText { get; set; }

        public int Order { get; set; }
    }
}
