// Stand-in for the MsgPack plug-in's ObjectPacker. Pack writes an object's public instance fields
// as a map keyed by field name (lists and arrays as arrays, engine objects as nil); Unpack builds
// objects without running their constructors and sets the fields it finds by name, skipping keys
// it does not know. The encoding itself is the MessagePack package's.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using MessagePack;

namespace MsgPack {
	public class ObjectPacker {
		public byte[] Pack(object o) {
			ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
			MessagePackWriter writer = new MessagePackWriter(buffer);
			Write(ref writer, o, true);
			writer.Flush();
			return buffer.WrittenSpan.ToArray();
		}

		public T Unpack<T>(byte[] data) {
			MessagePackReader reader = new MessagePackReader(new ReadOnlyMemory<byte>(data));
			return (T)Read(ref reader, typeof(T));
		}

		static bool IsEngineObject(Type t) {
			return typeof(UnityEngine.Object).IsAssignableFrom(t) && t.Assembly == typeof(UnityEngine.Object).Assembly;
		}

		static IEnumerable<FieldInfo> Fields(Type t) {
			return t.GetFields(BindingFlags.Public | BindingFlags.Instance);
		}

		static void Write(ref MessagePackWriter w, object o, bool root) {
			if (o == null || (!root && IsEngineObject(o.GetType()))) { w.WriteNil(); return; }
			Type t = o.GetType();
			if (o is string) w.Write((string)o);
			else if (o is bool) w.Write((bool)o);
			else if (o is float) w.Write((float)o);
			else if (o is double) w.Write((double)o);
			else if (o is ulong) w.Write((ulong)o);
			else if (t.IsPrimitive || t.IsEnum) w.Write(Convert.ToInt64(o));
			else if (o is IList) {
				IList list = (IList)o;
				w.WriteArrayHeader(list.Count);
				foreach (object item in list) Write(ref w, item, false);
			} else {
				List<FieldInfo> fields = new List<FieldInfo>(Fields(t));
				w.WriteMapHeader(fields.Count);
				foreach (FieldInfo f in fields) {
					w.Write(f.Name);
					Write(ref w, f.GetValue(o), false);
				}
			}
		}

		static object Read(ref MessagePackReader r, Type t) {
			if (r.TryReadNil()) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (IsEngineObject(t) || t == typeof(object)) { r.Skip(); return null; }
			if (t == typeof(string)) {
				if (r.NextMessagePackType == MessagePackType.String) return r.ReadString();
				return ReadNumber(ref r).ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			if (t == typeof(bool)) {
				if (r.NextMessagePackType == MessagePackType.Boolean) return r.ReadBoolean();
				return ReadNumber(ref r) != 0;
			}
			if (t.IsPrimitive || t.IsEnum) {
				double n = ReadNumber(ref r);
				if (t.IsEnum) return Enum.ToObject(t, (long)n);
				return Convert.ChangeType(t == typeof(float) || t == typeof(double) ? n : Math.Truncate(n), t);
			}
			if (t.IsArray) {
				int count = r.ReadArrayHeader();
				Array a = Array.CreateInstance(t.GetElementType(), count);
				for (int i = 0; i < count; i++) a.SetValue(Read(ref r, t.GetElementType()), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				int count = r.ReadArrayHeader();
				IList list = (IList)Activator.CreateInstance(t);
				for (int i = 0; i < count; i++) list.Add(Read(ref r, t.GetGenericArguments()[0]));
				return list;
			}
			object o = RuntimeHelpers.GetUninitializedObject(t);
			int keys = r.ReadMapHeader();
			for (int i = 0; i < keys; i++) {
				FieldInfo f = t.GetField(r.ReadString(), BindingFlags.Public | BindingFlags.Instance);
				if (f == null) r.Skip();
				else f.SetValue(o, Read(ref r, f.FieldType));
			}
			return o;
		}

		static double ReadNumber(ref MessagePackReader r) {
			if (r.NextMessagePackType == MessagePackType.Float) return r.ReadDouble();
			if (r.NextCode == MessagePackCode.UInt64) return r.ReadUInt64();
			return r.ReadInt64();
		}
	}
}

namespace MsgPack.Serialization {
	/// <summary>Named by the game's using directives only.</summary>
	internal static class Placeholder { }
}
