/*
 * Supplies licenses to the component-model licensing mechanism by checking a key from per-user,
 * per-assembly isolated storage at design time, or the key saved in the licensing context at
 * runtime. GetLicense validates through IsKeyValid, which runs a LicenseKeyValidator and copies
 * its day count and time-trial flag into static fields that the next KLicense created then takes.
 * At design time a missing or failing key makes it store a key from KeyMaker and call itself
 * again. A design-time grant for the Thesaurus type sets a static flag that later lets a runtime
 * request for ThesaurusEngine fall back to the stored key.
 */
using System;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Windows.Forms;
using Zallavio.Thesaurus.Model;

namespace Zallavio.Thesaurus.Windows 
{
    internal class KLicenseProvider : LicenseProvider 
    {
        /// <summary>
        /// Starting value only until the first IsKeyValid call, which overwrites it with the
        /// validator's value: -1 unless a dated key passed. The check against zero in GetLicense
        /// keeps this starting value from being reported.
        /// </summary>
        static int trialDaysLeft = -9999;
        /// <summary>
        /// Static, so it is shared by every provider in the process; the runtime fallback for
        /// ThesaurusEngine only works after a design-time license for Thesaurus was issued here.
        /// </summary>
        static bool designTimeLicenseFormUIControlsIssued = false;

        internal static bool haveShownTrialMessage = false;
        public KLicenseProvider() { }

        private static bool isTimeTrial = true; //set after a call to IsKeyValid

        /// <summary>
        /// Name of the isolated storage file that both SetStoredKey and IsolatedStorageLoad use.
        /// </summary>
        private static string settingsFileName = "Zallavio.Thesaurus.Windows";

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) 
        {
            KLicense license = null;
            string key;

            // With a null context no branch runs and null is returned.
            if (context != null) 
            {
                if (context.UsageMode == LicenseUsageMode.Designtime) 
                {
                    try
                    {
                        // Lack of permission to isolated storage is treated as having no key, so
                        // the empty string fails the length test and the else branch runs.
                        key = GetStoredKey();
                    }
                    catch (System.Security.SecurityException)
                    {
                        key = "";
                    }

                    // The key is always validated against ThesaurusEngine, whatever type was
                    // requested; IsKeyValid does not use the type.
                    if (key != null && key.Length > 0 && IsKeyValid(key, typeof(Zallavio.Thesaurus.Model.ThesaurusEngine))) 
                    {
                        license = new KLicense(key, this);
                        license.designTime = true;

                        if (trialDaysLeft >= 0)
                        {
                            Console.WriteLine("There are " + trialDaysLeft + " days left before your trial of Zallavio Thesaurus expires!");
                            license.daysLeftOnTrial = trialDaysLeft;
                        }		                        

                        if (type.Equals(typeof(Zallavio.Thesaurus.Windows.Thesaurus)))
                        {
                            designTimeLicenseFormUIControlsIssued = true;
                            KLProxy.NotifyUIGrant();
                        }

                        // Saved under ThesaurusEngine because the runtime branch reads the key
                        // back under that same type.
                        context.SetSavedLicenseKey(typeof(ThesaurusEngine), license.LicenseKey);
                    }
                    else 
                    {
                        //Seems like an unlicensed user, write a trial key in isolated storage:
                        try
                        {
                            SetStoredKey(KeyMaker.MakeTempKey(30));
                        }
                        catch (System.Security.SecurityException)
                        {
                        }

                        // The recursive call reads storage again, so the key just written is
                        // validated through the branch above.
                        return GetLicense(context, type, instance, allowExceptions);
                    }
                } 
                else if (context.UsageMode == LicenseUsageMode.Runtime) 
                {
                    // At runtime the key comes from the licensing context for the entry assembly,
                    // not from isolated storage.
                    key = context.GetSavedLicenseKey(typeof(ThesaurusEngine), Assembly.GetEntryAssembly());				

                    if (key != null && IsKeyValid(key, typeof(Zallavio.Thesaurus.Model.ThesaurusEngine)))
                    {		
                        license = new KLicense(key, this);
                        license.designTime = false; 
                        license.daysLeftOnTrial = trialDaysLeft;
                        license.isTimeTrial = isTimeTrial;                        
                    } 
                    else 
                    {
                        // Fallback to isolated storage only for ThesaurusEngine, and only after a
                        // design-time grant for Thesaurus earlier in this process.
                        if (type.Equals(typeof(Zallavio.Thesaurus.Model.ThesaurusEngine)) && designTimeLicenseFormUIControlsIssued)
                        {
                            try
                            {
                                key = GetStoredKey();
                            }
                            catch (System.Security.SecurityException)
                            {
                                key = "";
                            }

                            if (key != null && IsKeyValid(key, typeof(Zallavio.Thesaurus.Model.ThesaurusEngine)))
                            {
                                license = new KLicense(key, this);
                                license.designTime = true;
                                license.isTimeTrial = isTimeTrial;
                            }
                        }
                    }
                }
            }
            // Null when no key validated for the usage mode.
            return license;
        }


