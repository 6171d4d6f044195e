// Stand-in for the Keyoti RapidSpell library (Keyoti.RapidSpell): the spell-check dialog. It
// reads the text of ThirdPartyTextComponentToCheck by selecting it, selects each misspelt word in
// turn and offers Hunspell's suggestions in a small modal dialog (SpellCheckForm).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Keyoti.RapidSpell
{
	public class RapidSpellDialog
	{
		/// <summary>These settings are kept only: the dictionary's affix rules decide.</summary>
		public bool CheckCompoundWords { get; set; }
		public int ConsiderationRange { get; set; }
		public string DictFilePath { get; set; }
		public LanguageType GUILanguage { get; set; }
		public bool IgnoreCapitalizedWords { get; set; }
		public bool IgnoreXML { get; set; }
		public bool IncludeUserDictionaryInSuggestions { get; set; }
		public LanguageType LanguageParser { get; set; }
		public bool LookIntoHyphenatedText { get; set; }
		/// <summary>The dialog is always modal.</summary>
		public bool Modal { get; set; }
		/// <summary>The owner of the dialog; null means the form holding the checked component.</summary>
		public Form ModalOwner { get; set; }
		public bool SeparateHyphenWords { get; set; }
		public bool ShowFinishedBoxAtEnd { get; set; }
		public SuggestionsMethodType SuggestionsMethod { get; set; }
		public bool SuggestSplitWords { get; set; }
		/// <summary>Kept only: the callers check ThirdPartyTextComponentToCheck.</summary>
		public TextBoxBase TextBoxBaseToCheck { get; set; }
		public ISpellCheckableTextComponent ThirdPartyTextComponentToCheck { get; set; }
		public string UserDictionaryFile { get; set; }

		/// <summary>Checks the whole text, stopping at each misspelt word.</summary>
		public void Check()
		{
			ISpellCheckableTextComponent target = this.ThirdPartyTextComponentToCheck;
			if (target == null)
				return;
			Control control = target as Control;
			IWin32Window owner = this.ModalOwner ?? (control != null ? control.FindForm() : null);
			Speller speller = Speller.For(this.DictFilePath);
			if (speller == null)
			{
				MessageBox.Show(owner, "The dictionary " + Speller.Resolve(this.DictFilePath) + " cannot be read.",
					"Spell Check", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			int caret = target.SelectionStart;
			bool hide = target.HideSelection;
			target.HideSelection = false;
			bool finished;
			using (SpellCheckForm form = new SpellCheckForm(target, speller))
			{
				// Placed in the owner's lower right corner, where it hides less of the notes.
				Form ownerForm = owner as Form;
				if (ownerForm != null)
				{
					form.StartPosition = FormStartPosition.Manual;
					form.Location = new Point(Math.Max(ownerForm.Left, ownerForm.Right - form.Width - 20),
						Math.Max(ownerForm.Top, ownerForm.Bottom - form.Height - 50));
				}
				finished = form.FindNext() || form.ShowDialog(owner) == DialogResult.OK;
				if (form.Changed >= 0)
					caret = form.Changed;
			}
			target.SelectionStart = caret;
			target.SelectionLength = 0;
			target.HideSelection = hide;
			if (finished && this.ShowFinishedBoxAtEnd)
				MessageBox.Show(owner, "The spelling check is complete.", "Spell Check",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}

	/// <summary>
	/// The dialog that steps through the misspelt words. Its result is OK when the end of the text
	/// was reached, Cancel when it was closed before.
	/// </summary>
	internal sealed class SpellCheckForm : Form
	{
		private ISpellCheckableTextComponent target;
		private Speller speller;
		/// <summary>The text as the component counts it (CR LF line ends).</summary>
		private string text;
		private int position;
		private Match current;
		private HashSet<string> ignoreAll = new HashSet<string>();
		private Dictionary<string, string> changeAll = new Dictionary<string, string>();
		private TextBox txtWord;
		private TextBox txtChangeTo;
		private ListBox lstSuggestions;
		private Button btnIgnore;
		private Button btnIgnoreAll;
		private Button btnChange;
		private Button btnChangeAll;
		private Button btnClose;

		/// <summary>The end of the last word changed, or -1.</summary>
		internal int Changed = -1;

		internal SpellCheckForm(ISpellCheckableTextComponent target, Speller speller)
		{
			this.target = target;
			this.speller = speller;
			this.InitializeComponent();
			// The text is read by selecting all of it; the length is corrected by the component.
			target.SelectionStart = 0;
			target.SelectionLength = int.MaxValue / 2;
			this.text = target.SelectedText ?? "";
		}

		private void InitializeComponent()
		{
			Label lblWord = new Label();
			Label lblChangeTo = new Label();
			Label lblSuggestions = new Label();
			this.txtWord = new TextBox();
			this.txtChangeTo = new TextBox();
			this.lstSuggestions = new ListBox();
			this.btnIgnore = new Button();
			this.btnIgnoreAll = new Button();
			this.btnChange = new Button();
			this.btnChangeAll = new Button();
			this.btnClose = new Button();
			this.SuspendLayout();
			lblWord.Location = new Point(10, 10);
			lblWord.Size = new Size(220, 16);
			lblWord.Text = "Not in dictionary:";
			this.txtWord.Location = new Point(10, 28);
			this.txtWord.Name = "txtWord";
			this.txtWord.ReadOnly = true;
			this.txtWord.Size = new Size(220, 20);
			lblChangeTo.Location = new Point(10, 56);
			lblChangeTo.Size = new Size(220, 16);
			lblChangeTo.Text = "Change to:";
			this.txtChangeTo.Location = new Point(10, 74);
			this.txtChangeTo.Name = "txtChangeTo";
			this.txtChangeTo.Size = new Size(220, 20);
			lblSuggestions.Location = new Point(10, 102);
			lblSuggestions.Size = new Size(220, 16);
			lblSuggestions.Text = "Suggestions:";
			this.lstSuggestions.IntegralHeight = false;
			this.lstSuggestions.Location = new Point(10, 120);
			this.lstSuggestions.Name = "lstSuggestions";
			this.lstSuggestions.Size = new Size(220, 110);
			this.lstSuggestions.SelectedIndexChanged += new EventHandler(this.lstSuggestions_SelectedIndexChanged);
			this.lstSuggestions.DoubleClick += new EventHandler(this.btnChange_Click);
			this.SetButton(this.btnIgnore, "btnIgnore", "&Ignore", 28, this.btnIgnore_Click);
			this.SetButton(this.btnIgnoreAll, "btnIgnoreAll", "I&gnore All", 58, this.btnIgnoreAll_Click);
			this.SetButton(this.btnChange, "btnChange", "&Change", 98, this.btnChange_Click);
			this.SetButton(this.btnChangeAll, "btnChangeAll", "Change A&ll", 128, this.btnChangeAll_Click);
			this.SetButton(this.btnClose, "btnClose", "Close", 205, null);
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.AcceptButton = this.btnChange;
			this.CancelButton = this.btnClose;
			this.ClientSize = new Size(350, 240);
			this.Controls.AddRange(new Control[] { lblWord, this.txtWord, lblChangeTo, this.txtChangeTo,
				lblSuggestions, this.lstSuggestions, this.btnIgnore, this.btnIgnoreAll, this.btnChange,
				this.btnChangeAll, this.btnClose });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SpellCheckForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Spell Check";
			this.ResumeLayout(false);
		}

		private void SetButton(Button button, string name, string text, int top, EventHandler click)
		{
			button.Location = new Point(245, top);
			button.Name = name;
			button.Size = new Size(95, 25);
			button.Text = text;
			if (click != null)
				button.Click += click;
		}

		/// <summary>
		/// Goes on to the next misspelt word from the current position, changing the words marked
		/// Change All on the way, and selects it in the text. Returns true at the end of the text.
		/// </summary>
		internal bool FindNext()
		{
			for (Match m = Speller.NextWord(this.text, this.position); m != null; m = Speller.NextWord(this.text, this.position))
			{
				string replacement;
				this.position = m.Index + m.Length;
				if (this.ignoreAll.Contains(m.Value) || this.speller.Check(m.Value))
					continue;
				if (this.changeAll.TryGetValue(m.Value, out replacement))
				{
					this.Replace(m, replacement);
					continue;
				}
				this.current = m;
				this.Select(m);
				this.txtWord.Text = m.Value;
				List<string> suggestions = this.speller.Suggest(m.Value);
				this.lstSuggestions.BeginUpdate();
				this.lstSuggestions.Items.Clear();
				this.lstSuggestions.Items.AddRange(suggestions.ToArray());
				this.lstSuggestions.EndUpdate();
				this.txtChangeTo.Text = suggestions.Count > 0 ? suggestions[0] : m.Value;
				if (suggestions.Count > 0)
					this.lstSuggestions.SelectedIndex = 0;
				this.ActiveControl = this.txtChangeTo;
				this.txtChangeTo.SelectAll();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Selects a word in the component. Its SelectionLength setter may count line ends that lie
		/// outside the word, so the length is raised until the selected text is the word.
		/// </summary>
		private void Select(Match word)
		{
			this.target.SelectionStart = word.Index;
			this.target.SelectionLength = word.Length;
			for (int extra = 1; extra <= this.text.Length && this.target.SelectedText != word.Value; extra++)
				this.target.SelectionLength = word.Length + extra;
		}

		private void Replace(Match word, string replacement)
		{
			this.Select(word);
			this.target.SelectedText = replacement;
			this.text = this.text.Substring(0, word.Index) + replacement + this.text.Substring(word.Index + word.Length);
			this.position = word.Index + replacement.Length;
			this.Changed = this.position;
		}

		private void Next()
		{
			if (this.FindNext())
				this.DialogResult = DialogResult.OK;
		}

		private void lstSuggestions_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.lstSuggestions.SelectedItem != null)
				this.txtChangeTo.Text = (string)this.lstSuggestions.SelectedItem;
		}

		private void btnIgnore_Click(object sender, EventArgs e)
		{
			this.Next();
		}

		private void btnIgnoreAll_Click(object sender, EventArgs e)
		{
			this.ignoreAll.Add(this.current.Value);
			this.Next();
		}

		private void btnChange_Click(object sender, EventArgs e)
		{
			this.Replace(this.current, this.txtChangeTo.Text);
			this.Next();
		}

		private void btnChangeAll_Click(object sender, EventArgs e)
		{
			this.changeAll[this.current.Value] = this.txtChangeTo.Text;
			this.Replace(this.current, this.txtChangeTo.Text);
			this.Next();
		}
	}
}
