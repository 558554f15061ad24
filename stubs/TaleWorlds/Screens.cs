// Stand-in for the game's TaleWorlds.ScreenSystem, TaleWorlds.Engine and its GauntletUI and Options:
// only the members the module calls. There is no renderer: a layer checks its movie against its
// data source and can list the bound values, which is all the host prints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using TaleWorlds.InputSystem;
using TaleWorlds.Library;
using TaleWorlds.ScreenSystem;

namespace TaleWorlds.ScreenSystem
{
    public class ScreenLayer
    {
        public InputContext Input { get; } = new InputContext();
    }

    public class ScreenBase
    {
        public List<ScreenLayer> Layers { get; } = new List<ScreenLayer>();

        public void AddLayer(ScreenLayer layer) => Layers.Add(layer);

        public void RemoveLayer(ScreenLayer layer) => Layers.Remove(layer);
    }

    public static class ScreenManager
    {
        public static ScreenBase TopScreen { get; private set; }

        public static ScreenLayer FocusedLayer { get; private set; }

        public static void PushScreen(ScreenBase screen)
        {
            TopScreen = screen;
            FocusedLayer = null;
        }

        public static void TrySetFocus(ScreenLayer layer) => FocusedLayer = layer;
    }
}

namespace TaleWorlds.Engine
{
    public class Camera
    {
        public Vec3 Position { get; set; }
    }

    public static class MBWindowManager
    {
        /// <summary>
        /// Perspective projection on a 1920x1080 screen with a 90 degree view, from a camera that
        /// looks along +y with z up. w is the depth in front of the camera, negative behind it.
        /// </summary>
        public static void WorldToScreen(Camera camera, Vec3 worldSpacePosition, ref float screenX, ref float screenY, ref float w)
        {
            w = worldSpacePosition.y - camera.Position.y;
            screenX = 960f + 960f * (worldSpacePosition.x - camera.Position.x) / w;
            screenY = 540f - 960f * (worldSpacePosition.z - camera.Position.z) / w;
        }
    }
}

namespace TaleWorlds.Engine.Options
{
    public static class NativeOptions
    {
        public enum NativeOptionsType { FriendlyFireDamageReturnedToAttacker }

        private static readonly Dictionary<NativeOptionsType, float> Config = new Dictionary<NativeOptionsType, float>();

        public static float GetConfig(NativeOptionsType type) => Config.TryGetValue(type, out float value) ? value : 0f;

        public static void SetConfig(NativeOptionsType type, float value) => Config[type] = value;
    }
}

namespace TaleWorlds.Engine.GauntletUI
{
    public class GauntletLayer : ScreenLayer
    {
        /// <summary>Paths of the bound properties, from the data source; "List.Name" reads Name of each item.</summary>
        private readonly List<string> _bindings = new List<string>();

        public GauntletLayer(int localOrder, string categoryId = "GauntletLayer", bool shouldClear = false) { }

        public string MovieName { get; private set; }

        public ViewModel DataSource { get; private set; }

        /// <summary>
        /// Loads GUI/Prefabs/&lt;movieName&gt;.xml from the module whose assembly holds the data
        /// source. Fails when the movie is missing or binds a property the data source lacks.
        /// </summary>
        public void LoadMovie(string movieName, ViewModel dataSource)
        {
            string binFolder = Path.GetDirectoryName(dataSource.GetType().Assembly.Location);
            string path = Path.Combine(binFolder, "..", "..", "GUI", "Prefabs", movieName + ".xml");
            if (!File.Exists(path))
                throw new FileNotFoundException("No movie " + movieName, path);
            MovieName = movieName;
            Bind(XDocument.Load(path).Root, dataSource.GetType(), "");
            DataSource = dataSource;
        }

        /// <summary>"@Name" binds a property of the current source; DataSource="{Name}" makes that property, or a list's item, the source of the element and its children.</summary>
        private void Bind(XElement element, Type source, string path)
        {
            foreach (XAttribute attribute in element.Attributes().OrderBy(a => a.Name != "DataSource"))
            {
                string value = attribute.Value;
                bool isSource = attribute.Name == "DataSource" && value.StartsWith("{");
                if (!isSource && !value.StartsWith("@"))
                    continue;
                string name = value.Trim('{', '}', '@');
                PropertyInfo property = source.GetProperty(name) ?? throw new InvalidOperationException($"{MovieName}: {source.Name} has no property {name}");
                if (!isSource)
                {
                    _bindings.Add(path + name);
                    continue;
                }
                source = typeof(IList).IsAssignableFrom(property.PropertyType) ? property.PropertyType.GetGenericArguments()[0] : property.PropertyType;
                path += name + ".";
            }
            foreach (XElement child in element.Elements())
                Bind(child, source, path);
        }

        /// <summary>Each binding with its current value, a list's items numbered: "List[0].Name".</summary>
        public IEnumerable<KeyValuePair<string, object>> Bindings() => _bindings.Distinct().SelectMany(path => Read(DataSource, path, ""));

        private static IEnumerable<KeyValuePair<string, object>> Read(object source, string path, string label)
        {
            int dot = path.IndexOf('.');
            string name = dot < 0 ? path : path.Substring(0, dot);
            object value = source.GetType().GetProperty(name).GetValue(source);
            if (dot < 0)
                return new[] { new KeyValuePair<string, object>(label + name, value) };
            string rest = path.Substring(dot + 1);
            if (value is IList list)
                return list.Cast<object>().SelectMany((item, i) => Read(item, rest, $"{label}{name}[{i}]."));
            return Read(value, rest, label + name + ".");
        }
    }
}
