/*
 * Byte values that open each kind of MessagePack value on the wire.
 */
namespace MsgPack
{
	public enum TypePrefixes : byte
	{
		Raw16 = 218,
		/// <summary>
		/// Unassigned members count up from the previous one, so Raw32 is 219 and Map32 is 223.
		/// </summary>
		Raw32,
		Array16,
		Array32,
		Map16,
		Map32,
		Nil = 192,
		False = 194,
		True,
		Float = 202,
		Double,
		UInt8,
		UInt16,
		UInt32,
		UInt64,
		Int8,
		Int16,
		Int32,
		Int64,
		Raw8 = 217,
		NegativeFixNum = 224,
		FixRaw = 160,
		FixArray = 144,
		FixMap = 128,
		PositiveFixNum = 0
	}
}
