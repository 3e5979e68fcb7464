using System;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// This must be implemented by a text control that is to be spell checked
    /// </summary>
    public interface ISpellCheckableTextComponent
    {
        /// <summary>
        /// Hide the highlighted selection of the text
        /// </summary>
        bool HideSelection { get; set; }

        

        /// <summary>
        /// Text contained in the text component
        /// </summary>
        string Text { get; set; }

        
       
       

     

        /// <summary>
        /// Location of the cursor
        /// </summary>
        int SelectionStart { get; set; }

        /// <summary>
        /// Length of the text selection
        /// </summary>

        int SelectionLength { get; set; }


        string SelectedText { get; set; }

        void ScrollToCaret();
        event EventHandler GotFocus;
        event EventHandler Disposed;
        bool Enabled { get; }
        bool ReadOnly { get; }
    }
    
}
