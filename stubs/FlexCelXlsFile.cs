// Stand-in for FlexCel.XlsAdapter.XlsFile of the commercial spreadsheet library FlexCel:
// hands the called members on to NPOI's HSSF, so Save writes a real .xls (BIFF8) file.
using System;
using System.IO;
using FlexCel.Core;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace FlexCel.XlsAdapter
{
	public class XlsFile : ExcelFile
	{
		private readonly bool m_AllowOverwritingFiles;
		private HSSFWorkbook m_Workbook;
		private ISheet m_Sheet;

		public XlsFile(bool allowOverwritingFiles)
		{
			m_AllowOverwritingFiles = allowOverwritingFiles;
		}

		public override void NewFile()
		{
			m_Workbook = new HSSFWorkbook();
			m_Sheet = m_Workbook.CreateSheet("Sheet1");
		}

		public override void SetCellValue(int row, int col, object value)
		{
			if (m_Workbook == null)
				NewFile();
			IRow r = m_Sheet.GetRow(row - 1) ?? m_Sheet.CreateRow(row - 1);
			ICell cell = r.GetCell(col - 1) ?? r.CreateCell(col - 1);
			if (value == null || value is DBNull)
				cell.SetBlank();
			else if (value is bool b)
				cell.SetCellValue(b);
			else if (value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint
				|| value is long || value is ulong || value is float || value is double || value is decimal)
				cell.SetCellValue(Convert.ToDouble(value));
			else
				cell.SetCellValue(Convert.ToString(value));
		}

		public override void Save(string fileName, TFileFormats fileFormat)
		{
			if (m_Workbook == null)
				NewFile();
			if (!m_AllowOverwritingFiles && File.Exists(fileName))
				throw new IOException("O arquivo " + fileName + " já existe.");
			// fileFormat is never read here: this stub always writes HSSF .xls, whereas FlexCel's
			// XlsFile saves in the format the argument names.
			using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				m_Workbook.Write(fs);
		}
	}
}
