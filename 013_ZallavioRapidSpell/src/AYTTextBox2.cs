/*
 * Declares an internal class, AYTTextBox2, whose only member is an empty parameterless
 * constructor.
 */
using Zallavio.RapidSpell.FrameWorkSpecific;
using Zallavio.RapidSpell.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace Zallavio.RapidSpell
{
    class AYTTextBox2
    {
        public AYTTextBox2()
        {
            
        }

    }
}
