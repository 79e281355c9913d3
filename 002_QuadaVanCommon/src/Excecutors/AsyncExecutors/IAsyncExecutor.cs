/*
 * Contract for running a function or an action and getting back a Task for its result or its
 * completion.
 */
using System;
using System.Threading.Tasks;

namespace QuadaVan.Common.Excecutors.AsyncExecutors
{
    public interface IAsyncExecutor
    {
        Task<TResult> Run<TResult>(Func<TResult> action);

        Task Run(Action action);
    }
}
