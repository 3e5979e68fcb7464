using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.InteropServices;

using Zallavio.RapidSpell.Drawing;

namespace Zallavio.RapidSpell.Grid
{
    public class AYTDataGridViewTextBoxColumn : DataGridViewTextBoxColumn
    {
        public AYTDataGridViewTextBoxColumn() 
        {
            this.CellTemplate = new AYTDataGridViewTextBoxCell();
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                if ((value != null) && !value.GetType().IsAssignableFrom(typeof(AYTDataGridViewTextBoxCell)))
                {
                    throw new InvalidCastException("Must be a AYTDataGridViewTextBoxCell");
                }
                base.CellTemplate = value;
            }
        }
    }

    public class AYTDataGridViewTextBoxCell : DataGridViewTextBoxCell 
    {
        public AYTDataGridViewTextBoxCell() : base() {
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
                // Mono's text box cell would put its own editing control in place of the one made
                // for EditType, so there the grid is only handed to this one.
                if (Type.GetType("Mono.Runtime") == null)
                    base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
                else
                    ((IDataGridViewEditingControl)this.DataGridView.EditingControl).EditingControlDataGridView = this.DataGridView;
                (this.DataGridView.EditingControl as AYTTextEditingControl).Text = this.Value as string;
        }

        public override Type EditType {
            get {
                return typeof(AYTTextEditingControl);
            }
        }

        public override Type ValueType {
            get {
                return typeof(string);
            }
        }

        public override Object DefaultNewRowValue {
            get {
                return "";
            }
        }

    }

#if !SILVERLIGHT
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch), ToolboxItem(false)]
#endif
    public class AYTTextEditingControl : AYTTextBox, IDataGridViewEditingControl {

        private const int WM_KEYDOWN = 0x0100;
        private const int WM_CHAR = 0x0102;

        static AYTTextEditingControl() {
            anyTop = 
                DataGridViewContentAlignment.TopLeft | 
                DataGridViewContentAlignment.TopCenter | 
                DataGridViewContentAlignment.TopRight;
            anyRight = 
                DataGridViewContentAlignment.TopRight | 
                DataGridViewContentAlignment.MiddleRight | 
                DataGridViewContentAlignment.BottomRight;
            anyCenter = 
                DataGridViewContentAlignment.TopCenter | 
                DataGridViewContentAlignment.MiddleCenter | 
                DataGridViewContentAlignment.BottomCenter;
        }

        public AYTTextEditingControl()
        {
            TabStop = false;
            ShowCutCopyPasteContextMenuStrip = true;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            try
            {
                typeof(DataGridView).GetMethod("OnMouseWheelInternal", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy).Invoke(dataGridView, new object[] { e }); 
            }
            catch (Exception)
            {
                
            }

        }

        public virtual void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle) {
            //https://docs.microsoft.com/en-us/dotnet/framework/winforms/controls/how-to-host-controls-in-windows-forms-datagridview-cells/index

            this.Font = dataGridViewCellStyle.Font;
            if (dataGridViewCellStyle.BackColor.A < 255)
            {
                // The DataGridView doesn't support transparent cell backcolors.
                Color opaqueColor = Color.FromArgb(255, dataGridViewCellStyle.BackColor);
                this.BackColor = opaqueColor;
                dataGridView.EditingPanel.BackColor = opaqueColor;
            }
            else
            {
                this.BackColor = dataGridViewCellStyle.BackColor;
            }
            this.ForeColor = dataGridViewCellStyle.ForeColor;
            if (dataGridViewCellStyle.WrapMode == DataGridViewTriState.True)
            {
                this.WordWrap = true;
            }
            this.TextAlign = TranslateAlignment(dataGridViewCellStyle.Alignment);
            this.repositionOnValueChange = dataGridViewCellStyle.WrapMode == DataGridViewTriState.True && (dataGridViewCellStyle.Alignment & anyTop) == 0;
        }

        public virtual bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey) {

            //https://docs.microsoft.com/en-us/dotnet/framework/winforms/controls/how-to-host-controls-in-windows-forms-datagridview-cells/index
            Keys key = keyData & Keys.KeyCode;
            switch (key) {
                case Keys.Right:
                    // If the end of the selection is at the end of the string
                    // let the DataGridView treat the key message
                    if ((this.RightToLeft == RightToLeft.No &&
                        !(this.SelectionLength == 0 &&
                        this.SelectionStart == this.Text.Length)) ||
                        (this.RightToLeft == RightToLeft.Yes &&
                        !(this.SelectionLength == 0 && this.SelectionStart == 0))) {

                        return true;
                    }
                    break;

                case Keys.Left:

                    // If the end of the selection is at the beginning of the 
                    // string or the entire text is selected and the DataGridView treat the key message
                    if ((this.RightToLeft == RightToLeft.No &&
                        !(this.SelectionLength == 0 && this.SelectionStart == 0)) ||
                        (this.RightToLeft == RightToLeft.Yes &&
                        !(this.SelectionLength == 0 &&
                        this.SelectionStart == this.Text.Length))) {

                        return true;
                    }
                    break;
                case Keys.Down:

                    // If the end of the selection is at the end of the string
                    // let the DataGridView treat the key message
                    if (this.Text.IndexOf("\r\n", this.SelectionStart + this.SelectionLength) != -1) {

                        return true;
                    }
                    break;

                case Keys.Up:

                    // If the end of the selection is at the end of the string
                    // let the DataGridView treat the key message
                    if (this.Text.IndexOf("\r\n") >= 0 &&
                        this.SelectionStart + this.SelectionLength >= this.Text.IndexOf("\r\n")) {

                        return true;
                    }
                    break;

                case Keys.Home:
                case Keys.End:

                    // If the selection does not already span the entire text
                    // let the DataGridView treat the key message
                    if (this.SelectionLength != this.Text.Length) {
                        return true;
                    }
                    break;

                case Keys.Delete:

                    // If there is text after the starting point of the selection,
                    // let the DataGridView treat the key message 
                    if (this.SelectionLength > 0 || this.SelectionStart < this.Text.Length) {
                        return true;
                    }
                    break;

                case Keys.Next:
                case Keys.Prior:

                    // If the text has been modified
                    // let the DataGridView treat the key message 
                    if (this.valueChanged) {
                        return true;
                    }
                    break;

                case Keys.Enter:

                    // Shift+Enter in a multiline box that accepts returns
                    // is kept by the editing control
                    if ((keyData & (Keys.Control | Keys.Shift | Keys.Alt)) == Keys.Shift && this.Multiline && this.AcceptsReturn) {
                        return true;
                    }
                    break;
            }

            return !dataGridViewWantsInputKey;
        }

        public virtual Object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) {
            return Text;
        }

        // Notifies the DataGridView that the contents of the editing control has changed.
        private void NotifyDataGridViewOfValueChange() {
            this.valueChanged = true;
            this.dataGridView.NotifyCurrentCellDirty(true);
        }

        protected override void OnTextChanged(EventArgs e) {
            base.OnTextChanged(e);
            // Notify the DataGridView that the contents of the cell
            // have changed.
            NotifyDataGridViewOfValueChange();
        }
