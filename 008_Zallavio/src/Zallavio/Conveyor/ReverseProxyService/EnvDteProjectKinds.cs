using Microsoft.VisualStudio.Shell;
using System;
using System.Runtime.InteropServices;

namespace Zallavio.Conveyor.ReverseProxyService
{
    /// <summary>
    /// Set the Guid on class so that class can be created with csc compiler with /Guid option inside package project using isolated hosting, for iso portable hosting classes have to be exposed to COM.
    /// </summary>
    [Guid("88BFE631-54CD-4FCF-958E-F31187BE32D2")]
    public class EnvDteProjectKinds
    {
        /// <summary>
        /// The value is compared as text against project kind strings, so keep the braces and the
        /// letter case exactly as they are.
        /// </summary>
        public const string vsProjectKindSolutionFolder = "{66A26720-8FB5-11D2-AA7E-00C04F688DDE}";
    }

}
