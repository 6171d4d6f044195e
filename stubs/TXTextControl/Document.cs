// Stand-in for the TX Text Control library (TXTextControl): page settings, stream settings and the
// word-processing collections (tables, images, headers and footers). The stand-in has no table,
// image or header/footer engine: these collections report that no such object exists, and a
// "table" is inserted as a plain-text grid.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace TXTextControl
{
	/// <summary>Page margins in hundredths of an inch.</summary>
	public class PageMargins
	{
		private int left, top, right, bottom;

		public PageMargins(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		public int Left { get { return this.left; } }
		public int Top { get { return this.top; } }
		public int Right { get { return this.right; } }
		public int Bottom { get { return this.bottom; } }
	}

	public class SaveSettings
	{
		public PageMargins PageMargins { get; set; }
		/// <summary>Page size in hundredths of an inch.</summary>
		public Size PageSize { get; set; }
	}

	public class LoadSettings
	{
	}

	#region Tables
	public class TableCollection
	{
		private TextControl owner;

		internal TableCollection(TextControl owner)
		{
			this.owner = owner;
		}

		/// <summary>The table at the input position; null, since the stand-in keeps no tables.</summary>
		public Table GetItem()
		{
			return null;
		}

		public bool Remove()
		{
			return false;
		}

		public bool GridLines { get; set; }

		/// <summary>A (plain-text) table can be inserted wherever the text can be edited.</summary>
		public bool CanAdd
		{
			get { return this.owner.EditMode != EditMode.ReadOnly; }
		}

		/// <summary>Inserts a plain-text grid of rows x columns cells at the input position.</summary>
		public bool Add(int rows, int columns)
		{
			if (!this.CanAdd || rows < 1 || columns < 1)
				return false;
			StringBuilder border = new StringBuilder("+");
			StringBuilder cells = new StringBuilder("|");
			for (int c = 0; c < columns; c++)
			{
				border.Append("----------+");
				cells.Append("          |");
			}
			StringBuilder grid = new StringBuilder();
			grid.Append(border).Append('\n');
			for (int r = 0; r < rows; r++)
				grid.Append(cells).Append('\n').Append(border).Append('\n');
			this.owner.Selection.Text = grid.ToString();
			return true;
		}
	}

	public class Table
	{
		private TableRowCollection rows = new TableRowCollection();
		private TableColumnCollection columns = new TableColumnCollection();
		private TableCellCollection cells = new TableCellCollection();

		internal Table()
		{
		}

		public TableRowCollection Rows { get { return this.rows; } }
		public TableColumnCollection Columns { get { return this.columns; } }
		public TableCellCollection Cells { get { return this.cells; } }

		public void Select()
		{
		}
	}

	/// <summary>Rows or columns of a table; a stand-in table can be neither extended nor shrunk.</summary>
	public class TableLineCollection
	{
		public bool CanAdd { get { return false; } }
		public bool CanRemove { get { return false; } }

		public bool Remove()
		{
			return false;
		}
	}

	public class TableRowCollection : TableLineCollection
	{
		public TableRow GetItem()
		{
			return null;
		}

		public bool Add(TableAddPosition position, int count)
		{
			return false;
		}
	}

	public class TableColumnCollection : TableLineCollection
	{
		public bool Add(TableAddPosition position)
		{
			return false;
		}
	}

	public class TableCellCollection
	{
		public TableCell GetItem()
		{
			return null;
		}
	}

	public class TableRow
	{
		public void Select()
		{
		}
	}

	public class TableCell
	{
		public void Select()
		{
		}
	}
	#endregion

	#region Images
	public class ImageCollection
	{
		/// <summary>Images cannot be placed in the stand-in's text; the user is told so.</summary>
		public void Add()
		{
			MessageBox.Show("Inserting images is not available in this editor.", "Text Control",
				MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>The selected image; null, since the stand-in's text holds no images.</summary>
		public TextImage GetItem()
		{
			return null;
		}
	}

	/// <summary>An image in the text (TX's Image): scaling in percent.</summary>
	public class TextImage
	{
		public int HorizontalScaling { get; set; }
		public int VerticalScaling { get; set; }
	}
	#endregion

	#region Headers and footers
	public class HeaderFooterCollection
	{
		/// <summary>Number of headers and footers; the stand-in creates none.</summary>
		public int Count
		{
			get { return 0; }
		}

		/// <summary>Headers and footers are not supported: nothing is added.</summary>
		public void Add(HeaderFooterType types)
		{
		}

		public HeaderFooterStyles Styles { get; set; }

		public HeaderFooter GetItem(HeaderFooterType type)
		{
			return null;
		}
	}

	public class HeaderFooter
	{
		private HeaderFooterType type;

		internal HeaderFooter(HeaderFooterType type)
		{
			this.type = type;
		}

		public HeaderFooterType Type { get { return this.type; } }

		/// <summary>Distance from the page border in hundredths of an inch.</summary>
		public int Distance { get; set; }

		public void Activate()
		{
		}
	}

	public class HeaderFooterEventArgs : EventArgs
	{
		private HeaderFooter headerFooter;

		public HeaderFooterEventArgs(HeaderFooter headerFooter)
		{
			this.headerFooter = headerFooter;
		}

		public HeaderFooter HeaderFooter { get { return this.headerFooter; } }
	}

	public delegate void HeaderFooterEventHandler(object sender, HeaderFooterEventArgs e);
	#endregion
}
