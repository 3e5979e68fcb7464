/*
 * Hosts an AYTEditorWithText as an Infragistics embeddable-editor provider; Editor creates the
 * editor on first request and returns that same instance afterwards.
 */
namespace Zallavio.RapidSpell
{
    using System.Windows.Forms;
    using Infragistics.Win;
    using System.ComponentModel;
    
    public class AYTTextBoxProvider : System.Windows.Forms.Control, Infragistics.Win.IProvidesEmbeddableEditor
    {
		private AYTEditorWithText embeddableEditor;
		public virtual EmbeddableEditorBase Editor
		{
            get
            {                
                if(embeddableEditor == null)
					embeddableEditor = new AYTEditorWithText();                
				return this.embeddableEditor;
            }			
		}
    }
}
