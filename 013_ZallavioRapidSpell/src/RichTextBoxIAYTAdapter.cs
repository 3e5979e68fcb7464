using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// The IAYTTextBox adapter for a RichTextBox (see TextBoxBaseIAYTAdapter.Create); the Win32
    /// helpers use rich edit messages for it.
    /// </summary>
    public class RichTextBoxIAYTAdapter : TextBoxBaseIAYTAdapter
    {
        /// <summary>
        /// The wrapped rich text box.
        /// </summary>
        internal RichTextBox rtb;

        public RichTextBoxIAYTAdapter(RichTextBox rtb, bool createCutCopyPasteReplacement)
            : base(rtb, createCutCopyPasteReplacement)
        {
            this.rtb = rtb;
        }
    }
}
