// Stand-in for the NamedPipeWrapper NuGet package, written from its callers
// (securKEY FormPipeServer, securMail RibbonMail); not the original library's source.
using System;

namespace NamedPipeWrapper
{
    /// <summary>Raised when a connection is established or lost.</summary>
    public delegate void ConnectionEventHandler<TRead, TWrite>(NamedPipeConnection<TRead, TWrite> connection);

    /// <summary>Raised when a message arrives on a connection.</summary>
    public delegate void ConnectionMessageEventHandler<TRead, TWrite>(NamedPipeConnection<TRead, TWrite> connection, TRead message);

    /// <summary>Raised when the pipe machinery (or an event handler) throws.</summary>
    public delegate void PipeExceptionEventHandler(Exception exception);
}
