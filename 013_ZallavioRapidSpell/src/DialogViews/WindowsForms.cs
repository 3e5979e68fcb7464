/*
 * Runs a spell-check dialog as a Windows Forms form behind IDialogView. It shows the sentence with
 * the flagged word highlighted in a rich text box, alongside a suggestions list and action
 * buttons, and exposes their text, enabled and visible state as plain properties. Work from other
 * threads reaches the controls through UIThreadInvoke, which marshals onto the form's UI thread.
 * SetQuery records how many characters come before and after the flagged word; the selection and
 * key handlers use those two counts to keep the caret and edits inside the word, and
 * GetQueryCorrection cuts the edited word back out with them. RegisterEvents connects the controls
 * to an IDialogViewEventHandler, and UnregisterEvents removes the same subscriptions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Threading;
using System.Windows.Forms;

namespace Zallavio.RapidSpell.DialogViews
{
    /// <summary>
    /// WindowsForms based view for the spellchecker dialog box. This is the default dialog view used by the spell engine.
    /// </summary>
    public class WindowsForms : System.Windows.Forms.Form, IDialogView
    {        
        /// <summary>
        /// No concurrent access issues. This method is intended for two-way calling. This method blocks while the other thread invokes the delegate.
        /// </summary>
        /// <param name="d">Method to invoke on the Main Thread</param>
        public void UIThreadInvoke(Delegate d)
        {
            // Invoke needs a window handle, so before the handle exists the delegate is skipped
            // and never runs, and the caller gets no sign of it.
            if (this.IsHandleCreated)
            {
                // If the form is disposed between the handle check and the call, the
                // ObjectDisposedException is dropped and the delegate simply does not run.
                try
                {
                    this.Invoke(d);
                }
                catch (ObjectDisposedException) { }
            }
        }

        /// <summary>
        /// Invokes the delegate with the given parameters on the UI thread. This method blocks while the other thread invokes the delegate.
        /// </summary>
        /// <param name="d">Method to invoke on the Main Thread</param>
        /// <param name="parameters">Arguments passed to the delegate</param>
        public void UIThreadInvoke(Delegate d, object[] parameters)
        {
            // Unlike the parameterless overload, any exception from Invoke here, including
            // ObjectDisposedException, reaches the caller.
            if (this.IsHandleCreated)
            {
                this.Invoke(d, parameters);
            }
        }
        /// <summary>
        /// Shows the dialog
        /// </summary>
        /// <param name="owner">Owner window</param>
        public DialogResult ShowDialog(object owner)
        {
            // The owner is cast with as, so null or any object that is not an IWin32Window becomes
            // null and the dialog is shown without an explicit owner.
            return this.ShowDialog(owner as System.Windows.Forms.IWin32Window);
        }

        public DialogResult ShowMessageBox(string message, String title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Passing this form as the owner keeps the message box above the dialog and modal to
            // it.
            return MessageBox.Show(this, message, title, buttons, icon);
        }

        #region Properties

        /// <summary>
        /// Forwards straight to the undo button; hiding it is handled separately by ShowUndoButton.
        /// </summary>
        public bool UndoButtonEnabled
        {
            set { this.undoButton.Enabled = value; }
            get { return this.undoButton.Enabled; }
        }
        /// <summary>
        /// Shows the sentence containing the error
        /// </summary>
        /// <param name="beforeSentence">Text before error in same sentence</param>
        /// <param name="word">Text to highlight - where the error is</param>
        /// <param name="afterSentence">Text after the error in the sentence</param> 
        public void SetQuery(string beforeSentence, string word, string afterSentence)
        {
            //show parts of string before and after highlight in normal font
            beforeSentence = beforeSentence.Replace("\r\n", "");
            // Line breaks are stripped from both parts before their lengths are taken, so the
            // stored offsets match the text actually placed in the pane.
            afterSentence = afterSentence.Replace("\r\n", "");
            // Worked example: before "The ", word "qick", after " fox." gives editableStart 4 and
            // editableEndFromEnd 5 in a 13 character text, so the word occupies indexes 4 to 7.
            this.editableStart = beforeSentence.Length;
            this.editableEndFromEnd = afterSentence.Length;

            this.queryWordPane.Text = (beforeSentence + word + afterSentence).Replace("\r\n", "");

            //show word to highlight in different font
            this.queryWordPane.Select(this.editableStart, word.Length);
            // With the word selected, colour and style apply only to it; the surrounding sentence
            // keeps the pane's normal font.
            queryWordPane.SelectionColor = this.HighlightFontColor;

            // RichTextBox returns a null SelectionFont when the selection spans more than one
            // font, so the pane's base font is used to build the highlight font instead.
            if (this.queryWordPane.SelectionFont != null)
                queryWordPane.SelectionFont = new System.Drawing.Font(this.queryWordPane.SelectionFont, HighlightFontStyle);
            else
                queryWordPane.SelectionFont = new System.Drawing.Font(this.queryWordPane.Font, this.HighlightFontStyle);


            //deselect highlighting and scroll to highlight to ensure visible
            this.queryWordPane.Select(this.editableStart, 0);
            // The caret is left at the start of the word with nothing selected, and ScrollToCaret
            // brings the word into view in a long or multiline sentence.
            this.queryWordPane.ScrollToCaret();
        }

        /// <summary>
        /// Adjusted user query (includes changes to original word)
        /// </summary>
        public string GetQueryCorrection()
        {
            // Allows the user to change the query for some reason
            return this.queryWordPane.Text.Substring(editableStart, this.queryWordPane.TextLength - editableEndFromEnd - editableStart);
        }

        /// <summary>
        /// Read each time a highlight is applied, in SetQuery and in the selection handler, so a
        /// new value takes effect at the next highlight.
        /// </summary>
        public Color HighlightFontColor
        {
            set { _HighlightFontColor = value; }
            get { return _HighlightFontColor; }
        }
        /// <summary>
        /// Default highlight colour; together with the bold default below it marks the flagged
        /// word.
        /// </summary>
        System.Drawing.Color _HighlightFontColor = Color.Red;
        
        public FontStyle HighlightFontStyle
        {
            set { _HighlightFontStyle = value; }
            get { return _HighlightFontStyle; }
        }
        /// <summary>
        /// Combined with the current selection font by the Font(Font, FontStyle) constructor, so
        /// the typeface and size stay the same and only the style changes.
        /// </summary>
        System.Drawing.FontStyle _HighlightFontStyle = FontStyle.Bold;


        /// <summary>
        /// Ensures highlighted word selected in query textbox
        /// </summary>
        private void queryWordPane_SelectionChanged(object sender, EventArgs e)
        {
            // Start can't edit before word to correct
            if (queryWordPane.SelectionStart < editableStart)
            {
                // A caret placed in the text before the word is pulled forward to the word's first
                // character.
                queryWordPane.SelectionStart = editableStart;
            }

            // End can't edit after word to correct
            if (queryWordPane.TextLength - queryWordPane.SelectionStart < editableEndFromEnd)
            {
                // A caret placed in the trailing text is moved back to the word's end, TextLength
                // minus editableEndFromEnd.
                queryWordPane.SelectionStart = queryWordPane.TextLength - editableEndFromEnd;
            }

            // A selection whose end runs into the trailing text is shortened. For example, with
            // length 13, editableEndFromEnd 5, start 6 and length 5, the end at 11 leaves 2
            // trailing characters, so the length becomes 13 - 5 - 6 = 2.
            if (queryWordPane.TextLength - (queryWordPane.SelectionStart + queryWordPane.SelectionLength) < editableEndFromEnd)
            {
                queryWordPane.SelectionLength = queryWordPane.TextLength - editableEndFromEnd - queryWordPane.SelectionStart;
            }

            // Highlight the new word to be changed
            queryWordPane.SelectionColor = this.HighlightFontColor;
            // Reapplies the highlight colour and style to the clamped selection, so characters
            // typed at the caret inside the word also take the highlight format.
            if (queryWordPane.SelectionFont != null)
                queryWordPane.SelectionFont =  new System.Drawing.Font(this.queryWordPane.SelectionFont, HighlightFontStyle);
            else
                queryWordPane.SelectionFont = new System.Drawing.Font(this.queryWordPane.Font, this.HighlightFontStyle);
                            
        }

        /// <summary>
        /// Backspace must remain inside the queryWordPane
        /// </summary>
        private void queryWordPane_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Backspace prevented from scrolling out of queryWordPane
            if ((e.KeyCode == Keys.Back) && (queryWordPane.SelectionStart == editableStart))
            {
                // Backspace at the word's first character would delete the last character of the
                // text before it, shifting editableStart, so the key press is dropped.
                e.SuppressKeyPress = true;
            }

            // Delete prevented from scrolling out of queryWordPane
            if ((e.KeyCode == Keys.Delete) && (queryWordPane.TextLength - queryWordPane.SelectionStart == editableEndFromEnd))
            {
                // Delete at the word's end would remove the first trailing character and break
                // editableEndFromEnd, so it is dropped.
                e.SuppressKeyPress = true;
            }

            // Carriage returns are prevented
            if (e.KeyCode == Keys.Enter)
            {
                // Enter is dropped so no line break can be typed into the word, keeping the query
                // on one line like the text SetQuery builds.
                e.SuppressKeyPress = true;
            }
        }
        // Stores range of editable text in query textbox
        int editableStart;
        /// <summary>
        /// The end offset is counted back from the end of the text, so typing or deleting inside
        /// the word changes TextLength without invalidating it. Both counts stay 0 until SetQuery
        /// runs, which leaves the whole pane editable.
        /// </summary>
        int editableEndFromEnd; 

        #endregion

        public string NotInDictionaryLabelText
        {
            set { notInDictionaryLabel.Text = value; }
            get { return notInDictionaryLabel.Text; }
        }

        /// <summary>
        /// Deselect suggestions list
        /// </summary>
        /// <remarks>
        /// Select is called twice because the first Select always seems to fail.
        /// </remarks>
        public void SuggestionsListDeselect()
        {
            this.suggestionsList.SelectedIndex = -1;
            this.suggestionsList.SelectedIndex = -1;
        }

        public bool SuggestionsListEnabled
        {
            set { suggestionsList.Enabled = value; }
            get { return suggestionsList.Enabled; }
        }

        public bool SuggestionsLabelEnabled
        {
            set { suggestionsLabel.Enabled = value; }
            get { return suggestionsLabel.Enabled; }
        }

        public string IgnoreButtonText
        {
            set { ignoreButton.Text = value; }
            get { return ignoreButton.Text; }
        }
        public string IgnoreAllButtonText
        {
            set { ignoreAllButton.Text = value;}
            get { return ignoreAllButton.Text; }
        }
        public string AddButtonText
        {
            set { addButton.Text = value; }
            get { return addButton.Text; }
        }
        public string ChangeButtonText
        {
            set { changeButton.Text = value; }
            get { return changeButton.Text;}
        }
        public string ChangeAllButtonText
        {
            set { changeAllButton.Text = value; }
            get { return changeAllButton.Text; }
        }
        public string CancelButtonText
        {
            set { cancelCheckButton.Text = value; }
            get { return cancelCheckButton.Text; }
        }
        public string SuggestionFinderCheckBoxText
        {
            set { suggestionFinderCheckBox.Text = value; }
            get { return suggestionFinderCheckBox.Text; }
        }
        public bool IgnoreAllButtonEnabled
        {
            set { ignoreAllButton.Enabled = value; }
            get { return ignoreAllButton.Enabled; }
        }
        public bool ChangeAllButtonEnabled
        {
            set { changeAllButton.Enabled = value; }
            get { return changeAllButton.Enabled; }
        }
        public bool AddButtonEnabled
        {
            set { addButton.Enabled = value; }
            get { return addButton.Enabled; }
        }
        public bool IgnoreButtonEnabled
        {
            set { ignoreButton.Enabled = value; }
            get { return ignoreButton.Enabled; }
        }
        public bool ChangeButtonEnabled
        {
            set { changeButton.Enabled = value; }
            get { return changeButton.Enabled; }
        }
        public bool SuggestionFinderCheckBoxEnabled
        {
            set { suggestionFinderCheckBox.Enabled = value; }
            get { return suggestionFinderCheckBox.Enabled; }
        }
        public bool AddButtonVisible
        {
             set { addButton.Visible = value; }
            get { return addButton.Visible; }
        }
        public void IgnoreButtonSelect()
        {
            ignoreButton.Select();
        }
        public void SuggestionsListClear()
        {
            this.suggestionsList.SelectedItem = -1;
        }
        public String SuggestionsListSelectedItem
        {
            get
            {
                // Yields null when nothing is selected or when the selected item is not a string.
                return this.suggestionsList.SelectedItem as String;
            }
        }
        public Object SuggestionsListItems
        {
            // Binding a new collection replaces the list's contents; the digit-key handler counts
            // suggestions from the bound items.
            set { this.suggestionsList.DataSource = value;}
            get { return this.suggestionsList.DataSource; }
        }

        public String SuggestionsLabelText
        {
            set { suggestionsLabel.Text = value; }
            get { return suggestionsLabel.Text; }
        }

        public bool SuggestionFinderCheckBoxChecked
        {
            set { suggestionFinderCheckBox.Checked = value; }
            get { return suggestionFinderCheckBox.Checked; }
        }

        /// <summary>
        /// Maps to the form's caption bar text.
        /// </summary>
        public String Title
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        /// <summary>
        /// The Category and Description attributes only affect how the property appears in the
        /// designer's property grid.
        /// </summary>
        [Category("Appearance"), 
        Description("Whether to show the options button.")]
        public bool ShowOptionsButton
        {
            get { return this.optionsButton.Visible; }
            set { this.optionsButton.Visible = value; }
        }

        [Category("Appearance"),
        Description("Whether to show the undo button.")]
        public bool ShowUndoButton
        {
            get { return this.undoButton.Visible; }
            set { this.undoButton.Visible = value; }
        }

        /// <summary>
        /// Text to display on the options button
        /// </summary>
        public String OptionsButtonText
        {
            get { return this.optionsButton.Text; }
            set { this.optionsButton.Text = value; }
        }

        /// <summary>
        /// Text to display on the undo button
        /// </summary>
        public String UndoButtonText
        {
            get { return this.undoButton.Text; }
            set { this.undoButton.Text = value; }
        }

        /// <summary>
        /// Forwards to the query pane; SetQuery strips line breaks and Enter is suppressed
        /// regardless of this setting.
        /// </summary>
        public bool QueryTextBoxMultiline
        {
            get { return this.queryWordPane.Multiline; }
            set { this.queryWordPane.Multiline = value; }
        }

        /// <summary> Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Dispose any unmanaged resources</param>
        protected override void Dispose(bool disposing)
        {
            // Only an explicit Dispose call, with disposing true, releases the components
            // container; the base Form disposal then runs in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Designer generated code
        private System.Windows.Forms.Label notInDictionaryLabel;
        private System.Windows.Forms.Button ignoreButton;
        private System.Windows.Forms.Button ignoreAllButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.RichTextBox queryWordPane;
        private System.Windows.Forms.Label suggestionsLabel;
        private System.Windows.Forms.ListBox suggestionsList;
        private System.Windows.Forms.Button changeButton;
        private System.Windows.Forms.Button changeAllButton;
        private System.Windows.Forms.Button cancelCheckButton;
        private System.Windows.Forms.CheckBox suggestionFinderCheckBox;
        private System.Windows.Forms.Button optionsButton;
        private System.Windows.Forms.Button undoButton;

        /// <summary> Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.notInDictionaryLabel = new System.Windows.Forms.Label();
            this.ignoreButton = new System.Windows.Forms.Button();
            this.ignoreAllButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.queryWordPane = new System.Windows.Forms.RichTextBox();
            this.suggestionsLabel = new System.Windows.Forms.Label();
            this.suggestionsList = new System.Windows.Forms.ListBox();
            this.changeButton = new System.Windows.Forms.Button();
            this.changeAllButton = new System.Windows.Forms.Button();
            this.cancelCheckButton = new System.Windows.Forms.Button();
            this.suggestionFinderCheckBox = new System.Windows.Forms.CheckBox();
            this.optionsButton = new System.Windows.Forms.Button();
            this.undoButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // notInDictionaryLabel
            // 
            this.notInDictionaryLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.notInDictionaryLabel.Location = new System.Drawing.Point(1, 4);
            this.notInDictionaryLabel.Name = "notInDictionaryLabel";
            this.notInDictionaryLabel.Size = new System.Drawing.Size(200, 13);
            this.notInDictionaryLabel.TabIndex = 0;
            this.notInDictionaryLabel.Text = "notInDictionaryLabel";
            // 
            // ignoreButton
            // 
            this.ignoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ignoreButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ignoreButton.Location = new System.Drawing.Point(225, 20);
            this.ignoreButton.Name = "ignoreButton";
            this.ignoreButton.Size = new System.Drawing.Size(87, 23);
            this.ignoreButton.TabIndex = 1;
            this.ignoreButton.Text = "ignoreButton";
            // 
            // ignoreAllButton
            // 
            this.ignoreAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ignoreAllButton.Location = new System.Drawing.Point(225, 50);
            this.ignoreAllButton.Name = "ignoreAllButton";
            this.ignoreAllButton.Size = new System.Drawing.Size(87, 23);
            this.ignoreAllButton.TabIndex = 2;
            this.ignoreAllButton.Text = "ignoreAllButton";
            // 
            // addButton
            // 
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.addButton.Location = new System.Drawing.Point(225, 80);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(87, 23);
            this.addButton.TabIndex = 3;
            this.addButton.Text = "addButton";
            // 
            // queryWordPane
            // 
            this.queryWordPane.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.queryWordPane.Location = new System.Drawing.Point(3, 20);
            this.queryWordPane.Name = "queryWordPane";
            this.queryWordPane.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
            this.queryWordPane.Size = new System.Drawing.Size(216, 82);
            this.queryWordPane.TabIndex = 0;
            this.queryWordPane.Text = "";
            this.queryWordPane.SelectionChanged += new System.EventHandler(this.queryWordPane_SelectionChanged);
            this.queryWordPane.TextChanged += new System.EventHandler(this.queryWordPane_TextChanged);
            this.queryWordPane.KeyDown += new System.Windows.Forms.KeyEventHandler(this.queryWordPane_KeyDown);
            // 
            // suggestionsLabel
            // 
            this.suggestionsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.suggestionsLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.suggestionsLabel.Location = new System.Drawing.Point(1, 113);
            this.suggestionsLabel.Name = "suggestionsLabel";
            this.suggestionsLabel.Size = new System.Drawing.Size(218, 13);
            this.suggestionsLabel.TabIndex = 0;
            this.suggestionsLabel.Text = "suggestionsLabel";
            // 
            // suggestionsList
            // 
            this.suggestionsList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.suggestionsList.Location = new System.Drawing.Point(3, 129);
            this.suggestionsList.Name = "suggestionsList";
            this.suggestionsList.Size = new System.Drawing.Size(216, 82);
            this.suggestionsList.TabIndex = 4;
            // 
            // changeButton
            // 
            this.changeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.changeButton.Enabled = false;
            this.changeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.changeButton.Location = new System.Drawing.Point(225, 129);
            this.changeButton.Name = "changeButton";
            this.changeButton.Size = new System.Drawing.Size(87, 23);
            this.changeButton.TabIndex = 5;
            this.changeButton.Text = "changeButton";
            // 
            // changeAllButton
            // 
            this.changeAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.changeAllButton.Enabled = false;
            this.changeAllButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.changeAllButton.Location = new System.Drawing.Point(225, 159);
            this.changeAllButton.Name = "changeAllButton";
            this.changeAllButton.Size = new System.Drawing.Size(87, 23);
            this.changeAllButton.TabIndex = 6;
            this.changeAllButton.Text = "changeAllButton";
            // 
            // cancelCheckButton
            // 
            this.cancelCheckButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelCheckButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelCheckButton.Location = new System.Drawing.Point(225, 217);
            this.cancelCheckButton.Name = "cancelCheckButton";
            this.cancelCheckButton.Size = new System.Drawing.Size(87, 23);
            this.cancelCheckButton.TabIndex = 7;
            this.cancelCheckButton.Text = "cancelCheckButton";
            // 
            // suggestionFinderCheckBox
            // 
            this.suggestionFinderCheckBox.Location = new System.Drawing.Point(3, 217);
            this.suggestionFinderCheckBox.Name = "suggestionFinderCheckBox";
            this.suggestionFinderCheckBox.Size = new System.Drawing.Size(22, 24);
            this.suggestionFinderCheckBox.TabIndex = 8;
            this.suggestionFinderCheckBox.Text = "suggestionFinderCheckBox";
            this.suggestionFinderCheckBox.Visible = false;
            // 
            // optionsButton
            // 
            this.optionsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.optionsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.optionsButton.Location = new System.Drawing.Point(39, 217);
            this.optionsButton.Name = "optionsButton";
            this.optionsButton.Size = new System.Drawing.Size(87, 23);
            this.optionsButton.TabIndex = 9;
            this.optionsButton.Text = "optionsButton";
            // 
            // undoButton
            // 
            this.undoButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.undoButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.undoButton.Location = new System.Drawing.Point(132, 217);
            this.undoButton.Name = "undoButton";
            this.undoButton.Size = new System.Drawing.Size(87, 23);
            this.undoButton.TabIndex = 10;
            this.undoButton.Text = "undoButton";
            // 
            // WindowsForms
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(320, 251);
            this.Controls.Add(this.undoButton);
            this.Controls.Add(this.optionsButton);
            this.Controls.Add(this.suggestionFinderCheckBox);
            this.Controls.Add(this.cancelCheckButton);
            this.Controls.Add(this.changeAllButton);
            this.Controls.Add(this.changeButton);
            this.Controls.Add(this.suggestionsList);
            this.Controls.Add(this.suggestionsLabel);
            this.Controls.Add(this.queryWordPane);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.ignoreAllButton);
            this.Controls.Add(this.ignoreButton);
            this.Controls.Add(this.notInDictionaryLabel);
            this.MinimumSize = new System.Drawing.Size(328, 285);
            this.Name = "WindowsForms";
            this.Text = "WindowsForms";
            this.ResumeLayout(false);

        }
        #endregion

        public WindowsForms()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Makes Escape click the cancel button, which after RegisterEvents runs the handler's
            // cancel logic.
            this.CancelButton = this.cancelCheckButton;

            // If Select throws a SecurityException, it is dropped and construction finishes
            // without moving focus to the ignore button.
            try { this.ignoreButton.Select(); }
            catch (SecurityException) { }
        }

        /// <summary>
        /// Subscribed only by RegisterEvents, which also sets KeyPreview so the form receives keys
        /// before the focused control does.
        /// </summary>
        private void WindowsForms_KeyDown(object sender, KeyEventArgs e)
        {
            // While the query pane has focus, digits are typed into the word instead of choosing a
            // suggestion.
            if (!queryWordPane.Focused)
            {
                int selectSuggestionNumber = 0;
                // Top-row and numeric keypad digits 1 to 9 map to suggestion numbers 1 to 9; any
                // other key leaves 0, which the checks below ignore.
                switch (e.KeyCode)
                {
                    case Keys.D1: selectSuggestionNumber = 1; break;
                    case Keys.NumPad1: selectSuggestionNumber = 1; break;

                    case Keys.D2: selectSuggestionNumber = 2; break;
                    case Keys.NumPad2: selectSuggestionNumber = 2; break;

                    case Keys.D3: selectSuggestionNumber = 3; break;
                    case Keys.NumPad3: selectSuggestionNumber = 3; break;

                    case Keys.D4: selectSuggestionNumber = 4; break;
                    case Keys.NumPad4: selectSuggestionNumber = 4; break;

                    case Keys.D5: selectSuggestionNumber = 5; break;
                    case Keys.NumPad5: selectSuggestionNumber = 5; break;

                    case Keys.D6: selectSuggestionNumber = 6; break;
                    case Keys.NumPad6: selectSuggestionNumber = 6; break;

                    case Keys.D7: selectSuggestionNumber = 7; break;
                    case Keys.NumPad7: selectSuggestionNumber = 7; break;

                    case Keys.D8: selectSuggestionNumber = 8; break;
                    case Keys.NumPad8: selectSuggestionNumber = 8; break;

                    case Keys.D9: selectSuggestionNumber = 9; break;
                    case Keys.NumPad9: selectSuggestionNumber = 9; break;
                }

                // Selects the suggestion only if it exists. For example, pressing 3 with two
                // suggestions gives 2 > 2, which is false, so the selection is left unchanged.
                if (suggestionsList.Items.Count > (selectSuggestionNumber - 1)
                    && selectSuggestionNumber > 0)
                {
                    suggestionsList.SelectedIndex = selectSuggestionNumber - 1;
                }

                // Modifiers must equal Alt alone, so Ctrl+Alt or Shift+Alt do not match. Alt with
                // a digit then clicks the change button at once, applying whatever suggestion is
                // now selected.
                if (((int)e.Modifiers) == (int)Keys.Alt & selectSuggestionNumber > 0)
                {
                    changeButton.PerformClick();
                    e.Handled = true;
                }
            }
        }
     

        /// <summary>
        /// Subscribed by InitializeComponent but does nothing; query text changes reach the handler
        /// through the separate subscription added in RegisterEvents.
        /// </summary>
        private void queryWordPane_TextChanged(object sender, EventArgs e)
        {
        }

        
        /// <summary>
        /// Each explicit IDialogView member here forwards to the inherited Form member, so code
        /// holding only the interface gets the form's normal behaviour.
        /// </summary>
        bool IDialogView.Focus()
        {
            return base.Focus();
        }

        bool IDialogView.IsDisposed
        {
            get { return base.IsDisposed; }
        }

        void IDialogView.Close()
        {
            base.Close();
        }

        void IDialogView.Show()
        {
            base.Show();
        }

        /// <summary>
        /// Makes the window handle before the form is first shown. Mono raises Load, which starts
        /// the background check, from inside the handle's creation and only then records the UI
        /// thread, so an Invoke from that check could otherwise run on the check's own thread.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            // Only the first transition to visible creates the handle; later calls skip it. After
            // it runs, IsHandleCreated is true, which UIThreadInvoke requires before it will
            // invoke.
            if (value && !IsHandleCreated)
            {
                CreateHandle();
            }
            base.SetVisibleCore(value);
        }

        Point IDialogView.Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        /// <summary>
        /// Shows the dialog modally without an owner, unlike the public overload that takes one.
        /// </summary>
        DialogResult IDialogView.ShowDialog()
        {
            return base.ShowDialog();
        }

        bool IDialogView.Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Must run before the form is shown for DialogView_Load to fire, since Load is subscribed
        /// here. Calling it twice for the same handler subscribes twice, and each event then
        /// reaches the handler twice.
        /// </summary>
        public void RegisterEvents(IDialogViewEventHandler handler)
        {
            // Lets WindowsForms_KeyDown see digit keys even while a button or the suggestions list
            // has focus.
            this.KeyPreview = true;
            this.KeyDown += new KeyEventHandler(WindowsForms_KeyDown);
            this.queryWordPane.Enter += new EventHandler(handler.DialogView_QueryTextBoxEnter);
            this.suggestionFinderCheckBox.CheckedChanged += new EventHandler(handler.DialogView_UserNeedsSuggestionsChanged);
            this.Load += new EventHandler(handler.DialogView_Load);
            this.ignoreButton.Click += new EventHandler(handler.DialogView_IgnoreButtonClick);
            this.ignoreAllButton.Click += new EventHandler(handler.DialogView_IgnoreAllButtonClick);
            this.addButton.Click += new EventHandler(handler.DialogView_AddButtonClick);
            this.changeButton.Click += new EventHandler(handler.DialogView_ChangeButtonClick);
            this.changeAllButton.Click += new EventHandler(handler.DialogView_ChangeAllButtonClick);
            this.cancelCheckButton.Click += new EventHandler(handler.DialogView_CancelButtonClick);
            this.queryWordPane.TextChanged += new EventHandler(handler.DialogView_QueryTextBoxTextChanged);
            this.suggestionsList.DoubleClick += new EventHandler(handler.DialogView_SuggestionsListDoubleClick);
            this.Closing += new CancelEventHandler(handler.DialogView_Closing);
            this.optionsButton.Click += new EventHandler(handler.DialogView_OptionsButtonClick);
            this.undoButton.Click += new EventHandler(handler.DialogView_UndoButtonClick);
        }

        /// <summary>
        /// Fresh delegates are enough for removal because delegate equality compares target and
        /// method. KeyPreview is left on, but without the KeyDown subscription it has no effect
        /// here.
        /// </summary>
        public void UnregisterEvents(IDialogViewEventHandler handler)
        {
            this.KeyDown -= new KeyEventHandler(WindowsForms_KeyDown);
            this.queryWordPane.Enter -= new EventHandler(handler.DialogView_QueryTextBoxEnter);
            this.suggestionFinderCheckBox.CheckedChanged -= new EventHandler(handler.DialogView_UserNeedsSuggestionsChanged);
            this.Load -= new EventHandler(handler.DialogView_Load);
            this.ignoreButton.Click -= new EventHandler(handler.DialogView_IgnoreButtonClick);
            this.ignoreAllButton.Click -= new EventHandler(handler.DialogView_IgnoreAllButtonClick);
            this.addButton.Click -= new EventHandler(handler.DialogView_AddButtonClick);
            this.changeButton.Click -= new EventHandler(handler.DialogView_ChangeButtonClick);
            this.changeAllButton.Click -= new EventHandler(handler.DialogView_ChangeAllButtonClick);
            this.cancelCheckButton.Click -= new EventHandler(handler.DialogView_CancelButtonClick);
            this.queryWordPane.TextChanged -= new EventHandler(handler.DialogView_QueryTextBoxTextChanged);
            this.suggestionsList.DoubleClick -= new EventHandler(handler.DialogView_SuggestionsListDoubleClick);
            this.Closing -= new CancelEventHandler(handler.DialogView_Closing);
            this.optionsButton.Click -= new EventHandler(handler.DialogView_OptionsButtonClick);
            this.undoButton.Click -= new EventHandler(handler.DialogView_UndoButtonClick);
        }

    }
}
