/*
 * Modal designer editor for choosing which RapidSpellWebLauncher controls a RapidSpellWebMultiple
 * uses. EditValue fills the editor control with the IDs of launcher controls that are children of
 * the multiple's Parent, and moves the IDs already in the collection to the used list. It then
 * shows the control in a temporary form through IWindowsFormsEditorService. On OK it returns a new
 * collection built from the used list and points each launcher it finds at the multiple through
 * RSMultipleID. On cancel it returns the incoming value.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Web.UI;
using System.Collections;

namespace Com.Zallavio.RapidSpell.Design
{
	/// <summary>
	/// Editor for choosing the RapidSpellWebLauncher controls used by a RapidSpellWebMultiple.
	/// </summary>
	internal class RapidSpellWebLauncherCollectionEditor : UITypeEditor
	{

		public override bool GetPaintValueSupported(ITypeDescriptorContext context) 
		{
        
			return false;

		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider sp, object value)
		{
		   
		   
            IWindowsFormsEditorService edSvc =(IWindowsFormsEditorService) sp.GetService(typeof(IWindowsFormsEditorService));
            RapidSpellWebMultiple parRapidSpellWeb = null;
            
            ui = new RapidSpellWebLauncherCollectionEditorControl();
								  
            RapidSpellWebLauncherCollection RapidSpellWebLaunchers  = (RapidSpellWebLauncherCollection)value;



		    //FIRST get options from parent
            if(context!=null){
                // The cast throws if the edited instance is not a RapidSpellWebMultiple.
                parRapidSpellWeb= (RapidSpellWebMultiple)context.Instance;

                string[] available = getAvailableRapidSpellWebLaunchers(parRapidSpellWeb);
                foreach(string str in available)
                    ui.AvailableRapidSpellWebLaunchers.Add(str);
            }

            if(RapidSpellWebLaunchers != null)
            {
                for(int i=0; i<RapidSpellWebLaunchers.Count; i++)
                {
                     ui.UsedRapidSpellWebLaunchers.Add(RapidSpellWebLaunchers[i]);
                     // Each current ID is moved out of the available list so it shows on one side
                     // only; IDs with no matching sibling still land on the used side.
                     ui.AvailableRapidSpellWebLaunchers.Remove(RapidSpellWebLaunchers[i]);
                } 
            }
            ui.rebindLists();

            Form tmpForm = new Form();

            tmpForm.Text = "RapidSpellWebLauncher Controls To Use";
            tmpForm.Size = ui.Size;
            tmpForm.Controls.Add(ui);


            RapidSpellWebLauncherCollection selections = new RapidSpellWebLauncherCollection();
            // The new collection keeps the order of the used list.
            if(edSvc.ShowDialog(tmpForm) == DialogResult.OK)
            {
                RapidSpellWebLauncher cur = null;
                foreach(string key in ui.UsedRapidSpellWebLaunchers)
                {
                    selections.Add(key);

                    //to make active in Visual Studio .NET...
                    try{
                        // The multiple's Parent is searched by ID; a failing lookup is treated
                        // like a missing control, so that launcher is left unchanged.
                        if (parRapidSpellWeb!=null) cur = (RapidSpellWebLauncher)parRapidSpellWeb.Parent.FindControl(key);
                    } catch (Exception){
                      cur = null;
                    }

                    if (cur!=null) TypeDescriptor.GetProperties(cur)["RSMultipleID"].SetValue(cur,parRapidSpellWeb.ID);
                }

            }else{
                // Cancelling returns the original collection object, leaving the property as it
                // was.
                selections = (RapidSpellWebLauncherCollection)value;
            }

            tmpForm.Dispose();
            
            return selections;
		}

        /// <summary>
        /// Only direct children of the Parent are scanned, and launchers with a null or empty ID
        /// are skipped. Returns null when the Parent has no child controls, otherwise an array that
        /// may be empty.
        /// </summary>
        private string[] getAvailableRapidSpellWebLaunchers(RapidSpellWebMultiple rswm){
                        
            System.Web.UI.Control cur = rswm.Parent;
            string[] s =null;
            ArrayList tmp = new ArrayList();
            
            if (cur.Controls.Count != 0 ){
                 
                 System.Collections.IEnumerator enm = cur.Controls.GetEnumerator();
                 while(enm.MoveNext()){
                     System.Web.UI.Control c = (System.Web.UI.Control)enm.Current;
                     if (c!=null)
                     {
                         if (c is RapidSpellWebLauncher)
                         {
                             if (c.ID != null && !c.ID.Equals(""))
                             {
                                tmp.Add(c.ID);
                             }
                         }
                     }
                   }
                   s = (string[])tmp.ToArray(System.Type.GetType("System.String"));
            }
            return s;
        }

        /// <summary>
        /// Non-override overload giving the same modal answer as the override below.
        /// </summary>
        public UITypeEditorEditStyle GetEditStyle() 
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }


		/// <summary>
		/// Replaced with a fresh editor control on each EditValue call.
		/// </summary>
		private RapidSpellWebLauncherCollectionEditorControl ui = null; 	

	}
}
