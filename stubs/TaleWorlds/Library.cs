// Stand-in for the game's TaleWorlds.Library, TaleWorlds.Localization, TaleWorlds.InputSystem and
// TaleWorlds.TwoDimension: only the members the module calls. Messages and the log go to the console.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TaleWorlds.Library
{
    /// <summary>
    /// Base of the data sources that movies bind. The stand-in reads bound values when the host
    /// prints the screen, so change notices have no listener.
    /// </summary>
    public abstract class ViewModel
    {
        protected void OnPropertyChanged(string propertyName) { }

        protected void OnPropertyChangedWithValue<T>(T value, [CallerMemberName] string propertyName = null) { }

        public virtual void OnFinalize() { }
    }

    public class MBBindingList<T> : List<T> { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DataSourceProperty : Attribute { }

    public struct Vec3
    {
        public float x, y, z;

        public Vec3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float Distance(Vec3 v) => (float)Math.Sqrt((x - v.x) * (x - v.x) + (y - v.y) * (y - v.y) + (z - v.z) * (z - v.z));
    }

    public struct Color
    {
        public float Red, Green, Blue;
    }

    public static class Colors
    {
        public static readonly Color Green = new Color { Green = 1f };
    }

    public class InformationMessage
    {
        public InformationMessage(string information) : this(information, new Color { Red = 1f, Green = 1f, Blue = 1f }) { }

        public InformationMessage(string information, Color color)
        {
            Information = information;
            Color = color;
        }

        public string Information { get; }

        public Color Color { get; }
    }

    public static class InformationManager
    {
        public static void DisplayMessage(InformationMessage message) => Console.WriteLine("[message] " + message.Information);
    }

    public static class Debug
    {
        public static void Print(string message) => Console.WriteLine("[log] " + message);
    }
}

namespace TaleWorlds.Localization
{
    /// <summary>Text in the "{=id}text" form. There are no translations: the text after the id is shown.</summary>
    public class TextObject
    {
        private readonly string _value;

        public TextObject(string value)
        {
            _value = value;
        }

        public override string ToString() => _value.StartsWith("{=") ? _value.Substring(_value.IndexOf('}') + 1) : _value;
    }
}

namespace TaleWorlds.InputSystem
{
    public enum InputKey { H }

    public class InputContext
    {
        /// <summary>The keys the host released in the current frame.</summary>
        public static readonly HashSet<InputKey> ReleasedKeys = new HashSet<InputKey>();

        public bool IsKeyReleased(InputKey key) => ReleasedKeys.Contains(key);
    }
}

namespace TaleWorlds.TwoDimension.Standalone.Native.Windows
{
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
