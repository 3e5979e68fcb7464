using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Drawing;

namespace Zallavio.RapidSpell.Grid
{
	/// <summary>
	/// A component for enabling as you type spell checking on DataGridView AYTDataGridViewTextBoxColumns.
	/// 
	/// The component just needs a reference to the DataGridView and RapidSpellAsYouType components, and it will 
	/// correctly hook into the events in order to spell check AYTDataGridViewTextBoxColumn columns. The spell 
	/// checking is done by hooking into the cell painting event.
	/// </summary>
	[ToolboxItem(true)]
	public class DataGridView_AYT_Manager : System.ComponentModel.Component
	{		
		/// <summary>
		/// Constructor.
		/// </summary>
		public DataGridView_AYT_Manager()
		{
			// Clearing both properties on dispose unhooks the grid's three event handlers through
			// the DataGridView setter.
			this.Disposed+= new EventHandler(DataGridView_AYT_Manager_Disposed);
		}

		private void DataGridView_AYT_Manager_Disposed(object sender, System.EventArgs e)
		{
			this.DataGridView = null;
			this.RapidSpellAsYouType = null;
		}		

		private System.Windows.Forms.DataGridView _DataGridView;
		/// <summary>
		/// The DataGridView control to enable spell checking on.
		/// </summary>
		[Description("The DataGridView control instance that will hold AYTDataGridViewTextBoxColumn columns")]
		public System.Windows.Forms.DataGridView DataGridView
		{
			get {return this._DataGridView;}
			set 
			{ 
				// A non-null grid gets all three handlers attached.
				if(value!=null)
				{
					this._DataGridView = value;

					this._DataGridView.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(_DataGridView_EditingControlShowing);
					this._DataGridView.CellEndEdit +=new DataGridViewCellEventHandler(_DataGridView_CellEndEdit);
					this._DataGridView.CellPainting += new DataGridViewCellPaintingEventHandler(_DataGridView_CellPainting);
				}
				else if(this._DataGridView!=null) //previously was not null
				{
					// The handlers are removed through the old field before it is set to null, so
					// the old grid's handlers are the ones detached.
					this._DataGridView.EditingControlShowing -= new DataGridViewEditingControlShowingEventHandler(_DataGridView_EditingControlShowing);
					this._DataGridView.CellEndEdit -=new DataGridViewCellEventHandler(_DataGridView_CellEndEdit);
					this._DataGridView.CellPainting -= new DataGridViewCellPaintingEventHandler(_DataGridView_CellPainting);
					this._DataGridView = value;
				}
			}
		}

		private RapidSpellAsYouType rapidSpellAsYouType1;
		/// <summary>
		/// The RapidSpellAsYouType control used to check text.
		/// </summary>
		[Description("The RapidSpellAsYouType control instance that will spell check the columns")]
		public RapidSpellAsYouType RapidSpellAsYouType
		{
			get{return this.rapidSpellAsYouType1;}
			set 
			{
				this.rapidSpellAsYouType1 = value;
			}
		}
		
		private void _DataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			// Only AYTTextBox editors are checked while typing. The checker stays attached to one
			// until CellEndEdit sets TextComponent back to null.
			if(e.Control is AYTTextBox)
			{
				AYTTextBox tb = (AYTTextBox)e.Control;
				tb.UnderlineYOffset = 2;
				RapidSpellAsYouType.ShowSuggestionsWhenTextIsSelected = true;
				RapidSpellAsYouType.TextComponent = tb;
			}
		}

		private void _DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			// With no editor attached, cells show their underlines only through CellPainting.
			RapidSpellAsYouType.TextComponent = null;
		}

		private void _DataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			// Leaving Handled false lets the grid paint the cell itself, with no underlines.
			if(!this.rapidSpellAsYouType1.CheckAsYouType) //since we disable this for a word, don't draw the underlines..
			{
				e.Handled = false;
				return;
			}

			try
			{			
				//don't alter column headers!
				if(e.RowIndex>=0 && e.ColumnIndex>=0 && e.ColumnIndex < _DataGridView.Columns.Count)
				{
					if(_DataGridView.Columns[e.ColumnIndex] is AYTDataGridViewTextBoxColumn)
					{
						RapidSpellChecker c = rapidSpellAsYouType1.RapidSpellChecker;
						// A null cell value throws here. The catch below then leaves the grid to
						// paint the cell normally.
						c.Check(e.Value.ToString());
						// The background is painted first so the text and underlines are drawn
						// over it.
						e.PaintBackground(e.ClipBounds,true);
						BadWord bw1;			
						List<Drawing.Underline> underlines = new List<Drawing.Underline>();
						// NextBadWord returns null once no bad words are left. Each underline ends
						// one past the word, e.g. "teh" at 4 spans 4 to 7.
						while ( (bw1=c.NextBadWord()) != null)
						{
							underlines.Add(new Drawing.Underline(bw1.StartPosition, bw1.StartPosition + bw1.Word.Length));
						}

						DataGridViewTextBoxPainter p = new DataGridViewTextBoxPainter(e.Graphics);
						p.Underlines = underlines;
						p.Bounds = e.CellBounds;						
						p.Flags = DataGridViewTextBoxPainter.ComputeTextFormatFlagsForCellStyleAlignment(_DataGridView.RightToLeft == RightToLeft.Yes, e.CellStyle.Alignment, e.CellStyle.WrapMode);
						p.DataGridView = this._DataGridView;
						p.ClipBounds = e.ClipBounds;
						p.RowIndex = e.RowIndex;
						p.State = e.State;
						p.CellStyle = e.CellStyle;
						p.AdvancedBorderStyle = e.AdvancedBorderStyle;
						p.Font = e.CellStyle.Font;
						p.Text = e.Value.ToString();						
						p.Paint(e.Graphics);			
						// Handled true stops the grid painting the text a second time over the
						// underlined text.
						e.Handled=true;						
					}					
				}
			}catch(Exception)
			{
				// Any failure while checking or drawing falls back to the grid's default painting.
				e.Handled=false;
			}			
		}	
	}

	/// <summary>
	/// Helper methods for measuring text drawn in grid cells.
	/// </summary>
	public class GridUtilities
	{
		/// <summary>
		/// Measures the width of the text as it would be displayed, including trailing spaces.
		/// </summary>
		public static int MeasureDisplayStringWidth(System.Drawing.Graphics graphics, string text, System.Drawing.Font font, int maxWidth, string formatString)
		{
			// Empty text returns 0 without measuring.
			if(text.Length==0)
				return 0;

			System.Drawing.StringFormat format = new System.Drawing.StringFormat();
			// Without this flag trailing spaces would add no width, so "ab " would measure the
			// same as "ab".
			format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
			// The text wraps at maxWidth inside a fixed height of 1000.
			System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0f, 0f, (float)maxWidth, 1000f);
			System.Drawing.CharacterRange[] ranges = { new System.Drawing.CharacterRange(0, text.Length) };
			format.SetMeasurableCharacterRanges(ranges);
			System.Drawing.Region[] regions = graphics.MeasureCharacterRanges(text, font, rect, format);
			rect = regions[0].GetBounds(graphics);
			// The right edge is truncated, e.g. 37.8 becomes 37.
			return (int)rect.Right;
		}
	}
}
