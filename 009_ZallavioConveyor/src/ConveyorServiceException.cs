using System;

namespace Zallavio.Conveyor
{
    /// <summary>
    /// A failure of a Conveyor service; the message is a short key (InvCreds, CannotTargSock, ClientOld,
    /// NoConnect, NoConnect2, NoConnectAuth) that callers turn into the text shown to the user.
    /// </summary>
    public class ConveyorServiceException : Exception
    {
        public ConveyorServiceException(string key, Exception innerException) : base(key, innerException)
        {
        }
    }
}
