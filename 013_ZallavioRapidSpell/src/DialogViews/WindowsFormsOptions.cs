/*
 * A modal Windows Forms dialog for editing spell-check settings held in a UserOptions object.
 * Assigning Options copies the object's values into the checkboxes. Pressing OK, or reading
 * Options, copies the checkbox states back through SetUserOptions. The Recheck and User Dictionary
 * buttons do not act themselves but raise events for the host to handle. The four-argument
 * ShowDialog sets which optional controls are visible before showing the form, and the caption
 * properties let callers replace every label on the form.
 */
using System;

namespace Zallavio.RapidSpell.DialogViews
{
    using System.Windows.Forms;

    using Zallavio.RapidSpell.Options;

    public class WindowsFormsOptions : System.Windows.Forms.Form, IDialogViewOptions
    {
        // options for the spell check
        private Zallavio.RapidSpell.Options.UserOptions options;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.CheckBox ignoreInternetAndEmailsCB;
        private System.Windows.Forms.CheckBox ignoreWordsWithNumbersCB;
        private System.Windows.Forms.CheckBox ignoreUpperCaseCB;
        private System.Windows.Forms.CheckBox suggestFromMainOnlyCB;
        private System.Windows.Forms.CheckBox alwaysSuggestCB;
        private System.Windows.Forms.CheckBox checkAsYouTypeCB;
        private System.Windows.Forms.GroupBox basicGroup;
        private System.Windows.Forms.GroupBox advancedGroup;
        private System.Windows.Forms.CheckBox ignoreAnyCaseCB;
        private System.Windows.Forms.Button userDictionaryBT;
        private System.Windows.Forms.Button recheckBT;
        private System.Windows.Forms.Button okBT;
        private System.Windows.Forms.Button cancelBT;

        /// <summary>
        /// Raised with this form as sender and the button's click arguments. If nothing is
        /// subscribed, the button does nothing.
        /// </summary>
        public event EventHandler RecheckDocumentRequest;
        public event EventHandler SelectUserDictionary;

        public string OptionsFormAdvancedSettingsText
        {
            get => advancedGroup.Text;
            set => advancedGroup.Text = value;
        }

        public string OptionsFormUserDictionaryEditText
        {
            get => userDictionaryBT.Text;
            set => userDictionaryBT.Text = value;
        }

        public string OptionsFormOKText
        {
            get => okBT.Text;
            set => okBT.Text = value;
        }

        public string OptionsFormAlwaysSuggestCorrectionsText
        {
            get => alwaysSuggestCB.Text;
            set => alwaysSuggestCB.Text = value;
        }

        public string OptionsFormIgnoreInternetAddressesText
        {
            get => ignoreInternetAndEmailsCB.Text;
            set => ignoreInternetAndEmailsCB.Text = value;
        }

        public string OptionsFormIgnoreWordsWithNumbersText
        {
            get => ignoreWordsWithNumbersCB.Text;
            set => ignoreWordsWithNumbersCB.Text = value;
        }

        public string OptionsFormIgnoreWordsInUppercaseText
        {
            get => ignoreUpperCaseCB.Text;
            set => ignoreUpperCaseCB.Text = value;
        }

        public string OptionsFormSuggestFromMainDictionaryOnlyText
        {
            get => suggestFromMainOnlyCB.Text;
            set => suggestFromMainOnlyCB.Text = value;
        }

        public string OptionsFormIgnoreImproperCaseText
        {
            get => ignoreAnyCaseCB.Text;
            set => ignoreAnyCaseCB.Text = value;
        }

        public string OptionsFormBasicSettingsText
        {
            get => basicGroup.Text;
            set => basicGroup.Text = value;
        }

        public string OptionsFormRecheckTextText
        {
            get => recheckBT.Text;
            set => recheckBT.Text = value;
        }

        /// <summary>
        /// One caption serves as both the window title and the text of the single tab page, so the
        /// two always match.
        /// </summary>
        public string OptionsFormTitleText
        {
            get => Text;
            set
            {
                Text = value;
                tabPage1.Text = value;
            }
        }

        public string OptionsFormCancelText
        {
            get => cancelBT.Text;
            set => cancelBT.Text = value;
        }

        public string OptionsFormCheckAsYouTypeText
        {
            get => checkAsYouTypeCB.Text;
            set => checkAsYouTypeCB.Text = value;
        }

