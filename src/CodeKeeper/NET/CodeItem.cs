using System;

namespace CodeKeeper.NET
{
	/// <summary>
	/// The code, notes and language of one item as read from the database.
	/// </summary>
	public class CodeItem
	{
		private string strCode;
		private string strNotes;
		private string strLangDB;

		/// <summary>
		/// This overload leaves LangDB null.
		/// </summary>
		public CodeItem(string strCode, string strNotes)
		{
			this.strCode = strCode;
			this.strNotes = strNotes;
		}

		public CodeItem(string strCode, string strNotes, string strLangDB)
		{
			this.strCode = strCode;
			this.strNotes = strNotes;
			this.strLangDB = strLangDB;
		}

		public string Code
		{
			get
			{
				return strCode;
			}
		}

		public string Notes
		{
			get
			{
				return strNotes;
			}
		}

		public string LangDB
		{
			get
			{
				return strLangDB;
			}
		}
	}
}
