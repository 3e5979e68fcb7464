namespace Zallavio.RapidSpell.Design
{
    using System;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Collections;
    using System.Windows.Forms.Design;

    /// <summary>
    /// Edits a RapidSpellWebLauncherCollection in a modal dialog.
    /// </summary>
    internal class RapidSpellWebLauncherCollectionEditor : System.Drawing.Design.UITypeEditor
    {
        /// <summary>
        /// Gets a value indicating if an editor displays graphical elements.
        /// </summary>
        /// <param name="context">Context of a given object.</param>
        /// <returns>True or false.</returns> 
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
        RapidSpellWebLauncherCollectionEditorControl ui = null;

        /// <summary>
        /// Edits the RapidSpellWebLauncherCollection value.
        /// </summary>
        /// <param name="context">Context of a collection object.</param>
        /// <param name="sp">Service provider supplying the editor service.</param>
        /// <param name="value">The collection being edited.</param>
        /// <returns>Edited RapidSpellWebLauncherCollection value.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider sp, object value)
        {
            // The editor service is taken as present; a provider without it makes the dialog call
            // below fail.
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)sp.GetService(typeof(IWindowsFormsEditorService));
            RapidSpellWebMultiple rswm = null;

            // A fresh list control per edit, so nothing chosen in an earlier edit carries over.
            ui = new RapidSpellWebLauncherCollectionEditorControl();
            RapidSpellWebLauncherCollection collLaunchers = (RapidSpellWebLauncherCollection)value;
			
			
            // Without a context the available list stays empty and only IDs typed by hand can be
            // added.
            if (context != null)
            {
				rswm =(RapidSpellWebMultiple) context.Instance;
                // A control whose parent has no child controls yields null here, and foreach over
                // null throws.
                foreach (string launcherId in getAvailableRapidSpellWebLaunchers(rswm))
                {
                    string strLauncherID=launcherId;
                    ui.AvailableRapidSpellWebLaunchers.Add(strLauncherID);
                }
            }

			// Already chosen IDs are taken out of the available list so one ID cannot be listed on
			// both sides.
			if (collLaunchers != null)
			{
				for (int i=0;i<collLaunchers.Count;i++)
				{
					ui.UsedRapidSpellWebLaunchers.Add(collLaunchers[i]);
					ui.AvailableRapidSpellWebLaunchers.Remove(collLaunchers[i]);
				}
			}
            
            Form frmForm = new Form();
            frmForm.Text = "RapidSpellWebLauncher/RapidSpellWInline Controls To Use";
            frmForm.Size = new System.Drawing.Size(456, 272);
			frmForm.MinimumSize = new System.Drawing.Size(456, 272);
            frmForm.ControlBox = false;
            frmForm.Controls.Add(ui);
            // Fill docking lets the list boxes and buttons follow the form when it is resized past
            // its minimum size.
            ui.Dock = DockStyle.Fill; //very important - DOCK

            // Binding happens only after both lists are filled, so each list box shows the final
            // contents.
            ui.rebindLists();

            RapidSpellWebLauncherCollection newLaunchers = new RapidSpellWebLauncherCollection();
            // On OK the result is rebuilt from the used list in its shown order, and that order is
            // the order the launchers run in.
            if (edSvc.ShowDialog(frmForm) == DialogResult.OK) //if user clicked OK
            {
				System.Web.UI.Control ctnr=null;
                foreach(object item in ui.UsedRapidSpellWebLaunchers) 
                {
                    string strLauncherID=(string)item;
                    newLaunchers.Add(strLauncherID);


					// A failed lookup counts as not found, so one bad ID does not stop the rest.
					try
					{
						if (rswm!=null)
						ctnr=rswm.Parent.FindControl(strLauncherID);
					}
					catch (Exception ex)
					{
						ctnr=null;
					}
                    

					try
					{
						// A launcher itself gets this multiple control's ID; anything else is
						// searched for launchers inside it.
						if (ctnr!=null && (ctnr is RapidSpellWebLauncher || ctnr is RapidSpellWInline)) 
								// Set the RSMultipleID	Property
								TypeDescriptor.GetProperties(ctnr)["RSMultipleID"].SetValue(ctnr, rswm.ID);
						else
						{
							System.Collections.ArrayList foundCtnrs = RapidSpellWebLauncherCollection.FindAllLaunchers(ctnr);
							if (foundCtnrs != null)
							{
								 foreach (System.Web.UI.Control foundCtnr in foundCtnrs)
								 {
									// Set the RSMultipleID Property
									TypeDescriptor.GetProperties(foundCtnr)["RSMultipleID"].SetValue(foundCtnr, rswm.ID);;
								 }
							}
							// When nothing is found the page author is told to set RSMultipleID by
							// hand; with no control found, ctnr is null, so ctnr.ID throws and the
							// catch below drops the message.
							if (foundCtnrs==null || foundCtnrs.Count==0)
							{
								System.Windows.Forms.MessageBox.Show("No RapidSpell controls could be found automatically inside the control '" + ctnr.ID + "' - please manually set the RSMultipleID property of the contained RapidSpellWebLauncher / RapidSpellWInline controls to '" + rswm.ID + "'");
							}

						}
					}
					catch (Exception ex)
					{
						ctnr=null;
					}
                    
                }
            }
            else
            {
                // Cancel returns the incoming value, so the property is left as it was.
                newLaunchers = (RapidSpellWebLauncherCollection)value;
            }
          
            frmForm.Dispose();
            return newLaunchers;
        }


		
		/// <summary>
		/// Gets the IDs of the RapidSpellWebLaunchers, RapidSpellWInlines and supported containers found in the 
		/// parent of a RapidSpellWebMultiple control. 
		/// </summary>
		/// <param name="rswm"></param>
		private string[] getAvailableRapidSpellWebLaunchers(RapidSpellWebMultiple rswm)
		{
			// Only direct children of the parent are listed; launchers nested deeper can only be
			// entered by hand.
			System.Web.UI.Control thisControlsParent=rswm.Parent;

				string[] returnString = null;
				System.Collections.ArrayList acReturn = new System.Collections.ArrayList();
				//if there are any controls to iterate through
				if (thisControlsParent.Controls.Count!=0)
				{
					IEnumerator controlEnumerator = thisControlsParent.Controls.GetEnumerator();
	
					while (controlEnumerator.MoveNext())
					{
						System.Web.UI.Control currentControl = (System.Web.UI.Control)controlEnumerator.Current;
						if (currentControl!=null) //dont want null elements
							if (currentControl is RapidSpellWebLauncher && currentControl.ID!=null && !currentControl.ID.Equals(""))//dont wnat any RapidSpellWebLaunchers without an ID
								acReturn.Add(currentControl.ID);
							// This check stands outside the null guard above, so a null child
							// would throw on its ID.
							if (currentControl is RapidSpellWInline && currentControl.ID!=null && !currentControl.ID.Equals(""))//dont wnat any RapidSpellWInline without an ID
								acReturn.Add(currentControl.ID);
						// A supported container is offered by its own ID; its launchers are found
						// when the dialog closes.
						if (RapidSpellWebLauncherCollection.IsSupportedContainer(currentControl) && currentControl.ID!=null && !currentControl.ID.Equals(""))
							acReturn.Add(currentControl.ID);
					}
					// Null stays the result when the parent has no children, and the caller's
					// foreach throws on it.
					object[] returnObject = (object[])acReturn.ToArray(System.Type.GetType("System.String"));
					returnString = (string[])returnObject; // the idea behind this long winded mess is to avoid an extra listmember for every null enumerator
				}

                return returnString;
		}


        /// <summary>
        /// Gets a collection editor style - model for RapidSpell (which opens another form for editing).
        /// </summary>
        /// <returns>A modal RapidSpellWebLauncherCollection editor style.</returns> 
        public UITypeEditorEditStyle GetEditStyle()
        {
            // Not an override, so the designer never calls it; the override below is the one used.
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Gets a collection editor style - model for RapidSpell (which opens another form for editing).
        /// </summary>
        /// <param name="context"></param>
        /// <returns>A modal RapidSpellWebLauncherCollection editor style.</returns> 
        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

    }
}