#if !SILVERLIGHT
        public virtual void PrepareEditingControlForEdit(bool selectAll) {

            if (selectAll) {
                SelectAll();
            } else {
                // Do not select all the text, but
                // position the caret at the end of the text
                SelectionStart = Text.Length;
            }
        }
#endif

#if !SILVERLIGHT
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessKeyEventArgs(ref Message m) {

            //https://docs.microsoft.com/en-us/dotnet/framework/winforms/controls/how-to-host-controls-in-windows-forms-datagridview-cells/index
            Keys key = (Keys)(int)m.WParam;

            if (key == Keys.LineFeed) {
                if (m.Msg == WM_CHAR && 
                    Control.ModifierKeys == Keys.Control &&
                    this.Multiline &&
                    this.AcceptsReturn) {

                    return true;
                }
            }

            if (key == Keys.Enter) {
                if ((m.Msg == WM_CHAR) && 
                    !(Control.ModifierKeys == Keys.Shift &&
                    this.Multiline &&
                    this.AcceptsReturn)) {

                    return true;
                }
            }

            if (key == Keys.A && m.Msg == WM_KEYDOWN && 
                Control.ModifierKeys == Keys.Control) {
                    this.SelectAll();
                    return true;
            }

            return base.ProcessKeyEventArgs(ref m);
        }
#endif

        private static HorizontalAlignment TranslateAlignment(DataGridViewContentAlignment align) {

                if ((align & anyRight) != 0) {
                    return HorizontalAlignment.Right;
                } else if ((align & anyCenter) != 0) {
                    return HorizontalAlignment.Center;
                }
                return HorizontalAlignment.Left;
	    }

        private static readonly DataGridViewContentAlignment anyCenter;
        private static readonly DataGridViewContentAlignment anyRight;
        private static readonly DataGridViewContentAlignment anyTop;


        private DataGridView dataGridView;
        private bool repositionOnValueChange;
        private int rowIndex;
        private bool valueChanged;



        public virtual DataGridView EditingControlDataGridView {
            get {
                return dataGridView;
            }
            set {
                dataGridView = value;
            }
        }

        public virtual Object EditingControlFormattedValue {
            get {
                return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting);
            }
            set {
                this.Text = (string)value;
            }
        }

        public virtual int EditingControlRowIndex {
            get {
                return rowIndex;
            }
            set {
                rowIndex = value;
            }
        }

        public virtual bool EditingControlValueChanged {
            get {
                return this.valueChanged;
            }
            set {
                valueChanged = value;
            }
        }

        public virtual Cursor EditingPanelCursor {
            get {
                return Cursors.Default;
            }
        }

        public virtual bool RepositionEditingControlOnValueChange {
            get {
                return repositionOnValueChange;
            }
        }

    }
}
