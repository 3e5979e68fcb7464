using System;
using System.Xml;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

namespace Zallavio.RapidSpell.Options
{

	/// <summary>
	/// Keep track of the user's options for spell checking.
	/// </summary>
	/// <remarks>These settings are stored in isolated storage.</remarks>
	public class UserOptions
	{      
		/// <summary>
		/// Storage specifications for UserOption objects.
		/// </summary>
		/// <remarks>
		/// for instance, make sure to specify the FileSystem option when calling
		/// writer.FileName = @"c:\dir\Dict.txt" so that it knows not to 
		/// use isolated storage.
		/// </remarks>
		public enum StorageType 
		{
			/// <summary>
			/// IsolatedStorage is the default value, so a new instance reads and writes per-user,
			/// per-assembly isolated storage until StorageLocation is changed.
			/// </summary>
			IsolatedStorage, 
			FileSystem, 
			Stream
		}

		#region Options to Track

		/// <summary>
		/// True if the spell checker should check words as the user types text.
		/// False if the user must click on the "spell check" button before anything
		/// will be checked.
		/// </summary>
		private bool _CheckAsYouType;

		/// <summary>
		/// If the spell checker should offer suggestions for incorrect 
		/// spellings of words, this will record if the Suggestions should contain
		/// words from the user's custom dictionary.
		/// 
		/// Defaults to false.
		/// </summary>
		private bool _IncludeUserDictionaryInSuggestions;

		/// <summary>
		/// Keep track of whether the user wants the spell checker
		/// to ignore words with digits in themselves.
		/// </summary>
		private bool _IgnoreWordsWithDigits;
		/// <summary>
		/// Keep track of whether the user wants the spell checker
		/// to ignore words that are designated as a URL.
		/// </summary>
		private bool _IgnoreURLs;
		/// <summary>
		/// The dictionary used to spell check words and suggest corrections.
		/// </summary>
		private UserDictionary _UserDictionary;

        /// <summary>
		/// Keep track of whether the user wants the spell checker
		/// to ignore words that have capitals in the middle of them.
		/// Defaults to false.
		/// </summary>
		private bool _IgnoreCapitalized;

		/// <summary>
		/// Keep track of whether the user wants the spell checker
		/// to ignore words that have mixed case in them.
		/// </summary>
        private bool _AllowMixedCase;

		/// <summary>
		/// Keep track of whether the user wants the spell checker
		/// to ignore words that have the same case as their reference word.
		/// For example: Iphone IPHONE, iPhone
		/// Is essentially a function of !CaseSensitive, but we keep track
		/// here.
		/// Defaults to false. 
		/// </summary>
        private bool _AllowAnyCase;

		/// <summary>
		/// Keep track of whether the user would like the spell checker to
		/// make any suggestions when a spelling mistake is found.
		/// </summary>
		private bool _FindSuggestions;



		#endregion


		#region Events

		/// <summary>
		/// Whenever the settings for the spell checker are saved, 
		/// this delegate will be notified.
		/// </summary>
        public event OptionsSavedEventHandler OptionsSaved;
        public event EventHandler RecheckDocumentRequest;

        public event UserDictionaryContentChangeEventHandler UserDictionaryContentChanged;
        public event UserDictionaryDefaultChangeEventHandler UserDictionaryDefaultChanged;

        public event NeedStreamEventHandler NeedCustomStreamForLoading;
        public event NeedStreamEventHandler NeedCustomStreamForSaving;

        #endregion
        
        /// <summary>
        /// Entries keep the same strings as the saved list, so at most one of them may carry a
        /// leading "*" marking the default dictionary file.
        /// </summary>
        private List<String> _SupplementalUserDictionaryFiles = new List<String>();
        private bool _Enabled = true;
        #region Properties to Track

        public UserDictionary UserDictionary
        {
            get
            {
                return _UserDictionary;
            }
            set
            {
                _UserDictionary = value;
                // Assigning a dictionary reapplies the file list only when that list is non-empty,
                // and then reloads it, so setting the dictionary after Load still picks up the
                // loaded files.
                if (_UserDictionary != null && SupplementalUserDictionaryFiles != null && SupplementalUserDictionaryFiles.Count > 0)
                {
                    ApplySupplementalUserDictionaryFiles(defaultUserDictionaryFilePath);
                    _UserDictionary.ReloadDictionary();
                }
            }
        }

        /// <summary>
        /// Whether this UserOptions object should ever be loaded or saved.
        /// False when being used in designtime.
        /// </summary>
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }
        

