/*
 * Contract for a core object that holds a command and offers a plain start and protected ways to
 * start.
 */
using QuadaVan.Common.Command;

namespace QuadaVan.Common.Core
{
    public interface ICore
    {
        ICommandStart Command { get; set; }

        void Start(ICommandStart command);

        void StartWithProtection();

        void StartProtected();
    }
}