        /// <summary>
        /// AutoSize is switched on after InitializeComponent, which gives every checkbox a fixed
        /// width. This lets a longer caption set through the text properties widen its checkbox
        /// instead of being clipped.
        /// </summary>
        public WindowsFormsOptions() : base()
        {
            InitializeComponent();

            FormBorderStyle = FormBorderStyle.FixedDialog;
            okBT.Click += okBT_Click;
            cancelBT.Click += cancelBT_Click;
            recheckBT.Click += recheckBT_Click;
            userDictionaryBT.Click += userDictionaryBT_Click;

            ignoreAnyCaseCB.AutoSize = true;
            checkAsYouTypeCB.AutoSize = true;
            ignoreInternetAndEmailsCB.AutoSize = true;
            alwaysSuggestCB.AutoSize = true;
            ignoreWordsWithNumbersCB.AutoSize = true;
            suggestFromMainOnlyCB.AutoSize = true;
            ignoreUpperCaseCB.AutoSize = true;
        }

        private void recheckBT_Click(object sender, EventArgs e)
        {
            // The null check skips the call when no handler is attached, which would otherwise
            // throw.
            if (RecheckDocumentRequest != null)
            {
                RecheckDocumentRequest(this, e);
            }
        }

        private void userDictionaryBT_Click(object sender, EventArgs e)
        {
            if (SelectUserDictionary != null)
            {
                SelectUserDictionary(this, e);
            }
        }

        /// <summary>
        /// Get/set the UserOptions to be set via this form
        /// </summary>
        public Zallavio.RapidSpell.Options.UserOptions Options
        {
            get
            {
                // update the variables with values on screen, incase user has pressed ok
                UpdateOptions();

                return options;
            }

            set
            {
                options = value;

                // update screen with new options values
                UpdateScreen();
            }
        }

        /// <summary>
        /// Updates the form based on which options are checked.
        /// </summary>
        private void UpdateScreen()
        {
            // options of the form
            ignoreAnyCaseCB.Checked = options.AllowAnyCase;
            ignoreWordsWithNumbersCB.Checked = options.IgnoreWordsWithDigits;
            ignoreUpperCaseCB.Checked = options.IgnoreCapitalizedWords;
            // The checkbox is the inverse of the option. If IncludeUserDictionaryInSuggestions is
            // true, the box starts unchecked, and an unchecked box writes true back in
            // UpdateOptions.
            suggestFromMainOnlyCB.Checked = !options.IncludeUserDictionaryInSuggestions;
            checkAsYouTypeCB.Checked = options.CheckAsYouType;
            alwaysSuggestCB.Checked = options.FindSuggestions;
            ignoreInternetAndEmailsCB.Checked = options.IgnoreURLsAndEmailAddresses;
        }

        /// <summary>
        /// Updates the options variable based on the forms options
        /// </summary>
        private void UpdateOptions()
        {
            // The arguments are positional, so their order must match the SetUserOptions
            // signature. The literal false in the sixth and ninth places is always passed, since
            // this form has no control for those values. The second argument inverts
            // suggestFromMainOnlyCB, mirroring UpdateScreen.
            options.SetUserOptions(
                checkAsYouTypeCB.Checked,
                !suggestFromMainOnlyCB.Checked,
                ignoreWordsWithNumbersCB.Checked,
                ignoreInternetAndEmailsCB.Checked,
                ignoreUpperCaseCB.Checked,
                false,
                ignoreAnyCaseCB.Checked,
                alwaysSuggestCB.Checked,
                false);
        }

