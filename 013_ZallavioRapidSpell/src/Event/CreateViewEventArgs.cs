using System;
using Zallavio.RapidSpell.DialogViews;
using Zallavio.RapidSpell.Options;

namespace Zallavio.RapidSpell.Event
{
    /// <summary>
    /// Lets a handler supply the spell check dialog view (NewView); null keeps the default.
    /// </summary>
    public class CreateDialogViewEventArgs : EventArgs
    {
        private IDialogView newView;

        public CreateDialogViewEventArgs(IDialogView newView)
        {
            this.newView = newView;
        }

        public IDialogView NewView
        {
            get { return newView; }
            set { newView = value; }
        }
    }

    public delegate void CreateDialogViewEventHandler(object sender, CreateDialogViewEventArgs e);

    /// <summary>
    /// Lets a handler supply the options dialog view (NewView) for Options.
    /// </summary>
    public class CreateDialogViewOptionsEventArgs : EventArgs
    {
        private IDialogViewOptions newView;
        private UserOptions options;

        public CreateDialogViewOptionsEventArgs(IDialogViewOptions newView, UserOptions options)
        {
            this.newView = newView;
            this.options = options;
        }

        public IDialogViewOptions NewView
        {
            get { return newView; }
            set { newView = value; }
        }

        public UserOptions Options
        {
            get { return options; }
        }
    }

    public delegate void CreateDialogViewOptionsEventHandler(object sender, CreateDialogViewOptionsEventArgs e);

    /// <summary>
    /// Lets a handler supply the user dictionary edit view (NewView).
    /// </summary>
    public class CreateDialogViewUserDictionaryEditEventArgs : EventArgs
    {
        private IDialogViewUserDictionaryEdit newView;

        public CreateDialogViewUserDictionaryEditEventArgs(IDialogViewUserDictionaryEdit newView)
        {
            this.newView = newView;
        }

        public IDialogViewUserDictionaryEdit NewView
        {
            get { return newView; }
            set { newView = value; }
        }
    }

    public delegate void CreateDialogViewUserDictionaryEditEventHandler(object sender, CreateDialogViewUserDictionaryEditEventArgs e);

    /// <summary>
    /// Lets a handler supply the user dictionary select view (NewView).
    /// </summary>
    public class CreateDialogViewUserDictionarySelectEventArgs : EventArgs
    {
        private IDialogViewUserDictionarySelect newView;

        public CreateDialogViewUserDictionarySelectEventArgs(IDialogViewUserDictionarySelect newView)
        {
            this.newView = newView;
        }

        public IDialogViewUserDictionarySelect NewView
        {
            get { return newView; }
            set { newView = value; }
        }
    }

    public delegate void CreateDialogViewUserDictionarySelectEventHandler(object sender, CreateDialogViewUserDictionarySelectEventArgs e);

    /// <summary>
    /// Lets a handler replace the presenter (NewPresenter) the dialog uses.
    /// </summary>
    public class CreateUserInterfaceFormPresenterEventArgs : EventArgs
    {
        private IUserInterfaceFormPresenter newPresenter;

        public CreateUserInterfaceFormPresenterEventArgs(IUserInterfaceFormPresenter newPresenter)
        {
            this.newPresenter = newPresenter;
        }

        public IUserInterfaceFormPresenter NewPresenter
        {
            get { return newPresenter; }
            set { newPresenter = value; }
        }
    }

    public delegate void CreateUserInterfaceFormPresenterEventHandler(object sender, CreateUserInterfaceFormPresenterEventArgs e);
}
