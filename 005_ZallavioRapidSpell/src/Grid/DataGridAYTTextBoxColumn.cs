/*
 * Defines a DataGrid column style whose cells are painted as plain text and edited in a single
 * DataGridAYTTextBox, with an optional red "e" on cells whose text has a misspelling. The grid
 * drives the lifecycle. Edit places and fills the box and, when a RapidSpellAsYouType is attached,
 * points it at the box and checks all of its text. Commit parses the edited text back into the
 * column's type and stores it, and Abort restores the text saved at Edit. Parsing and formatting
 * try, in order, a Parse(string, IFormatProvider) with the Format string, the property's
 * TypeConverter, then ToString. Setting PropertyDescriptor is what looks up that converter and
 * Parse method.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Zallavio.RapidSpell;
namespace Zallavio.RapidSpell.Grid{
	public class DataGridAYTTextBoxColumn : System.Windows.Forms.DataGridColumnStyle {
		/// <summary>
		/// The one text box reused for every cell of this column; SetDataGridInColumn adds it to
		/// the grid's controls.
		/// </summary>
		private DataGridAYTTextBox edit;
		private int editRow;
		private string format;
		private IFormatProvider formatInfo;
		/// <summary>
		/// Text captured at Edit for writable cells and written back by RollBack.
		/// </summary>
		private string oldValue;
		private MethodInfo parseMethod;
		private bool showErrorGlyph = true; //show a red 'e' for incorrectly spelled words
		private Hashtable underlineImages = new Hashtable();
		private SolidBrush whiteBrush = new SolidBrush(Color.White);
		private SolidBrush blackBrush = new SolidBrush(Color.Black);
		private SolidBrush redSolidBrush = new SolidBrush(Color.Red);
		private SolidBrush redSolidBackBrush = new SolidBrush(Color.FromArgb(50, Color.Red));
		private Font verdana7 = new Font("Verdana", 7);
		private RECT rect;
		private TypeConverter typeConverter;
		private int xMargin;
		private int yMargin;
		/// <summary>
		/// Optional; when null, editing and painting skip all spell checking.
		/// </summary>
		private RapidSpellAsYouType ayt;
		public RapidSpellAsYouType RapidSpellAsYouType {
            set { ayt = value; }
        }
		public bool ShowErrorGlyph {
			get { return showErrorGlyph; }
			set { showErrorGlyph = value; }
		}
		public DataGridAYTTextBoxColumn() : this(null, null) {
		}
		public DataGridAYTTextBoxColumn(PropertyDescriptor prop) : this(prop, null, false) {
		}
		public DataGridAYTTextBoxColumn(PropertyDescriptor prop, bool isDefault) : this(prop, null, isDefault) {
		}
		public DataGridAYTTextBoxColumn(PropertyDescriptor prop, string format) : this(prop, format, false) {
		}
		/// <summary>
		/// Format is assigned through its property last, so null becomes "". When typeConverter is
		/// set and cannot convert from string, the column is made read-only.
		/// </summary>
		public DataGridAYTTextBoxColumn(PropertyDescriptor prop, string format, bool isDefault) : base(prop) {
			xMargin = 2;
			yMargin = 1;
			rect = new RECT();
			this.format = null;
			this.formatInfo = null;
			this.oldValue = null;
			this.editRow = -1;
			edit = new DataGridAYTTextBox();
			edit.BorderStyle = BorderStyle.None;
			edit.Multiline = true;
			edit.AcceptsReturn = true;
			edit.Visible = false;
			Format = format;
		}
		/// <summary>
		/// RollBack runs before EndEdit so the box holds the pre-edit text again; Abort never
		/// writes to the data source.
		/// </summary>
		protected override void Abort(int rowNum) {
			RollBack();
			HideEditBox();
			EndEdit();
		}
		protected override bool Commit(CurrencyManager dataSource, int rowNum) {
			edit.Bounds = Rectangle.Empty;
			// While the box is still in navigate mode nothing was typed, so Commit succeeds
			// without touching the data source.
			if (!edit.IsInEditOrNavigateMode) {
				try {
					object value = edit.Text;
					// Text equal to NullText is stored as DBNull.
					if (NullText.Equals(value)) {
						value = System.Convert.DBNull;
						edit.Text = NullText;
					}
					else if ((object)format != null && format.Length != 0 && parseMethod != null && ((object)FormatInfo != null)) {

						object[] arr;
						value = parseMethod.Invoke(null, arr = new object[] { edit.Text, FormatInfo });
                        if (value is IFormattable)
                            edit.Text = ((IFormattable)value).ToString(format, formatInfo);
                        else
                            edit.Text = value.ToString();
                    }
                    else if ((object)typeConverter != null && typeConverter.CanConvertFrom(typeof(string))) {
						value = typeConverter.ConvertFromString(edit.Text);
						edit.Text = typeConverter.ConvertToString(value);
                    }
					

					SetColumnValueAtRow(dataSource, rowNum, value);
				}
				catch (Exception) {
					RollBack();
					return false;
				}
				DebugOut("OnCommit completed without Exception.");
				EndEdit();
			}
			return true;
		}
		protected override void ConcedeFocus() {
			edit.Bounds = Rectangle.Empty;
		}
		private void DebugOut(string s) {
		}
		/// <summary>
		/// A non-null instantText replaces the cell's text and puts the box into edit mode.
		/// </summary>
		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible) {
			DebugOut("Begining Edit, rowNum :" + rowNum.ToString());
            Rectangle originalBounds = bounds;

			edit.ReadOnly = readOnly || ReadOnly || DataGridTableStyle.ReadOnly;
			edit.Text = GetText(GetColumnValueAtRow(source, rowNum));

			if (!edit.ReadOnly && instantText != null) {
				edit.IsInEditOrNavigateMode = false;
				edit.Text = instantText;
			}
			if (cellIsVisible) {
                // Shrinks the box inside the cell: with xMargin 2 and yMargin 1, a cell at (10,20)
                // sized 100x18 gives a box at (12,22) sized 98x16.
                bounds.Offset(xMargin, 2 * yMargin);
                bounds.Width -= xMargin;
                bounds.Height -= 2 * yMargin;
                DebugOut("edit bounds: " + bounds.ToString());
                edit.Bounds = bounds;
				edit.Visible = true;
				edit.TextAlign = Alignment;
			}
			else {
				edit.Bounds = originalBounds;
				edit.Visible = false;
			}
			edit.RightToLeft = DataGridTableStyle.DataGrid.RightToLeft;
			edit.Focus();
			edit.SelectionLength = 0;
			editRow = rowNum;
			if (!edit.ReadOnly)
				oldValue = edit.Text;
			// With no typed text the whole value is selected, so typing replaces it; otherwise the
			// caret goes after the typed text.
			if (instantText == null)
				edit.SelectAll();
			else {
				int len = edit.Text.Length;
				edit.Select(len, 0);
			}
			if (edit.Visible)
				DataGridTableStyle.DataGrid.Invalidate(originalBounds); //update necessary area
			// Pointing the as-you-type checker at the shared box and forcing a full check lets it
			// mark errors in the text just loaded.
			if (ayt != null)
            {
				ayt.TextComponent = edit;
				ayt.ForceCheckAll();
			}
		}

		protected void EndEdit() {
			edit.IsInEditOrNavigateMode = true;
			DebugOut("Ending Edit");
			Invalidate();
		}

        protected override void EnterNullValue()
        {
            if (ReadOnly || !edit.Visible || !edit.IsInEditOrNavigateMode)
                return;

            edit.Text = NullText;
            edit.IsInEditOrNavigateMode = false;
        }

        protected string GetDisplayText(object value) {
			return GetText(value);
		}

		protected override int GetMinimumHeight() {
			return FontHeight + yMargin + 3;
		}
		/// <summary>
		/// Counts lines by CRLF. For "a\r\nb" the search finds the break at 1, then returns -1,
		/// giving 2 lines and a height of 2*FontHeight+1. Empty text counts 0 lines, so the height
		/// is just yMargin.
		/// </summary>
		protected override int GetPreferredHeight(Graphics g, object value) {
			int lineend = 0;
			int lines = 0;
			string text = GetText(value);
			while (lineend != -1 && lineend < text.Length) {
				lineend = text.IndexOf("\r\n", lineend + 1);
				lines++;
			}
			return FontHeight * lines + yMargin;
		}
		protected override Size GetPreferredSize(Graphics g, object value) {
			Size s = Size.Ceiling(g.MeasureString(GetText(value), DataGridTableStyle.DataGrid.Font));
			s.Width += xMargin * 2 + 1;
			s.Height += yMargin;
			return s;
		}
		/// <summary>
		/// DBNull shows NullText. A non-empty Format applies to IFormattable values, falling back
		/// to ToString if formatting throws. Otherwise the TypeConverter is used, or ToString with
		/// null shown as empty.
		/// </summary>
		private string GetText(object value) {
			string retValue;
			if (value is System.DBNull)
				retValue = NullText;
			else if ((object)format != null && format.Length != 0 && value is IFormattable) {
				try {
					retValue = ((IFormattable)value).ToString(format, formatInfo);
				}
				catch (Exception) {
					retValue = value.ToString();
				}
			}
			else if ((object)typeConverter != null && typeConverter.CanConvertTo(typeof(string))) {
				retValue = (string)typeConverter.ConvertTo(value, typeof(string));
			}
			else {
				if (value == null)
					retValue = "";
				else
					retValue = value.ToString();
			}
			return retValue;
		}

		protected void HideEditBox() {
			// Focus is read before the box is hidden, and it is handed to the grid only if the box
			// held it.
			bool focused = edit.Focused;
			edit.Visible = false;
			if (focused && DataGridTableStyle != null && DataGridTableStyle.DataGrid != null && ((Control)DataGridTableStyle.DataGrid).CanFocus)
				((Control)DataGridTableStyle.DataGrid).Focus();
		}
		/// <summary>
		/// In navigate mode on a writable column, Shift+0 on the main row or the keypad enters the
		/// null value; every other key is left to the caller.
		/// </summary>
		protected bool KeyPress(int rowNum, Keys keyData) {
			if (edit.IsInEditOrNavigateMode) {
				if (ReadOnly || (DataGridTableStyle != null && DataGridTableStyle.DataGrid != null && DataGridTableStyle.DataGrid.ReadOnly))
					return false;

				switch (keyData) {
					case Keys.NumPad0|Keys.Shift:
					case Keys.D0|Keys.Shift:
						EnterNullValue();
						return true;
				}
				return false;
			}
			return false;
		}
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum) {
			Paint(g, bounds, source, rowNum, false);
		}
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight) {
			string text = GetText(GetColumnValueAtRow(source, rowNum));
			PaintText(g, bounds, text, alignToRight);
		}
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight) {
			string text = GetText(GetColumnValueAtRow(source, rowNum));
			PaintText(g, bounds, text, backBrush, foreBrush, alignToRight);
		}
		protected void PaintText(Graphics g, Rectangle bounds, string text, bool alignToRight) {
			PaintText(g, bounds, text, whiteBrush, blackBrush, alignToRight);
		}
		/// <summary>
		/// Fills the whole cell, then draws the text 2*yMargin lower on one unwrapped line. When
		/// glyphs are on, the full cell text goes through the attached checker, and the glyph is
		/// drawn if NextBadWord finds any word.
		/// </summary>
		protected void PaintText(Graphics g, Rectangle textBounds, string text, Brush backBrush, Brush foreBrush, bool alignToRight) {
			Rectangle rect = textBounds;
			StringFormat format = new StringFormat();
			if (alignToRight)
				format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			format.Alignment = Alignment == HorizontalAlignment.Left ?
				StringAlignment.Near : (Alignment == HorizontalAlignment.Right ?
						StringAlignment.Far : StringAlignment.Center);
			format.FormatFlags |= StringFormatFlags.NoWrap;
			g.FillRectangle(backBrush, rect);
			rect.Offset(0, 2 * yMargin);
			rect.Height -= 2 * yMargin;
			g.DrawString(text, DataGridTableStyle.DataGrid.Font, foreBrush, rect, format);

			//SpellCheck incorrect words
			if (ShowErrorGlyph && ayt != null)
			{
				// Runs a spelling check on the cell text every time the cell is painted.
				ayt.RapidSpellChecker.Check(text);
				if (ayt.RapidSpellChecker.NextBadWord() != null)
					PaintSpellingErrorGlyph(g, rect, foreBrush, alignToRight);
			}
			format.Dispose();
		}
		protected void PaintSpellingErrorGlyph(Graphics g, Rectangle bounds, Brush foreBrush, bool alignToRight) {
			// Drawn at the top-right of the text rectangle, 9 pixels in from its right edge and 5
			// above its top.
			g.DrawString("e", verdana7, redSolidBrush, bounds.Right - 9, bounds.Y - 5);
		}
		private void RollBack() {
			edit.Text = oldValue;
		}
		/// <summary>
		/// Adds the shared edit box to the new grid's controls so it can be placed over cells.
		/// </summary>
		protected override void SetDataGridInColumn(DataGrid value) {
			base.SetDataGridInColumn(value);
			if (value != null)
				value.Controls.Add(edit);
			edit.SetDataGrid(value);
		}
		/// <summary>
		/// Refreshes the box from the current row, with typed text taking precedence on writable
		/// cells.
		/// </summary>
		protected override void UpdateUI(CurrencyManager source, int rowNum, string instantText) {
			edit.Text = GetText(GetColumnValueAtRow(source, rowNum));
			if (!edit.ReadOnly && instantText != null)
				edit.Text = instantText;
		}

		public string Format {
			get { return format; }
			// Null becomes "", and an unchanged value returns early without repainting. An empty
			// Format with a converter that cannot read strings forces ReadOnly.
			set {
				if (value == null) value = "";
				if (format != null && format.Equals(value))
					return;
				format = value;
				if (format.Length == 0 && typeConverter != null && !typeConverter.CanConvertFrom(typeof(string)))
					ReadOnly = true;
				Invalidate();
			}
		}
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IFormatProvider FormatInfo {
			get { return formatInfo; }
			set {
				if (formatInfo != null && formatInfo.Equals(value))
					return;
				formatInfo = value;

			}
		}
		/// <summary>
		/// Converter and Parse lookups happen only for properties not typed as object. Parse must
		/// be static with exactly (string, IFormatProvider) parameters, since Commit invokes it
		/// with a null target.
		/// </summary>
		public override PropertyDescriptor PropertyDescriptor {
			set {
				base.PropertyDescriptor = value;
				if (PropertyDescriptor != null && PropertyDescriptor.PropertyType != typeof(object)) {
					typeConverter = TypeDescriptor.GetConverter(PropertyDescriptor.PropertyType);
					Type[] types;
					parseMethod = PropertyDescriptor.PropertyType.GetMethod("Parse", types = new Type[] { typeof(string), typeof(IFormatProvider) });
				}
			}
		}
		/// <summary>
		/// Setting false is ignored while Format is "" and the converter cannot read strings,
		/// because neither path could then turn edited text into the column's type.
		/// </summary>
		public override bool ReadOnly {
			get { return base.ReadOnly; }
			set {
				if (!value && "".Equals(format) && (typeConverter != null && !typeConverter.CanConvertFrom(typeof(string)))) {
					return;
				}
				base.ReadOnly = value;
			}
		}
		[Browsable(false)]
		public virtual TextBox TextBox {
			get {
				return edit;
			}
		}
		private struct RECT {
			int left, top, right, bottom;
		}
	}
}
