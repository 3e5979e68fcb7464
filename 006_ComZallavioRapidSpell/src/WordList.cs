/*
 * Reads a named byte array from the executing assembly's RapidSpellMDict resources, rewrapping a
 * missing-manifest failure as an ApplicationException.
 */
namespace Com.Zallavio.RapidSpell {
    using System;
    using System.Resources;
    using System.Reflection;

    public class WordList {
        static public byte[] ReadAll(string resourceObjectName) {
            try {
                ResourceManager rm = new ResourceManager("RapidSpellMDict", Assembly.GetExecutingAssembly());        
                // Unknown names return null; objects of another type throw an uncaught
                // InvalidCastException.
                byte[] buffer = (byte[]) rm.GetObject(resourceObjectName);
                return buffer;
            }
            catch (MissingManifestResourceException mme) {
                throw new ApplicationException("Couldn't find any resources." + ": " + mme);
            } 
        }
    }
}
