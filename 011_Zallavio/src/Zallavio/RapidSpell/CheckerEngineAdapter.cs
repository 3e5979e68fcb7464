/*
 * With no overrides, Check records nothing, so NextBadWord and CurrentBadWord give null and there
 * are never bad words to walk through. Every setter and property set discards its value, so a
 * getter never reflects an earlier set. For example, setting IgnoreWordsWithDigits to false still
 * reads back true.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using Zallavio.RapidSpell.Event;
using Zallavio.RapidSpellMDict;

namespace Zallavio.RapidSpell
{
    /* Base implementation of ICheckerEngine whose members do nothing and
     * return neutral default values; derived engines override what they need.
     */
    public abstract class CheckerEngineAdapter : ICheckerEngine
    {

        #region constructors
        public CheckerEngineAdapter()
            : base()
        {
            
        }
        #endregion

        public virtual void Check(String text)
        { 
        
        }
                
        public virtual BadWord NextBadWord()
        {
           // Null here stands for there being no further bad word to report.
           return null;
        }

        public virtual ArrayList FindSuggestions()
        {
            // A fresh empty list is built on each call, so a caller that adds to the result does
            // not affect later calls.
            return new ArrayList();
        }   
        
        public virtual void SetIncludeUserDictionaryInSuggestions(bool includeUserDictionaryInSuggestions)
        {
            
        }
        
        public virtual void SetUserDictionary(UserDictionary userDictionary)
        {
        }
        
        public virtual void SetUserDictionary(String userDictionary)
        {
        }
        
        public virtual bool AddWord(string word)
        {
            // The word is not stored anywhere, and false is returned to report that nothing was
            // added.
            return false;
        }

        public virtual void SetSuggestionsMethod(int method)
        {
        }

        public virtual void SetIgnoreCapitalizedWords(bool ignore)
        {
        }

        public virtual bool IgnoreXML {
            get { return false; }
            set { }
        }

        public virtual void SetConsiderationRange(int range)
        {
        }
        
        public virtual void SetSeparateHyphenWords(bool separate)
        {
           
        }
        
        public virtual UserDictionary userDictionary{
        	// Stays null even after either SetUserDictionary overload, since both discard their
        	// argument.
        	get { return null;}
        }
        
        public virtual string DictFilePath
        {
        	// Null means no dictionary file, and the setter ignores any path given.
        	get { return null;}
        	set {}
        }
        
         public virtual LanguageType LanguageParser {
            // Always reports English, whatever language was assigned.
            get { return LanguageType.ENGLISH; }
            set { }
        }
         
        public virtual void SetPosition(int pos)
        {
        }

        /*       GETTERS       */

        public virtual bool GetIncludeUserDictionaryInSuggestions()
        {
            return false;
        }

        public virtual bool GetIgnoreCapitalizedWords()
        {
            return false;
        }

        public virtual int GetConsiderationRange()
        {
            // Returns 0 regardless of the value passed to SetConsiderationRange.
            return 0;
        }
       

        public virtual void ChangeBadWord(String newWord)
        {
        }
        
        public virtual void IgnoreAll(String word)
        {

        }

        public virtual bool LookIntoHyphenatedText {

            get { return false;}

            set { }
        }
        
        public virtual bool CheckCompoundWords {

            get { return false; }

            set { }
        }

        public virtual bool SuggestSplitWords {

            get { return false; }

            set { }
        }

        public virtual bool IgnoreWordsWithDigits {

            // Unlike every other flag here, this one defaults to true, so words containing digits
            // count as ignored unless a derived engine overrides it.
            get { return true; }

            set { }
        }

        /* 
         * Checks whether a single word is spelled correctly.
         */
        public virtual bool LookUp(string word)
        {
            // Returning true accepts every word, so the base engine never finds a misspelling.
            return true;
        }

        public virtual void SetDictFileStream(Stream dictFileStream)
        {
        }

        public virtual bool WarnDuplicates {

            get { return false; }

            set { }
        }

        public virtual BadWord CurrentBadWord {

            get { return null; }
        }

        public virtual bool IgnoreURLsAndEmailAddresses{

            get {return false;}

            set{ }
        }
        
        public virtual bool V2Parser
        {
            get { return false; }

            set {  }
        }
        
        public virtual bool AllowMixedCase
        {
            get { return false; }

            set { }
        }

    }
}
