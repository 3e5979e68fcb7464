/*
 * Two plain data carriers: a hint holding a flag and an action location, and event arguments whose
 * NewAgent property a handler can set to pass back a RapidSpellAsYouTypeAgent.
 */
using System;

namespace Zallavio.RapidSpell
{
    public class TextChangeHint
    {
        private bool _ActionUnlikelyToMeanChangeMade = false;

        public bool ActionUnlikelyToMeanChangeMade
        {
            get { return _ActionUnlikelyToMeanChangeMade; }
            set { _ActionUnlikelyToMeanChangeMade = value; }
        }

        public int ActionLocation
        {
            get { return _ActionLocation; }
            set { _ActionLocation = value; }
        }
        /// <summary>
        /// Starts at -1 until a caller assigns a location.
        /// </summary>
        private int _ActionLocation = -1;
    }

    public class NeedRapidSpellAsYouTypeAgentEventArgs : EventArgs
    {
        /// <summary>
        /// Stays null unless a handler assigns an agent.
        /// </summary>
        RapidSpellAsYouTypeAgent newAgent = null;
        public RapidSpellAsYouTypeAgent NewAgent
        {
            get { return newAgent; }
            set { newAgent = value; }
        }

        public NeedRapidSpellAsYouTypeAgentEventArgs() : base() { }
    }
}
