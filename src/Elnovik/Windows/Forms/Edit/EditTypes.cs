namespace Elnovik.Windows.Forms.Edit
{
	/// <summary>
	/// What Enter does with indentation. None starts the new line at column 1, Block keeps the
	/// previous line's indent, Smart does the same and adds one indent after a line ending in "{".
	/// </summary>
	public enum EditIndentType
	{
		None,
		Block,
		Smart
	}

	/// <summary>
	/// The kind of a composite undo step (see EditControl.BeginLogCompositeAction).
	/// </summary>
	public enum EditActionType
	{
		Insert
	}

	/// <summary>
	/// A position in the editor: 1-based line and 1-based column (characters; a tab counts as one).
	/// </summary>
	public struct EditLocation
	{
		private readonly int line;
		private readonly int column;

		public EditLocation(int line, int column)
		{
			this.line = line;
			this.column = column;
		}

		public int Line
		{
			get { return this.line; }
		}

		public int Column
		{
			get { return this.column; }
		}
	}

	/// <summary>
	/// A range of text from Start (inclusive) to End (exclusive).
	/// </summary>
	public struct EditLocationRange
	{
		private readonly EditLocation start;
		private readonly EditLocation end;

		public EditLocationRange(EditLocation start, EditLocation end)
		{
			this.start = start;
			this.end = end;
		}

		public EditLocation Start
		{
			get { return this.start; }
		}

		public EditLocation End
		{
			get { return this.end; }
		}
	}
}
