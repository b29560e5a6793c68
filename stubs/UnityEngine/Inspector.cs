// Stand-in for the Unity engine: the Inspector's values of the scenes and prefabs that the placeholders stand for. They are in
// <data>/inspector.json, by the component type they lie on and a field path from it; each placeholder component gets them as it is made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
	public static class Inspector
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { IncludeFields = true };
		static string loadedFrom;
		static JsonElement values;

		// the values of the component's type: a field's value (number, enum, string, flag), a list's entries, an object's
		// active state ("x.activeSelf"), a reference to another placeholder by its path ("x.transform.parent": "y"), the
		// component a placeholder or prefab carries (its type name), a UnityEvent's listener (a handler of the component)
		internal static void Apply(Component component)
		{
			var file = Path.Combine(Settings.DataPath, "inspector.json");
			if (loadedFrom != file) {
				loadedFrom = file;
				values = File.Exists(file) ? JsonDocument.Parse(File.ReadAllText(file)).RootElement.Clone() : default(JsonElement);
			}
			if (values.ValueKind == JsonValueKind.Object && values.TryGetProperty(component.GetType().Name, out var own)) {
				Apply(component, own);
			}
		}

		// the values the file gives one component (an asset bundle's prefab file too); a key that names no member of the
		// component (the prefab file's "component") is not a value
		public static void Apply(Component component, JsonElement own)
		{
			foreach (var value in own.EnumerateObject()) {
				var dot = value.Name.LastIndexOf('.');
				var target = dot < 0 ? component : Find(component, value.Name.Substring(0, dot));
				var name = value.Name.Substring(dot + 1);
				if (name == "activeSelf") {
					((GameObject)Cast(target, typeof(GameObject))).SetActive(value.Value.GetBoolean());
					continue;
				}
				var field = target.GetType().GetField(name, Members);
				var property = field == null ? target.GetType().GetProperty(name, Members) : null;
				if (field == null && property == null) {
					continue;
				}
				var type = field != null ? field.FieldType : property.PropertyType;
				var current = field != null ? field.GetValue(target) : property.GetValue(target);
				if (current is UnityEventBase unityEvent) {
					Listen(unityEvent, component, value.Value.GetString());
					continue;
				}
				var converted = Convert(component, type, current, value.Value);
				if (field != null) {
					field.SetValue(target, converted);
				} else {
					property.SetValue(target, converted);
				}
			}
		}

		// a field path from the component: fields and properties, or a child object by its name
		static object Find(object from, string path)
		{
			foreach (var name in path.Split('.')) {
				if (from == null) {
					return null;
				}
				var field = from.GetType().GetField(name, Members);
				var property = field == null ? from.GetType().GetProperty(name, Members) : null;
				from = field != null ? field.GetValue(from) : property != null ? property.GetValue(from) : (from as Component)?.transform.Find(name)?.gameObject;
			}
			return from;
		}

		static object Cast(object found, Type type)
		{
			if (found == null || type.IsInstanceOfType(found)) {
				return found;
			}
			var go = found as GameObject ?? (found as Component)?.gameObject;
			if (type == typeof(GameObject)) {
				return go;
			}
			// a placeholder holds the component asked of it (a toggle group)
			return go.components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed) ?? (go.placeholder && !type.IsAbstract ? Engine.AddComponent(go, type, true) : null);
		}

		static object Convert(Component component, Type type, object current, JsonElement value)
		{
			if (typeof(Object).IsAssignableFrom(type) && value.ValueKind == JsonValueKind.String) {
				var found = Find(component, value.GetString());
				if (found == null) {
					var carried = Engine.FindType(value.GetString());
					if (carried == null) {
						// an object of the prefab that no field names (a row that holds a toggle): a blank child of the component
						var row = new GameObject(value.GetString()) { placeholder = true };
						row.transform.SetParent(component.transform, false);
						return Cast(row, type);
					}
					// the component that the prefab or the placeholder carries
					var go = current as GameObject ?? ((Component)current).gameObject;
					var added = Engine.AddComponent(go, carried, true);
					if (current is Component replaced) {
						Engine.DestroyNow(replaced);
						return added;
					}
					return go;
				}
				if (Cast(found, type) == null && current is Component beside && beside.transform.parent == component.transform) {
					// the object holds the component that the placeholder beside it stood for (a modal on its container's object)
					Engine.DestroyNow(beside.gameObject);
					return Engine.AddComponent(Cast(found, typeof(GameObject)) as GameObject, beside.GetType(), true);
				}
				return Cast(found, type);
			}
			if (value.ValueKind == JsonValueKind.Array && current is IList list) {
				// the list's entries: placeholders keep as many as the list has, with their own values
				var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var entries = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				var items = value.EnumerateArray().ToArray();
				for (int i = 0; i < list.Count || i < items.Length; i++) {
					if (!typeof(Object).IsAssignableFrom(element)) {
						if (i < items.Length) {
							entries.Add(JsonSerializer.Deserialize(items[i].GetRawText(), element, Plain));
						}
					} else if (i < items.Length) {
						Apply((Component)list[i], items[i]);
						entries.Add(list[i]);
					} else if (list[i] is Component extra) {
						Engine.DestroyNow(extra.gameObject);
					}
				}
				if (!type.IsArray) {
					return entries;
				}
				var array = Array.CreateInstance(element, entries.Count);
				entries.CopyTo(array, 0);
				return array;
			}
			if (type.IsEnum) {
				return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt32());
			}
			return JsonSerializer.Deserialize(value.GetRawText(), type, Plain);
		}

		// a listener as the Inspector wires it: a handler of the component (or of a placeholder by its path), given the event's value or none
		static void Listen(UnityEventBase unityEvent, Component component, string handler)
		{
			var dot = handler.LastIndexOf('.');
			if (dot >= 0) {
				component = (Component)Find(component, handler.Substring(0, dot));
				handler = handler.Substring(dot + 1);
			}
			var add = unityEvent.GetType().GetMethod("AddListener");
			var action = add.GetParameters()[0].ParameterType;
			var arguments = action.IsGenericType ? action.GetGenericArguments() : Type.EmptyTypes;
			var method = component.GetType().GetMethods().First(m => m.Name == handler && (m.GetParameters().Length == 0 || m.GetParameters().Length == arguments.Length));
			object call;
			if (method.GetParameters().Length == arguments.Length) {
				call = Delegate.CreateDelegate(action, component, method);
			} else {
				call = typeof(Inspector).GetMethod(nameof(Ignoring), BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(arguments)
					.Invoke(null, new object[] { Delegate.CreateDelegate(typeof(UnityAction), component, method) });
			}
			add.Invoke(unityEvent, new[] { call });
		}

		static UnityAction<T0> Ignoring<T0>(UnityAction call)
		{
			return value => call();
		}
	}
}