        private void cancelBT_Click(object sender, EventArgs e)
        {
            // Cancel closes without calling UpdateOptions, so the options object is untouched
            // unless Options is read afterwards.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void okBT_Click(object sender, EventArgs e)
        {
            // The checkbox states are written back before Close, so the caller's object is already
            // updated when ShowDialog returns OK.
            UpdateOptions();

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Visibility is reassigned on every call, so a control hidden by one call stays hidden
        /// only until a later call passes true. An owner that is not an IWin32Window becomes null
        /// through the as cast rather than throwing.
        /// </summary>
        public System.Windows.Forms.DialogResult ShowDialog(object owner, bool showCheckAsYouTypeOption, bool showFindSuggestionsOption, bool showUserDictionaryButton)
        {
            userDictionaryBT.Visible = showUserDictionaryButton;
            checkAsYouTypeCB.Visible = showCheckAsYouTypeOption;
            alwaysSuggestCB.Visible = showFindSuggestionsOption;

            return ShowDialog(owner as System.Windows.Forms.IWin32Window);
        }

        #region Windows Form Designer generated code
        
        protected override void Dispose( bool disposing )
        {
            // Managed components are released only on an explicit dispose. Finalizer-driven calls
            // pass false and go straight to the base class.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.advancedGroup = new System.Windows.Forms.GroupBox();
            this.recheckBT = new System.Windows.Forms.Button();
            this.userDictionaryBT = new System.Windows.Forms.Button();
            this.ignoreAnyCaseCB = new System.Windows.Forms.CheckBox();
            this.basicGroup = new System.Windows.Forms.GroupBox();
            this.checkAsYouTypeCB = new System.Windows.Forms.CheckBox();
            this.ignoreInternetAndEmailsCB = new System.Windows.Forms.CheckBox();
            this.alwaysSuggestCB = new System.Windows.Forms.CheckBox();
            this.ignoreWordsWithNumbersCB = new System.Windows.Forms.CheckBox();
            this.suggestFromMainOnlyCB = new System.Windows.Forms.CheckBox();
            this.ignoreUpperCaseCB = new System.Windows.Forms.CheckBox();
            this.okBT = new System.Windows.Forms.Button();
            this.cancelBT = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.advancedGroup.SuspendLayout();
            this.basicGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Location = new System.Drawing.Point(9, 9);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(373, 284);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.tabPage1.Controls.Add(this.advancedGroup);
            this.tabPage1.Controls.Add(this.basicGroup);
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(365, 255);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Spelling";
            // 
            // advancedGroup
            // 
            this.advancedGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.advancedGroup.Controls.Add(this.recheckBT);
            this.advancedGroup.Controls.Add(this.userDictionaryBT);
            this.advancedGroup.Controls.Add(this.ignoreAnyCaseCB);
            this.advancedGroup.Location = new System.Drawing.Point(6, 174);
            this.advancedGroup.Name = "advancedGroup";
            this.advancedGroup.Size = new System.Drawing.Size(353, 75);
            this.advancedGroup.TabIndex = 7;
            this.advancedGroup.TabStop = false;
            this.advancedGroup.Text = "Advanced Settings";
            // 
            // recheckBT
            // 
            this.recheckBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.recheckBT.Location = new System.Drawing.Point(6, 46);
            this.recheckBT.Name = "recheckBT";
            this.recheckBT.Size = new System.Drawing.Size(146, 23);
            this.recheckBT.TabIndex = 3;
            this.recheckBT.Text = "Recheck Text";
            // 
            // userDictionaryBT
            // 
            this.userDictionaryBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.userDictionaryBT.Location = new System.Drawing.Point(158, 46);
            this.userDictionaryBT.Name = "userDictionaryBT";
            this.userDictionaryBT.Size = new System.Drawing.Size(149, 23);
            this.userDictionaryBT.TabIndex = 2;
            this.userDictionaryBT.Text = "User Dictionary...";
            // 
            // ignoreAnyCaseCB
            // 
            this.ignoreAnyCaseCB.Location = new System.Drawing.Point(6, 19);
            this.ignoreAnyCaseCB.Name = "ignoreAnyCaseCB";
            this.ignoreAnyCaseCB.Size = new System.Drawing.Size(317, 21);
            this.ignoreAnyCaseCB.TabIndex = 0;
            this.ignoreAnyCaseCB.Text = "Ignore improper case (eg. \"australia\", \"tABle\")";
            // 
            // basicGroup
            // 
            this.basicGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.basicGroup.Controls.Add(this.checkAsYouTypeCB);
            this.basicGroup.Controls.Add(this.ignoreInternetAndEmailsCB);
            this.basicGroup.Controls.Add(this.alwaysSuggestCB);
            this.basicGroup.Controls.Add(this.ignoreWordsWithNumbersCB);
            this.basicGroup.Controls.Add(this.suggestFromMainOnlyCB);
            this.basicGroup.Controls.Add(this.ignoreUpperCaseCB);
            this.basicGroup.Location = new System.Drawing.Point(6, 6);
            this.basicGroup.Name = "basicGroup";
            this.basicGroup.Size = new System.Drawing.Size(353, 162);
            this.basicGroup.TabIndex = 6;
            this.basicGroup.TabStop = false;
            this.basicGroup.Text = "Basic Settings";
            // 
            // checkAsYouTypeCB
            // 
            this.checkAsYouTypeCB.Location = new System.Drawing.Point(6, 134);
            this.checkAsYouTypeCB.Name = "checkAsYouTypeCB";
            this.checkAsYouTypeCB.Size = new System.Drawing.Size(198, 21);
            this.checkAsYouTypeCB.TabIndex = 0;
            this.checkAsYouTypeCB.Text = "Check spelling as you type";
            // 
            // ignoreInternetAndEmailsCB
            // 
            this.ignoreInternetAndEmailsCB.Location = new System.Drawing.Point(6, 88);
            this.ignoreInternetAndEmailsCB.Name = "ignoreInternetAndEmailsCB";
            this.ignoreInternetAndEmailsCB.Size = new System.Drawing.Size(264, 21);
            this.ignoreInternetAndEmailsCB.TabIndex = 5;
            this.ignoreInternetAndEmailsCB.Text = "Ignore internet addresses and emails";
            // 
            // alwaysSuggestCB
            // 
            this.alwaysSuggestCB.Location = new System.Drawing.Point(6, 111);
            this.alwaysSuggestCB.Name = "alwaysSuggestCB";
            this.alwaysSuggestCB.Size = new System.Drawing.Size(201, 21);
            this.alwaysSuggestCB.TabIndex = 1;
            this.alwaysSuggestCB.Text = "Always suggest corrections";
            // 
            // ignoreWordsWithNumbersCB
            // 
            this.ignoreWordsWithNumbersCB.Location = new System.Drawing.Point(6, 65);
            this.ignoreWordsWithNumbersCB.Name = "ignoreWordsWithNumbersCB";
            this.ignoreWordsWithNumbersCB.Size = new System.Drawing.Size(198, 21);
            this.ignoreWordsWithNumbersCB.TabIndex = 4;
            this.ignoreWordsWithNumbersCB.Text = "Ignore words with numbers";
            // 
            // suggestFromMainOnlyCB
            // 
            this.suggestFromMainOnlyCB.Location = new System.Drawing.Point(6, 19);
            this.suggestFromMainOnlyCB.Name = "suggestFromMainOnlyCB";
            this.suggestFromMainOnlyCB.Size = new System.Drawing.Size(243, 21);
            this.suggestFromMainOnlyCB.TabIndex = 2;
            this.suggestFromMainOnlyCB.Text = "Suggest from main dictionary only";
            // 
            // ignoreUpperCaseCB
            // 
            this.ignoreUpperCaseCB.Location = new System.Drawing.Point(6, 42);
            this.ignoreUpperCaseCB.Name = "ignoreUpperCaseCB";
            this.ignoreUpperCaseCB.Size = new System.Drawing.Size(213, 21);
            this.ignoreUpperCaseCB.TabIndex = 3;
            this.ignoreUpperCaseCB.Text = "Ignore words in UPPERCASE";
            // 
            // okBT
            // 
            this.okBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okBT.Location = new System.Drawing.Point(226, 299);
            this.okBT.Name = "okBT";
            this.okBT.Size = new System.Drawing.Size(75, 23);
            this.okBT.TabIndex = 1;
            this.okBT.Text = "OK";
            // 
            // cancelBT
            // 
            this.cancelBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelBT.Location = new System.Drawing.Point(307, 299);
            this.cancelBT.Name = "cancelBT";
            this.cancelBT.Size = new System.Drawing.Size(75, 23);
            this.cancelBT.TabIndex = 2;
            this.cancelBT.Text = "Cancel";
            // 
            // WindowsFormsOptions
            // 
            this.ClientSize = new System.Drawing.Size(391, 330);
            this.ControlBox = false;
            this.Controls.Add(this.cancelBT);
            this.Controls.Add(this.okBT);
            this.Controls.Add(this.tabControl1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WindowsFormsOptions";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Spelling";
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.advancedGroup.ResumeLayout(false);
            this.advancedGroup.PerformLayout();
            this.basicGroup.ResumeLayout(false);
            this.basicGroup.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
