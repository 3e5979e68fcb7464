/*
 * Combines several UserDictionary members into one user dictionary: reads merge the words of every
 * member, while adding, removing and saving go to one default member. The default starts as the
 * first entry, and RemoveFile, SetFiles and SetDefaultUserDictionaryFile can move it. ListChanged
 * events from each member are re-raised by this object, and changes to the file set raise a
 * ContentReload event so listeners can refresh. Members are matched by exact comparison of their
 * dictFile string.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Zallavio.RapidSpell
{
    public class MultiFileUserDictionary : UserDictionary
    {
        //used to add to if multiple (first one loaded)
        internal UserDictionary defaultUserDictionary = null;

        /// <summary>
        /// Members in load order; SetFiles never removes index 0, so the first loaded member stays
        /// in place.
        /// </summary>
        internal List<UserDictionary> dictionaries;

        public MultiFileUserDictionary(List<UserDictionary> dictionaries)
        {
            this.dictionaries = dictionaries;
            if (dictionaries != null && dictionaries.Count > 0)
            {
                // The first member becomes the write target until another default is chosen.
                defaultUserDictionary = dictionaries[0];
            }
            for (int i = 0; i < dictionaries.Count; i++)
            {
                // Each member is subscribed so its own changes reach this object's listeners
                // through the bubbling handler.
                dictionaries[i].ListChanged += MultiFileUserDictionary_ListChanged;
            }
        }

        public List<string> GetFileNames()
        {
            List<string> filenames = new List<string>();
            for (int i = 0; i < dictionaries.Count; i++)
            {
                filenames.Add(dictionaries[i].dictFile);
            }
            return filenames;
        }

        private void MultiFileUserDictionary_ListChanged(object s, ListChangedEventArgs e)
        {
            OnListChanged(s, e);//bubble
            
        }

        public override bool AddWord(String word)
        {
            // A cleared default falls back to the first member; with no members at all, nothing is
            // added and false is returned.
            if (defaultUserDictionary == null && dictionaries.Count > 0)
            {
                defaultUserDictionary = dictionaries[0];
            }
            if (defaultUserDictionary == null)
            {
                return false;
            }
            else
            {
                return defaultUserDictionary.AddWord(word);
            }
        }

        public override bool IsValid()
        {
            return defaultUserDictionary != null && defaultUserDictionary.IsValid();
        }

        public override int ReadAll(ArrayList list)
        {
            // One scratch list is reused and cleared for each member, so a member's words are
            // never appended twice.
            ArrayList dictlist = new ArrayList();
            for (int i = 0; i < dictionaries.Count; i++)
            {
                dictlist.Clear();
                dictionaries[i].ReadAll(dictlist);
                for (int j = 0; j < dictlist.Count; j++)
                {
                    // The caller's list is not cleared and duplicates are not removed. For
                    // example, an empty list plus members holding {b, a} and {a} ends as a, a, b,
                    // and 3 is returned.
                    list.Add(dictlist[j]);
                }
            }
            list.Sort();
            return list.Count;
        }

        public override bool ReloadDictionary()
        {
            bool success = true;
            for (int i = 0; i < dictionaries.Count; i++)
            {
                // The non-short-circuit &= still runs ReadDict on every member after a failure,
                // and the result is true only if all of them succeed.
                success &= dictionaries[i].ReadDict();
            }
            return success;
        }

        public override bool RemoveWord(String word)
        {
            if (defaultUserDictionary == null && dictionaries.Count > 0)
            {
                defaultUserDictionary = dictionaries[0];
            }
            if (defaultUserDictionary == null)
            {
                return false;
            }
            else
            {
                return defaultUserDictionary.RemoveWord(word);
            }
        }

        public override void SaveList(ArrayList newList)
        {
            if (defaultUserDictionary != null)
            {
               defaultUserDictionary.SaveList(newList);
            }
        }

        public virtual UserDictionary AddFile(string file)
        {
            UserDictionary userDictionary = new UserDictionary(file);
            dictionaries.Add(userDictionary);
            userDictionary.ListChanged += MultiFileUserDictionary_ListChanged;
            // Every member is re-read, not only the new one, and the reload result is discarded.
            ReloadDictionary();
            return userDictionary;
        }

        public virtual void RemoveFile(string file)
        {
            for(int i =0; i < dictionaries.Count; i++)
            {
                if (dictionaries[i].dictFile == file)
                {
                    if (dictionaries[i] == defaultUserDictionary)
                    {
                        defaultUserDictionary = null;
                    }
                    dictionaries.RemoveAt(i);
                    // After the default is removed, the new first member takes over if any remain.
                    if (defaultUserDictionary == null && dictionaries.Count > 0)
                    {
                        defaultUserDictionary = dictionaries[0];
                    }
                    // Only the first member with a matching name is removed.
                    break;
                }
            }
            // The reload event is raised even when no member matched the name.
            OnListChanged(new ListChangedEventArgs(ListChangedEventArgs.ListChangeOperation.ContentReload, null));
        }

        public virtual void SetFiles(List<string> supplementalUserDictionaryFiles)
        {
            //remove dictionaries not in the supplemental list (ignoring * for default)
            for(int i =1; i < dictionaries.Count; i++)//dont touch 1st position, it is default and always there
            {
                // A member is kept if its name appears either plain or with a leading star.
                if (!supplementalUserDictionaryFiles.Contains(dictionaries[i].dictFile) && 
                    !supplementalUserDictionaryFiles.Contains("*" + dictionaries[i].dictFile))
                {
                    if (dictionaries[i] == defaultUserDictionary)
                    {
                        defaultUserDictionary = dictionaries[0];
                    }
                    // The post-decrement offsets the shift after RemoveAt, so the element that
                    // moves into slot i is still checked.
                    dictionaries.RemoveAt(i--);
                }
            }
            
            //add any not currently in list
            foreach (string file in supplementalUserDictionaryFiles)
            {
                string fileName = file;
                // A leading star marks the requested default and is stripped before matching. For
                // example, "*team.dic" is matched as "team.dic", and that member becomes the
                // default.
                bool isStarred = file.StartsWith("*");
                if (isStarred)
                {
                    fileName = file.Substring(1);
                }

                //check if already in the list
                bool found = false;
                for (int i = 0; i < dictionaries.Count; i++)
                {
                    if (dictionaries[i].dictFile == fileName) 
                    {
                        found = true;
                        if (isStarred)
                        {
                            // Each starred entry overwrites the default, so when several are
                            // starred, the last one in the list wins.
                            defaultUserDictionary = dictionaries[i];
                        }
                        break;
                    }
                }
                //if not currently in list, add it (with filename with *'s removed)
                if (!found)
                {
                    UserDictionary userDictionary = new UserDictionary(fileName);
                    dictionaries.Add(userDictionary);
                    userDictionary.ListChanged += MultiFileUserDictionary_ListChanged;
                    if (isStarred)
                    {
                        defaultUserDictionary = userDictionary;
                    }
                }
            }
            OnListChanged(new ListChangedEventArgs(ListChangedEventArgs.ListChangeOperation.ContentReload, null));
        }

        public UserDictionary GetUserDictionary(string file)
        {
            for (int i =0; i < dictionaries.Count; i++)
            {
                // Returns the first member whose name matches exactly, or null if none does.
                if (dictionaries[i].dictFile == file)
                {
                    return dictionaries[i];
                }
            }
            return null;
        }

        //set the default user dictionary file, if not currently in the multi-dictionary, the first one is used
        public void SetDefaultUserDictionaryFile(string defaultUserDictionaryFileName)
        {
            defaultUserDictionary = null;
            // There is no break here, so if two members share a name, the later one becomes the
            // default.
            for(int i =0; i < dictionaries.Count; i++)
            {
                if (dictionaries[i].dictFile == defaultUserDictionaryFileName)
                {
                    defaultUserDictionary = dictionaries[i];
                }
            }
            if (defaultUserDictionary == null)
            {
                // An unmatched name falls back to the first member.
                defaultUserDictionary = dictionaries[0];
            }
        }
    }
}
