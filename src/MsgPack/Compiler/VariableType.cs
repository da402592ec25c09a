/*
 * Marks whether a variable is a local or an argument; Local is the default value 0.
 */
namespace MsgPack.Compiler
{
	public enum VariableType
	{
		Local,
		Arg
	}
}
