#if !SILVERLIGHT
using System.ComponentModel;
using System.Drawing.Drawing2D;

using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Security.Permissions;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win;

namespace Zallavio.RapidSpell
{
    [DefaultProperty("TextControl"), 
	Designer("System.ComponentModel.Design.ComponentDesigner, System.Design"),
    ToolboxItem(true),
	DesignTimeVisible(true)]
	public class InfragisticsUTEAdapter : System.ComponentModel.Component, ISpellCheckableTextComponent
	{
	  private UltraTextEditor ultraTextEditor = null;

      public InfragisticsUTEAdapter()
		{
		}

      public bool ReadOnly
      {
          get
          {
              if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
              return ultraTextEditor.ReadOnly;
          }
      }

      public bool Enabled
      {
          get
          {
              if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
              return ultraTextEditor.Enabled;
          }
      }

      [Category("Behavior")]
      [Description("The Infragistics UltraTextEditor to be spell checked.")]
      public UltraTextEditor TextControl
      {
          get
          {
              return ultraTextEditor;
          }
          set
          {
              if(ultraTextEditor!=null)
                  ultraTextEditor.Enter -= new System.EventHandler(this.UTEGotFocus);

              ultraTextEditor = value;

              if (ultraTextEditor != null)
                  ultraTextEditor.Enter += new System.EventHandler(this.UTEGotFocus);
              
          }
      }
		
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),Browsable(false)]		
      public bool HideSelection 
      {
          get 
          {
              if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
               return ultraTextEditor.HideSelection;
             }
          set {
              if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
               ultraTextEditor.HideSelection = value;
             }
      }
		
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string Text 
      {
          get 
          {

              if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
              return ultraTextEditor.Text;
          }
          set 
          {
              if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
              ultraTextEditor.Text = value;
          }
      }
		
      [Browsable(false)]		
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public string SelectedText 
      {
          get 
          {
              if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
              return ultraTextEditor.Editor.SelectedText;
          }
          set 
          {
              if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
              ultraTextEditor.Editor.SelectedText = value;
          }
      }
		
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),Browsable(false)]
      public int SelectionStart 
      {
          get 
          {
              if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
              return ultraTextEditor.Editor.SelectionStart;
          }
          set 
          {
              if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
              ultraTextEditor.Editor.SelectionStart = value;
          }
      }
		
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),Browsable(false)]
      public int SelectionLength 
      {
          get 
          {
              if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
              return ultraTextEditor.SelectionLength;
          }
          set 
          {
              if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
              ultraTextEditor.SelectionLength = value;
          }
      }
		
     
      [Browsable(false)]		
      public void ScrollToCaret()
      {
         ultraTextEditor.ScrollToCaret();
      }


		public event System.EventHandler GotFocus;


      [Browsable(false)]		
      public void UTEGotFocus(object sender, EventArgs e)
        {
            if(this.GotFocus != null)
             this.GotFocus(this, e);
        }

	}
}
#endif
