namespace Zallavio.Conveyor
{
    /// <summary>Information about a network connection.</summary>
    class Connection
    {
        /// <summary>Initializes a new instance of the <see cref="Connection"/> class.</summary>
        /// <param name="id">The connection ID.</param>
        /// <param name="port">The related web development port.</param>
        public Connection(long id, int port)
        {
            // Both values are set only here; with no setters, an instance never changes after
            // construction.
            Id = id;
            Port = port;
        }

        /// <summary>Gets the connection ID.</summary>
        public long Id { get; }

        /// <summary>Gets the related web development port.</summary>
        public int Port { get; }
    }
}
