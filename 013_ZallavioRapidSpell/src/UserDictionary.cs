using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// A user dictionary: a plain text file holding one word a line (UTF-8). The file is created
    /// when it does not exist.
    /// </summary>
    public class UserDictionary
    {
        /// <summary>
        /// The file this dictionary reads and writes, null for none.
        /// </summary>
        internal string dictFile;

        private ArrayList words = new ArrayList();
        private bool valid;

        /// <summary>
        /// Raised when words are added, removed or reloaded.
        /// </summary>
        public event ListChangedEventHandler ListChanged;

        /// <summary>
        /// A user dictionary with no file; it is not valid and holds no words.
        /// </summary>
        public UserDictionary()
        {
        }

        /// <summary>
        /// A user dictionary reading and writing file, which is created when missing.
        /// </summary>
        public UserDictionary(string file)
        {
            dictFile = file;
            ReadDict();
        }

        /// <summary>
        /// Reads the words from the file, creating it when missing. Returns whether that worked.
        /// </summary>
        public virtual bool ReadDict()
        {
            valid = false;
            words.Clear();
            if (dictFile == null)
                return false;
            try
            {
                if (!File.Exists(dictFile))
                    File.WriteAllText(dictFile, "", Encoding.UTF8);
                foreach (string line in File.ReadAllLines(dictFile, Encoding.UTF8))
                {
                    string word = line.Trim();
                    if (word.Length > 0 && !words.Contains(word))
                        words.Add(word);
                }
                valid = true;
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return valid;
        }

        /// <summary>
        /// Whether the file could be read and written.
        /// </summary>
        public virtual bool IsValid()
        {
            return valid;
        }

        /// <summary>
        /// Adds the words to list and returns how many words the dictionary holds.
        /// </summary>
        public virtual int ReadAll(ArrayList list)
        {
            list.AddRange(words);
            return words.Count;
        }

        /// <summary>
        /// Adds word to the dictionary and its file. Returns false when the dictionary is not
        /// valid or already holds the word.
        /// </summary>
        public virtual bool AddWord(String word)
        {
            if (!valid || word == null || word.Length == 0 || words.Contains(word))
                return false;
            try
            {
                File.AppendAllText(dictFile, word + Environment.NewLine, Encoding.UTF8);
            }
            catch (IOException)
            {
                return false;
            }
            words.Add(word);
            OnListChanged(new ListChangedEventArgs(ListChangedEventArgs.ListChangeOperation.Add, word));
            return true;
        }

        /// <summary>
        /// Removes word from the dictionary and its file. Returns false when it was not there.
        /// </summary>
        public virtual bool RemoveWord(String word)
        {
            if (!valid || !words.Contains(word))
                return false;
            words.Remove(word);
            WriteDict();
            OnListChanged(new ListChangedEventArgs(ListChangedEventArgs.ListChangeOperation.Remove, word));
            return true;
        }

        /// <summary>
        /// Replaces the words with those in newList and writes the file.
        /// </summary>
        public virtual void SaveList(ArrayList newList)
        {
            if (!valid)
                return;
            words.Clear();
            foreach (object o in newList)
            {
                string word = o.ToString().Trim();
                if (word.Length > 0 && !words.Contains(word))
                    words.Add(word);
            }
            WriteDict();
            OnListChanged(new ListChangedEventArgs(ListChangedEventArgs.ListChangeOperation.ContentReload, null));
        }

        /// <summary>
        /// Reads the file again. Returns whether that worked.
        /// </summary>
        public virtual bool ReloadDictionary()
        {
            bool result = ReadDict();
            OnListChanged(new ListChangedEventArgs(ListChangedEventArgs.ListChangeOperation.ContentReload, null));
            return result;
        }

        private void WriteDict()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string word in words)
                sb.Append(word).Append(Environment.NewLine);
            File.WriteAllText(dictFile, sb.ToString(), Encoding.UTF8);
        }

        protected virtual void OnListChanged(ListChangedEventArgs e)
        {
            OnListChanged(this, e);
        }

        protected virtual void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (ListChanged != null)
                ListChanged(sender, e);
        }
    }
}
