namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Represents the method that will be validating text
    /// </summary>
    public delegate void ValidatorNeedsTextEventHandler(object sender, ValidatorNeedsTextEventArgs e);
}