        public Stream CustomStreamForLoading
        {
            get { return _CustomStreamForLoading; }
            set { _CustomStreamForLoading = value; }
        }
        

        public Stream CustomStreamForSaving
        {
            get { return _CustomStreamForSaving; }
            set { _CustomStreamForSaving = value; }
        }

        public StorageType StorageLocation
        {
            get
            {
                return _StorageLocation;
            }
            set
            {
                _StorageLocation = value;
            }
        }

		private StorageType _StorageLocation;

		private Stream _CustomStreamForSaving;
		private Stream _CustomStreamForLoading;


		/// <summary>
		/// Get the users preference on whether they want the spell checker
		/// to check words as they are typed by the user.
		/// True if the spell checker should check words as the user types text.
		/// False if the user must click on the "spell check" button before anything
		/// will be checked.
		/// </summary>
		public bool CheckAsYouType 
		{
			get {return _CheckAsYouType;}
		}

		/// <summary>
		/// True if the spell checker should offer suggestions for incorrect 
		/// spellings of words to include words from the user's custom dictionary.
		/// </summary>
		public bool IncludeUserDictionaryInSuggestions
		{
			get {return _IncludeUserDictionaryInSuggestions;}
		}

		/// <summary>
		/// True if the spell checker should ignore words with digits in them.
		/// </summary>
		public bool IgnoreWordsWithDigits
		{
			get {return _IgnoreWordsWithDigits;}
		}
		
		/// <summary>
		/// True if the spell checker should ignore words that are designated as a URL.
		/// </summary>
		public bool IgnoreURLsAndEmailAddresses
		{
			get{return _IgnoreURLs;}
		}

        /// <summary>
		/// True if the spell checker should ignore words that are capitalized.
		/// </summary>
		public bool IgnoreCapitalizedWords
		{
            get{return _IgnoreCapitalized;}
		}

		/// <summary>
		/// True if the spell checker should be able to have words that have
		/// mixed capitalization. eg: iPhone
		/// </summary>
        public bool AllowMixedCase
		{
            get{ return _AllowMixedCase;}
		}

		/// <summary>
		/// True if the spell checker should allow any capitalization to count as 
		/// correct for proper nouns. eg: Iphone IPHONE iPhone
		/// </summary>
        public bool AllowAnyCase
		{
            get{return _AllowAnyCase;}
		}

		/// <summary>
		/// True if the spell checker should make suggestions on
		/// spelling mistakes.
		/// </summary>
		public bool FindSuggestions
		{
			get{return _FindSuggestions;}
		}

		public List<string> SupplementalUserDictionaryFiles
		{
			get { return _SupplementalUserDictionaryFiles; }
		}

		#endregion

		#region Methods

		#region Methods to set options

		/// <summary>
		/// Used to change the values of the options.
		/// </summary>
		/// <param name="checkAsYouType"></param>
		/// <param name="includeUserDictionaryInSuggestions"></param>
		/// <param name="ignoreWordsWithDigits"></param>
		/// <param name="ignoreURLsAndEmailAddresses"></param>
		/// <param name="ignoreCapitalizedWords"></param>
		/// <param name="allowMixedCase"></param>
        /// <param name="allowAnyCase"></param>
		/// <param name="findSuggestions"></param>
        /// <param name="isTrackPoint"></param>
        public virtual void SetUserOptions(bool checkAsYouType, bool includeUserDictionaryInSuggestions, bool ignoreWordsWithDigits, bool ignoreURLsAndEmailAddresses, bool ignoreCapitalizedWords, bool allowMixedCase, bool allowAnyCase, bool findSuggestions, bool isTrackPoint) 
		{
			
			_CheckAsYouType = checkAsYouType;
			_IncludeUserDictionaryInSuggestions = includeUserDictionaryInSuggestions;
			_IgnoreWordsWithDigits = ignoreWordsWithDigits;
			_IgnoreURLs = ignoreURLsAndEmailAddresses;
         _IgnoreCapitalized = ignoreCapitalizedWords;
            _AllowMixedCase = allowMixedCase;
			_AllowAnyCase = allowAnyCase;
			_FindSuggestions = findSuggestions;

			// A track point snapshots the current values as the baseline for OptionsHaveChanged
			// and ChangeMaintainsCheckValidity, and clears the content-changed flag.
			if(isTrackPoint)//should be true when being called by the Load() method
			{
                originalSettings = Clone();
                userDictionaryContentChanged = false;
			}
		}

