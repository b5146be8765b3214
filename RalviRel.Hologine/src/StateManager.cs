/*
 * Reads the first YAML document of a stage file, opened through the game's resource manager, and
 * creates a Stage with its controllers and entities. Component members are then set from the YAML
 * values by reflection. Convert chooses how to read each value from the target member's type, and
 * nested mappings recurse through SetMember. Assemblies must be registered before Load, because
 * every type name is looked up only in them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using RalviRel.Algae;
using RalviRel.Hologine.Components;
using RalviRel.Hologine.Resources;
using YamlDotNet.RepresentationModel;

namespace RalviRel.Hologine {
    /// <summary>
    /// Builds stages from YAML stage files. Type names, simple or full, are looked up in the
    /// registered assemblies.
    /// </summary>
    public class StateManager {
        /// <summary>
        /// The search order for FindType and FindResourceType: the first registered assembly with a
        /// match wins.
        /// </summary>
        List<Assembly> assemblies = new List<Assembly>();
        Game game;

        public StateManager(Game game) {
            this.game = game;
        }

        public void RegisterAssembly(Assembly assembly) {
            if (!assemblies.Contains(assembly)) {
                assemblies.Add(assembly);
            }
        }

        /// <summary>
        /// Creates the controllers in order, then the entities, each component's values being set
        /// by member name once the component is added. An entity can name only earlier entities.
        /// </summary>
        public Stage Load(string path) {
            var yaml = new YamlStream();
            using (var reader = new StreamReader(game.ResourceManager.OpenStream(path))) {
                yaml.Load(reader);
            }
            // Documents after the first are ignored. A root that is not a mapping throws
            // InvalidCastException.
            var root = (YamlMappingNode) yaml.Documents[0].RootNode;
            var stage = new Stage(game);
            var names = new Dictionary<string, Entity>();

            foreach (YamlNode node in Sequence(root, "controllers")) {
                // Each controller type needs a constructor taking the Stage. The Controller
                // constructor attaches the new controller, so the returned object need not be
                // kept.
                Activator.CreateInstance(FindType(Scalar(node)), stage);
            }

            foreach (YamlMappingNode node in Sequence(root, "entities")) {
                var entity = new Entity(stage);
                YamlNode name;
                // The name is optional. A repeated name replaces the earlier entry, so later
                // references get the later entity.
                if (node.Children.TryGetValue("name", out name)) {
                    names[Scalar(name)] = entity;
                }

                foreach (YamlMappingNode values in Sequence(node, "components")) {
                    // Every component mapping must have a type key. Its other keys are set only
                    // after the component has been constructed and added to the entity.
                    Component component = entity.AddComponent(FindType(Scalar(values["type"])));
                    foreach (var pair in values.Children.Where(p => Scalar(p.Key) != "type")) {
                        SetMember(component, Scalar(pair.Key), pair.Value, stage, names);
                    }
                }
            }

            return stage;
        }

        Type FindType(string name) {
            // "CameraComponent" and "RalviRel.Hologine.Components.CameraComponent" both resolve.
            // When two types share a simple name, the first one in assembly order is used.
            Type type = assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.FullName == name || t.Name == name);
            if (type == null) {
                throw new TypeLoadException("No registered assembly holds the type " + name + ".");
            }
            return type;
        }

        /// <summary>
        /// An abstract resource type such as Resource&lt;Mesh&gt; stands for the registered class
        /// that derives from it.
        /// </summary>
        Type FindResourceType(Type type) {
            if (!type.IsAbstract && !type.IsInterface) {
                return type;
            }
            Type found = assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => !t.IsAbstract && type.IsAssignableFrom(t));
            if (found == null) {
                throw new TypeLoadException("No registered class derives from " + type.Name + ".");
            }
            return found;
        }

        void SetMember(object target, string name, YamlNode node, Stage stage, Dictionary<string, Entity> names) {
            Type type = target.GetType();
            PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            // Only a property with a public setter is used; otherwise a public field of the same
            // name is tried.
            if (property != null && property.GetSetMethod() != null) {
                property.SetValue(target, Convert(node, property.PropertyType, stage, names));
                return;
            }

            FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field == null) {
                throw new InvalidDataException(type.Name + " has no public settable member " + name + ".");
            }
            field.SetValue(target, Convert(node, field.FieldType, stage, names));
        }

        object Convert(YamlNode node, Type type, Stage stage, Dictionary<string, Entity> names) {
            if (typeof(IResource).IsAssignableFrom(type)) {
                // The scalar goes to the stage's resource manager together with the concrete
                // resource type found for it.
                return stage.ResourceManager.Load(FindResourceType(type), Scalar(node));
            }
            if (type == typeof(Entity)) {
                // Only entities named earlier in the file are in the dictionary; any other name
                // throws KeyNotFoundException.
                return names[Scalar(node)];
            }
            if (type == typeof(Vector3) && node is YamlSequenceNode) {
                // For example, [1, 2.5, 0] gives Vector3(1, 2.5, 0). Extra numbers are ignored and
                // fewer than three throw.
                float[] v = Numbers(node);
                return new Vector3(v[0], v[1], v[2]);
            }
            if (type == typeof(Color) && node is YamlSequenceNode) {
                float[] v = Numbers(node);
                return v.Length == 3 ? new Color(v[0], v[1], v[2]) : new Color(v[0], v[1], v[2], v[3]);
            }
            if (type.IsEnum) {
                // Enum.Parse here is case-sensitive and accepts a member name, a number or a
                // comma-separated list of names.
                return Enum.Parse(type, Scalar(node));
            }
            // A mapping creates a new instance, which needs a public parameterless constructor
            // unless the type is a struct. Each key of the mapping then sets a member, recursing
            // for nested values.
            if (node is YamlMappingNode) {
                // Members are set on the boxed value, so structs fill in place.
                object value = Activator.CreateInstance(type);
                foreach (var pair in ((YamlMappingNode) node).Children) {
                    SetMember(value, Scalar(pair.Key), pair.Value, stage, names);
                }
                return value;
            }
            // Any other scalar is converted with the invariant culture, so "0.5" becomes 0.5f for
            // a float member. A sequence that reaches this line throws in Scalar.
            return System.Convert.ChangeType(Scalar(node), type, CultureInfo.InvariantCulture);
        }

        static float[] Numbers(YamlNode node) {
            return ((YamlSequenceNode) node).Children
                .Select(n => float.Parse(Scalar(n), NumberStyles.Float, CultureInfo.InvariantCulture))
                .ToArray();
        }

        static IEnumerable<YamlNode> Sequence(YamlMappingNode node, string key) {
            YamlNode value;
            // A missing key yields no items. A key whose value is not a sequence throws
            // InvalidCastException.
            return node.Children.TryGetValue(key, out value) ? (YamlSequenceNode) value : Enumerable.Empty<YamlNode>();
        }

        static string Scalar(YamlNode node) {
            return ((YamlScalarNode) node).Value;
        }
    }
}
