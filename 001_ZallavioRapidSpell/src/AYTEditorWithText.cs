/*
 * Supplies an Infragistics text editor whose edit control is an EmbeddableAYTTextBox, so cells
 * edited through it get that text box instead of the stock one. The TextBox getter creates the box
 * once and reuses it. Entering edit mode copies the current Value into the box, and
 * SetEditorValueInternal later pushes new values into it as display text. Text is always written
 * through SetTextWithoutFiringValueChangedEvent, so filling the box does not raise the box's own
 * change events; the editor raises ValueChanged itself when the stored value changes.
 */
namespace Zallavio.RapidSpell
{
    using System;
    using Infragistics.Win;
    
    public class AYTEditorWithText : Infragistics.Win.EditorWithText
    {
        private Infragistics.Win.EmbeddableTextBox t;

        private RapidSpellAsYouType rapidSpellAYT;

        public AYTEditorWithText(Infragistics.Win.EmbeddableEditorOwnerBase defaultOwner) : base(defaultOwner)
        {            
        }

        public AYTEditorWithText()
            : base()
        { }
                
        /// <summary>
        /// Created on first read and kept in t, so every later read returns the same box;
        /// SetEditorValueInternal skips the text update while t is still null.
        /// </summary>
        public override Infragistics.Win.EmbeddableTextBox TextBox
        {
            get
            {
                if(t == null)
                {
                    t = new EmbeddableAYTTextBox(this);
                    // we do not want it to appear when the editor is created.
                    // once we are going to be displayed we will move it into its correct location.
                    t.Location = new System.Drawing.Point( -10000, -10000 );
                }

                return t;
            }
        }

        public override bool SupportsAutoSizeEdit
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// The base implementation runs before the copy, so the text is filled in even when the
        /// base sets cancel; a null Value leaves whatever text the box already held.
        /// </summary>
        protected override void OnBeforeEnterEditMode(
			ref bool cancel )
		{
            // call the base implementation first
			base.OnBeforeEnterEditMode(ref cancel);

            if (this.Value != null)
                t.Text = this.Value.ToString();
		}
        /// <summary>
        /// Stores the new value, then picks the text to show: a data-filtered value, the value-list
        /// text, the value itself for free entry, or its string conversion. Throws
        /// ArgumentException outside edit mode. ValueChanged is raised only when the stored object
        /// reference differs from the old one; the early return below for a missing owner or
        /// context skips that step even though EditorValue is already updated.
        /// </summary>
        public override void SetEditorValueInternal( object newVal )
		{
			if( ! this.IsInEditMode )
			{
				throw new ArgumentException( "Can't set editor value while not in edit mode.");
			}

			object     oldVal     = this.EditorValue;
			this.EditorValue       = newVal;

			if ( t != null )
			{
                bool alreadyProcessed=false;
                object filteredVal=null;
                if ( null != this.DataFilter )
                {
                    filteredVal = base.GetDataFilteredDestinationValue( 
                        Infragistics.Win.ConversionDirection.OwnerToEditor,
                        ref alreadyProcessed,
                        this.ElementBeingEdited.Owner,
                        this.ElementBeingEdited.OwnerContext);

                }
                // With a DataFilter, the filter's converted value is shown when the filter reports
                // it handled the conversion; otherwise the box is cleared.
                if (null != this.DataFilter)
                {
                    if (alreadyProcessed)
                    {
                        ((EmbeddableAYTTextBox)t).SetTextWithoutFiringValueChangedEvent((string)filteredVal);
                    }
                    else
                    {
                        ((EmbeddableAYTTextBox)t).SetTextWithoutFiringValueChangedEvent(string.Empty);
                    }
                }
                else
                {
                    if (newVal != null)
                    {
                        EmbeddableEditorOwnerBase owner = this.ElementBeingEdited.Owner;
                        object ownerContext = this.ElementBeingEdited.OwnerContext;

                        if (null == owner || null == ownerContext)
                            return;

                        IValueList vl = owner.GetValueList(ownerContext);

                        if (null != vl)
                        {
                            // Starts from the list's current selection; GetText may move the index
                            // to the item matching newVal, and the list's selection is written
                            // back only when it moved.
                            int selectionIndex = vl.SelectedItemIndex;
                            string text = vl.GetText(newVal, ref selectionIndex);

                            if (null != text)
                            {
                                ((EmbeddableAYTTextBox)t).SetTextWithoutFiringValueChangedEvent(text);

                                if (selectionIndex != vl.SelectedItemIndex)
                                {
                                    vl.SelectedItemIndex = selectionIndex;
                                }
                            }

                            // A non-negative index is passed to the owner as the editor context
                            // for this cell.
                            if ( selectionIndex >= 0)
                            {
                                owner.SetEditorContext(ownerContext, selectionIndex);
                            }

                            // show the value itself when it is not in the list and free entry is allowed
                            if (this.ElementBeingEdited.Owner.MustSelectFromList(this.ElementBeingEdited.OwnerContext) == false
                                && selectionIndex == -1
                                && newVal is string)
                            {
                                ((EmbeddableAYTTextBox)t).SetTextWithoutFiringValueChangedEvent(newVal as string);
                            }
                        }
                        else
                        {
                            // Without a value list, the value is converted to a string by the base
                            // editor; a non-string or null result leaves the text as it was.
                            object obj = base.ValueToDataValue(newVal, typeof(string), owner, ownerContext);
                            if (null != obj && obj is string)
                            {
                                ((EmbeddableAYTTextBox)t).SetTextWithoutFiringValueChangedEvent(obj as string);
                            }
                        }
                    }
                    else
                    {
                        ((EmbeddableAYTTextBox)t).SetTextWithoutFiringValueChangedEvent(string.Empty);
                    }
                }
			}
			// Compares object references, not values.
			if( oldVal != this.EditorValue )
			{
				this.RaiseValueChangedEvent();

				// redraw the area where the element being edited is painted
				if ( this.IsInEditMode && null != this.ElementBeingEdited && null != this.ElementBeingEdited.Parent )
				{
					this.ElementBeingEdited.Parent.DirtyChildElements( false );
					this.ElementBeingEdited.Parent.VerifyChildElements( true );
				}
			}
		}
    }
}