        /// <summary>
        /// The copy holds the option values and its own copy of the file list, but not the
        /// dictionary, streams, storage settings or event handlers.
        /// </summary>
        public virtual UserOptions Clone()
        {
            UserOptions userOptions = new UserOptions();
            userOptions.SetUserOptions(CheckAsYouType,   IncludeUserDictionaryInSuggestions, IgnoreWordsWithDigits, IgnoreURLsAndEmailAddresses, IgnoreCapitalizedWords, AllowMixedCase, AllowAnyCase, FindSuggestions, false);
            userOptions._SupplementalUserDictionaryFiles = new List<string>(this.SupplementalUserDictionaryFiles.ToArray());
            return userOptions;
        }

        public virtual bool OptionsHaveChanged()
		{
            // With no baseline yet (nothing loaded or saved), every state counts as changed.
            if (originalSettings == null)//assume originally empty
                return true;

			return (
				originalSettings.AllowAnyCase			!= AllowAnyCase    ||
				originalSettings.AllowMixedCase         != AllowMixedCase  ||
				originalSettings.CheckAsYouType         != CheckAsYouType  ||
				originalSettings.FindSuggestions		!= FindSuggestions ||
				originalSettings.IgnoreCapitalizedWords != IgnoreCapitalizedWords ||
				originalSettings.IgnoreURLsAndEmailAddresses != IgnoreURLsAndEmailAddresses ||
				originalSettings.IgnoreWordsWithDigits		!= IgnoreWordsWithDigits ||
				originalSettings.IncludeUserDictionaryInSuggestions != IncludeUserDictionaryInSuggestions ||
				!originalSettings.SupplementalUserDictionaryFilesEqual(this.SupplementalUserDictionaryFiles) ||
                userDictionaryContentChanged
				);
		}

