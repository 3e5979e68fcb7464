using System;
using System.ComponentModel;

namespace Zallavio.RapidSpell.DialogViews
{
    /// <summary>
    /// Receives the events of a spell check dialog view (see IDialogView.RegisterEvents).
    /// </summary>
    public interface IDialogViewEventHandler
    {
        void DialogView_QueryTextBoxEnter(object sender, EventArgs e);
        void DialogView_UserNeedsSuggestionsChanged(object sender, EventArgs e);
        void DialogView_OptionsButtonClick(object sender, EventArgs e);
        void DialogView_UndoButtonClick(object sender, EventArgs e);
        void DialogView_Load(Object sender, EventArgs e);
        void DialogView_IgnoreButtonClick(object sender, EventArgs e);
        void DialogView_IgnoreAllButtonClick(object sender, EventArgs e);
        void DialogView_AddButtonClick(object sender, EventArgs e);
        void DialogView_ChangeButtonClick(object sender, EventArgs e);
        void DialogView_ChangeAllButtonClick(object sender, EventArgs e);
        void DialogView_CancelButtonClick(object sender, EventArgs e);
        void DialogView_QueryTextBoxTextChanged(object sender, EventArgs e);
        void DialogView_SuggestionsListDoubleClick(object sender, EventArgs e);
        void DialogView_Closing(object sender, CancelEventArgs e);
    }
}
