/*
 * Provides a static Log call whose empty body ignores the message passed in.
 */
using System;

namespace Zallavio.RapidSpell
{
    class Logger
    {
        internal static void Log(String m)
        {
        }
    }
}
