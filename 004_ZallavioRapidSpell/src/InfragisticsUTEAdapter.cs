/*
 * Adapts an Infragistics UltraTextEditor to the ISpellCheckableTextComponent interface, so
 * spell-checking code can read and write its text, selection and read-only state. Each interface
 * member forwards to the editor held in ultraTextEditor. Where a member checks that reference, it
 * throws InvalidOperationException when TextControl has not been set. Setting TextControl moves
 * the Enter subscription from the old editor to the new one, and each Enter is passed on as this
 * component's GotFocus event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Zallavio.RapidSpell;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// The designer attributes let the adapter be dropped on a form from the toolbox, with
	/// TextControl as its default property.
	/// </summary>
	[DefaultProperty("TextControl"), Designer("System.ComponentModel.Design.ComponentDesigner, System.Design"), ToolboxItem(true), DesignTimeVisible(true)]
	public class InfragisticsUTEAdapter : System.ComponentModel.Component, ISpellCheckableTextComponent
	{
		
		public bool ReadOnly
		{
			get
			{
				if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
				return this.ultraTextEditor.ReadOnly;
			}
		}

		public bool Enabled
		{
			get
			{
				if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
				return this.ultraTextEditor.Enabled;
			}
		}
		
		private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextEditor=null;
		[Category("Behavior"), Description("The Infragistics UltraTextEditor to be spell checked.")]
		public Infragistics.Win.UltraWinEditors.UltraTextEditor TextControl
		{
			get
			{
				return ultraTextEditor;
			}
			set
			{

				// Unsubscribing from the previous editor first means a replaced editor no longer
				// raises GotFocus on this adapter, and setting the same editor twice does not
				// subscribe twice.
				if (ultraTextEditor != null) 
					ultraTextEditor.Enter -= new EventHandler(UTEGotFocus);

				ultraTextEditor = value;

				// Assigning null leaves no subscription, and every checked member then throws
				// until a new editor is set.
				if (ultraTextEditor != null) 
					ultraTextEditor.Enter += new EventHandler(UTEGotFocus);
			}
		}


		#region ISpellCheckableTextComponent Members
		[Browsable(false),DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		public bool HideSelection
		{
			get
			{
				if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
				return this.ultraTextEditor.HideSelection;
			}
			set
			{
				if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
				this.ultraTextEditor.HideSelection = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),Browsable(false)]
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
				ultraTextEditor.Text=value;
			}
		}
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string SelectedText
        {
            get
            {
                if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
                // SelectedText and SelectionStart go through the control's Editor object, while
                // SelectionLength below reads and writes the UltraTextEditor itself.
                return ultraTextEditor.Editor.SelectedText;
            }
            set
            {
                if (ultraTextEditor == null) throw new InvalidOperationException("InfragisticsUTEAdapter.TextControl property not set to (non-null) UltraTextEditor instance (set TextControl property before starting spell check).");
                ultraTextEditor.Editor.SelectedText = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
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
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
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
	    #endregion
        [Browsable(false)]
        public void ScrollToCaret()
        {
            // Forwards straight to the editor, so the view scrolls to the current SelectionStart.
            ultraTextEditor.ScrollToCaret();
        }
		/// <summary>
		/// Holds the GotFocus subscribers; the event's custom add and remove accessors combine into
		/// it and UTEGotFocus invokes it.
		/// </summary>
		private EventHandler gotFocusHandler;

		/// <summary> 
		/// Occurs when the control inside the Infragistics.UltraTextEditor gets focus.
		/// </summary>
		public event EventHandler GotFocus {
			// MethodImplOptions.Synchronized locks the instance while a subscriber is added or
			// removed, so concurrent calls do not lose a handler.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { this.gotFocusHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { this.gotFocusHandler -= value; }
		}
		[Browsable(false)]
		public void UTEGotFocus(object sender, System.EventArgs e) {
			
			// The sender is replaced by this adapter, so subscribers see the spell-checkable
			// component rather than the Infragistics control, and the original EventArgs is passed
			// through unchanged.
			if (this.gotFocusHandler != null) this.gotFocusHandler(this, e);
		}
	}
}
