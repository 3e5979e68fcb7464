using System;
using System.Web.UI;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Exception that carries the control being data bound.
    /// </summary>
    internal class FindLaunchersTimingException : System.Exception
    {
        private Control _dbCtrl;
        internal Control DBCtrl { get { return _dbCtrl; } }

        /// <summary>
        /// Carries the control that was being data bound, read back through DBCtrl.
        /// </summary>
        public FindLaunchersTimingException(Control databindingControl)
            : base()
        {
            this._dbCtrl = databindingControl;
        }
    }
}    	
