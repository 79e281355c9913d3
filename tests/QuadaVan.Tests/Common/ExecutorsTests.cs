/*
 * Tests three ways of running a task. TaskExecutor runs a task at once when the named AppDomain
 * data slot is empty, and otherwise hands it to the executor stored in that slot. The
 * external-event path queues tasks and raises an external event. ActionExecutor runs queued tasks
 * when the UI application goes idle.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using QuadaVan.Common.Excecutors.AppDomainBasedStatic;
using QuadaVan.Common.Excecutors.Implementations;
using Xunit;

namespace QuadaVan.Tests.Common
{
    public class ExecutorsTests
    {
        private readonly UIApplication _uiApp = new UIApplication(new Application());
        private readonly List<string> _done = new List<string>();

        [Fact]
        public void K7_TaskExecutorRunsNowOrHandsTheTaskToTheExecutorInTheAppDomainSlot()
        {
            const string slot = "QuadaVan.Tests.Common.Executor";
            // Clearing the slot first means an executor left there by earlier code can't take the
            // task, so it must run immediately.
            AppDomain.CurrentDomain.SetData(slot, null);
            TaskExecutor.ExecuteTaskModalOrModless(() => _done.Add("now"), slot);
            Assert.Equal(new[] { "now" }, _done);

            var handedOver = new Queue<Action>();
            TaskExecutor.SetModellesTaskExecutor(handedOver.Enqueue, slot);
            TaskExecutor.ExecuteTaskModalOrModless(() => _done.Add("later"), slot);
            // "later" is held in the handed-over queue, so only "now" is recorded until the queued
            // action is invoked.
            Assert.Single(_done);
            handedOver.Dequeue()();
            Assert.Equal(new[] { "now", "later" }, _done);
            // Emptying the slot again keeps the stored executor from catching tasks outside this
            // test.
            AppDomain.CurrentDomain.SetData(slot, null);
        }

        [Fact]
        public void K7_ExternalEventExecutorQueuesTheTaskAndRaisesItsExternalEvent()
        {
            // ExecutePendingCommand, which the raised event runs, shows task errors with WPF's MessageBox: not run under Mono.
            TaskExecutor.ExecuteTaskModalOrModlessWithExternalEvent(() => _done.Add("first"), "QuadaVan.Tests.Common.NoExecutor");
            ExternalEventExecutor.EnqueueTask(() => _done.Add("second"));
            Assert.Empty(_done);
            Assert.True(ExternalEventsController.ExEvent.IsPending);
            var tasks = ExternalEventExecutor.Tasks.ToArray();
            // Tasks is shared, so it is cleared here to keep these two entries from leaking into
            // other runs.
            ExternalEventExecutor.Tasks.Clear();
            Assert.Equal(2, tasks.Length);
            // Running only index 1 records "second" alone, which shows the enqueue order.
            tasks[1]();
            Assert.Equal(new[] { "second" }, _done);
        }

        [Fact]
        public void K7_ActionExecutorRunsOneTaskPerIdlingAndAllOnceDisposed()
        {
            var executor = new ActionExecutor(_uiApp);
            executor.Execute(() => _done.Add("a"));
            executor.Execute(() => throw new InvalidOperationException());
            executor.Execute(() => _done.Add("b"));
            executor.Execute(() => _done.Add("c"));
            _uiApp.Idle();
            // The first idle runs just one task, so only "a" appears.
            Assert.Equal(new[] { "a" }, _done);
            executor.Dispose();
            _uiApp.Idle();
            // After disposal, one idle runs the rest, and the throwing task does not stop "b" or
            // "c".
            Assert.Equal(new[] { "a", "b", "c" }, _done);
            executor.Execute(() => _done.Add("d"));
            _uiApp.Idle();
            // A task given after disposal is not run by the next idle.
            Assert.Equal(3, _done.Count);
        }
    }
}
