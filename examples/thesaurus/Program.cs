using System;
using System.Windows.Forms;
using Zallavio.Thesaurus.Windows;

namespace ThesaurusExample
{
	/// <summary>
	/// A text box with the thesaurus: the Thesaurus button opens the dialog on the word at the
	/// caret, and a right click on a word offers its synonyms.
	/// </summary>
	public class MainForm : Form
	{
		private TextBox textBox = new TextBox();
		private Button thesaurusButton = new Button();
		private ContextMenuStrip synonymsMenu = new ContextMenuStrip();
		private Thesaurus thesaurus = new Thesaurus();

		public MainForm()
		{
			Text = "Thesaurus example";
			ClientSize = new System.Drawing.Size(480, 260);
			textBox.Multiline = true;
			textBox.ScrollBars = ScrollBars.Vertical;
			textBox.SetBounds(8, 8, 464, 208);
			textBox.Text = "The big house stood on a quiet hill. A happy dog ran about in the garden.";
			// Mono's TextBox shows its built-in menu ahead of the strip until ContextMenu is set.
			textBox.ContextMenu = null;
			textBox.ContextMenuStrip = synonymsMenu;
			thesaurusButton.SetBounds(8, 226, 100, 26);
			thesaurusButton.Text = "Thesaurus";
			thesaurusButton.Click += new EventHandler(thesaurusButton_Click);
			synonymsMenu.Opening += new System.ComponentModel.CancelEventHandler(synonymsMenu_Opening);
			Controls.Add(textBox);
			Controls.Add(thesaurusButton);
			thesaurus.TextBoxBase = textBox;
		}

		private void thesaurusButton_Click(object sender, EventArgs e)
		{
			thesaurus.ShowDialog();
		}

		private void synonymsMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			synonymsMenu.Items.Clear();
			ToolStripItem[] items = thesaurus.GetSuggestionToolStripItems();
			if(items == null)
				e.Cancel = true;
			else
				synonymsMenu.Items.AddRange(items);
		}

		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}
	}
}
