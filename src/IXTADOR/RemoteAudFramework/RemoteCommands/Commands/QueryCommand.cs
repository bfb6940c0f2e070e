namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands
{
    /// <summary>
    /// Various query commands
    /// </summary>
    public class QueryCommand : SubCommand
    {
        /// <summary>
        /// Gets or sets the query.
        /// </summary>
        /// <value>The query.</value>
        public QueryType Query { get; set; }
    }
}
