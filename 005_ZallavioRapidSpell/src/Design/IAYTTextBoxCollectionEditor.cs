/*
 * Provides design-time support for a RapidSpellAsYouType property that holds an
 * IAYTTextBoxCollection. The editor gathers the IAYTTextBox controls in the component's design
 * container and splits them into two lists on an IAYTTextBoxCollectionEditorControl: used (already
 * in the collection) and available. It shows that control in a modal form and, on OK, builds a
 * collection from the used list. The converter turns comma-separated strings into collections. It
 * also produces an InstanceDescriptor that calls the collection's string constructor with its
 * ToString output, which lets the designer write the value into generated code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Collections;
using System.Drawing.Design;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace Zallavio.RapidSpell.Design
{
    internal class IAYTTextBoxCollectionEditor : UITypeEditor
    {
        /// <summary>
        /// Recreated on every EditValue call, so no list state carries over from one opening of the
        /// dialog to the next.
        /// </summary>
        private IAYTTextBoxCollectionEditorControl ui = null;
        
        public IAYTTextBoxCollectionEditor() : base()
        {
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider sp, object value)
        {
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)sp.GetService(typeof(IWindowsFormsEditorService));
            ui = new IAYTTextBoxCollectionEditorControl();
            IAYTTextBoxCollection collection = (IAYTTextBoxCollection)value;

            // context.Instance is cast to RapidSpellAsYouType, so this editor works only on a
            // property of that component; any other instance type throws InvalidCastException.
            if (context != null)
            {
                RapidSpellAsYouType rswm = (RapidSpellAsYouType)context.Instance;
                foreach (Zallavio.RapidSpell.IAYTTextBox l in getAvailableIAYTTextBoxes(rswm))
                    ui.AvailableRapidSpellWebLaunchers.Add(l);
            }

            if (collection != null)
            {
                // Each item already in the collection moves from the available list to the used
                // list, so a text box shows in only one list when the dialog opens.
                for (int i = 0; i < collection.Count; i++)
                {
                    ui.UsedRapidSpellWebLaunchers.Add(collection[i]);
                    ui.AvailableRapidSpellWebLaunchers.Remove(collection[i]);
                }
            }

            Form dlg = new Form();
            dlg.Text = "RapidSpellWebLauncher Controls To Use";
            dlg.Size = ui.Size;
            dlg.Controls.Add(ui);

            // On OK a new collection holds the used list in its dialog order; on Cancel the
            // original value object is returned untouched.
            IAYTTextBoxCollection newValue = new IAYTTextBoxCollection();
            if (editorService.ShowDialog(dlg) == DialogResult.OK)
            {
                foreach (Zallavio.RapidSpell.IAYTTextBox l in ui.UsedRapidSpellWebLaunchers)
                    newValue.Add(l);
            }
            else //Cancel
            {
                newValue = (IAYTTextBoxCollection)value;
            }
            dlg.Dispose();
            return newValue;
        }

        /// <summary>
        /// Walks every component in the given component's design container and keeps those that are
        /// Controls and also IAYTTextBox instances. Returns them as a typed array, or null when the
        /// container holds no components.
        /// </summary>
        private IAYTTextBox[] getAvailableIAYTTextBoxes(System.ComponentModel.Component rswm)
        {
            System.ComponentModel.IContainer designContainer = rswm.Container;
            IAYTTextBox[] rswl = null;
            Control tempIAYT;

            ArrayList al = new ArrayList();

            if (designContainer.Components.Count != 0)
            {
                IEnumerator myEnumerator = designContainer.Components.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    if (myEnumerator.Current is Control)
                    {
                        tempIAYT = (Control) myEnumerator.Current;
                        if (tempIAYT != null)
                            if (tempIAYT is IAYTTextBox)
                                al.Add(tempIAYT);
                    }
                }
                // ArrayList.ToArray(Type) creates an array of the given element type, which is
                // what allows the cast to IAYTTextBox[].
                rswl = (IAYTTextBox[])al.ToArray(System.Type.GetType("Zallavio.RapidSpell.IAYTTextBox"));
            }
            return rswl;
        }

        /// <summary>
        /// Returns the same Modal style as the override below; Modal makes the property grid show
        /// an ellipsis button that opens EditValue.
        /// </summary>
        public UITypeEditorEditStyle GetEditStyle()
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }

    internal class IAYTTextBoxCollectionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Splits on commas with no trimming, so "a, b" yields the entries "a" and " b"; each piece
        /// is added as a string, not as a control. A non-string value gives null, and any exception
        /// is rethrown through GetConvertFromException with the input text prepended to the
        /// message.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null) return String.Empty;
            else
            {

                try
                {
                    if (value.GetType() == typeof(string))
                    {
                        string[] ss = ((string)value).Split(',');
                        IAYTTextBoxCollection results = new IAYTTextBoxCollection();
                        for (int i = 0; i < ss.Length; i++)
                            results.Add(ss[i]);

                        return results;
                    }
                    return null;
                }
                catch (Exception e) { throw base.GetConvertFromException((value as string) + e.Message); }
            }
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type targetType)
        {
            if (targetType == typeof(string) || targetType == typeof(InstanceDescriptor))
                return true;
            else
                return base.CanConvertTo(context, targetType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type targetType)
        {
            if (targetType == typeof(string))
            {
                string retval = "";
                IAYTTextBoxCollection mlmc = null;

                return retval;
            }
            else if (targetType == typeof(InstanceDescriptor))
            {
                System.ComponentModel.Design.Serialization.InstanceDescriptor retval = null;

                // Looks up the public IAYTTextBoxCollection(string) constructor. The descriptor
                // passes the comma-joined ToString, so designer code recreates the value as new
                // IAYTTextBoxCollection("a,b"). If no such constructor is found, the descriptor
                // returned is null.
                System.Reflection.ConstructorInfo ci = typeof(IAYTTextBoxCollection).GetConstructor(new Type[] { typeof(string) });
                IAYTTextBoxCollection filt = (IAYTTextBoxCollection)value;

                if (ci != null)
                    retval = new InstanceDescriptor(ci, new object[] { filt.ToString() });

                return retval;
            }
            else
                return base.ConvertTo(context, culture, value, targetType);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// Both branches return false, so the property grid offers no drop-down list of standard
        /// values.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            if (context.Instance is IComponent)
                return false;
            else
                return false;
        }

    }
}
