using System;
using Autodesk.Revit.UI;

namespace QuadaVan.Common.Excecutors.AppDomainBasedStatic
{
    /// <summary>
    /// This class can execute tasks/actions from from a non-API and also from an API code. It is based on AppDomain data.
    /// If you need to execute a command from a non-API but your command only executes quickly after the active API context you can use an 
    /// ExternalEvent to execute the task.
    /// </summary>
    public static class TaskExecutor
    {
        /// <summary>
        /// Set task executor to <see cref="AppDomain.CurrentDomain"/>
        /// </summary>
        /// <param name="modelessTaskExecutor"></param>
        /// <param name="domainName"></param>
        /// <returns></returns>
        public static void SetModellesTaskExecutor(Action<Action> modelessTaskExecutor, string domainName= "QuadaVan.Revit.Extentions.Modeless_Task_Executor")
        {
            try
            {
             // The executor is stored as AppDomain data under domainName, not in a static field,
             // so any code in the same domain that reads that name gets it back. A later call with
             // the same name replaces it.
             AppDomain.CurrentDomain.SetData(domainName, modelessTaskExecutor);                 
            }
            catch
            {
            }
        }

        /// <summary>
        /// Get action task executor from <see cref="AppDomain.CurrentDomain"/>. If no task found then geto ne from  <see cref="ExecuteTask"/> which launches the datas inside the API context.
        /// </summary>
        /// <param name="domainName"></param>
        /// <returns></returns>
        public static Action<Action> GetModellesTaskExecutor(string domainName= "QuadaVan.Revit.Extentions.Modeless_Task_Executor")
        {
            try
            {
                // An empty or blank name falls back to the default key; ExecuteTaskModalOrModless
                // passes "" by default, so it reads the default slot.
                if (string.IsNullOrWhiteSpace(domainName)) domainName = "QuadaVan.Revit.Extentions.Modeless_Task_Executor";
                var data = AppDomain.CurrentDomain.GetData(domainName);
                // Data of any other type under the key is ignored, and the fallback below is used.
                if (data is Action<Action> modlessTaskExecutor)
                    return modlessTaskExecutor;
            }
            catch
            {
            }

            // The fallback runs the task at once on the caller's thread, which is only right when
            // the caller is already in API context.
            return ExecuteTask;
        }

        /// <summary>
        /// Method calls <see cref="GetModellesTaskExecutor"/> to get action executor and then invokes it
        /// </summary>
        /// <param name="task"></param>
        /// <param name="domainName"></param>
        /// <returns></returns>
        public static void ExecuteTaskModalOrModless(Action task, string domainName = "")
        {
            try
            {
                var taskExecutor = GetModellesTaskExecutor(domainName);
                // Exceptions from the executor or the task are swallowed, so the caller gets no
                // sign of failure.
                taskExecutor?.Invoke(task);
            }
            catch
            {

            }
        }
        /// <summary>
        /// Method calls <see cref="GetModellesTaskExecutor"/> to get action executor.
        /// passes to action executor <see cref="ExternalEventExecutor.EnqueueTask"/> to rais external event based on <see cref="RevitExternalEventHandler.Execute"/>
        /// <see cref="RevitExternalEventHandler"/>
        /// </summary>
        /// <param name="task"></param>
        /// <param name="domainName"></param>
        /// <returns></returns>
        public static void ExecuteTaskModalOrModlessWithExternalEvent(Action task, string domainName = "")
        {
            try
            {
                var taskExecutor = GetModellesTaskExecutor(domainName);
                // The executor only receives a wrapper that enqueues; the task itself runs later
                // in RevitExternalEventHandler.Execute, so this returns before the task has run.
                taskExecutor?.Invoke(() => ExternalEventExecutor.EnqueueTask(task));
            }
          catch
                {
                    
                }
        }
        /// <summary>
        /// Only invokes the task. Should be used only if you know that the code executes inside an API context
        /// </summary>
        /// <param name="task"></param>
        public static void ExecuteTask(Action task)
        {
            // A null task does nothing, and exceptions are swallowed.
            try{task?.Invoke();}
            catch
            {
            }
        }
    }
}
