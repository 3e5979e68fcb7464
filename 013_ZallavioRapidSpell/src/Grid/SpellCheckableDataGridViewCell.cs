using System;
using System.Text;
using System.Windows.Forms;

namespace Zallavio.RapidSpell.Grid
{
	/// <summary>
	/// Wrapper for a DataGridViewCell to enable it to be spell checked with RapidSpell using an AYTTextBox.
	/// </summary>
	public class SpellCheckableDataGridViewCell : ISpellCheckableTextComponent
	{

		/// <summary>
		/// Indices into text. Get and set of SelectedText throw ArgumentOutOfRangeException when
		/// start plus length runs past the text.
		/// </summary>
		int selStart;
		int selLen;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose()
		{
			// After Dispose, Text and SelectedText can no longer be used.
			text.Length = 0;
			text = null;
			if(Disposed != null)
				Disposed(this, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when the cell is disposed
		/// </summary>
		public event EventHandler Disposed;

		/// <summary>
		/// Although this interface member is not being used, it must return true for the
		/// cell to be spell checked.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Although this interface member is not being used, this event is handled
		/// so that the AutoReplace feature works
		/// </summary>
		public event EventHandler GotFocus;

		private DataGridViewCell dataGridViewCell;

		/// <summary>
		/// The wrapped DataGridViewCell
		/// </summary>
		public DataGridViewCell DataGridViewCell
		{
			get
			{
				return this.dataGridViewCell;
			}
		}

		/// <summary>
		/// A local copy of the cell's text. Edits change it and are written back to the cell's
		/// Value as a string. Later changes made directly to the cell are not seen here.
		/// </summary>
		private System.Text.StringBuilder text = new System.Text.StringBuilder();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="dataGridViewCell">The DataGridViewCell that will be spell checked 
		/// (must be under a DataGridView within an AYTDataGridViewTextBoxColumn).</param>
		public SpellCheckableDataGridViewCell(DataGridViewCell dataGridViewCell)
		{
			this.dataGridViewCell = dataGridViewCell;
			// A null cell value is treated as empty text.
			if(dataGridViewCell.Value != null)
				text = new StringBuilder(dataGridViewCell.Value.ToString());
			else
				text = new StringBuilder(""); 
		}

		/// <summary>
		/// Although this interface member is not being used, this must return false
		/// for AutoSuggest to work properly.
		/// </summary>
		public bool HideSelection
		{
			get
			{
                return false;
            }
            set
            {
                
            }
		}

		/// <summary>
		/// Although this interface member is not being used, this must return false
		/// for AutoSuggest to work properly.
		/// </summary>		
		public bool ReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Although this interface member is not being used, Do Not remove it!
		/// </summary>
		public void ScrollToCaret()
		{
		}

		/// <summary>
		/// When getting, returns the text in the wrapped DataGridViewCell
		/// that is between SelectionStart and SelectionEnd / SelectionLength.
		/// 
		/// When setting, replaces the text in the wrapped DataGridViewCell
		/// that is between SelectionStart and SelectionEnd / SelectionLength.
		/// </summary>
		public string SelectedText
		{
			get
			{
				return text.ToString(selStart, selLen);
			}
			set
			{
				// Replace the selection in place. For example, "teh cat" with start 0, length 3
				// and value "the" gives "the cat". The selection indices are not changed.
				text.Remove(selStart, selLen);
				text.Insert(selStart, value);
				// The write-back always stores a string, whatever type the cell held before.
				dataGridViewCell.Value = text.ToString();
			}
		}

		/// <summary>
		/// Get/Set the length of the text selected in the DataGridViewCell
		/// </summary>
		public int SelectionLength
		{
			get
			{
				return selLen;
			}
			set
			{
				selLen = value;
			}
		}

		/// <summary>
		/// Get/set the position of the start of the text selected in the DataGridViewCell
		/// </summary>
		public int SelectionStart
		{
			get
			{
				return selStart;
			}
			set
			{
				selStart = value;
			}
		}

		/// <summary>
		/// Gets or sets the text of the DataGridViewCell.
		/// </summary>
		public string Text
		{
			get
			{
				return text.ToString();
			}
			set
			{
				// Setting null appends nothing, so Text becomes the empty string.
				text.Length = 0;
				text.Append(value);
				dataGridViewCell.Value = text.ToString(); 
			}
		}
	}
}
