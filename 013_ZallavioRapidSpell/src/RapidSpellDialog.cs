using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.IO.IsolatedStorage;

using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Event;
using Zallavio.RapidSpell.Options;

namespace Zallavio.RapidSpell
{
	#region Documentation

	/// <summary>
	/// Provides a spell checking GUI for textboxes.
	/// </summary>
	#endregion
	[ToolboxBitmap(typeof(System.Drawing.Bitmap))]
	[ToolboxItem(true)]
	[DesignTimeVisible(true)]
	[Designer("System.ComponentModel.Design.ComponentDesigner, System.Design")]
	[LicenseProvider(typeof(KLicenseProvider))]
	[DefaultProperty("TextBoxBaseToCheck")]
	public class RapidSpellDialog : Component
	{
		private bool numberSuggestionList = false;
		
		private IUserInterfaceFormPresenter rs; 

		private ICheckerEngine theSpellChecker;

		private LanguageType guiLanguage;

		private LanguageType languageParser;

		private System.Windows.Forms.TextBoxBase referenceTextBoxBase;
		private System.Windows.Forms.TextBoxBase[] refComponentsToCheck = null;
		private System.Windows.Forms.Form mdiParent = null;
		private System.Windows.Forms.Control parent = null;
		private System.Windows.Forms.IWin32Window modalOwner = null;
		private System.Windows.Forms.FormBorderStyle formBorderStyle = FormBorderStyle.Sizable;
		private System.Windows.Forms.SizeGripStyle sizeGripStyle;
		private System.Windows.Forms.FormStartPosition startPosition;
		private System.Drawing.Icon icon = null;

		private string userDictionaryFile = null; 
		private string settingsFileName = "RapidSpell_UserSettings.xml";
		private string dictFilePath = null;

		/// <summary>
		/// Starts as a single null slot, so Check before any component is assigned skips that slot
		/// and returns without error.
		/// </summary>
		private ISpellCheckableTextComponent[] textComponents = new ISpellCheckableTextComponent[1];


		private bool _CheckDisabledTextBoxes = false;
		private bool _CheckReadOnlyTextBoxes = false;

		private bool separateHyphenWords=false;
		private bool ignoreXML=false;
		private bool includeUserDictionaryInSuggestions=false;
		private bool ignoreCapitalizedWords=false;
		private bool _IgnoreIncorrectSentenceCapitalization=false;
		private bool ignoreInEnglishLowerCaseI=false;
		private bool modal = false;
		private bool allowMixedCase = false;
		private bool topMost = false;
		private bool backColorSet;
		private bool foreColorSet;
		private System.Drawing.Color backColor;
		private System.Drawing.Color foreColor;
		private bool sizeGripStyleSet;
		
		private SuggestionsMethodType suggestionsMethod = SuggestionsMethodType.HashingSuggestions;
		private OperationScope _AllOperationScope;
		private UserOptions _UserOptions;
		/// <summary>
		/// Keyed by text component; each value is an ArrayList of the words ignored once in that
		/// component.
		/// </summary>
		private Hashtable ignoreOnceBadWords = new Hashtable();
		private bool showContextSentence = true;
		private bool controlBox = true;
		private bool showFinishedBoxAtEnd = true;
		private bool lookIntoHyphenatedText = true;
		private bool warnDuplicates = true;
		private bool ignoreURLsAndEmailAddresses=true;
		private bool v2Parser = true;
		private bool modalAutoDispose = true;
		private bool minimizeBox = true;
		private bool topLevel = true;
		private bool showInTaskBar=false;
		private bool findCapitalizedSuggestions = true;
		private bool queryTextBoxMultiline = true;
		/// <summary>
		/// Index into textComponents of the box being checked. It returns to 0 when a session ends.
		/// </summary>
		private int cptr = 0;
		private bool allowAnyCase = false;
		private bool checkCompoundWords=false;
		private int considerationRange = 500;
		private bool origShowMessage = true;
		private bool alwaysShowDialog = false;
		private bool _CheckFromStartOfTextOnMultiples = true;
		bool isChecking3rdParty = false;
		private bool startPositionSet = false;
		/// <summary>
		/// (-1, -1) means no dialog position has been remembered yet. RSListenerEnd records a
		/// position and CheckerLoaded reads it.
		/// </summary>
		private System.Drawing.Point guiLoc = new Point(-1,-1);
		private Options.OptionsPresenter _OptionsPresenter;
		private bool ignoreWordsWithDigits=true;
		private bool suggestSplitWords = true;
		private bool showOptionForCheckAsYouType=false;
		private bool optionsEnabled = true;

		private System.Drawing.Point dialogLocation=new Point(300,200);
		private System.ComponentModel.License license=null;
        private UserOptions.StorageType _StorageLocation;

		private static bool haveShownEval = false;

        private bool guiSkipped = false;

		private void showEval()
		{
			if (!haveShownEval) 
			{
				haveShownEval = true;
				MessageBox.Show("This is an evaluation version of RapidSpell's TX 16 support, to purchase please contact sales@vendor.example.");
			}
		}


		DialogTexts texts = new DialogTexts();

		/// <summary>
		/// Gets or sets the texts for the RapidSpellDialog GUI.
		/// </summary>
		#region Documentation
		/// <summary>
		/// The texts of the UI.
		/// These properties can also be set at design-time using the properties window.
		/// </summary>
		#endregion
		[Category("Appearance"), Description("The UI texts.")]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public DialogTexts Texts
		{
			get { return texts; }
			set { texts = value; }
		}

		bool showOptionsButton = true;
		bool showUndoButton = true;
		bool showOptionForMultipleUserDictionaries=true;
		
