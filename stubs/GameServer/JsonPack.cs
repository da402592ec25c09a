// Part of the game-server stand-in: turns the sample world's JSON into MessagePack, objects as maps
// keyed like the C# fields, whole numbers as integers.
using System.Buffers;
using System.Text.Json;
using MessagePack;

static class JsonPack {
	public static byte[] Pack(JsonElement e) {
		ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
		MessagePackWriter w = new MessagePackWriter(buffer);
		Write(ref w, e);
		w.Flush();
		return buffer.WrittenSpan.ToArray();
	}

	static void Write(ref MessagePackWriter w, JsonElement e) {
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			int n = 0;
			foreach (JsonProperty p in e.EnumerateObject()) n++;
			w.WriteMapHeader(n);
			foreach (JsonProperty p in e.EnumerateObject()) {
				w.Write(p.Name);
				Write(ref w, p.Value);
			}
			break;
		case JsonValueKind.Array:
			w.WriteArrayHeader(e.GetArrayLength());
			foreach (JsonElement x in e.EnumerateArray()) Write(ref w, x);
			break;
		case JsonValueKind.String: w.Write(e.GetString()); break;
		case JsonValueKind.True: w.Write(true); break;
		case JsonValueKind.False: w.Write(false); break;
		case JsonValueKind.Number:
			long l;
			if (e.TryGetInt64(out l)) w.Write(l); else w.Write(e.GetDouble());
			break;
		default: w.WriteNil(); break;
		}
	}
}
