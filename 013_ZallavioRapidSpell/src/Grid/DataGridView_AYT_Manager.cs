using System;
using System.Runtime;
using System.ComponentModel;
using System.Windows;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Drawing;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell.Grid
{
	/// <summary>
	/// A class that applies AYT to cells of an AYTDataGridViewTextBoxColumn under the datagridview control.
	/// This is the first/main class you should look at in this namespace for integrating AYT checking into a DataGridView.
	/// </summary>
    [ToolboxItem(true)]
    public class DataGridView_AYT_Manager : Component
    {

		private bool showErrorGlyph;
		private DataGridView _DataGridView;
		private RapidSpellAsYouType rapidSpellAsYouType1;
		private bool showErrorUnderline = true;
		
        /// <summary>
        /// Create a new DataGridView_AYT_Manager
        /// </summary>
        public DataGridView_AYT_Manager()
        {
            // Disposing the component runs the two setters below, so the grid and checker events
            // stop pointing back at this manager.
            this.Disposed += new EventHandler(DataGridView_AYT_Manager_Disposed);
        }

        /// <summary>
        /// destroy the ayt manager
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
		private void DataGridView_AYT_Manager_Disposed(object sender, EventArgs e)
		{
			// This goes through the property setter, whose null branch unhooks the three grid
			// handlers. Assigning the field directly would leave them attached.
			DataGridView = null;
			this.RapidSpellAsYouType = null;
		}

        /// <summary>
        /// The DataGridView control instance that contains the columns 
        /// that will be spell checked on their edit.
        /// </summary>
		[Description("The DataGridView control instance that will hold AYTDataGridViewTextBoxColumn columns")]
        public DataGridView DataGridView
        {
            get
            {
                return _DataGridView;
            }
            set
            {
                if (value != null)
                {
                    _DataGridView = value;
                    this._DataGridView.EditingControlShowing+=new DataGridViewEditingControlShowingEventHandler(_DataGridView_EditingControlShowing);
					this._DataGridView.CellEndEdit+=new DataGridViewCellEventHandler(_DataGridView_CellEndEdit);
					this._DataGridView.CellPainting+=new DataGridViewCellPaintingEventHandler(_DataGridView_CellPainting);
				}
                else
                {
                    // Setting null when no grid is held does nothing.
                    if (_DataGridView != null)
                    {
                        this._DataGridView.EditingControlShowing -= new DataGridViewEditingControlShowingEventHandler(_DataGridView_EditingControlShowing);
                        this._DataGridView.CellEndEdit -= new DataGridViewCellEventHandler(_DataGridView_CellEndEdit);
                        this._DataGridView.CellPainting -= new DataGridViewCellPaintingEventHandler(_DataGridView_CellPainting);

						_DataGridView = value;
                    }
                }
            }
        }

        /// <summary>
        /// The RapidSpellAsYouType control instance that spell checks the cells in the columns
        /// </summary>
        [Description("The RapidSpellAsYouType control instance that will spell check the columns")]		
		public RapidSpellAsYouType RapidSpellAsYouType
		{
			get
			{
				return rapidSpellAsYouType1;
			}
			set
			{
                // The old checker is unhooked before the field is replaced, so its WordIgnored
                // events stop reaching this manager. Null is allowed: both helpers skip it.
                this.RemoveHandlers();

                this.rapidSpellAsYouType1 = value;

                this.AddHandlers();
            }
		}

        /// <summary>
        /// Add event listeners
        /// </summary>
        private void AddHandlers()
        {
            if (this.RapidSpellAsYouType != null)
            {
                this.RapidSpellAsYouType.WordIgnored += RapidSpellAsYouType_WordIgnored;
            }
        }

        /// <summary>
        /// Remove event listeners
        /// </summary>
        private void RemoveHandlers()
        {
            if (this.RapidSpellAsYouType != null)
            {
                this.RapidSpellAsYouType.WordIgnored -= RapidSpellAsYouType_WordIgnored;
            }
        }

        /// <summary>
        /// Listener for AYT when word is ignored.
        /// </summary>
        /// <param name="s">unused</param>
        /// <param name="e">ignore word event args</param>
        private void RapidSpellAsYouType_WordIgnored(object s, WordIgnoredEventArgs e)
		{
            // With ignore-all the checker keeps the word itself, so a repaint is enough. With
            // ignore-once the word is kept here, per current cell, and replayed on the next edit
            // of that cell.
            if (e.All)
			{
				//Invalidate the grid to force redraw of all which 
				//will reset AYTTextboxes if needed
				this.DataGridView.Invalidate();
            }
            else
            {
                //ignoring only one word..
                if (!ignoredWords.ContainsKey(_DataGridView.CurrentCell))
                {
                    // The first ignore in a cell creates its list. Ignoring the same word again
                    // appends it again.
                    ignoredWords[_DataGridView.CurrentCell] = new List<BadWord>();
                }
                ignoredWords[_DataGridView.CurrentCell].Add(e.BadWord);
            }
		}

        /// <summary>
        /// Occurs when user starts editing a cell in a DataGridView.
        /// 
        /// Creates the textbox and sets it as the textcomponent to be
        /// checked by the RapidSpellAsYouType control.
        /// </summary>
        /// <param name="sender">the DataGridView</param>
        /// <param name="e">editing control showing event args</param>
        private void _DataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			// Only AYTTextBox editors are checked. Any other editing control in the grid is left
			// as it is.
			if (e.Control is AYTTextBox box && RapidSpellAsYouType != null)
			{

				AYTTextBox theTextboxBeingEdited = box;

				// Pixel offset of the underlines below the text in the edit box.
				theTextboxBeingEdited.UnderlineYOffset = 2;
				
				//Set up the AYT
				RapidSpellAsYouType.ShowSuggestionsWhenTextIsSelected = true;
				// The checker follows one text box at a time. It is attached when editing starts
				// and detached in CellEndEdit.
				RapidSpellAsYouType.TextComponent = theTextboxBeingEdited;

                //look up ignored word list and add each one to the ignoredwords in ayt when the spellcheck is being done.
                //this is how this particular ayt control remembers words that were being ignored once earlier..
                if (ignoredWords.ContainsKey(DataGridView.CurrentCell))
                {
                    foreach (var word in ignoredWords[DataGridView.CurrentCell])
                    {
                        RapidSpellAsYouType.ProcessIgnoreOnce(word, (IAYTTextBox)theTextboxBeingEdited);                       
                    }
                }
			}
		}

        /// <summary>
        /// Occurs when the user finishes editing a cell in a DatagridView
        /// </summary>
        /// <param name="sender">the DataGridView</param>
        /// <param name="e">cell event args</param>
        private void _DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			// The null check is needed because the grid can end an edit before a checker has been
			// assigned.
			if( RapidSpellAsYouType != null)
				RapidSpellAsYouType.TextComponent = null; 
		}

		/// <summary>
		/// Keyed by the cell object itself. Nothing in this class removes entries.
		/// </summary>
		private Dictionary<DataGridViewCell, List<BadWord>> ignoredWords = new Dictionary<DataGridViewCell, List<BadWord>>();

		SolidBrush redSolidBrush = new SolidBrush(Color.Red);
		SolidBrush redSolidBackBrush = new SolidBrush(Color.FromArgb(50,Color.Red));

		
        /// <summary>
        /// Whether to paint a small 'e' glyph in the corner of the cell 
        /// when it's not being edited and it contains a spelling error -
        /// this is instead of the underlines and performs faster.
        /// </summary>
		[Description("Whether to paint a small 'e' glyph in the corner of the cell when it's not being edited and it contains a spelling error - this is instead of the underlines and performs faster.")]
		public bool ShowErrorGlyph 
		{ 
            get
            {
                return showErrorGlyph;
            }
            set
            {
                showErrorGlyph = value;
            }
		}

        /// <summary>
        /// Whether the underline in cells should be shown
        /// </summary>
		[Description("Whether to paint error underlines.")]		
		public bool ShowErrorUnderline 
		{ 
            get
            {
                return showErrorUnderline;
            }
            set
            {
                showErrorUnderline = value;
            }
		}

        private int _ErrorGlyphSize = 7;

        /// <summary>
        /// Font size of the error glyph
        /// </summary>
		[Description("Font size for the error 'e'.")]
		public int ErrorGlyphSize
		{
			get
			{
				return _ErrorGlyphSize;
			}
			set
			{
				_ErrorGlyphSize = value;
				// The glyph's x position also uses this value. With size 7 the glyph starts 9 px
				// left of the cell's right edge.
				verdana7 = new Font("Verdana",(float)value);
			}
		}

		private Font verdana7 = new Font("Verdana",7); //override to you desired font size in designer

        /// <summary>
        /// Occurs when a cell is painted, this handler paints underlines
        /// </summary>
        /// <param name="sender">the DataGridView</param>
        /// <param name="e">the cell painting event args</param>
		private void _DataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{	
			// Header cells have index -1, so cell stays null for them. The underline code below
			// only runs for data cells.
			DataGridViewCell cell = null;
			if(e.ColumnIndex > -1 &&  e.RowIndex > -1)
				cell = DataGridView[e.ColumnIndex, e.RowIndex];

			if(RapidSpellAsYouType != null)
			{

				// With live checking off, the grid paints the cell normally.
				if(!RapidSpellAsYouType.CheckAsYouType)
				{
					e.Handled = false;
					return;
				}

				try
				{

                    // Only data cells of AYT columns are painted here. Headers and other columns
                    // are left to the grid.
                    if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && //         /\ new cell, not header
                        e.ColumnIndex < this._DataGridView.Columns.Count && //         ||
                        this._DataGridView.Columns[e.ColumnIndex] is AYTDataGridViewTextBoxColumn)// Is text box
                    {

                        // The glyph mode stops at the first bad word instead of collecting all of
                        // them, which is why it is cheaper than underlines.
                        if (ShowErrorGlyph && e.Value != null)
                        {
                            this.RapidSpellAsYouType.RapidSpellChecker.Check(e.Value.ToString());
                            if (RapidSpellAsYouType.RapidSpellChecker.NextBadWord() != null)
                            {
                                e.PaintBackground(e.ClipBounds, true);

                                //display bad marker..
                                e.PaintContent(e.ClipBounds);

                                // For a cell whose right edge is 100 and a size of 7, this gives x
                                // = 100 - 9 = 91.
                                e.Graphics.DrawString("e",
                                    verdana7,
                                    redSolidBrush,
                                    e.CellBounds.Right - (_ErrorGlyphSize + 2), (float)(e.CellBounds.Y - (2)));//weird bugfix value
                                
                                // Without this the grid's default painting would draw over the
                                // glyph.
                                e.Handled = true;
                            }
                        }

                        // A null value throws when it is converted to text here. The catch then
                        // lets the grid paint the cell normally.
                        if (ShowErrorUnderline)
                        {
                            // The same checker also serves the edit box. Check restarts its
                            // bad-word sequence for this value.
                            var spellChecker = rapidSpellAsYouType1.RapidSpellChecker;
                            spellChecker.Check(e.Value.ToString());
                            e.PaintBackground(e.ClipBounds, true);

                            BadWord nextBadWord;
                            List<Underline> uls = new List<Underline>();

                            while ((nextBadWord = spellChecker.NextBadWord()) != null)
                            {
                                // Words ignored once in this cell get no underline.
                                if (ignoredWords.ContainsKey(cell) && ignoredWords[cell].Contains(nextBadWord)) { continue; } //skip if ignored this word
                                // The end is start plus length. For example, a word at 4 with
                                // length 5 gives 4 to 9.
                                uls.Add(new Underline(nextBadWord.StartPosition, nextBadWord.StartPosition + nextBadWord.Word.Length));
                            }
                            // The flags are computed with the same rule the painter uses to draw,
                            // so the underline positions match the drawn text.
                            var paint = new DataGridViewTextBoxPainter(e.Graphics)
                            {
                                Underlines = uls,

                                Bounds = e.CellBounds,
                                Flags = DataGridViewTextBoxPainter.ComputeTextFormatFlagsForCellStyleAlignment(
                                                            _DataGridView.RightToLeft == RightToLeft.Yes,
                                                            e.CellStyle.Alignment,
                                                            e.CellStyle.WrapMode),
                                DataGridView = _DataGridView,
                                ClipBounds = e.ClipBounds,
                                RowIndex = e.RowIndex,
                                State = e.State,
                                CellStyle = e.CellStyle,
                                AdvancedBorderStyle = e.AdvancedBorderStyle,
                                Font = e.CellStyle.Font,
                                Text = e.Value.ToString(),
                                
                            };
                            paint.Paint(e.Graphics);

                            e.Handled = true; //Prevent normal painting
                        }
                    }
				}
                catch (Exception ex)
				{
					// Any failure while checking or painting falls back to the grid's own
					// painting. The message only goes to debug output.
					e.Handled = false;
    				System.Diagnostics.Debug.WriteLine("Error painting in RapidSpell - " + ex.Message);
				}
			}
		}
	}
}
