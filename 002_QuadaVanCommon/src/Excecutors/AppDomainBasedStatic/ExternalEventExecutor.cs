using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.UI;

namespace QuadaVan.Common.Excecutors.AppDomainBasedStatic
{
    /// <summary>
    /// Class for executing code within an Api context. It contains static queue of tasks. 
    /// Tasks are action which contain Api code or wrapped methods. To execute Api code the queue should be
    /// filled with Actions somewhere outside the Api context - for example: in the modeless command, 
    /// </summary>
    public class ExternalEventExecutor
    {
        /// <summary>
        /// The queue of tasks
        /// </summary>
        public static Queue<Action> Tasks
        {
            get => _tasks;
            set => _tasks = value;
        }
        /// <summary>
        /// adds task to que <see cref="Tasks"/> and rise external event
        /// </summary>
        /// <param name="task"></param>
        public static void EnqueueTask(Action task)
        {
            // Enqueue and the drain in ExecutePendingCommand lock the same queue instance, so a
            // task added from another thread is never added while the queue is being emptied.
            lock(_tasks)
            _tasks.Enqueue(task);
            // The handler empties the whole queue in one run, so tasks enqueued before it runs are
            // all executed together.
            ExternalEventsController.RaiseEvent();
        }

        private static Queue<Action> _tasks=new Queue<Action>();
        /// <summary>
        /// Method runs tasks in the queue. It should be run from inside of the Api context
        /// </summary>
        public static void ExecutePendingCommand()
        {
            try
            {
                lock (Tasks)
                {
                    if (Tasks.Count > 0)
                    {
                        while (Tasks.Count > 0)
                        {
                            var nextTask = Tasks.Dequeue();
                            try
                            {
                                // Each task has its own try, so a failing task only shows its
                                // message and the tasks after it still run.
                                nextTask();
                            }
                            catch (Exception ex)
                            {
                               MessageBox.Show(ex.Message);
                            }
                        }
                    }
                }
            }
            catch 
            {
            }
        }
    }
}