        /// <summary>
        /// Equality is order-sensitive and includes any "*" prefix, so ["a","*b"] and ["*b","a"]
        /// differ, and so do ["*a"] and ["a"].
        /// </summary>
        private bool SupplementalUserDictionaryFilesEqual(List<string> supplementalUserDictionaryFiles)
        {
            if (supplementalUserDictionaryFiles.Count != SupplementalUserDictionaryFiles.Count)
                return false;
            for (int i = 0; i < SupplementalUserDictionaryFiles.Count; i++)
            {
                if (SupplementalUserDictionaryFiles[i] != supplementalUserDictionaryFiles[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// These changes will maintain valid spell check results, but we will want to
        /// update some things
        /// </summary>
        /// <returns></returns>
        public virtual bool ChangeMaintainsCheckValidity()
        {
            // CheckAsYouType is left out of the comparison, so toggling only that option still
            // counts as keeping earlier check results valid.
            if(originalSettings == null)
                return false;

            return
                originalSettings.AllowAnyCase == AllowAnyCase &&
                originalSettings.AllowMixedCase == AllowMixedCase &&
                originalSettings.FindSuggestions == FindSuggestions &&
                originalSettings.IgnoreCapitalizedWords == IgnoreCapitalizedWords &&
                originalSettings.IgnoreURLsAndEmailAddresses == IgnoreURLsAndEmailAddresses &&
                originalSettings.IgnoreWordsWithDigits == IgnoreWordsWithDigits &&
                originalSettings.IncludeUserDictionaryInSuggestions == IncludeUserDictionaryInSuggestions &&
                originalSettings.SupplementalUserDictionaryFilesEqual(this.SupplementalUserDictionaryFiles) &&
                !userDictionaryContentChanged;
        }

        public void SetDefaultUserDictionaryFile(string defaultUserDictionaryItem)
        {
            // Only a multi-file dictionary with a default already set is updated, and only when
            // the default actually changes, so repeated calls with the same file raise no event.
            if ((this.UserDictionary as MultiFileUserDictionary) != null && 
                    (this.UserDictionary as MultiFileUserDictionary).defaultUserDictionary != null &&
                    (this.UserDictionary as MultiFileUserDictionary).defaultUserDictionary.dictFile != defaultUserDictionaryItem)
            {
                (this.UserDictionary as MultiFileUserDictionary).SetDefaultUserDictionaryFile(defaultUserDictionaryItem);
                for (int i = 0; i < this.SupplementalUserDictionaryFiles.Count; i++)
                {
                    // Every entry is stripped first and then only exact matches are re-marked, so
                    // afterwards at most the matching entries carry "*". With ["*a","b"] and
                    // default "b" the list becomes ["a","*b"].
                    if (this.SupplementalUserDictionaryFiles[i].StartsWith("*"))
                        this.SupplementalUserDictionaryFiles[i] = this.SupplementalUserDictionaryFiles[i].Substring(1);//strip out the *

                    if (this.SupplementalUserDictionaryFiles[i] == defaultUserDictionaryItem)
                    {
                        this.SupplementalUserDictionaryFiles[i] = "*" + this.SupplementalUserDictionaryFiles[i];
                    }
                }

                if (UserDictionaryDefaultChanged != null)
                    UserDictionaryDefaultChanged.Invoke(this, new UserDictionaryDefaultChangeEventArgs(defaultUserDictionaryItem));
            }
        }

        /// <summary>
        /// Raises the content-changed event with a multi-file dictionary's inner dictionaries, or
        /// else with a one-item list holding the single dictionary, which may be null.
        /// </summary>
        internal void OnUserDictionaryContentChanged()
        {
            userDictionaryContentChanged = true;
            List<UserDictionary> dictList;
            if ((this.UserDictionary as MultiFileUserDictionary) != null)
                dictList = (this.UserDictionary as MultiFileUserDictionary).dictionaries;
            else
            {
                dictList = new List<UserDictionary>();
                dictList.Add(this.UserDictionary);
            }

            if (UserDictionaryContentChanged != null)
                UserDictionaryContentChanged.Invoke(this,
                    new UserDictionaryContentChangedEventArgs(dictList));
        }

        #endregion

        /// <summary>
        /// Opening the save stream truncates or recreates the settings, so closing it at once
        /// leaves an empty settings store. Load treats an empty store as no saved options.
        /// </summary>
        public void Delete()
        {
            CreateTruncatedSaveStream().Close();
        }
        
        #region Methods to persist options

		/// <summary>
		/// Load the settings from isolated storage.
		/// </summary>
		public void Load()
		{
            // A disabled instance, such as one used at design time, never touches storage.
            if (!this.Enabled)
                return;

            Stream stream;
                if(StorageLocation == StorageType.IsolatedStorage)
			{
                IsolatedStorageFile store = this.GetStore();                
                // OpenOrCreate means the first load creates an empty file instead of failing, and
                // the Length check in Load(Stream) then skips parsing.
                stream = new IsolatedStorageFileStream(settingsFileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read, store);
            } else if (StorageLocation == StorageType.FileSystem) {
                stream = new FileStream(settingsFileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read);
            }
                else
            {
                if (this.NeedCustomStreamForLoading != null)
                {
                    NeedStreamEventArgs args = new NeedStreamEventArgs();
                    this.NeedCustomStreamForLoading.Invoke(this, args);
                    if (args.RequiredStream != null)
                    {
                        this.CustomStreamForLoading = args.RequiredStream;
                    }
                }
                // In Stream mode a handler may replace the stream. Without a handler, or if it
                // supplies none, the last stream set through CustomStreamForLoading is used.
                stream = CustomStreamForLoading;                   
            }
            Load(stream);
            
		}

        public string UserOptionsFileName {
            get { return settingsFileName; }
            set { settingsFileName = value; }
        }

        /// <summary>
        /// Closing the reader in finally also closes the supplied stream. Each Settings option
        /// element must exist: a missing one throws a NullReferenceException, which is not caught
        /// here.
        /// </summary>
        public virtual void Load(Stream userOptionsStream)
        {
            XmlDocument userOptions = new XmlDocument();
            XmlTextReader reader = new XmlTextReader(userOptionsStream);
            reader.DtdProcessing = DtdProcessing.Prohibit;

            try
            {
                // stream may exist, but might be empty new file
                if (userOptionsStream.Length > 0)
                {
                    userOptions.Load(reader);

                    // Matching is case-insensitive against "TRUE", so "True" as written by Save
                    // reads back as true and any other text reads as false.
                    bool checkAsYouType = userOptions.SelectSingleNode("Settings/CheckAsYouType").InnerText.ToUpper() == "TRUE" ? true : false;
                    bool includeUserDictionaryInSuggestions = userOptions.SelectSingleNode("Settings/IncludeUserDictionaryInSuggestions").InnerText.ToUpper() == "TRUE" ? true : false;
                    bool ignoreWordsWithDigits = userOptions.SelectSingleNode("Settings/IgnoreWordsWithDigits").InnerText.ToUpper() == "TRUE" ? true : false;
                    bool ignoreURLsAndEmailAddresses = userOptions.SelectSingleNode("Settings/IgnoreURLsAndEmailAddresses").InnerText.ToUpper() == "TRUE" ? true : false;
                    bool ignoreCapitalizedWords = userOptions.SelectSingleNode("Settings/IgnoreCapitalizedWords").InnerText.ToUpper() == "TRUE" ? true : false;
                    bool allowMixedCase = userOptions.SelectSingleNode("Settings/AllowMixedCase").InnerText.ToUpper() == "TRUE" ? true : false;
                    bool allowAnyCase = userOptions.SelectSingleNode("Settings/AllowAnyCase").InnerText.ToUpper() == "TRUE" ? true : false;
                    bool findSuggestions = userOptions.SelectSingleNode("Settings/FindSuggestions").InnerText.ToUpper() == "TRUE" ? true : false;


                    XmlNode userDicts = userOptions.SelectSingleNode("Settings/UserDictionaryFileList");
                    // The list is cleared only once the file has parsed, so an empty stream keeps
                    // the current list and the current option values.
                    this.SupplementalUserDictionaryFiles.Clear();
                    this.defaultUserDictionaryFilePath = null;
                    if (userDicts != null && userDicts.InnerText.Length > 0)
                    {
                        string[] parsedFromString = userDicts.InnerText.Split('|');
                        foreach (string s in parsedFromString)
                        {
                            // The "*" stays on the stored entry, while
                            // defaultUserDictionaryFilePath holds the name without it. If several
                            // entries are marked, the last one wins.
                            if (s.StartsWith("*"))
                            {
                                this.defaultUserDictionaryFilePath = s.Substring(1);
                            }
                            this.SupplementalUserDictionaryFiles.Add(s);
                        }
                    }

                    ApplySupplementalUserDictionaryFiles(this.defaultUserDictionaryFilePath);

                    // Passing true makes the loaded values the baseline for change detection.
                    SetUserOptions(checkAsYouType, includeUserDictionaryInSuggestions, ignoreWordsWithDigits, ignoreURLsAndEmailAddresses, ignoreCapitalizedWords, allowMixedCase, allowAnyCase, findSuggestions, true);
                }
            }
            catch (XmlException)
            {
                //this happens if the xml file we wrote is empty, don't worry about it.
            }
            finally
            {
                reader.Close();
            }
        }

        private void ApplySupplementalUserDictionaryFiles(string defaultFile)
		{
            //only apply if it supports it
            if ((this.UserDictionary as MultiFileUserDictionary) != null)
            {
                (this.UserDictionary as MultiFileUserDictionary).SetFiles(this.SupplementalUserDictionaryFiles);
                (this.UserDictionary as MultiFileUserDictionary).SetDefaultUserDictionaryFile(defaultFile);
            }
		}

        private Stream CreateTruncatedSaveStream()
        {
            Stream userOptionsStream;
            //save the options to isolated storage
            if (StorageLocation == StorageType.IsolatedStorage)
            {
                IsolatedStorageFile store = this.GetStore();
                userOptionsStream = new IsolatedStorageFileStream(settingsFileName, FileMode.Create, store);
            } else if (StorageLocation == StorageType.FileSystem) {
                // Create truncates an existing file or makes a new one, so saving works before
                // any load.
                userOptionsStream = new FileStream(settingsFileName, FileMode.Create, FileAccess.Write);
            }
                else
            {
                if (this.NeedCustomStreamForSaving != null)
                {
                    NeedStreamEventArgs args = new NeedStreamEventArgs();                    
                    this.NeedCustomStreamForSaving.Invoke(this, args);
                    if (args.RequiredStream != null)
                    {
                        this.CustomStreamForSaving = args.RequiredStream;
                    }
                }
                    userOptionsStream = CustomStreamForSaving;                
            }
            return userOptionsStream;
        }

		public void Save()
		{
            Save(CreateTruncatedSaveStream());			
		}

        public delegate void UserDictionaryContentChangeEventHandler(object sender, UserDictionaryContentChangedEventArgs e);
        public delegate void UserDictionaryDefaultChangeEventHandler(object sender, UserDictionaryDefaultChangeEventArgs e);
        
        private string settingsFileName = "RapidSpell_UserSettings.xml";
        private string defaultUserDictionaryFilePath;

        /// <summary>
        /// The writer is closed in finally, which also closes the stream. An exception while
        /// writing skips the snapshot and the OptionsSaved event.
        /// </summary>
        public virtual void Save(Stream stream)
        {
            
			bool settingsChanged = false;

            XmlWriter userOptions = null;
            try
            {        
            
                // Create the new XmlDocument.
                userOptions = new XmlTextWriter(stream, System.Text.Encoding.UTF8);

            
				//create the user options file
                userOptions.WriteStartDocument(true);
                userOptions.WriteStartElement("Settings");

                userOptions.WriteElementString("CheckAsYouType", "", CheckAsYouType.ToString());
				userOptions.WriteElementString("IncludeUserDictionaryInSuggestions", "", IncludeUserDictionaryInSuggestions.ToString());
				userOptions.WriteElementString("IgnoreWordsWithDigits", "", IgnoreWordsWithDigits.ToString());
				userOptions.WriteElementString("IgnoreURLsAndEmailAddresses", "", IgnoreURLsAndEmailAddresses.ToString());
				userOptions.WriteElementString("IgnoreCapitalizedWords", "", IgnoreCapitalizedWords.ToString());
				userOptions.WriteElementString("AllowMixedCase", "", AllowMixedCase.ToString());
				userOptions.WriteElementString("AllowAnyCase", "", AllowAnyCase.ToString());
				userOptions.WriteElementString("FindSuggestions", "", FindSuggestions.ToString());
                string str = "";
                for (int i = 0; i < SupplementalUserDictionaryFiles.Count; i++)
                {                    
                    // The "*" is rebuilt from the dictionary's current default rather than from
                    // any "*" already in the list, so an entry that already holds one would be
                    // written as "**name".
                    if ((this.UserDictionary as MultiFileUserDictionary) != null &&
                        ((this.UserDictionary as MultiFileUserDictionary).defaultUserDictionary != null) &&
                             (this.UserDictionary as MultiFileUserDictionary).defaultUserDictionary.dictFile == SupplementalUserDictionaryFiles[i])
                    {
                        str += "*";
                    }
                    str += SupplementalUserDictionaryFiles[i];
                    // The separator goes between entries only. ["a","b"] with default "b" is
                    // written as "a|*b", which Load splits back on '|'.
                    if (i < SupplementalUserDictionaryFiles.Count - 1)
                        str += "|";
                }
                userOptions.WriteElementString("UserDictionaryFileList", "", str);
				
				//end the options file
				userOptions.WriteEndElement();
				userOptions.WriteEndDocument();
               

			}
            finally
            {
                if (userOptions != null)
                    userOptions.Close();
            }
			// The comparison must run before the new snapshot below replaces the baseline;
			// afterwards it would always report no change.
			settingsChanged = !(this.ChangeMaintainsCheckValidity());

			//if we've made it this far, there have been no exceptions due to
			//the Xml not loading. Take a track point of the options so we
			//can check whether the options have been changed in the future.
            originalSettings = Clone();
            userDictionaryContentChanged = false;

			//Invoke actions to take after saving, if any...
			if(OptionsSaved != null)
                OptionsSaved.Invoke(this, new OptionsSavedEventArgs(settingsChanged));
        }
        
		#endregion

		#region Getting the persisted options
        
        private IsolatedStorageFile GetStore()
        {
            // Scoped to the user and assembly, so different users or assemblies never share the
            // settings file.
            return IsolatedStorageFile.GetStore(IsolatedStorageScope.User |
                    IsolatedStorageScope.Assembly, (Type)null, (Type)null);
        }

		#endregion

		#endregion

        private UserOptions originalSettings;

        public void OnRecheckDocumentRequest(EventArgs e)
        {
            if (RecheckDocumentRequest != null)
                RecheckDocumentRequest(this, e);
        }

       
        public delegate void NeedStreamEventHandler(object sender, NeedStreamEventArgs e);

        private bool userDictionaryContentChanged = false;
    }

    public class UserDictionaryContentChangedEventArgs
    {
        List<UserDictionary> dicts;
        public UserDictionaryContentChangedEventArgs(List<UserDictionary> dicts)
        {
            this.dicts = dicts;
        }
        public List<UserDictionary> UserDictionaries
        {
            get { return dicts; }
        }
    }

    public class UserDictionaryDefaultChangeEventArgs
    {
        string defaultUserDictionaryItem;
        public UserDictionaryDefaultChangeEventArgs(string defaultUserDictionaryItem)
        {
            this.defaultUserDictionaryItem = defaultUserDictionaryItem;
        }
        public string DefaultUserDictionaryItem
        {
            get { return defaultUserDictionaryItem; }
        }
    }
    
    
}