        /// <summary>
        /// May throw SecurityException from isolated storage; both callers catch it.
        /// </summary>
        private string GetStoredKey() 
        {
            string key = null;
            key = IsolatedStorageLoad();
            return key;
        }

        /// <summary>
        /// Checks the license key given to check for validity.
        /// </summary>
        /// <param name="key">The license key given</param>
        /// <param name="type">The class type for which validation is required</param>
        /// <returns>if the key is valid</returns>
        internal static bool IsKeyValid(string key, Type type) 
        {
            // A new validator per call, so its fields start at -1 and true before ValidateLicense
            // sets them.
            LicenseKeyValidator validator = new LicenseKeyValidator();
            bool isValid = validator.ValidateLicense(key);
            trialDaysLeft = validator.trialDaysLeft;
            isTimeTrial = validator.isTimeTrial;
            return isValid;
        }

        /// <summary>
        /// Saves the key to a file which is retrievable per user per assembly.
        /// </summary>
        /// <param name="key">The license key to store</param>
        public static void SetStoredKey(string key) 
        {    
            // FileMode.Create below replaces any key stored earlier for this user and assembly.
            IsolatedStorageFile storageFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
           
            Stream stream = new IsolatedStorageFileStream(settingsFileName, FileMode.Create, storageFile);
            if (stream != null) 
            {
                using (StreamWriter writer = new StreamWriter(stream)) 
                {
                    writer.WriteLine(key);
                }
            }
        }
            
        // Loads the value saved per user per assembly, or null if there is none.
        private string IsolatedStorageLoad() 
        {
            string key = null;
            IsolatedStorageFile storageFile = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
            // Checks for the file first so a missing file yields null instead of an empty file
            // being created.
            if (storageFile.GetFileNames(settingsFileName).Length == 0) 
            { 
                return null; 
            }
            Stream stream = new IsolatedStorageFileStream(settingsFileName, FileMode.OpenOrCreate, storageFile);
            if (stream != null) 
            {
                using (StreamReader reader = new StreamReader(stream)) 
                {
                    // Only the first line is read, matching the single WriteLine in SetStoredKey.
                    key = reader.ReadLine();
                }
            }
            return key;
        }
    }

    /// <summary>
    /// Carries the key plus the design-time flag and trial values that GetLicense copies in;
    /// Dispose clears only the key.
    /// </summary>
    internal class KLicense : License 
    {	
        private string key;
        private LicenseProvider provider;

        public bool designTime;
        internal int daysLeftOnTrial = -1;
        internal bool isTimeTrial = true;
        public int TrialDaysLeft
        {
            get{ return daysLeftOnTrial;}
        }

        public KLicense(string key, LicenseProvider provider) 
        {
            this.key = key;
            this.provider = provider;
        }

        public override string LicenseKey 
        {
            get { return key; }
        }

        public override void Dispose() 
        {
            key = null;
        }
    }
}
