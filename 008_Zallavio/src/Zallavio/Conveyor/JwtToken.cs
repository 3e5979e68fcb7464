/*
 * Holds an access token and its expires_in value, both as strings.
 */
using System.Windows;

namespace Zallavio.Conveyor
{
    public class JwtToken
    {
        public string access_token { get; set; }
        public string expires_in { get; set; }
    }
}
