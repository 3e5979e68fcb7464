/*
 * Carries a dictionary file name and an edit kind to the presenter's add, remove and edit file
 * handlers.
 */
using System;
namespace Zallavio.RapidSpell.Options
{
    public class UserDictionaryFormEventArgs
    {
        private EditType _Edit;
        private string _File;
        public string File
        {
            get
            {
                return _File;
            }
            set {
                _File = value;
            }
        }
        public EditType Edit
        {
            get
            {
                return _Edit;
            }
            set
            {
                _Edit = value;
            }
        }
        public UserDictionaryFormEventArgs(EditType edit, String file)
        {
            this._Edit = edit;
            this._File = file;
        }

        /// <summary>
        /// Add, Remove and Edit name the requested action.
        /// </summary>
        public enum EditType { Add, Remove, Edit }
    }
}
