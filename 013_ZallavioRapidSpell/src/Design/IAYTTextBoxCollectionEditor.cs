/*
 * Lets a designer choose which text boxes a spell-check component uses, through a modal dialog.
 * EditValue gets the designer's editor service, gathers the IAYTTextBox controls in the
 * component's container through getAvailableIAYTTextBoxes, and moves those already in the current
 * collection from the available list to the used list. It then shows a form hosting the editor
 * control. On OK it builds a new collection from the used list; otherwise it returns the incoming
 * value.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Zallavio.RapidSpell.Design
{
	class IAYTTextBoxCollectionEditor : System.Drawing.Design.UITypeEditor
    {
        
        /// <summary>
        /// A new control is created on each EditValue call, so nothing from an earlier edit is
        /// kept.
        /// </summary>
        IAYTTextBoxCollectionEditorControl ui;

        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return false;
        }

		public IAYTTextBoxCollectionEditor() 
		{
		}
	
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider sp, object value) 
		{
			// access the editor service through the service provider.
			IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)sp.GetService(typeof(IWindowsFormsEditorService));   		
			ui = new IAYTTextBoxCollectionEditorControl();
				
			
			IAYTTextBoxCollection PW = (IAYTTextBoxCollection)value;
			
			if (context != null)
			{
				// The context instance must be a RapidSpellAsYouType; any other type makes this
				// cast throw InvalidCastException.
				RapidSpellAsYouType rswm = (RapidSpellAsYouType)context.Instance; 
				foreach (IAYTTextBox rsw in getAvailableIAYTTextBoxes(rswm))
					ui.AvailableRapidSpellWebLaunchers.Add(rsw);
			}
            if (PW != null) 
			{
				for (int i =0; i < PW.Count;i++)
				{
					ui.UsedRapidSpellWebLaunchers.Add(PW[i]);
                    // This keeps an entry out of both lists at once: if the container holds A, B
                    // and C and the value holds B, used becomes [B] and available becomes [A, C].
                    ui.AvailableRapidSpellWebLaunchers.Remove(PW[i]);
				}
			}
			Form form = new Form();
			form.Text = "RapidSpellWebLauncher Controls To Use";
			form.Size = ui.Size;
			form.Controls.Add(ui);

			IAYTTextBoxCollection newPW = new IAYTTextBoxCollection();

			//prompt the user to make a selection with the form we've created
			if (edSvc.ShowDialog(form) == DialogResult.OK)
			{
                foreach (IAYTTextBox iawt in ui.UsedRapidSpellWebLaunchers)
                  newPW.Add(iawt);
			}
			else
				newPW = (IAYTTextBoxCollection)value;
			
			form.Dispose();//get rid of our form

			return newPW;
		}

   
        private IAYTTextBox[] getAvailableIAYTTextBoxes(IComponent rswm)
        {
            
            IContainer rswmContainer = rswm.Site.Container;
            IAYTTextBox[] IAYTTBList = null;
            System.Collections.ArrayList IAYTTBArrayList = new System.Collections.ArrayList();
            if (rswmContainer.Components.Count != 0)
            {
                System.Collections.IEnumerator enumui = rswmContainer.Components.GetEnumerator();
                while (enumui.MoveNext())
                {
                    if (enumui.Current is System.Windows.Forms.Control)
                    {
                        Control c = (Control)enumui.Current;
                        if (c != null)
                        {
                            if (c is IAYTTextBox)
                            {
                                IAYTTBArrayList.Add(c);
                            }
                        }
                    }
                }
                // When the container has no components this is skipped and null is returned, not
                // an empty array.
                IAYTTBList = (IAYTTextBox[])IAYTTBArrayList.ToArray(typeof(IAYTTextBox));
            }
            return IAYTTBList;
        }
        
		/// <summary>
		/// Determine if we should use a dropdown or a form to edit the value.
		/// </summary>
		/// <returns>UITypeEditorEditStyle.DropDown if we are using the dropdown editor
		/// UITypeEditorEditStyle.Modal if we are using the form editor
		///</returns>
		public System.Drawing.Design.UITypeEditorEditStyle GetEditStyle()
		{return System.Drawing.Design.UITypeEditorEditStyle.Modal;}

		/// <summary>
		/// Modal style makes the property grid offer a button that opens EditValue.
		/// </summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context){return System.Drawing.Design.UITypeEditorEditStyle.Modal;}
	}

	
}
