/*
 * Abstract base that the invoker type-tests to decide how each sub command runs.
 */
namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands
{
    public abstract class SubCommand
    {
        protected SubCommand()
        {
        }
    }
}
