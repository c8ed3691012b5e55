/*
 * Contract for turning a serialized macro into a stored macro.
 */
namespace Common.ImportExport
{
	public interface IMacroImport
	{
		bool ImportS2(byte[] arrMacro);
	}
}
