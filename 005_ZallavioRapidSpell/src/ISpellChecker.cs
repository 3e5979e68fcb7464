/*
 * Declares two contracts for a spell-check dialog: a form-side interface, and the checking engine
 * that the form exposes through CheckerEngine. The form side mixes standard Windows Forms window
 * members, read-write caption strings for its buttons, labels and pop-ups, check settings, events,
 * and Check overloads for either a TextBoxBase or an ISpellCheckableTextComponent. The engine side
 * takes a whole string through Check and hands results back as BadWord objects and an ArrayList of
 * suggestions; it declares no events of its own. Many settings are declared on both interfaces,
 * some as properties and some as Set/Get method pairs.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Zallavio.RapidSpell.FrameWorkSpecific;
using Zallavio;

using System.IO;
using RapidSpellGUI;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Implements sharing of an object between extensions (in this case, a ICheckerEngine 
    /// object).
    /// </summary>
	public interface IUserInterfaceForm
    {
        /// <summary>
        /// Read-only; together with Dispose below, it lets a holder detect a disposed dialog before
        /// using it again.
        /// </summary>
        bool IsDisposed
        {
            get;
        }

        /// <summary>
        /// The form's CheckerEngine.
        /// </summary>
        ICheckerEngine CheckerEngine
        {
            get;
            set;
        }

        /// <summary>
        /// This member and the window members that follow match System.Windows.Forms.Form names and
        /// types, so a class deriving from Form gets them from its base class without extra code.
        /// </summary>
        System.Drawing.Icon Icon
        {
            get; 
            set;
        }

		void Dispose();

		bool ControlBox
        {
            get;
            set;
        }

        Rectangle DesktopBounds
        {
            get; 
            set;
        }

        Point DesktopLocation
        {
            get; 
            set;
        }

        SizeGripStyle SizeGripStyle
        {
            get;
            set;
        }

        bool ShowInTaskbar
        {
            get;
            set;
        }

        /// <summary>
        /// One event for the start of a run and one for its finish, plus one each for ignoring,
        /// changing and adding a word.
        /// </summary>
        event SpellCheckEventHandler SpellCheckStarted;
        event SpellCheckEventHandler SpellCheckFinished;
        event WordIgnoredEventHandler WordIgnored;
        event WordChangedEventHandler WordChanged;
        event WordAddedEventHandler WordAdded;
        /// <summary>
        /// Takes a plain int rather than SuggestionsMethodType; ICheckerEngine declares the same
        /// method with the same signature.
        /// </summary>
        void SetSuggestionsMethod(int method);
        bool CheckCompoundWords
        {
            get;
            set;
        }

        bool IgnoreWordsWithDigits
        {
            get;
            set;
        }

        /// <summary>
        /// The captions from here through DialogTitleText are all plain read-write strings, so a
        /// host can replace the dialog's button, label, pop-up and title text, for example to
        /// localize it.
        /// </summary>
        string IgnoreButtonText
        {
            get;
            set;
        }

        string IgnoreAllButtonText
        {
            get;
            set;
        }

        FormBorderStyle FormBorderStyle
        {
            get;
            set;
        }

        string ChangeButtonText
        {
            get;
            set;
        }

        string ChangeAllButtonText
        {
            get;
            set;
        }

        string AddButtonText
        {
            get;
            set;
        }

        string CancelButtonText
        {
            get;
            set;
        }

        string FindSuggestionsLabelText
        {
            get;
            set;
        }

        string FindingSuggestionsLabelText
        {
            get;
            set;
        }

        string RemoveDuplicateWordText
        {
            get;
            set;
        }

        string NoSuggestionsText
        {
            get;
            set;
        }

        string NotInDictionaryLabelText
        {
            get;
            set;
        }

        string InDictionaryLabelText
        {
            get;
            set;
        }

        string SuggestionsLabelText
        {
            get;
            set;
        }

        string FinishedCheckingSelectionPopUpText
        {
            get;
            set;
        }

        string FinishedCheckingSelectionPopUpTitle
        {
            get;
            set;
        }

        string CheckCompletePopUpText
        {
            get;
            set;
        }

        string CheckCompletePopUpTitle
        {
            get;
            set;
        }

        string CheckingSpellingText
        {
            get;
            set;
        }

        string ResumeButtonText
        {
            get;
            set;
        }

        string DialogTitleText
        {
            get;
            set;
        }

        bool SuggestSplitWords
        {
            get;
            set;
        }

        bool WarnDuplicates
        {
            get;
            set;
        }

        /// <summary>
        /// ModalMode, ModalAutoDispose and ModalOwner configure modal display; ModalOwner accepts
        /// any IWin32Window, so either a Form or a control can own the dialog.
        /// </summary>
        bool ModalMode
        {
            get;
            set;
        }

        bool ModalAutoDispose
        {
            get;
            set;
        }

		/// <summary>
		/// Hyphen splitting, the finished message box, and the user-dictionary and capitalization
		/// options below use Set/Get method pairs instead of properties, unlike neighbouring
		/// options such as CheckCompoundWords.
		/// </summary>
		void SetSeparateHyphenWords(bool f);

        bool GetSeparateHyphenWords();

		/// <summary>
		/// Takes no argument naming what to check; SetTextComponentToCheck below accepts the same
		/// two kinds of component as the Check overloads that do take one.
		/// </summary>
		void Check();

        IWin32Window ModalOwner
        {
            get;
            set;
        }

		/// <summary>
		/// TextBoxBase covers TextBox and RichTextBox; other editors go through the
		/// ISpellCheckableTextComponent overload, which TXTextControlAdapter implements.
		/// </summary>
		void Check(TextBoxBase textComponent);

		void Check(ISpellCheckableTextComponent textComponent);

        bool QueryTextBoxMultiline
        {
            get;
            set;
        }

        /// <summary>
        /// DictFilePath and LanguageParser repeat the engine's members of the same name and type.
        /// </summary>
        string DictFilePath
        {
            get;
            set;
        }

        LanguageType LanguageParser
        {
            get;
            set;
        }

        bool LookIntoHyphenatedText
        {
            get;
            set;
        }
        /// <summary>
        /// Uses LanguageType, like LanguageParser, so the dialog's interface language and the
        /// parsing language come from the same seven values but are set separately.
        /// </summary>
        LanguageType GUILanguage
        {
            get;
            set;
        }
        bool IgnoreXML
        {
            get;
            set;
        }
		void SetShowFinishedMessageBox(bool b);

        bool IsShowFinishedMessageBox();

        void SetTextComponentToCheck(System.Windows.Forms.TextBoxBase textComponent);
        void SetTextComponentToCheck(ISpellCheckableTextComponent textComponent);
        /// <summary>
        /// A user dictionary can be given either as a file path or as a UserDictionary object,
        /// matching the engine's two SetUserDictionary overloads.
        /// </summary>
        void SetUserDictionaryFile(string userDictionaryFile);
        void SetUserDictionary(UserDictionary userDictionary);

		void Remove();
        void SetIncludeUserDictionaryInSuggestions(bool v);
        bool GetIncludeUserDictionaryInSuggestions();
        void SetIgnoreCapitalizedWords(bool v);
        bool GetIgnoreCapitalizedWords();
        void SetConsiderationRange(int w);
        int GetConsiderationRange();
        #region HACK FOR AYTEXTBOX
        /// <summary>
        /// These members let a dialog be hosted as a child, MDI child or topmost window;
        /// DisposeAtEnd is the only one in this region with no Form counterpart.
        /// </summary>
        bool MinimizeBox
        {
            get;
            set;
        }

        bool TopMost
        {
            get;
            set;
        }

        bool TopLevel
        {
            get;
            set;
        }

        Control Parent
        {
            get;
            set;
        }

        Form MdiParent
        {
            get;
            set;
        }

        event EventHandler Load;

        bool DisposeAtEnd
        {
            get;
            set;
        }
        #endregion

        #region aytTestBox Emulation
        /// <summary>
        /// Read-only, so only the implementation decides it; every other member in this region is a
        /// Form member.
        /// </summary>
        bool Cancelled
        {
            get;
        }

        Point Location
        {
            get;
            set;
        }

        bool Visible
        {
            set;
            get;
        }

        void Close();
        Color BackColor
        {
            get;
            set;
        }
        Color ForeColor
        {
            get;
            set;
        }
        FormStartPosition StartPosition
        {
            get;
            set;
        }
        #endregion

    }

    /// <summary>
    /// Declares no events, so the form side must pull each result through method calls such as
    /// NextBadWord and FindSuggestions.
    /// </summary>
    public interface ICheckerEngine
    {
		/// <summary>
		/// Takes the whole text as one string; NextBadWord and CurrentBadWord then return BadWord
		/// objects, and SetPosition takes an int position.
		/// </summary>
		void Check(string text);
		bool LookUp(string word);
		BadWord NextBadWord();

        AdvancedTextBoundary TextBoundary
        {
            get;
            set;
        }

        /// <summary>
        /// Takes no argument and returns an untyped ArrayList, so callers must cast each element.
        /// </summary>
        ArrayList FindSuggestions();
		void SetIncludeUserDictionaryInSuggestions(bool includeUserDictionaryInSuggestions);
		void SetUserDictionary(UserDictionary userDictionary);
		void SetUserDictionary(string userDictionary);
        /// <summary>
        /// Returns a bool, unlike every other mutator on this interface, which all return void.
        /// </summary>
        bool AddWord(string word);
		void SetSuggestionsMethod(int method);
        void SetIgnoreCapitalizedWords(bool ignore);
        bool IgnoreXML
        {
            get;
            set;
        }
        void SetConsiderationRange(int range);
        void SetSeparateHyphenWords(bool separate);
        /// <summary>
        /// Read-only and in lower case; through this interface the dictionary can be replaced only
        /// by the two SetUserDictionary methods.
        /// </summary>
        UserDictionary userDictionary
        {
            get;
        }
        string DictFilePath
        {
            get;
            set;
        }
        LanguageType LanguageParser
        {
            get;
            set;
        }
		void SetPosition(int pos);

        bool GetIncludeUserDictionaryInSuggestions();
        bool GetIgnoreCapitalizedWords();

        int GetConsiderationRange();

		void ChangeBadWord(string newWord);

		void IgnoreAll(string word);

        bool LookIntoHyphenatedText
        {
            get;
            set;
        }

        bool CheckCompoundWords
        {
            get;
            set;
        }

        bool SuggestSplitWords
        {
            get;
            set;
        }

		/// <summary>
		/// A second way to supply the main dictionary besides DictFilePath, taking a Stream instead
		/// of a path.
		/// </summary>
		void SetDictFileStream(Stream dictFileStream);

        bool WarnDuplicates
        {
            get;
            set;
        }

        bool IgnoreWordsWithDigits
        {
            get;
            set;
        }

        BadWord CurrentBadWord
        {
            get;
        }

        bool IgnoreURLsAndEmailAddresses { get; set; }

        /// <summary>
        /// Specify whether to attempt to parse words as contractions.  When false, contraction 
        /// parsing will not be used.
        /// </summary>
        bool V2Parser { get; set; }

        /// <summary>
        /// Specify whether to allow words in mixed case.  For example, "RaPid SpeLL"
        /// </summary>
        bool AllowMixedCase { get; set; }

        /// <summary>
        /// Specify whether to allow words in any case.  For example, "RAPID SPELL".
        /// </summary>
        bool AllowAnyCase { get; set; }
    }

}
