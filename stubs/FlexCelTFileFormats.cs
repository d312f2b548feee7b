// Stand-in for FlexCel.Core.TFileFormats of the commercial spreadsheet library FlexCel:
// only the format the program saves (legacy .xls).
namespace FlexCel.Core
{
	public enum TFileFormats
	{
		Xls
	}
}
