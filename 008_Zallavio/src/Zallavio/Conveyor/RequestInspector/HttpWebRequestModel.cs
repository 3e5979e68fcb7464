/*
 * Holds one settable HttpWebRequest so other code can carry it around.
 */
using System.Net;

namespace Zallavio.Conveyor.RequestInspector
{
    public class HttpWebRequestModel
    {
        public HttpWebRequest HttpWebRequest { get; set; }
    }
}
