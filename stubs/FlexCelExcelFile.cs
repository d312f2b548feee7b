// Stand-in for FlexCel.Core.ExcelFile of the commercial spreadsheet library FlexCel:
// the members the program calls (1-based cells, new file, save).
namespace FlexCel.Core
{
	public abstract class ExcelFile
	{
		public abstract void NewFile();

		public abstract void SetCellValue(int row, int col, object value);

		public abstract void Save(string fileName, TFileFormats fileFormat);
	}
}
