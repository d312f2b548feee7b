using System.Drawing;

namespace Tasks
{
	public class ProgressReportResult
	{
		/// <summary>
		/// With no arguments, Summary defaults to a fixed placeholder text and Details to empty.
		/// </summary>
		public ProgressReportResult()
		{
			m_Summary = "Desconhecido";
			m_Details = "";
		}

		public ProgressReportResult(string summary)
		{
			m_Summary = summary;
			m_Details = "";
		}

		public ProgressReportResult(string summary, string details)
		{
			m_Summary = summary;
			m_Details = details;
		}

		/// <summary>
		/// Only this constructor sets a popup icon; the other constructors leave it null.
		/// </summary>
		public ProgressReportResult(string summary, string details, Icon popupIcon)
		{
			m_Summary = summary;
			m_Details = details;
			m_PopupIcon = popupIcon; 
		}
		/// <summary>
		/// Gets/Sets short descrition of the output.
		/// </summary>
		public string Summary {get{return m_Summary;} set{m_Summary = value;}}
		/// <summary>
		/// Gets/Sets detailed description of the output.
		/// </summary>
		public string Details {get{return m_Details;} set{m_Details = value;}}
		/// <summary>
		/// Gets/Sets the icon shows in the popup window. It can be set to null.
		/// </summary>
		public Icon PopupIcon {get{return m_PopupIcon;} set{m_PopupIcon = value;}}
	
		/// <summary>
		/// The fields are protected so that subclasses can set them directly without going through
		/// the properties.
		/// </summary>
		protected string m_Summary;
		protected string m_Details;
		protected Icon m_PopupIcon;
	}

}
