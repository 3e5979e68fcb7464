using System;
using System.Windows.Forms;



   namespace Zallavio.RapidSpell.Grid
   {
       /// <summary>
	   /// Defines a <see cref="DataGridViewTextBoxColumn"/> for use by a <see cref="AYTDataGridViewTextBoxCell"/>.
	   /// Use this column instead of a regular <see cref="DataGridViewTextBoxColumn"/> 
       /// so that you can use a <see cref="RapidSpellAsYouType"/> component with this grid.
	   /// </summary>
       public class AYTDataGridViewTextBoxColumn: System.Windows.Forms.DataGridViewTextBoxColumn
       {
           /// <summary>
           /// Initialize a new <see cref="AYTDataGridViewTextBoxColumn"/>
           /// </summary>
           public AYTDataGridViewTextBoxColumn()
           {
               this.CellTemplate = new AYTDataGridViewTextBoxCell();
           }

           /// <summary>
           /// Gets the type of the cell template.
           /// </summary>
           public override System.Windows.Forms.DataGridViewCell CellTemplate
           {
               get
               {
                   return base.CellTemplate;
               } 
               set
               {
                   // The check accepts only a template whose type is AYTDataGridViewTextBoxCell
                   // itself or one of its base types, so subclasses of AYTDataGridViewTextBoxCell
                   // are rejected.
                   if (value != null &&
                        ! value.GetType().IsAssignableFrom(typeof(AYTDataGridViewTextBoxCell)))
                   {
                       throw new System.InvalidCastException("Must be a AYTDataGridViewTextBoxCell");
                   }
                   base.CellTemplate = value;
               }
           }
       }

       /// <summary>
       /// Defines an editable text box cell that supports the As-You-Type spell check.
       /// </summary>
       public class AYTDataGridViewTextBoxCell : System.Windows.Forms.DataGridViewTextBoxCell
       {
           /// <summary>
           /// Initializes a new instance of the <see cref="AYTDataGridViewTextBoxCell"/> class.
           /// </summary>
           public AYTDataGridViewTextBoxCell()
           {
           }

           /// <summary>
           /// This is called when grid enters edit mode. Allows applications to control data display of editing
           /// control based on state of underlying cell
           /// </summary>
           /// <param name="rowIndex"></param>
           /// <param name="initialFormattedValue"></param>
           /// <param name="dataGridViewCellStyle"></param>
           public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle)
           {
               base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

               // Set the text of the editing control as the value of the underlying cell.
               AYTTextEditingControl c = this.DataGridView.EditingControl as AYTTextEditingControl;
               // Only string values reach the editor. Any other value, or null, leaves the editor
               // text empty.
               c.Text = this.Value as string;
           }

           /// <summary>
           /// Returns the type of this cell's editing control.
           /// </summary>
           public override System.Type EditType
           {
               get
               {
                   // The grid creates and reuses an editing control of this type, which is what
                   // gives the cell spell checking.
                   return typeof(AYTTextEditingControl);
               }
           }

           /// <summary>
           /// Gets the value type of the type of this cell.   Used to verify the type of value being passed in
           /// either through the UI or the programmatic interface to this cell.
           /// </summary>
           public override System.Type ValueType
           {
               get
               {
                   // Values are kept as strings, so the grid converts input to and from text
                   // through this type.
                   return typeof(string);
               }
           }

           /// <summary>
           /// The default value that is returned for the cell in a new row for unbound views.
           /// 
           /// In the case of <see cref="AYTDataGridViewTextBoxCell"/>, that is simply the empty string.
           /// </summary>
           public override object DefaultNewRowValue
           {
               get
               {
                   // Use the empty string.
                   return "";
               }
           }
       }

   }
