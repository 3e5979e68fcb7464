/*
 * Six DTE versions with explicit consecutive values, zero through five.
 */
namespace VSToolBoxMngr
{
    public enum DteVersion
    {
        /// <summary>
        /// Explicit values keep each member's number fixed if members are reordered.
        /// </summary>
        VS2003 = 0,
        VS2005 = 1,
        VS2008 = 2,
        VS2010 = 3,
        VS2012 = 4,
        VS2013 = 5,
    }
}
