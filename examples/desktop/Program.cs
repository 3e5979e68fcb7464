using System;
using System.Windows.Forms;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Grid;

namespace DesktopExample
{
	/// <summary>
	/// A TextBox and a RichTextBox checked as you type (right-click an underlined word for
	/// suggestions), a button that opens the spell check dialog over both, an Options button, and
	/// a DataGridView whose cells are checked too.
	/// </summary>
	public class MainForm : Form
	{
		private TextBox textBox = new TextBox();
		private RichTextBox richTextBox = new RichTextBox();
		private DataGridView grid = new DataGridView();
		private Button checkButton = new Button();
		private Button optionsButton = new Button();
		private RapidSpellAsYouType asYouType = new RapidSpellAsYouType();
		private RapidSpellDialog dialog = new RapidSpellDialog();
		private RapidSpellAYTDialogCoupler coupler = new RapidSpellAYTDialogCoupler();
		/// <summary>
		/// A single asYouType instance serves the text boxes, the dialog coupler and the grid.
		/// </summary>
		private DataGridView_AYT_Manager gridManager = new DataGridView_AYT_Manager();

		public MainForm()
		{
			Text = "Spell checker example";
			ClientSize = new System.Drawing.Size(520, 420);
			textBox.Multiline = true;
			textBox.SetBounds(8, 8, 504, 48);
			richTextBox.SetBounds(8, 64, 504, 96);
			// These misspellings are seeded so that underlines appear on start.
			richTextBox.Text = "This box has a mispeled word.";
			grid.SetBounds(8, 168, 504, 200);
			// Grid cells are checked through this column type, not through a plain text column.
			grid.Columns.Add(new AYTDataGridViewTextBoxColumn());
			grid.Columns[0].HeaderText = "Notes";
			grid.Columns[0].Width = 440;
			grid.Rows.Add("A cell with a mistaek");
			checkButton.SetBounds(8, 380, 120, 28);
			checkButton.Text = "Check Spelling";
			checkButton.Click += new EventHandler(checkButton_Click);
			optionsButton.SetBounds(136, 380, 100, 28);
			optionsButton.Text = "Options...";
			optionsButton.Click += new EventHandler(optionsButton_Click);
			Controls.AddRange(new Control[] { textBox, richTextBox, grid, checkButton, optionsButton });

			Shown += new EventHandler(MainForm_Shown);
			// Check runs over these two boxes. The grid is not part of the dialog check.
			dialog.TextBoxBasesToCheck = new TextBoxBase[] { textBox, richTextBox };
			coupler.RapidSpellDialog = dialog;
			coupler.RapidSpellAsYouType = asYouType;
			gridManager.RapidSpellAsYouType = asYouType;
			gridManager.DataGridView = grid;
		}

		private void MainForm_Shown(object sender, EventArgs e)
		{
			// Attached once the form and its boxes are on screen.
			asYouType.AddTextBoxBase(textBox);
			asYouType.AddTextBoxBase(richTextBox);
			// With no current cell, no grid cell is selected when the form first shows.
			grid.CurrentCell = null;
		}

		private void checkButton_Click(object sender, EventArgs e)
		{
			dialog.Check();
		}

		private void optionsButton_Click(object sender, EventArgs e)
		{
			// Options are saved only when Show returns true, so cancelling the options dialog
			// keeps the stored settings.
			if (asYouType.OptionsPresenter.Show(this, asYouType.Options))
				asYouType.Options.Save();
		}

		[STAThread]
		static void Main()
		{
			// This must run before the first window is created.
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}
	}
}
