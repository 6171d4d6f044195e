using System;
using Keyoti.RapidSpell;
using System.Windows.Forms;

namespace Elnovik.Spell
{
	/// <summary>
	/// A TextControl that RapidSpell can spell check. Selection positions are converted between the
	/// spell checker's indexing and the control's own indexing.
	/// </summary>
	public class RSTextControl : TXTextControl.TextControl, ISpellCheckableTextComponent
	{
		public RSTextControl()
			: base()
		{
		}

		#region ISpellCheckableTextComponent Members

		public string SelectedText
		{
			get { return this.Selection.Text; }
			set 
			{ 
				if (this.Selection != null)
				{
					this.Selection.Text = value; 
					
				}
			}
		}

		/// <summary>
		/// This accounts for the fact that in RTB, selectionstart is relative to a string without carriage
		/// returns, but relative to the actual string in here. We need to adjust it accordingly.
		/// </summary>
		public int SelectionStart
		{
			get
			{
				// The value is read once into a local because reading Selection.Start more than
				// once causes an error.
				int selectionStart = Selection.Start; //for some reason calling this.Selection.Start more than once causes an error. that accounts for the multiple statements below.
				
				int numCR = 0;
				int index = -1;

				// Counts the newlines in Text up to selectionStart and adds one per newline; for
				// example, position 10 with two newlines before it becomes 12.
				while ((index = Text.IndexOf("\n", index+1)) > -1 && index <= selectionStart)
				{
					numCR++;
				}

				return selectionStart + numCR;
			}
			set
			{
				int selectionStart = value;
				int numCR = 0;
				int index = -1;

				// This reverses the getter by subtracting the newlines counted up to the given
				// position.
				while ((index = Text.IndexOf("\n", index+1)) > -1 && index <= selectionStart)
				{
					numCR++;
				}
				selectionStart = selectionStart - numCR;

				if (this.Selection != null)
				{
					this.Selection.Start = selectionStart;
				}
			}
		}

		/// <summary>
		/// This accounts for the fact that in RTB, selectionLength is relative to a string without carriage
		/// returns, but relative to the actual string in here. We need to adjust it accordingly.
		/// </summary>
		public int SelectionLength
		{
			get
			{
				int selectionLength = Selection.Length;

				int numCR = 0;
				// Starting one before Selection.Start makes the search begin at the start of the
				// selection itself.
				int index = this.Selection.Start-1;

				while ((index = Text.IndexOf("\n", index+1)) > -1 && index <= selectionLength)
				{
					numCR++;
				}
				return this.Selection.Length + numCR;

			}
			set
			{
				if (this.Selection != null)
				{

					int selectionLength = value;

					int numCR = 0;
					int index = this.Selection.Start-1;

					while ((index = Text.IndexOf("\n", index+1)) > -1 && index <= selectionLength)
					{
						numCR++;
					}

					selectionLength = selectionLength - numCR;

					this.Selection.Length = selectionLength;
				}
			}

		}
	

		bool ISpellCheckableTextComponent.HideSelection
		{
			get
			{
				return base.HideSelection;
			}
			set
			{
				base.HideSelection = value;
			}
		}

		event System.EventHandler ISpellCheckableTextComponent.GotFocus
		{
			add
			{
				base.GotFocus += value;
			}
			remove
			{
				base.GotFocus -= value;
			}
		}
		#endregion
	}
}
