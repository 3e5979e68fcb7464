/*
 * Declares the spell-check dialog contract. It holds an ICheckerEngine and takes its target either
 * as a TextBoxBase or as an ISpellCheckableTextComponent, through the Check overloads or
 * SetTextComponentToCheck. It also carries settable caption strings for every button, label and
 * pop-up, and checking options that repeat those on ICheckerEngine. Progress is reported through
 * events typed by RapidSpellGUI delegates, and it has form members such as Icon, TopMost,
 * MdiParent, Location, Visible and Close, so it can be shown modally or embedded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
    public interface IUserInterfaceForm
    {

        bool IsDisposed
        {
            get;
        }

        ICheckerEngine CheckerEngine
        {
            get;set;
        }
        Icon Icon
        {
            get;
            set;
        }
        
        bool ShowInTaskbar
        {
            get;
            set;
        }
        event RapidSpellGUI.SpellCheckEventHandler SpellCheckStarted;
        event RapidSpellGUI.SpellCheckEventHandler SpellCheckFinished;
        event RapidSpellGUI.WordIgnoredEventHandler WordIgnored;
        event RapidSpellGUI.WordChangedEventHandler WordChanged;
        event RapidSpellGUI.WordAddedEventHandler WordAdded;

        void SetSuggestionsMethod(int method);
        bool CheckCompoundWords { get; set; }
        bool IgnoreWordsWithDigits { get; set; }
        string IgnoreButtonText { get; set; }
        string IgnoreAllButtonText { get; set; }
        string ChangeButtonText { get; set; }
        string ChangeAllButtonText { get; set; }
        string AddButtonText { get; set; }
        string CancelButtonText { get; set; }
        string FindSuggestionsLabelText { get; set; }

        string FindingSuggestionsLabelText { get; set; }
        string RemoveDuplicateWordText { get; set; }
        string NoSuggestionsText { get; set; }
        string NotInDictionaryLabelText { get; set; }
        string InDictionaryLabelText { get; set; }
        string SuggestionsLabelText { get; set; }
        string FinishedCheckingSelectionPopUpText { get; set; }

        string FinishedCheckingSelectionPopUpTitle { get; set; }
        string CheckCompletePopUpText { get; set; }
        string CheckCompletePopUpTitle { get; set; }
        string CheckingSpellingText { get; set; }
        string ResumeButtonText { get; set; }
        string DialogTitleText { get; set; }
        bool SuggestSplitWords { get; set; }
        bool WarnDuplicates { get; set; }
        bool ModalMode { get; set; }
        void SetSeparateHyphenWords(bool f);
        bool GetSeparateHyphenWords();
        /// <summary>
        /// The parameterless Check has no target argument, so the component it works on must be
        /// supplied beforehand, for example through SetTextComponentToCheck.
        /// </summary>
        void Check();
        IWin32Window ModalOwner { get;set;}
        void Check(TextBoxBase textComponent);
        void Check(ISpellCheckableTextComponent textComponent);
        bool QueryTextBoxMultiline { get; set; }
        string DictFilePath{get;set;}
        Zallavio.RapidSpell.LanguageType LanguageParser {get;set;}
        bool LookIntoHyphenatedText { get; set; }
        /// <summary>
        /// GUILanguage and LanguageParser take the same LanguageType enum but are separate
        /// properties, so each can be set on its own.
        /// </summary>
        Zallavio.RapidSpell.LanguageType GUILanguage { get; set; }


        bool IgnoreXML
        {
            get;
            set;
        }

        void SetShowFinishedMessageBox(bool b);
        bool IsShowFinishedMessageBox();
        void SetTextComponentToCheck(TextBoxBase textComponent);
        void SetTextComponentToCheck(ISpellCheckableTextComponent textComponent);
        void SetUserDictionaryFile(string userDictionaryFile);
        
        void SetUserDictionary(UserDictionary userDictionary);
        void Remove();
        void SetIncludeUserDictionaryInSuggestions(bool v);
        bool GetIncludeUserDictionaryInSuggestions();
        void SetIgnoreCapitalizedWords(bool v);
        bool GetIgnoreCapitalizedWords();
        void SetConsiderationRange(int w);
        int GetConsiderationRange();
        bool MinimizeBox
        {get;set;}
        bool TopMost
        {get;set;}
        bool TopLevel
        {
            get;set;
        }
        System.Windows.Forms.Control Parent
        {
            get; 
            set;
        }
        Form MdiParent
        {
            get; 
            set;
        }

        event System.EventHandler Load;
        bool DisposeAtEnd
        {
            get;
            set;
        }
        /// <summary>
        /// Read-only, so only the form itself can set whether the run was cancelled.
        /// </summary>
        bool Cancelled
        {
            get;
        }

        Point Location
        {
            get; set;
        }

        bool Visible
        {
            get; set;
        }

        void Close();
    }
}
