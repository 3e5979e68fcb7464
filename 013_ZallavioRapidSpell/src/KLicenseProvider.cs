using System;
using System.ComponentModel;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// The licence provider of the spell checker components. There is no key scheme for this
    /// product, so it grants no licence: with exceptions allowed it throws LicenseException,
    /// otherwise it returns null.
    /// </summary>
    public class KLicenseProvider : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
                throw new LicenseException(type, instance, "No licence is available for " + type.Name + ".");
            return null;
        }
    }
}
