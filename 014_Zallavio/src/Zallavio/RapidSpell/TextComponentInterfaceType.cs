namespace Zallavio.RapidSpell
{
    /// <summary>
    /// An enumeration defining how RapidSpell will interface with the TextBox it is spell checking.
    /// </summary>
    public enum TextComponentInterfaceType
    {
        /// <summary>
        /// Automatically determines which text component interface to use based on the type of textbox you pass in when calling <see cref="SpellingTaskWeb.SpellCheck(System.Web.UI.Control)"/>. Unless you are working with custom textbox controls, this is the recommended setting.
        /// </summary>
        Automatic,

        /// <summary>
        /// Spell checks a standard textbox 
        /// </summary>
        Standard,

        /// <summary>
        /// For spell checking the Nevron <a href="http://www.nevron.com/ProductPowerWEBTextBox.aspx">PowerWEBTextBox</a>.
        /// This setting isn't necessary unless you know you will only be spell checking PowerWEBTextBox components.
        /// </summary>
        PowerWEBTextBox,

        /// <summary>
        /// For spell checking <a href="http://www.easywebsoft.com/">EasyWebEdit</a> components. This setting isn't necessary unless you know you will only be spell checking EasyWebEdit components.
        /// </summary>
        EasyWebEdit,

        /// <summary>
        /// For spell checking ASP.NET RichTextBox components. This setting isn't necessary unless you know you will only be spell checking ASP.NET RichTextBox components.
        /// </summary>
        RichTextBox,

        /// <summary>
        /// For spell checking the <a href="http://www.telerik.com/web-ui/rad-editor-for-aspnet-ajax.aspx">Telerik RadEditor</a>.
        /// This setting isn't necessary unless you know you will only be spell checking RadEditors.
        /// </summary>
        RadEditor,

        /// <summary>
        /// For spell checking components that don't fit into any of the interface types above. This is setting isn't recommended unless you really need it. Instead we recommend that you build your own <see cref="TextBoxInterface"/> and pass it in on <see cref="SpellingTaskWeb.SpellCheck(TextBoxInterface)"/>.
        /// </summary>
        Custom
    }
}
