/*
 * Connects an UltraGrid to a RapidSpellAsYouType: each time a cell enters edit mode, the spell
 * checker's TextComponent is pointed at the cell editor's text box when that editor is an
 * AYTEditorWithText.
 */
namespace Zallavio.RapidSpell
{
    using System;

    public class RapidSpellInfragisticsAYTAdapter
    {
        private Infragistics.Win.UltraWinGrid.UltraGrid ultraGrid;
        private RapidSpellAsYouType     rapidSpellAYT;
       
        public RapidSpellInfragisticsAYTAdapter(Infragistics.Win.UltraWinGrid.UltraGrid ultraGrid, RapidSpellAsYouType rapidSpellAsYouType)
        {
            this.ultraGrid = ultraGrid;
            this.rapidSpellAYT = rapidSpellAsYouType;

            this.ultraGrid.AfterEnterEditMode += new EventHandler(OnAfterEnterEditMode);
        }

        /// <summary>
        /// Cells using any other editor leave TextComponent as it was.
        /// </summary>
        public void OnAfterEnterEditMode(object sender, EventArgs e)
        {
            if (ultraGrid.ActiveCell.Column.Editor is AYTEditorWithText)
            {
                this.rapidSpellAYT.TextComponent = (IAYTTextBox)((AYTEditorWithText)ultraGrid.ActiveCell.Column.Editor).TextBox;                
            }
        }        
    }
}
