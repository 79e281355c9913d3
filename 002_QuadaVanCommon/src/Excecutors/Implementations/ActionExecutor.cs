using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using QuadaVan.Common.Excecutors.AppDomainBasedStatic;
using QuadaVan.Common.Excecutors.Interfaces;

namespace QuadaVan.Common.Excecutors.Implementations
{
    ///<summary>
    ///Class for executing ACTIONS.It has Revit Idling event.
    /// </summary>
    public class ActionExecutor : IExecutor<Action>, IDisposable
    {
        private bool _dispose;

        public UIApplication UiApp { get; set; }
        /// <summary>
        /// The Queue of actions/tasks. If idling tasks as in queue will be processed
        /// </summary>
        public Queue<Action> Tasks
        {
            get => _tasks;
            set => _tasks = value;
        }

        /// <summary>
        /// Queue of actions/tasks 
        /// </summary>
        private Queue<Action> _tasks = new Queue<Action>();
        /// <summary>
        /// Condtructor
        /// </summary>
        /// <param name="uiApp"></param>
        public ActionExecutor(UIApplication uiApp)
        {
            UiApp = uiApp;
            UiApp.Idling += OnIdling;
        }
        
        private void OnIdling(object sender, IdlingEventArgs e)
        {
            if(_dispose)
            {
                ProceedTasks(true);
                var uiApp = sender as UIApplication;
                if (uiApp != null)
                    uiApp.Idling -= OnIdling;
            }
            else
            {
                ProceedTasks();
            }    
        }
        /// <summary>
        /// Method adds action to queue
        /// </summary>
        /// <param name="task"></param>
        public void Execute(Action task)
        {
            lock (_tasks)
                _tasks.Enqueue(task);
        }


        /// <summary>
        /// If there is need to execute action in revit Api context (for example create Revit Element)
        /// but from idling process (modeless execute) to execute it in external event method should be called
        /// 
        /// Method enqueues action into queue which will add this task into queue of external events.
        /// </summary>
        /// <param name="task"></param>
        public void ExecuteWithExternalEvent(Action task)
        {
            lock (_tasks)
                _tasks.Enqueue(()=> ExternalEventExecutor.EnqueueTask(task));

        }
        /// <summary>
        /// Method is called on revit Idling event. It is processing the Tasks in <see cref="Tasks"/>
        /// </summary>
        /// <param name="runAll"></param>
        private void ProceedTasks(bool runAll = false)
        {
            try
            {
                if (runAll == true)
                {
                    lock (_tasks)
                       while (_tasks.Count>0)
                                _tasks.Dequeue().Invoke();
                }
                else
                {
                    lock (_tasks)
                        if (_tasks.Count>0)
                            _tasks.Dequeue().Invoke();
                }
            }
            catch
            {
                // a failing task is dropped; the others still run
                if (runAll)
                    ProceedTasks(true);
            }
        }
        /// <summary>
        /// Disposing the object
        /// </summary>
        public void Dispose()
        {
            _dispose = true;
        }
    }
}