		/// <summary>
		/// Construct a RapidSpellDialog.
		/// </summary>
		#region Documentation
		/// <summary>
		/// Construct a RapidSpellDialog.
		/// </summary>
		#endregion
        public RapidSpellDialog ()
        {
            // Validate the license
            if (ComClientInteropSupport._key == null)
                try
                {
                    // A failed validation is swallowed, so construction goes on and license stays
                    // null. Validation is skipped entirely when ComClientInteropSupport._key is
                    // set.
                    license = LicenseManager.Validate(typeof(RapidSpellDialog), this);
                } catch (LicenseException)
                {
                }
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="RapidSpellDialog"/> class.
		/// </summary>
		/// <param name="container">The container.</param>
		public RapidSpellDialog(System.ComponentModel.IContainer container)
		{
			// Validate the license
            if (ComClientInteropSupport._key == null)
				try
				{
					// A failed validation is swallowed here too. container.Add then registers this
					// component, so it is disposed along with the container.
					LicenseManager.Validate(typeof(RapidSpellAsYouType), this);
				}
				catch (LicenseException)
				{
				}

			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
		}

		/// <summary>
		/// Gets or sets the storage location for the options.
		/// </summary>
		/// <value>The storage location.</value>
		#region Documentation
		/// <summary>
		/// Where to store the user's options.
		/// </summary>
		#endregion
		[Category("Behavior"),	Description("Where the user's options are stored.")]
		public UserOptions.StorageType OptionsStorageLocation
		{
			get
			{
				return this._StorageLocation;
			}
			set
			{
				this._StorageLocation = value;
			}
		}


		/// <summary>
		/// Gets or sets the scope that ignore-all should have
		/// </summary>
		#region Documentation
		/// <summary>
		///The scope that 'ignore all' and 'always change to' modification operations should have.  Set to AllAssignedTextBoxes to perform the operation on all textboxes.
		/// </summary>
		#endregion
		[Category("Behavior"),	Description("The scope that ignore-all should have.  Set to AllAssignedTextBoxes to perform the operation on all textboxes.")]
		public OperationScope AllOperationScope
		{
			get
			{
				return this._AllOperationScope;
			}
			set
			{
				this._AllOperationScope = value;
			}
		}


		/// <summary>
		/// Gets or sets the warnDuplicates
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to show duplicate words as errors (eg. 'this is is an error').
		/// </summary> 
		#endregion
		[Category("Behavior"),	Description("Whether to show duplicate words as errors (eg. 'this is is an error').")]
		public bool WarnDuplicates
		{
			get
			{
				return this.warnDuplicates;
			}
			set
			{
				this.warnDuplicates = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to ignore words with numbers inside them
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to ignore words with numbers in them (eg. A10 or 7-11).
		/// </summary>
		#endregion
		[Category("Behavior"), Description("Whether to ignore words with numbers in them (eg. A10 or 7-11).")]
		public bool IgnoreWordsWithDigits
		{
			get
			{
				return this.ignoreWordsWithDigits;
			}
			set
			{
				this.ignoreWordsWithDigits = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to show dialog even if no errors found
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to show dialog even when there are no errors in the text box. If set to false causes a spell check before opening the dialog, if there are no errors a message box appears instead of the dialog.
		/// </summary>
		#endregion
		[Category("Behavior"), Description("Whether to show dialog even when there are no errors in the text box. If set to false causes a spell check before opening the dialog, if there are no errors a message box appears instead of the dialog.")]
		public bool AlwaysShowDialog
		{
			get
			{
				return this.alwaysShowDialog;
			}
			set
			{
				this.alwaysShowDialog = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to find capitalized suggestions
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to look for capitalized suggestions, note this will slow FindSuggestions down by about 7 times.
		/// </summary>
		#endregion
		[Category("Behavior"), Description("Whether to look for capitalized suggestions, note this will slow FindSuggestions down by about 7 times.")]
		public bool FindCapitalizedSuggestions
		{
			get
			{
				return this.findCapitalizedSuggestions;
			}
			set
			{
				this.findCapitalizedSuggestions = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the queryTextbox in the DialogView is multiline.
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether 'not in dictionary' text box is multiline or single line.
		/// </summary>
		#endregion
		[Category("Appearance"), Description("Whether 'not in dictionary' text box is multiline or single line.")]
		public bool QueryTextBoxMultiline
		{
			get
			{
				return this.queryTextBoxMultiline;
			}
			set
			{
				this.queryTextBoxMultiline = value;
			}
		}


		/// <summary>
		/// Gets or sets the Background colour for the 
		/// </summary>
		#region Documentation
		/// <summary>
		/// Gets the Background colour for the control.
		/// This property can also be set at design-time using the properties window.
		/// 
		/// </summary>
		#endregion
		[Category("Appearance"),	Description("Gets or sets the background color for the control.")]
		public System.Drawing.Color BackColor 
		{
			get
			{
				return this.backColor;
			}
			set
			{
				this.backColor = value;
				// Marks the colour as chosen. ApplyFormProperties copies only chosen colours;
				// otherwise the form keeps its own default.
				this.backColorSet = true;				
			}
		}
		/// <summary>
		/// Gets or sets the ForeColor for the 
		/// </summary>
		/// 	
		#region Documentation
		/// <summary>
		/// Gets the Foreground Colour for the control.
		/// This property can also be set at design-time using the properties window.
		/// 
		/// </summary>
		#endregion		
		[Category("Appearance"),	Description("Gets or sets the foreground color for the control.")]
		public System.Drawing.Color ForeColor 
		{
			get
			{
				return this.foreColor;
			}
			set
			{
				this.foreColor = value;
				// Same rule as BackColor: the form's fore colour is set only after this setter has
				// run.
				this.foreColorSet = true;				
			}
		}

		/// <summary>
		/// Gets or sets the value indicating if we show the form in the taskbar.
		/// </summary>
		#region Documentation
		/// <summary>
		/// Gets the value indicating if the form is displayed in the taskbar.
		/// This property can also be set at design-time using the properties window.
		/// 
		/// </summary>
		#endregion				
		[Category("Appearance"), Description("Gets or sets a value indicating whether the form is displayed in the Windows taskbar.")]
		public bool ShowInTaskbar
		{
			get
			{
				return this.showInTaskBar;
			}
			set
			{
				this.showInTaskBar = value;
			}
		}
		/// <summary>
		/// Gets and sets whether the SpellChecker will run modally
		/// </summary>
		#region Documentation
		/// <summary>
		///	 Whether the spell checker will run modally. (Modal operation blocks the parent form).
		/// </summary>
		#endregion				
		[Category("Behavior"),
		Description("Whether the spell checker will run modally. (Modal operation blocks the parent form).")]
		public bool Modal
		{
			get
			{
				return this.modal;
			}
			set
			{
				this.modal = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the dialog is always on top
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether the form is 'always on top'.
		/// </summary>
		#endregion				
		[Category("Appearance"),
		Description("Whether the form is 'always on top'.")]
		public bool TopMost
		{
			get
			{
				return this.topMost;
			}
			set
			{
				this.topMost = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to show the option: 'check as you type'
		/// </summary>
		[Category("Appearance"),
		Description("Whether to show the 'check as you type' option check box in the options form.")]
		public bool ShowOptionForCheckAsYouType
		{
			get
			{
				return this.showOptionForCheckAsYouType;
			}
			set
			{
				this.showOptionForCheckAsYouType = value;
			}
		} 

		/// <summary>
		/// Gets or sets whether to show multiple user dictionaries as an option
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to allow the user to add/remove additional user dictionaries in the options form, the user is not permitted to remove the user dictionary assigned via code.
		/// </summary>
		#endregion
		[Category("Appearance"), Description("Whether to allow the user to add/remove additional user dictionaries in the options form, the user is not permitted to remove the user dictionary assigned via code.")]
		public bool ShowOptionForMultipleUserDictionaries
		{
			get
			{
				return this.showOptionForMultipleUserDictionaries;
			}
			set
			{
				this.showOptionForMultipleUserDictionaries=value;
			}
		} 
	
		/// <summary>
		/// Gets or sets control box
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether a control box is displayed in the caption bar of the form.
		/// </summary> 		
		#endregion
		[Category("Appearance"),	Description("Whether a control box is displayed in the caption bar of the form.")]
		public bool ControlBox
		{
			get
			{
				return this.controlBox;
			}
			set
			{
				this.controlBox = value;				
			}
		}
		/// <summary>
		/// Sets the Location for the Checker GUI.
		/// </summary>
		#region Documentation
		/// <summary>
		/// Gets or sets the Location for the Checker GUI.
		/// The location specified in GUILocation is used the first time the RapidSpellDialog is opened,
		/// subsequent openings will be at the last position the user moved the dialog.
		/// </summary>
		#endregion		
		[Category("Appearance"),Description("Where to position dialog the first time it is opened.")]
		public System.Drawing.Point Location 
		{
			get
			{
				return dialogLocation;
			}
			set
			{
				dialogLocation=value;
			}
		}

		/// <summary>
		/// The engine used to check spelling, set this property to change the default implementation.
		/// </summary>
		#region Documentation
		/// <summary>
		/// Gets or sets the spell checker engine.
		/// </summary>
		#endregion
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICheckerEngine CheckerEngine{
			get{
				// Created on first use. The setter ignores null, so this getter never returns
				// null.
				if (theSpellChecker == null)
				{
					theSpellChecker = new RapidSpellChecker();
				}
				return theSpellChecker;
			}
			set{
				if (value != null)
					theSpellChecker = value;
			}
		} 

		/// <summary>
		/// Gets UserInterfaceFormPresenter
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IUserInterfaceFormPresenter UserInterfaceFormPresenter
		{
			get { return rs; }
		}

		/// <summary>
		/// Gets or sets whether to allow any case for words
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to allow words spelt with incorrect case, eg. 'africa', instead of 'Africa', this is more relaxed than AllowMixedCase.
		/// </summary>
		#endregion
		[Category("Behavior"), Description("Whether to allow words spelt with incorrect case, eg. 'africa', instead of 'Africa', this is more relaxed than AllowMixedCase.")]
		public bool AllowAnyCase
		{
			get{
				return allowAnyCase;
			}
			set{
				allowAnyCase = value;
			}
		}
		/// <summary>
		/// Gets or sets whether to ignore URLs and Emails
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to ignore URLs and email addresses (requires V2Parser=true).
		/// </summary> 	
		#endregion
		[Category("Behavior"), Description("Whether to ignore URLs and email addresses (requires V2Parser=true).")]
		public bool IgnoreURLsAndEmailAddresses
		{
			get{
				return ignoreURLsAndEmailAddresses;
			}
			set{
				ignoreURLsAndEmailAddresses = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to use version 2 of parser (allows ignoring of emails and urls, always html decodes, allow I as a word)
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.
		/// </summary> 	
		#endregion
		[Category("Behavior"), Description("Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.")]
		public bool V2Parser
		{
			get{
				return v2Parser;
			}
			set{
				v2Parser = value;
			}
		}
		/// <summary>
		/// Gets or sets whether to allow mixed case
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to allow words spelt with mixed case, eg. MIxEd.
		/// </summary> 	
		#endregion
		[Category("Behavior"), Description("Whether to allow words spelt with mixed case, eg. MIxEd.")]
		public bool AllowMixedCase
		{
			get{
				return allowMixedCase;
			}
			set{
				allowMixedCase = value;
			}
		}

		


		/// <summary>
		/// Gets or sets the user options
		/// </summary>
		#region Documentation
		/// <summary>
		/// Optional, user options.
		/// </summary>
		#endregion
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual UserOptions Options 
		{
			get
			{
				// Created through the setter, so the new options pick up OptionsFileName,
				// OptionsStorageLocation and OptionsEnabled.
				if (_UserOptions == null) this.Options = new UserOptions();
				return _UserOptions;
			}
			set
			{
				_UserOptions = value;
				// These three values are passed on only when options are assigned. Set them before
				// Options is first read or assigned.
				if (_UserOptions != null){
					_UserOptions.UserOptionsFileName = this.OptionsFileName;
					_UserOptions.StorageLocation =  this.OptionsStorageLocation;
					_UserOptions.Enabled = this.OptionsEnabled;
				}
			}
		}

		/// <summary>
		/// Gets/sets the options file name (stored in isolated storage)
		/// </summary>
		#region Documentation
		/// <summary>
		/// The file name used to store the settings (in IsolatedStorage).  Changing this can ensure different applications have unique user settings.
		/// </summary>
		#endregion
		[Category("Behavior"), Description("The file name used to store the settings (by default in IsolatedStorage).  Changing this can ensure different applications have unique user settings.")]
		public string OptionsFileName
		{
			get
			{
				return settingsFileName;
			}
			set
			{
				this.settingsFileName = value;
			}
		}

		/// <summary>
		/// Gets or sets the options presenter associated with this dialog
		/// </summary>
		#region Documentation
		/// <summary>
		/// An options presenter, allows you to control the OptionsForm at a deeper level if needed.
		/// </summary>
		#endregion
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual RapidSpell.Options.OptionsPresenter OptionsPresenter {
			get
			{
				if (_OptionsPresenter == null)
				{
					_OptionsPresenter = new Options.OptionsPresenter();
				}
				return _OptionsPresenter;
			}
			set
			{
				_OptionsPresenter = value;
			}
		}



		/// <summary>
		/// Gets or sets value for whether to display the Form as a top level window.
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to display the form as a top-level window.
		/// </summary>
		#endregion
		[Category("Appearance"),Description("Whether to display the form as a top-level window.")]
		public bool TopLevel
		{
			get
			{
				return this.topLevel;
			}
			set
			{
				this.topLevel = value;
			}
		}
		
		/// <summary>
		/// Gets or sets ModalAutoDispose
		/// </summary>
		#region Documentation
		/// <summary>
		/// If a modal form disposes of itself, there will be slight flickering on the screen,
		/// to prevent this set this property to false and call Dispose() when you've finished
		/// with this control.
		/// </summary>
		#endregion
		[Category("Behavior"),	Description("If a modal form disposes of itself, there will be slight flickering on the screen, to prevent this, set this property to false and call Dispose() when finished with this control.")]
		public bool ModalAutoDispose
		{
			get
			{
				return this.modalAutoDispose;
			}
			set
			{
				this.modalAutoDispose = value;
			}
		}
		/// <summary>
		/// Gets and sets MinimizeBox
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether the minimize button is displayed in the caption bar of the form.
		/// </summary> 		
		#endregion
		[Category("Appearance"),
		Description("Whether the minimize button is displayed in the caption bar of the form.")]
		public bool MinimizeBox
		{
			get
			{
				return this.minimizeBox;
			}
			set
			{
				this.minimizeBox = value;
			}
		}
		/// <summary>
		/// Gets or sets the modal owner (receives a class that is cast to a Form, do not use this if it is not a Form).
		/// </summary>
		#region Documentation
		/// <summary>
		/// Owner of the checker form when it is shown modally - setting to a UserControl containing RapidSpellDialog may cause StackOverflowException.
		/// Set to null to let .NET handle the finding of the owner for you (RapidSpellDialog won't set that property).
		/// </summary>
		#endregion
		[Category("Behavior"),	Description("Owner of the checker form when it is shown modally - setting to a UserControl containing RapidSpellDialog may cause StackOverflowException.")]
		public System.Windows.Forms.IWin32Window ModalOwner
		{
			get
			{
				return this.modalOwner;
			}
			set
			{
				this.modalOwner = value;
			}
		}
		/// <summary>
		/// Gets or sets the start position of the GUI
		/// </summary>
		#region Documentation
		/// <summary>
		/// Gets/Sets the StartPosition for the spell checker class.
		/// </summary>
		#endregion 	
		[Category("Appearance"),
		Description("Gets or sets the starting position of the form at run time.")]
		public System.Windows.Forms.FormStartPosition StartPosition
		{
			get
			{
				return this.startPosition;
			}
			set
			{
				this.startPosition = value;
				// Once set, StartPosition is copied to the form, and CheckerLoaded places the
				// dialog only for Manual.
				this.startPositionSet = true;
			}
		}

		/// <summary>
		/// Gets or sets the parent control
		/// </summary>
		#region Documentation
		/// <summary>
		/// Gets or sets the parent window of the dialog or null if it has no parent.
		/// </summary> 
		#endregion	
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Windows.Forms.Control Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				this.parent = value;
			}
		}
		/// <summary>
		/// Gets or sets the icon for this control
		/// </summary>
		#region Documentation
		/// <summary>
		/// Gets or sets the icon for the dialog.
		/// </summary>
		#endregion
		[Category("Appearance"),	Description("Gets or sets the icon for the form.")]
		public System.Drawing.Icon Icon
		{
			get
			{
				return this.icon;
			}
			set
			{
				this.icon = value;
			}
		}
		/// <summary>
		/// Gets or sets the MDI form Parent
		/// </summary>
		#region Documentation
		/// <summary>
		/// Gets or sets the current multiple document interface (MDI) parent form of this form.
		/// </summary>
		#endregion
		[Category("Appearance"),
		Description("Gets or sets the current multiple document interface (MDI) parent form of this form.")]
		public System.Windows.Forms.Form MdiParent
		{
			get
			{
				return this.mdiParent;
			}
			set
			{
				this.mdiParent = value;
			}
		}
		/// <summary>
		/// Gets or sets the FormBorderStyle
		/// </summary>
		#region Documentation
		/// <summary>
		/// Gets or sets the border styles for the dialog form.
		/// </summary> 		
		#endregion
		[Category("Appearance"),	Description("Specifies the border styles for the dialog form.")]
		public System.Windows.Forms.FormBorderStyle FormBorderStyle
		{
			get
			{
				return this.formBorderStyle;
			}
			set
			{
				this.formBorderStyle = value;
			}
		}
		/// <summary>
		/// Gets or sets the size grip style
		/// </summary>
		#region Documentation
		/// <summary>
		/// Gets or sets the style of the size grip to display in the lower-right corner of the form.
		/// </summary> 
		#endregion				
		[Category("Appearance"), Description("Style of the size grip to display in the lower-right corner of the form.")]
		public System.Windows.Forms.SizeGripStyle SizeGripStyle
		{
			get
			{
				return this.sizeGripStyle;
			}
			set
			{
				this.sizeGripStyle = value;
				// The size grip is copied to the form only after this setter has run.
				this.sizeGripStyleSet = true;
			}
		}

		/// <summary>
		/// Removes a windows forms TextBox or other component from the list of text components to be checked
		/// </summary>
		public virtual void RemoveTextComponent(TextBoxBase textBoxBase)
		{
			if (textComponents != null){
				// foreach walks the array as it was when the loop began. Each removal replaces the
				// field with a new array, so the enumeration is not disturbed and every proxy for
				// the box is removed.
				foreach (ISpellCheckableTextComponent tbb in textComponents)
				{
					if (tbb is TextComponentProxy && ((tbb as TextComponentProxy).tbb == textBoxBase))
					{
						RemoveTextComponent(tbb);
					}			
				}
			}
		}

		/// <summary>
		/// Adds a windows forms TextBox or other component to the list of text components to be checked
		/// </summary>
		public virtual void AddTextComponent(TextBoxBase textBoxBase)
		{
			this.AddTextComponent(TextComponentProxy.Create(textBoxBase));
		}

		/// <summary>
		/// Clears the list of text components to be checked
		/// </summary>
		[Obsolete("This method has been renamed, please call RemoveAllTextComponents() instead.")]
		public void ClearTextComponents()
		{
			this.RemoveAllTextComponents();
		}
		/// <summary>
		/// Clears the list of text components to be checked
		/// </summary>
		public void RemoveAllTextComponents()
		{
			// The index never moves off 0, because i-- cancels the loop's i++. Each pass removes
			// the first entry, and the loop ends once the array is empty.
			for (int i = 0; i< textComponents.Length; i++)
			{
				this.RemoveTextComponent(textComponents[i--]);
			}
		}

		/// <summary>
		/// Adds a custom text component to the list of text components to be checked
		/// </summary>		
		public virtual void AddTextComponent(ISpellCheckableTextComponent textComponent)
		{
			// Null slots are dropped while copying, so [null] plus A gives [A]. A component added
			// twice appears twice. Assigning through ThirdPartyTextComponentsToCheck moves the
			// Disposed handlers onto the new array.
			ArrayList list = new ArrayList();
			if (textComponents != null)
			{
				for (int i = 0; i < textComponents.Length; i++)
				{
					if (textComponents[i] != null)
						list.Add(textComponents[i]);
				}
			}
			list.Add(textComponent);
			ThirdPartyTextComponentsToCheck = (ISpellCheckableTextComponent[]) list.ToArray(typeof(ISpellCheckableTextComponent));
		}

		/// <summary>
		/// Gets or sets a custom text component for the RapidSpellDialog to check.
		/// </summary>
		#region Documentation
		/// <summary>
		/// The 3rd Party Component that this GUI will spell check.
		/// </summary>
		#endregion
		[Category("Behavior"),	Description("The 3rd Party Component that this GUI will spell check.")]
		public ISpellCheckableTextComponent ThirdPartyTextComponentToCheck
		{
			get
			{
				// Returns the component only when it was set through this property.
				// TextBoxBaseToCheck clears the flag, after which this returns null.
				if (isChecking3rdParty)
				{
					return textComponents[0];
				}
				return null;
			}
			set
			{
				try
				{
					// Null is ignored. A non-null value replaces the whole list with this one
					// component.
					if (value != null)
					{
						textComponents = new ISpellCheckableTextComponent[1];
						textComponents[0] = value;
						isChecking3rdParty = true;
					}
				}
				catch (Exception e)
				{

					ShowMessageBox(e.Message,"Error");
				}
			}
		}

		/// <summary>
		/// Gets or sets the custom text components for the RapidSpellDialog to check.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ISpellCheckableTextComponent[] ThirdPartyTextComponentsToCheck
		{
			get
			{
				return textComponents;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Null argument passed to ThirdPartyTextComponentssToCheck.");
				}
				if (value != null)
				{
					// The Disposed handlers move from the old array to the new one, so only
					// components still in the list can remove themselves when disposed.
					RemoveTextBoxEventHandlers();
					textComponents = value;
					AddTextBoxEventHandlers();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text boxes for the RapidSpellDialog to check.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Windows.Forms.TextBoxBase[] TextBoxBasesToCheck
		{
			get
			{
				return refComponentsToCheck;
			}
			set
			{
				// Each box is wrapped in a new proxy, and null entries stay null for Check to
				// skip. Assigning null clears only refComponentsToCheck; textComponents keeps its
				// entries.
				if (value != null)
				{
					refComponentsToCheck = value;
					textComponents = new ISpellCheckableTextComponent[value.Length];
					for (int i = 0; i < value.Length; i++)
					{
						if (refComponentsToCheck[i] != null)
						{
							textComponents[i] = TextComponentProxy.Create(refComponentsToCheck[i]);
						}
						else
						{
							textComponents[i] = null;
						}
					}
					return;
				}
				refComponentsToCheck = null;
			}
		}

		/// <summary>
		/// Gets or sets the text box for the RapidSpellDialog to check.
		/// </summary>
		[Description("A text component to spell check."), Category("Behavior")]
		public System.Windows.Forms.TextBoxBase TextBoxBaseToCheck
		{
			get
			{
				return referenceTextBoxBase;
			}
			set
			{
				if (value != null)
				{
					System.Windows.Forms.TextBoxBase[] boxes = new System.Windows.Forms.TextBoxBase[1];
					boxes[0] = value;
					referenceTextBoxBase = value;
					TextBoxBasesToCheck = boxes;
					// Clears the third-party flag, so ThirdPartyTextComponentToCheck now returns
					// null.
					isChecking3rdParty = false;
				}
			}
		}

		/// <summary>
		/// Removes a custom text component from the list of text components to be checked
		/// </summary>
		public virtual void RemoveTextComponent(ISpellCheckableTextComponent textComponent)
		{
			// Removes only the first matching entry. The array may end up empty.
			ArrayList list = new ArrayList();
			if (textComponents != null)
			{
				list.AddRange(textComponents);
			}
			list.Remove(textComponent);
			textComponents = (ISpellCheckableTextComponent[]) list.ToArray(typeof(ISpellCheckableTextComponent));
		}

		/// <summary>
		/// Paired with AddTextBoxEventHandlers around every replacement of the array through
		/// ThirdPartyTextComponentsToCheck.
		/// </summary>
		private void RemoveTextBoxEventHandlers()
		{
			if (textComponents != null)
			{
				foreach (ISpellCheckableTextComponent component in textComponents)
				{
					if (component != null)
						component.Disposed -= new EventHandler(textComponent_Disposed);
				}
			}
		}

		private void AddTextBoxEventHandlers()
		{
			if (textComponents != null)
			{
				foreach (ISpellCheckableTextComponent component in textComponents)
				{
					if (component != null)
						component.Disposed += new EventHandler(textComponent_Disposed);
				}
			}
		}

		/// <summary>
		/// Drops the component's ignore-once list and removes it from the list to check, so a
		/// disposed box is not visited by later checks.
		/// </summary>
		private void textComponent_Disposed(object sender, EventArgs e)
		{
			ignoreOnceBadWords.Remove(sender);
			RemoveTextComponent(sender as ISpellCheckableTextComponent);
		}

		/// <summary> 
		/// The clean up method.  All disposables should be disposed here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Presenter events are detached before its dialog view is disposed. Ignore-once lists
			// are cleared first.
			ignoreOnceBadWords.Clear();
			RemoveTextBoxEventHandlers();
			modalOwner = null;
			if (textComponents != null)
			{
				for (int i = 0; i < textComponents.Length; i++)
				{
					// Only TextComponentProxy entries are disposed here. Other components are left
					// to whoever supplied them.
					if (textComponents[i] != null && textComponents[i] is TextComponentProxy)
					{
						(textComponents[i] as TextComponentProxy).Dispose();
					}
					textComponents[i] = null;
				}
			}
			TextBoxBasesToCheck = null;
			textComponents = null;
			if (rs != null)
			{
				rs.SpellCheckFinished -= new RapidSpellGUIPresenter.SpellCheckEventHandler(this.RSListenerEnd);
				rs.WordIgnored -= new WordIgnoredEventHandler(this.RSListenerIgnored);
				rs.WordChanged -= new WordChangedEventHandler(this.RSListenerChanged);
				rs.WordChanging -= new WordChangedEventHandler(this.RSListenerChanging);
				rs.WordAdded -= new WordAddedEventHandler(this.RSListenerAdded);
				rs.CreateDialogView -= new CreateDialogViewEventHandler(rs_CreateDialogView);
				rs.CreateDialogViewOptions -= new CreateDialogViewOptionsEventHandler(rs_CreateDialogViewOptions);
				rs.CreateDialogViewUserDictionaryEdit -= new CreateDialogViewUserDictionaryEditEventHandler(rs_CreateDialogViewUserDictionaryEdit);
				rs.CreateDialogViewUserDictionarySelect -= new CreateDialogViewUserDictionarySelectEventHandler(rs_CreateDialogViewUserDictionarySelect);
				rs.RecheckDocumentRequest -= new EventHandler(rs_RecheckDocumentRequest);
				if (rs.OptionsPresenter != null)
				{
					rs.OptionsPresenter.WordRemoved -= new WordRemovedEventHandler(OptionsPresenter_WordRemoved);
				}
				rs.Ready -= new EventHandler(rs_Ready);
				rs.Undone -= new UndoEventHandler(rs_Undone);
				rs.DialogView.Dispose();
			}
			if (license != null)
			{
				license.Dispose();
			}
			license = null;
			if (theSpellChecker != null && theSpellChecker is RapidSpellChecker)
			{
				(theSpellChecker as RapidSpellChecker).Dispose();
			}
			theSpellChecker = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets or sets whether to check the CompundWords (eg. in German)
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.
		/// </summary>
		#endregion
		[Category("Behavior"),	Description("Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.")]
		public bool CheckCompoundWords
		{
			get
			{
				return checkCompoundWords;
			}
			set
			{
				checkCompoundWords = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to find connected words
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to look for connected words in suggestions. Eg.myhouse -> my house
		/// </summary> 
		#endregion
		[Category("Behavior"),	Description("Whether to look for connected words in suggestions. Eg.myhouse -> my house")]
		public bool SuggestSplitWords
		{
			get
			{
				return suggestSplitWords;
			}
			set
			{
				suggestSplitWords = value;
			}
		}
		/// <summary>
		/// Gets or sets the OptionsEnabled property
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to use user options.
		/// </summary> 
		#endregion
		[Category("Behavior"),	Description("Whether to use user options.")]
		public virtual bool OptionsEnabled {get{return optionsEnabled;} set{optionsEnabled=value;}}

		/// <summary>
		/// Gets or sets the suggestion method used when an error is found
		/// </summary>
		#region Documentation
		/// <summary>
		/// The suggestions algorithm to use.
		/// </summary> 
		#endregion
		[Category("Behavior"),	Description("The suggestions algorithm to use.")]
		public SuggestionsMethodType SuggestionsMethod
		{
			get
			{
				return this.suggestionsMethod;
			}
			set
			{
				this.suggestionsMethod = value;
			}
		}


		/// <summary>
		/// Gets or sets the user dictionary file which stores the words that the user wants to be ignored (eg. genuine misspellings they intend to leave)
		/// </summary>
		#region Documentation
		/// <summary>
		/// (Optional) The user dictionary file path, if this file doesn't exist it will be created.
		/// </summary>
		#endregion
		[Category("Behavior"),	Description("(Optional) The user dictionary file path, if this file doesn't exist it will be created.")]
		public string UserDictionaryFile
		{
			get
			{
				return this.userDictionaryFile;
			}
			set
			{
				this.userDictionaryFile = value;
			}
		}

		/// <summary>
		/// Gets or sets the file which stores the list of words to be used for the main dictionary.
		/// </summary>
		#region Documentation
		/// <summary>
		/// (Optional) The file to be used as the main dictionary (either a full file path, or the name of an embedded resource), if this is null then the built-in US English dictionary is used.
		/// </summary>
		#endregion
		[Category("Behavior"),	Description("(Optional) The file to be used as the main dictionary (either a full file path, or the name of an embedded resource), if this is null then the built-in US English dictionary is used.")]
		public string DictFilePath
		{
			get
			{
				return this.dictFilePath;
			}
			set
			{
				this.dictFilePath = value;
			}
		}


		/// <summary>
		/// Gets or sets the spell checker to treat hyphenated text as a whole, or in it's parts, 
		/// eg, "spell-checker" as one word, or as "spell" and "checker".
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to treat hyphenated (-) words as separate words.
		/// </summary>
		#endregion
		[Category("Behavior"),	Description("Whether to treat hyphenated (-) words as separate words.")]
		public bool SeparateHyphenWords
		{
			get
			{
				return separateHyphenWords;
			}
			set
			{
				separateHyphenWords = value;
			}
		}


		/// <summary>
		/// Gets or sets the type of language parser to use.
		/// </summary>
		#region Documentation
		/// <summary>
		/// The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.
		/// </summary>
		#endregion
		[Category("Behavior"),	Description("The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.")]
		public LanguageType LanguageParser
		{
			get
			{
				return this.languageParser;
			}
			set
			{
				this.languageParser = value;
			}
		}


		/// <summary>
		/// The user Interface langauge type to use.  Eg. If you want to use the french GUI, set this to French.
		/// </summary>
		#region Documentation
		/// <summary>
		/// Gets the language type to use.  
		/// </summary>
		#endregion
		[Category("Appearance"),Description("The language to show the UI in."),NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public LanguageType GUILanguage
		{
			get
			{
				return this.guiLanguage;
			}
			set
			{
				// ApplyLanguage is given both the new and the old language, so it must run before
				// the field is overwritten.
				this.Texts.ApplyLanguage(value,this.guiLanguage);
				this.guiLanguage = value;				
			}
		}

		/// <summary>
		/// Whether to number the items in the suggestion list, for quick user selection.
		/// </summary>
		#region Documentation
		/// <summary>
		/// Gets or sets whether to display the GUI suggestion list with numbers beside the suggestions.
		/// </summary>
		#endregion
		[Category("Appearance"),Description("Whether to number the items in the suggestion list, for quick user selection."),NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
		public bool NumberSuggestionList
		{
			get
			{
				return this.numberSuggestionList;
			}
			set
			{
				this.numberSuggestionList = value;
			}
		}


		/// <summary>
		/// Gets or sets whether to ignore XML (and HTML).
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to ignore XML/HTML tags.  
		/// </summary> 
		#endregion
		[Category("Behavior"),	Description("Whether to ignore XML/HTML tags.  ")]
		public bool IgnoreXML
		{
			get
			{
				return this.ignoreXML;
			}
			set
			{
				this.ignoreXML=value;
			}
		}
		/// <summary>
		/// Gets and sets whether to show finished message box at end.
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to show the spell check complete dialog box at the end.
		/// </summary> 
		#endregion
		[Category("Behavior"),	Description("Whether to show the spell check complete dialog box at the end.")]
		public bool ShowFinishedBoxAtEnd
		{
			get
			{
				return this.showFinishedBoxAtEnd;
			}
			set
			{
				// origShowMessage keeps the user's choice, because CheckPart2 overwrites
				// showFinishedBoxAtEnd for every box but the last.
				showFinishedBoxAtEnd = value;
				origShowMessage = value;
			}
		}
		/// <summary>
		/// Gets or sets whether to show options button
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to show the options button.
		/// </summary> 
		#endregion
		[Category("Appearance"),Description("Whether to show the options button.")]
		public bool ShowOptionsButton{
			get{return showOptionsButton;}
			set{
				showOptionsButton=value;
			}
				
		}

		/// <summary>
		/// Whether to show the undo button.
		/// </summary>
		[Category("Appearance"), Description("Whether to show the undo button.")]
		public bool ShowUndoButton
		{
			get{return showUndoButton;}
			set{showUndoButton=value;}
		}
	
		/// <summary>
		/// Gets or sets whether to show contect
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to show the query in context of it's sentence/line.
		/// </summary> 
		#endregion
		[Category("Appearance"),Description("Whether to show the query in context of it's sentence/line.")]
		public bool ShowContextSentence
		{
			get
			{
				return this.showContextSentence;
			}
			set
			{
				this.showContextSentence = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to use the user's dictionary in the suggestions list
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether the user dictionary should be used in finding suggestions for misspelt words.
		/// </summary> 
		#endregion
		[Category("Behavior"),	Description("Whether the user dictionary should be used in finding suggestions for misspelt words.")]
		public bool IncludeUserDictionaryInSuggestions
		{
			get
			{
				return this.includeUserDictionaryInSuggestions;
			}
			set
			{
				this.includeUserDictionaryInSuggestions=value;
			}
		}
		/// <summary>
		/// Gets or sets whether to check each text box from the start of its text when checking multiple text boxes
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to check each textbox from the start of the text when working with multiple textboxes.
		/// </summary> 
		#endregion
		[Category("Behavior"),	Description("Whether to check each textbox from the start of the text when working with multiple textboxes.")]
		public bool CheckFromStartOfTextOnMultiples
		{
			get
			{
				return _CheckFromStartOfTextOnMultiples;
			}
			set
			{
				this._CheckFromStartOfTextOnMultiples = value;
			}
		}
		/// <summary>
		/// Gets or sets whether to ignore words that have capital letters in them
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to ignore words with capital letters.
		/// </summary> 
		#endregion
		[Category("Behavior"),	Description("Whether to ignore words with capital letters.")]
		public bool IgnoreCapitalizedWords
		{
			get
			{
				return this.ignoreCapitalizedWords;
			}
			set
			{
				this.ignoreCapitalizedWords = value;
			}
		}
		/// <summary>
		/// Gets or sets whetherto ignore incorrectly capatilized words at the start of sentence
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to ignore incorrect sentence capitalization.
		/// </summary> 
		#endregion
		[Category("Behavior"),	Description("Whether to ignore incorrect sentence capitalization.")]
		public bool IgnoreIncorrectSentenceCapitalization
		{
			get
			{
				return this._IgnoreIncorrectSentenceCapitalization;
			}
			set
			{
				this._IgnoreIncorrectSentenceCapitalization = value;
			}
		}
		/// <summary>
		/// Gets or sets whether to ignore lower case I
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to ignore lower case 'i' chars in English.
		/// </summary> 
		#endregion
		[Category("Behavior"),	Description("Whether to ignore lower case 'i' chars in English.")]
		public bool IgnoreInEnglishLowerCaseI
		{
			get
			{
				return this.ignoreInEnglishLowerCaseI;
			}
			set
			{
				this.ignoreInEnglishLowerCaseI = value;
			}
		}

		/// <summary>
		/// Gets or sets the consideration property
		/// </summary>
		#region Documentation
		/// <summary>
		/// Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything.
		/// </summary>
		#endregion
		[Category("Advanced"), Description("Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything.")]
		public int ConsiderationRange
		{
			get
			{
				return this.considerationRange;
			}
			set
			{
				this.considerationRange = value;
			}
		}

		/// <summary>
		/// Gets or sets the 'look into hyphenated' text flag in the spell checker.
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.
		/// </summary>
		#endregion				
		[Category("Advanced"),
		Description("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.")]
		public bool LookIntoHyphenatedText
		{
			get
			{
				return this.lookIntoHyphenatedText;
			}
			set
			{
				this.lookIntoHyphenatedText = value;
			}
		}
		/// <summary>
		/// Raised when the spell check starts.
		/// </summary>
		/// <value>The spell check started.</value>
		#region Documentation
		/// <summary>
		/// Fired when spell checking starts.
		/// </summary>
		#endregion	
		[Description("Fired when spell checking starts.")]
		public event SpellCheckEventHandler SpellCheckStarted;
		/// <summary>
		/// Raised when the spell check Finishes.
		/// </summary>
		/// <value>The spell check finished.</value>
		[Description("Fired when spell checking ends.")]
		public event SpellCheckEventHandler SpellCheckFinished;
		/// <summary>
		/// Raised when a word is ignored
		/// </summary>
		#region Documentation
		/// <summary>
		/// Fired when a word (or all instances of) is ignored.
		/// </summary>
		#endregion	
		[Description("Fired when a word (or all instances of) is ignored.")]
		public event WordIgnoredEventHandler WordIgnored;
		/// <summary>
		/// Raised when a word is changed
		/// </summary>
		#region Documentation
		/// <summary>
		/// Fired when a word (or all instances of) is changed.
		/// </summary>
		#endregion				
		[Description("Fired when a word (or all instances of) is changed.")]
		public event WordChangedEventHandler WordChanged;
		/// <summary>
		/// Raised before a word is changed.
		/// </summary>
		#region Documentation
		/// <summary>
		/// Fired before a word is changed.
		/// </summary>
		#endregion				
		[Description("Fired before a word is changed.")]
		public event WordChangedEventHandler WordChanging;
		/// <summary>
		/// Raised when the spell check Starts on a textbox
		/// </summary>
		#region Documentation
		/// <summary>
		/// Fired when spell check starts on a text box (used in multiple text box checking situations).
		/// </summary> 
		#endregion
		[Description("Fired when spell check starts on a text box (used in multiple text box checking situations).")]
		public event TextBoxSpellCheckEventHandler SpellCheckStartedTextBox;
		/// <summary>
		/// Raised when the spell check Finishes on a textbox
		/// </summary>
		#region Documentation
		/// <summary>
		/// Fired when spell check finishes on a text box (used in multiple text box checking situations).
		/// </summary> 
		#endregion
		[Description("Fired when spell check finishes on a text box (used in multiple text box checking situations).")]
		public event TextBoxSpellCheckEventHandler SpellCheckFinishedTextBox;
		/// <summary>
		/// Raised when a word is added to user dictionary
		/// </summary>
		#region Documentation
		/// <summary>
		/// Fired when a word is added to user dictionary.
		/// </summary> 
		#endregion				
		[Description("Fired when a word is added to user dictionary.")]
		public event WordAddedEventHandler WordAdded;
		/// <summary>
		/// Raised when a word is removed from user dictionary
		/// </summary>
		#region Documentation
		/// <summary>
		/// Fired when a word is removed from user dictionary.
		/// </summary> 
		#endregion
		[Description("Fired when a word is removed from user dictionary.")]
		public event WordRemovedEventHandler WordRemoved;

		/// <summary>
		/// Gets or sets the user query event for the dialog.
		/// </summary>
        public event UserQueryEventHandler UserQuery;
		/// <summary>
		/// Gets or sets the undone handler event for the dialog.
		/// </summary>
        public event UndoEventHandler Undone; 
		/// <summary>
		/// Gets or sets the create dialog view event for the dialog.
		/// </summary>
		/// <seealso cref="CreateDialogViewEventHandler"/>
		public event CreateDialogViewEventHandler CreateDialogView;
		/// <summary>
		/// Gets or sets the create dialog view event for the options.
		/// </summary>
		/// <seealso cref="CreateDialogViewOptionsEventHandler"/>
		public event CreateDialogViewOptionsEventHandler CreateDialogViewOptions;
		/// <summary>
		/// Gets or sets the create user interface form presenter event.
		/// </summary>
		/// <seealso cref="CreateUserInterfaceFormPresenterEventHandler"/>
		public event CreateUserInterfaceFormPresenterEventHandler CreateUserInterfaceFormPresenter;
		/// <summary>
		/// Gets or sets the create dialog view event for the user dictionary editor.
		/// </summary>
		public event CreateDialogViewUserDictionaryEditEventHandler CreateDialogViewUserDictionaryEdit;
		/// <summary>
		/// Gets or sets the create dialog view event for the user dictionary selector.
		/// </summary>
		public event CreateDialogViewUserDictionarySelectEventHandler CreateDialogViewUserDictionarySelect;
		/// <summary>
		/// Raised when the document is requested to be rechecked.
		/// </summary>
		public event EventHandler RecheckDocumentRequest;
		/// <summary>
		/// Raised when the dialog is ready.
		/// </summary>
		public event EventHandler Ready;

		/// <summary>
		/// Runs the delegate on the dialog's UI thread. Does nothing when there is no presenter,
		/// and always returns null.
		/// </summary>
		internal object ProxyInvoke(Delegate d)
		{
			if (rs != null)
			{
				rs.DialogView.UIThreadInvoke(d);
			}
			return null;
		}

		/// <summary>
		/// Skips to the next textbox if it exists, if not shows finished box if ShowFinishedBoxAtEnd = true.
		/// </summary>
		public void Close()
		{
			// Closes only a view that exists and is not yet disposed.
			if (rs != null && !(rs.DialogView.IsDisposed))
			{
				rs.DialogView.Close();
			}
		}

		/// <summary>
		/// Resets the list of ignored words (ignoring and ignore all list)
		/// </summary>
		#region Documentation
		/// <summary>
		/// Method to reset the currently ignored words.
		/// Ignored words currently stored in the spell checker's ignore lists will be cleared.  
		/// This does not affect saved ignored words, found in the user dictionary. 
		/// </summary>
		#endregion
		public virtual void ResetIgnoredWords()
		{
			// Clears both the per-component ignore-once lists and the engine's ignore list.
			this.ignoreOnceBadWords.Clear();
			this.CheckerEngine.IgnoreList.Clear();
		}


		/// <summary>
		/// Gets or sets whether to Check Disabled
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to spell check textboxes which are disabled.
		/// </summary>
		#endregion
		[Category("Behavior"), Description("Whether to spell check textboxes which are disabled.")]
		public bool CheckDisabledTextBoxes
		{
			get{return	_CheckDisabledTextBoxes;}
			set{_CheckDisabledTextBoxes=value;}
		}
		/// <summary>
		/// Gets or sets CheckReadOnlyTextBoxes
		/// </summary>
		#region Documentation
		/// <summary>
		/// Whether to spell check textboxes which are readonly.
		/// </summary>
		#endregion
		[Category("Behavior"), Description("Whether to spell check textboxes which are readonly.")]
		public bool CheckReadOnlyTextBoxes
		{
			get{return	_CheckReadOnlyTextBoxes;}
			set{_CheckReadOnlyTextBoxes=value;}
		}


		/// <summary>
		/// Performs the spell check, including showing the GUI and responding to user commands, then returns when the spell check terminates
		/// </summary>
		#region Documentation
		/// <summary>
		/// The main spell check method.
		/// </summary>
		#endregion				
		public void Check()
		{
			// Passes false, so a dialog that is already open is restarted.
			this.Check(false);			
		}

        /// <summary>
        /// True only while Check tears down an old presenter. It mutes the started, per-box and
        /// finished events.
        /// </summary>
        private bool surpressFinishedEvents = false;

		/// <summary>
		/// Checks one text component, the one at index cptr. It is called with true when chaining
		/// on from RSListenerEnd or when skipping a null slot, so the presenter already in use is
		/// kept rather than torn down.
		/// </summary>
		private void Check(bool skipRestartCheck)
		{
			// A public Check() while the dialog is still visible restarts the session. The current
			// presenter is removed and disposed before checking begins again.
			if ((rs != null) && rs.IsDialogViewCreated() && !rs.DialogView.IsDisposed && rs.DialogView.Visible && !skipRestartCheck) 
			{
				//surpepress finish events untill check has restarted
				this.surpressFinishedEvents = true;

				rs.DialogView.Focus();


				// Finish events stay muted while the old presenter is removed and disposed.
				// RSListenerEnd returns at once while they are muted, so the torn-down session can
				// neither advance cptr nor raise SpellCheckFinished.
				rs.Remove();
                rs.Dispose();


				this.surpressFinishedEvents = false;
            }

			// Null slots are skipped. TextBoxBasesToCheck leaves a null slot for each null entry.
			// With [null, A] and cptr 0, cptr becomes 1 and A is checked. With [null] alone, cptr
			// wraps back to 0 and the call returns with nothing checked.
			if ((textComponents != null) && (textComponents.Length != 0) && (textComponents[cptr] == null))
			{
				cptr++;
				if (cptr < textComponents.Length)
				{
					this.Check(true);
				}
				else
				{
					cptr = 0;
				}
				return;
			}

			// Only a null or empty list reaches this throw, because null slots were already
			// skipped above.
			if ((textComponents == null) || (textComponents.Length <1) || (textComponents[cptr] == null))
			{
				throw new Exception("Cannot call RapidSpellDialog.Check() without setting a text box to check. See TextBoxBaseToCheck or ThirdPartyTextComponentToCheck properties.");
			}

			if (rs == null || (rs.DialogView.IsDisposed)) 
			{
                if (rs != null)
                {
                    //surpepress finish events untill check has restarted
                    this.surpressFinishedEvents = true;

                    rs.Remove();
                    rs.Dispose();

                    this.surpressFinishedEvents = false;
                }
                // CreateUserInterfaceFormPresenter handlers are offered a default presenter. They
                // may swap in their own through NewPresenter before any events are wired to it.
                CreateUserInterfaceFormPresenterEventArgs args = new CreateUserInterfaceFormPresenterEventArgs(new RapidSpellGUIPresenter());
                OnCreateUserInterfaceFormPresenter(args);
                this.rs = args.NewPresenter;

                // The engine is handed over before the events are wired. CheckerEngine creates a
                // RapidSpellChecker on first use when none has been set.
                rs.CheckerEngine = CheckerEngine;
                rs.SpellCheckFinished += new RapidSpellGUIPresenter.SpellCheckEventHandler(this.RSListenerEnd);
                rs.WordIgnored += new WordIgnoredEventHandler(this.RSListenerIgnored);
                rs.WordChanged += new WordChangedEventHandler(this.RSListenerChanged);
                rs.WordChanging += new WordChangedEventHandler(this.RSListenerChanging);
                rs.WordAdded += new WordAddedEventHandler(this.RSListenerAdded);
                rs.CreateDialogView += new CreateDialogViewEventHandler(rs_CreateDialogView);
                rs.CreateDialogViewOptions += new CreateDialogViewOptionsEventHandler(rs_CreateDialogViewOptions);
                rs.CreateDialogViewUserDictionaryEdit += new CreateDialogViewUserDictionaryEditEventHandler(rs_CreateDialogViewUserDictionaryEdit);
                rs.CreateDialogViewUserDictionarySelect += new CreateDialogViewUserDictionarySelectEventHandler(rs_CreateDialogViewUserDictionarySelect);
				rs.RecheckDocumentRequest += new EventHandler(rs_RecheckDocumentRequest);
				rs.Ready += new EventHandler(rs_Ready);
                rs.Undone += new UndoEventHandler(rs_Undone);
                rs.UserQuery += new UserQueryEventHandler(rs_UserQuery);
				// SpellCheckStarted is raised only when a presenter is built here. Boxes chained
				// onto an existing presenter do not raise it again.
				RSListenerStart(this, new SpellCheckEventArgs());
			}

			CheckPart2();
		}

		/// <summary>
		/// Pushes every setting onto the presenter, its dialog view and the engine, then checks the
		/// current box or skips it. This runs once per box, so a setting changed between boxes
		/// takes effect on the next one.
		/// </summary>
		private void CheckPart2()
		{
			// A null or empty path leaves the presenter's user dictionary as it is.
			if ((userDictionaryFile != null) && !userDictionaryFile.Equals(""))
			{
				rs.UserDictionaryFile = userDictionaryFile;
			}

            // Options and the options presenter are assigned again for every box.
            rs.Options = this.Options;
            rs.OptionsPresenter = OptionsPresenter;
            rs.OptionsPresenter.WordRemoved -= new WordRemovedEventHandler(OptionsPresenter_WordRemoved);
            rs.OptionsPresenter.WordRemoved += new WordRemovedEventHandler(OptionsPresenter_WordRemoved);
			// The options form is given the engine's user dictionary to work on.
			rs.Options.UserDictionary = CheckerEngine.userDictionary;
			//Don't show options button if options are disabled
			if (this.Options.Enabled)
			{
				rs.DialogView.ShowOptionsButton = this.ShowOptionsButton;
			}
			else
			{
				rs.DialogView.ShowOptionsButton = false;
			}
			OptionsPresenter.ShowCheckAsYouTypeOption = this.showOptionForCheckAsYouType;
            OptionsPresenter.ShowOptionForMultipleUserDictionaries=showOptionForMultipleUserDictionaries;

			rs.DialogView.ShowUndoButton = this.ShowUndoButton;
			rs.NumberSuggestionList = this.NumberSuggestionList;
			rs.SuggestionsMethod = suggestionsMethod;
			rs.WarnDuplicates = this.WarnDuplicates;
			rs.ShowContextSentence = this.ShowContextSentence;
			rs.IgnoreCapitalizedWords = this.ignoreCapitalizedWords;
			rs.IgnoreIncorrectSentenceCapitalization = this.IgnoreIncorrectSentenceCapitalization;
			rs.IgnoreInEnglishLowerCaseI = this.IgnoreInEnglishLowerCaseI;
			rs.ConsiderationRange = this.considerationRange;
			rs.SeparateHyphenWords = this.separateHyphenWords;
			rs.IncludeUserDictionaryInSuggestions = this.includeUserDictionaryInSuggestions;
			rs.LookIntoHyphenatedText = this.lookIntoHyphenatedText;
			rs.IgnoreXML = ignoreXML;

			// A non-empty path is passed on, and null is passed on as null. An empty string leaves
			// the presenter's current path unchanged.
			if ( (dictFilePath != null) && !(dictFilePath.Equals("")))
			{
				rs.DictFilePath = dictFilePath;
			}
			else if ( dictFilePath == null)
			{
				rs.DictFilePath = null;
			}		
			rs.LanguageParser = languageParser;
			rs.GUILanguage = guiLanguage;
			
				
			// Only the last box may show the finished message. Earlier boxes force it off, and the
			// last one restores the user's choice kept in origShowMessage. With three boxes, cptr
			// 0 and 1 give false, and cptr 2 gives ShowFinishedBoxAtEnd as last set.
			if (!IsLastComponent())
			{
				this.showFinishedBoxAtEnd = false;
			}
			else
			{
				this.showFinishedBoxAtEnd = this.origShowMessage;
			}
			rs.ShowFinishedMessageBox = showFinishedBoxAtEnd;
			rs.CheckerEngine.IgnoreURLsAndEmailAddresses = this.ignoreURLsAndEmailAddresses;
			rs.CheckerEngine.V2Parser = this.v2Parser;
			rs.CheckerEngine.AllowAnyCase = this.allowAnyCase;
			rs.CheckerEngine.AllowMixedCase = this.allowMixedCase;
			rs.AllOperationScope = this.AllOperationScope;

			rs.CheckCompoundWords = this.checkCompoundWords;
			rs.SuggestSplitWords = this.suggestSplitWords;
			rs.IgnoreWordsWithDigits = this.IgnoreWordsWithDigits;

			rs.ModalMode = this.modal;
			rs.ModalOwner = this.modalOwner;
			rs.FindCapitalizedSuggestions = this.FindCapitalizedSuggestions;
			rs.DialogView.QueryTextBoxMultiline = this.QueryTextBoxMultiline;
			rs.ModalAutoDispose = this.ModalAutoDispose;

			if (rs.DialogView is Form)
			{
				this.ApplyFormProperties(rs.DialogView as Form);
            }		

			rs.Load += new EventHandler(this.CheckerLoaded);

			this.Texts.ApplyTo(this.rs);

			// The presenter must survive every box but the last, so that RSListenerEnd can reuse
			// it for the next one. With three boxes, cptr 0 and 1 keep it and cptr 2 disposes it
			// at the end. A single box always disposes it.
			if (!IsLastComponent())
			{
				rs.DisposeAtEnd = false;
			}
			else
			{
				rs.DisposeAtEnd = true;
			}
			// Raised before the pre-check, so it fires even for a box that ends up skipped.
			this.OnSpellCheckStartedTextBox(new TextBoxSpellCheckEventArgs(cptr)); 
            // Each component gets one ignore-once list, created on its first check and reused on
            // every later check. The list is cleared by ResetIgnoredWords, by Dispose, or when the
            // component raises Disposed.
            if (!ignoreOnceBadWords.ContainsKey(textComponents[cptr])) ignoreOnceBadWords[textComponents[cptr]] = new ArrayList();
			rs.SetIgnoreOnceBadWords(ignoreOnceBadWords[textComponents[cptr]] as ArrayList);

            // Reset for each box. It is set below when the dialog is not shown, so RSListenerEnd
            // moves on to the next box even if the presenter reports Cancelled.
            guiSkipped = false;

			
			// With AlwaysShowDialog, the dialog opens for any checkable box. Otherwise a silent
			// pre-check runs first, and the dialog opens only when an error remains that is not in
			// the ignore-once list.
			if (this.AlwaysShowDialog && IsTextBoxCheckable(textComponents[cptr]))
			{
				// Checking from the start of the text applies only when more than one box is being
				// checked.
				rs.CheckFromStartOfText = ((textComponents.Length>1) && this.CheckFromStartOfTextOnMultiples);
				rs.Check(textComponents[cptr]);
			}
			else
			{
				if (IsTextBoxCheckable(textComponents[cptr]) && errorsInTextBox(textComponents[cptr], rs.CheckerEngine, ignoreOnceBadWords[textComponents[cptr]] as ArrayList))
				{
					rs.CheckFromStartOfText = ((textComponents.Length>1) && this.CheckFromStartOfTextOnMultiples);
					rs.Check(textComponents[cptr]);
				}
				else
				{
                    guiSkipped = true;
					// showFinishedBoxAtEnd is off for every box but the last, so a skipped middle
					// box shows no message.
					if (this.showFinishedBoxAtEnd)
					{
						ShowMessageBox(CultureText.Get(Texts.CheckCompletePopUpText,this.guiLanguage),CultureText.Get(Texts.CheckCompletePopUpTitle,this.guiLanguage));
					}
					// Tear-down happens only on the last box, where DisposeAtEnd is true. A view
					// still visible from an earlier box is removed; otherwise the presenter is
					// only disposed.
					if (rs.DisposeAtEnd && rs.DialogView.Visible)
					{
						rs.Remove();
					}
					else if (rs.DisposeAtEnd)
					{
						rs.Dispose();
					}
					// Runs the same end-of-box path as a finished dialog, so the next box is
					// checked or the session ends.
					RSListenerEnd(this, new SpellCheckEventArgs(false));
					return;
				}
			}
		}

		private bool IsLastComponent()
		{
			for (int i = cptr + 1; i < textComponents.Length; i++)
			{
				if (textComponents[i] != null) return false;
			}
			return true;
		}

		private void ShowMessageBox(string text, string title)
		{
			MessageBox.Show(text,title,MessageBoxButtons.OK,MessageBoxIcon.Information);	
		}


		/// <summary>
		/// A word deleted through the options form is also taken off the engine's ignore list
		/// before the event is passed on.
		/// </summary>
		private void OptionsPresenter_WordRemoved(object sender, WordRemovedEventArgs e)
		{
            CheckerEngine.IgnoreList.Remove(e.Word);
			if(WordRemoved !=null)
				WordRemoved(this,e);
		}

		/// <summary>
		/// StartPosition, the colours and the size grip are copied only after their setters have
		/// run, so the form's own defaults stand otherwise. MdiParent is copied only when it is
		/// non-null.
		/// </summary>
		private void ApplyFormProperties(Form form)
		{
			form.MinimizeBox = this.MinimizeBox;
			form.TopMost = this.TopMost;
			form.TopLevel = this.TopLevel;
			form.Icon = this.icon;
			form.ShowInTaskbar = this.showInTaskBar;
			if (this.startPositionSet)
			{
				form.StartPosition = this.StartPosition;
			}
			form.FormBorderStyle = this.formBorderStyle;
			form.ControlBox = this.controlBox;
			if (this.backColorSet) form.BackColor = this.BackColor;
			if (this.foreColorSet) form.ForeColor = this.ForeColor;
			if (this.sizeGripStyleSet) form.SizeGripStyle = this.SizeGripStyle;
			if (this.MdiParent != null)
			{
				form.MdiParent = this.mdiParent;
			} 
		}


		/// <summary>
		/// Raises the <see cref="SpellCheckStartedTextBox"/> event.
		/// </summary>
		/// <param name="e">The <see cref="TextBoxSpellCheckEventArgs"/> instance containing the event data.</param>
		protected virtual void OnSpellCheckStartedTextBox(TextBoxSpellCheckEventArgs e)
		{
			// Muted during the teardown of an old presenter, like the finish events.
			if (this.SpellCheckStartedTextBox != null && !this.surpressFinishedEvents)
				this.SpellCheckStartedTextBox(this,e);
		}
		/// <summary>
		/// Fires the SpellCheckFinishedTextBox event.
		/// </summary>
		/// <param name="e">The TextBoxSpellCheckEventArgs object containing details of the event.</param>
		protected virtual void OnSpellCheckFinishedTextBox(TextBoxSpellCheckEventArgs e)
		{
			// Always reports the current cptr. RSListenerEnd calls this before advancing it.
			if (this.SpellCheckFinishedTextBox !=null && !this.surpressFinishedEvents)
				this.SpellCheckFinishedTextBox(this,new TextBoxSpellCheckEventArgs(this.cptr));
		}
		#region Handlers
		/// <summary>
		/// Bubbled with this component as the sender. WordIgnored, WordChanged and WordAdded
		/// instead pass the presenter's sender through unchanged.
		/// </summary>
		private void rs_UserQuery(object s, UserQueryEventArgs e)
		{
			if (this.UserQuery != null)
			{
				//bubble the event
				this.UserQuery(this, e);
			}
		}
		private void rs_Undone(object sender, UndoEventArgs e)
		{
			if(this.Undone!=null)
			{
				//bubble the event
                this.Undone(this,e);
			}
		}		

		/// <summary>
		/// A read-only box counts only with CheckReadOnlyTextBoxes, and a disabled box only with
		/// CheckDisabledTextBoxes. Both conditions must hold.
		/// </summary>
		private bool IsTextBoxCheckable(ISpellCheckableTextComponent spellCheckableTextComponent)
		{
			return ((!spellCheckableTextComponent.ReadOnly || CheckReadOnlyTextBoxes) && (spellCheckableTextComponent.Enabled || CheckDisabledTextBoxes));
		}
		private void rs_CreateDialogViewUserDictionaryEdit(object sender, CreateDialogViewUserDictionaryEditEventArgs e)
		{
			OnCreateDialogViewUserDictionaryEdit(e);
		}
		private void rs_CreateDialogViewUserDictionarySelect(object sender, CreateDialogViewUserDictionarySelectEventArgs e)
		{
			OnCreateDialogViewUserDictionarySelect(e);
		}
		private void rs_CreateDialogViewOptions(object s, CreateDialogViewOptionsEventArgs e)
		{
			OnCreateDialogViewOptions(e);
		}
		/// <summary>
		/// Raises the <see cref="CreateDialogViewUserDictionaryEdit"/> event.
		/// </summary>
		/// <param name="e">The <see cref="CreateDialogViewUserDictionaryEditEventArgs"/> instance containing the event data.</param>
		protected virtual void OnCreateDialogViewUserDictionaryEdit(CreateDialogViewUserDictionaryEditEventArgs e)
		{
			// Handlers may supply their own view. When none does, a default Windows Forms view is
			// created. Texts are applied to whichever view results, custom ones included.
			if (this.CreateDialogViewUserDictionaryEdit != null) 
				this.CreateDialogViewUserDictionaryEdit(this,e);

			if (e.NewView==null) e.NewView = new Zallavio.RapidSpell.DialogViews.WindowsFormsUserDictionaryEdit();
			this.Texts.ApplyTo(e.NewView);
		}
		/// <summary>
		/// Raises the <see cref="CreateDialogViewOptions"/> event.
		/// </summary>
		/// <param name="e">The <see cref="CreateDialogViewOptionsEventArgs"/> instance containing the event data.</param>
		protected virtual void OnCreateDialogViewOptions(CreateDialogViewOptionsEventArgs e)
		{
			// Same fallback as above: the default options view is created only when no handler
			// supplied one.
			if (this.CreateDialogViewOptions != null) 
				this.CreateDialogViewOptions(this,e);

			if (e.NewView==null) e.NewView = new Zallavio.RapidSpell.DialogViews.WindowsFormsOptions();
			this.Texts.ApplyTo(e.NewView);
		}
		/// <summary>
		/// Raises the <see cref="CreateDialogViewUserDictionarySelect"/> event.
		/// </summary>
		/// <param name="e">The <see cref="CreateDialogViewUserDictionarySelectEventArgs"/> instance containing the event data.</param>
		protected virtual void OnCreateDialogViewUserDictionarySelect(CreateDialogViewUserDictionarySelectEventArgs e)
		{
			// Same fallback as above: the default user dictionary selector is created only when no
			// handler supplied one.
			if (this.CreateDialogViewUserDictionarySelect != null) 
				this.CreateDialogViewUserDictionarySelect(this,e);
			
			if (e.NewView==null) e.NewView = new Zallavio.RapidSpell.DialogViews.WindowsFormsUserDictionarySelect();
			this.Texts.ApplyTo(e.NewView);
		}
		

		/// <summary>
		/// Ignored words are cleared before the request is passed on, so RecheckDocumentRequest
		/// handlers start with empty ignore lists.
		/// </summary>
		private void rs_RecheckDocumentRequest(object sender, EventArgs e)
		{
			this.ResetIgnoredWords();
			if (this.RecheckDocumentRequest != null)
				this.RecheckDocumentRequest(this, e);
		}

		private void rs_Ready(object sender, EventArgs e)
		{
			if(this.Ready!=null)
				this.Ready(this,e);
		}

		private void rs_CreateDialogView(object sender, CreateDialogViewEventArgs e)
		{
			OnCreateDialogView(e);
		}

        /// <summary>
        /// Raises the <see cref="CreateDialogView"/> event.
        /// </summary>
        /// <param name="e">The <see cref="CreateDialogViewEventArgs"/> instance containing the event data.</param>
        protected virtual void OnCreateDialogView(CreateDialogViewEventArgs e)
		{
			if(this.CreateDialogView!=null)
			{
				this.CreateDialogView(this,e);
			}
		}
		/// <summary>
		/// Raises the <see cref="CreateUserInterfaceFormPresenter"/> event.
		/// </summary>
		/// <param name="e">The <see cref="CreateUserInterfaceFormPresenterEventArgs"/> instance containing the event data.</param>
		protected virtual void OnCreateUserInterfaceFormPresenter(CreateUserInterfaceFormPresenterEventArgs e)
		{
			if (this.CreateUserInterfaceFormPresenter != null)
			{
				this.CreateUserInterfaceFormPresenter(this, e);
			}
		}		
		/// <summary>
		/// Silent pre-check of one component. It returns true at the first bad word not found in
		/// the ignore-once list, and false when none remain.
		/// </summary>
		private bool errorsInTextBox(ISpellCheckableTextComponent textComponent, ICheckerEngine engine, ArrayList ignoreOnceBadWords)
		{
			try
			{
				// User options are loaded and copied into the engine before the pre-check, so the
				// pre-check uses the same settings as the dialog. SetUserOptions is seeded with
				// this component's values and Load is then called. The step is skipped at design
				// time and when options are disabled.
				if (this.OptionsEnabled && !this.DesignMode)
				{
					this.Options.SetUserOptions(this.Options.CheckAsYouType, IncludeUserDictionaryInSuggestions, IgnoreWordsWithDigits, IgnoreURLsAndEmailAddresses, IgnoreCapitalizedWords, AllowMixedCase, AllowAnyCase, Options.FindSuggestions, false);
					this.Options.Load();
					engine.AllowAnyCase = Options.AllowAnyCase;
					engine.AllowMixedCase = Options.AllowMixedCase;
					engine.SetIgnoreCapitalizedWords(Options.IgnoreCapitalizedWords);
					engine.IgnoreURLsAndEmailAddresses = Options.IgnoreURLsAndEmailAddresses;
					engine.IgnoreWordsWithDigits = Options.IgnoreWordsWithDigits;
				}

				engine.SetOptionalContext("", null);
				engine.Check(textComponent.Text, true);
			
				BadWord wd;
				while ((wd = engine.NextBadWord()) != null)
				{
					if (!RapidSpellGUIPresenter.BadWordIsIgnored(wd,ignoreOnceBadWords))
					{
						return true;
					}
				}
			
				return false; 
			}
			catch (OutOfMemoryException)
			{
				// Running out of memory counts as finding an error, so the dialog opens rather
				// than the box being skipped.
				return true;
			}
		}

		/// <summary>
		/// Runs when the view loads. The dialog is placed only when StartPosition is unset or
		/// Manual. A remembered position wins over Location, and (-1, -1) in guiLoc means no
		/// position has been remembered yet.
		/// </summary>
		private void CheckerLoaded(object sender, EventArgs e)
		{
			//Center GUI
			if ((!this.startPositionSet || (this.StartPosition == FormStartPosition.Manual)))
			{
				if (this.guiLoc.X != -1 && this.guiLoc.Y != -1)
				{
					rs.DialogView.Location = guiLoc;
				}
				else
				{
					rs.DialogView.Location = Location;
				}
			}
		}
		#endregion
		#region Listeners
		private void RSListenerStart(object sender, SpellCheckEventArgs e)
		{
			if(this.SpellCheckStarted != null && !this.surpressFinishedEvents)
				this.SpellCheckStarted(this, e);
		}
		/// <summary>
		/// Called by the presenter when a box finishes, and called directly when a box is skipped.
		/// It moves cptr on and either chains to the next box or ends the session.
		/// </summary>
		private void RSListenerEnd(object sender, SpellCheckEventArgs e)
		{
			// Ignored during the teardown in Check, so a replaced presenter cannot advance cptr.
			if(this.surpressFinishedEvents) return;

			// The dialog position is remembered only when both coordinates are above zero. A
			// dialog closed at (0, 150) keeps the position remembered earlier.
			if (rs.DialogView.Location.X > 0)
			{
				if (rs.DialogView.Location.Y > 0)
				{
					guiLoc = rs.DialogView.Location;
				}
			}
			// Reported before cptr moves, so the event carries the index of the box just finished.
			OnSpellCheckFinishedTextBox(new TextBoxSpellCheckEventArgs(this.cptr));
			cptr ++;
			while ((cptr < textComponents.Length) && (textComponents[cptr] == null)) cptr++;

			if (cptr < textComponents.Length)
			{
				// A cancel by the user stops the chain. A box skipped without showing the dialog
				// always continues to the next one.
				if (!rs.Cancelled || guiSkipped)
				{
					this.Check(true);
					return;
				}
			}

			// Reset so the next Check starts again at the first box.
			cptr = 0;
			if (SpellCheckFinished != null && !this.surpressFinishedEvents)
			{
				SpellCheckFinished(this,e);				
			}
		}
		
		/// <summary>
		/// Maps the text box named in an ignore event to its entry in textComponents. A component
		/// is accepted as it is, and a TextBoxBaseIAYTAdapter is unwrapped. A TextBoxBase is then
		/// matched against bare proxies and against proxies inside a
		/// SpellCheckableTextComponentWrapper. Returns null when no entry holds it.
		/// </summary>
		private ISpellCheckableTextComponent FindISpellCheckableTextComponent(object textBox)
		{
			if (textBox is ISpellCheckableTextComponent)
			{
				return textBox as ISpellCheckableTextComponent;				
			}
			else if (textBox is TextBoxBaseIAYTAdapter)
			{
				textBox = (textBox as TextBoxBaseIAYTAdapter).tbb;
			}
			if (textBox is TextBoxBase)
			{
				for (int i = 0; i<textComponents.Length; i++)
				{
					if ((textComponents[i] is SpellCheckableTextComponentWrapper) && 
						((textComponents[i] as SpellCheckableTextComponentWrapper).InnerSpellCheckableTextComponent is TextComponentProxy) && 
						(((textComponents[i] as SpellCheckableTextComponentWrapper).InnerSpellCheckableTextComponent as TextComponentProxy).tbb == textBox))
					{
						return textComponents[i];
					}
					else if ((textComponents[i] is TextComponentProxy) && ((textComponents[i] as TextComponentProxy).tbb == textBox))
					{
						return textComponents[i];
					}
				}
			}
			return null;
		}
		internal void ProcessIgnoreOnce(WordIgnoredEventArgs e)
		{
			// Only single ignores are recorded per component; ignore-all events are not stored
			// here. An event whose text box has no matching entry is dropped.
			if (!e.All)
			{				
				ISpellCheckableTextComponent textBox = FindISpellCheckableTextComponent(e.TextBox);				
				if (textBox != null)
				{
					if (!ignoreOnceBadWords.ContainsKey(textBox))
						ignoreOnceBadWords[textBox] = new ArrayList();
					(ignoreOnceBadWords[textBox] as ArrayList).Add(e.BadWord); 
				}
			}
		}
		private void RSListenerIgnored(object sender, WordIgnoredEventArgs e)
		{
			ProcessIgnoreOnce(e);
			OnWordIgnored(sender,e);
		}
		/// <summary>
		/// Raises the <see cref="WordIgnored"/> event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="WordIgnoredEventArgs"/> instance containing the event data.</param>
		protected internal void OnWordIgnored(object sender, WordIgnoredEventArgs e)
		{
			if (this.WordIgnored != null)
				this.WordIgnored(sender,e);
		}
		private bool IsWorkingWithTX()
		{
			return false;
		}
		private void RSListenerChanged(object sender, WordChangedEventArgs e)
		{
			OnWordChanged(sender,e);
		}
		private void RSListenerChanging(object sender, WordChangedEventArgs e)
		{
			OnWordChanging(sender,e);
		}
		/// <summary>
		/// Raises the <see cref="WordChanged"/> event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="WordChangedEventArgs"/> instance containing the event data.</param>
		protected internal void OnWordChanged(object sender, WordChangedEventArgs e)
		{
			if (this.WordChanged != null)
				this.WordChanged(sender,e);
		}
		/// <summary>
		/// Raises the <see cref="WordChanging"/> event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="WordChangedEventArgs"/> instance containing the event data.</param>
		protected internal void OnWordChanging(object sender, WordChangedEventArgs e)
		{
			if (this.WordChanging != null)
				this.WordChanging(sender,e);
		}
		private void RSListenerAdded(object sender, WordAddedEventArgs e)
		{
			OnWordAdded(sender,e);
		}
		/// <summary>
		/// Raises the <see cref="WordAdded"/> event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="WordAddedEventArgs"/> instance containing the event data.</param>
		protected internal void OnWordAdded(object sender, WordAddedEventArgs e)
		{
			if (this.WordAdded != null)
				this.WordAdded(sender,e);
		}
		#endregion


		
		/// <summary>
		/// Delegate for SpellCheckEventHandler events.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Argument.</param>
		#region Documentation
		/// <summary>
		/// Spell check argument.
		/// </summary>
		#endregion
		public delegate void SpellCheckEventHandler(object sender, Zallavio.RapidSpell.Event.SpellCheckEventArgs e);
		/// <summary>
		/// Delegate for TextBoxSpellCheckEventHandler events.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Argument.</param>
		public delegate void TextBoxSpellCheckEventHandler(object sender, Zallavio.RapidSpell.Event.TextBoxSpellCheckEventArgs e);
	}	
}
