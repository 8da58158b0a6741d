// The Google Tasks stand-in's own set-up API (not part of the Tasks v1 client): Google can't be reached
// here, so a test or host fills in-memory task lists and tasks per account (the user id a UserCredential
// was signed in under). TasksService answers from them.
using System;
using System.Collections.Generic;
using Google.Apis.Tasks.v1.Data;

namespace Google.Apis.Tasks.v1
{
    public sealed class TasksStore
    {
        private static readonly Dictionary<string, TasksStore> _accounts = new Dictionary<string, TasksStore>();
        private readonly List<TaskList> _taskLists = new List<TaskList>();
        private readonly Dictionary<string, List<Task>> _tasks = new Dictionary<string, List<Task>>();

        /// <summary>The account's store, made empty the first time it is asked for.</summary>
        public static TasksStore For(string account)
        {
            lock (_accounts)
            {
                if (!_accounts.TryGetValue(account, out TasksStore store))
                    _accounts.Add(account, store = new TasksStore());
                return store;
            }
        }

        /// <summary>Forgets every account's store.</summary>
        public static void Clear()
        {
            lock (_accounts)
                _accounts.Clear();
        }

        /// <summary>Adds a task list (an id is made if it has none).</summary>
        public TaskList AddTaskList(TaskList taskList)
        {
            taskList.Id = taskList.Id ?? Guid.NewGuid().ToString("N");
            lock (_accounts)
            {
                _taskLists.Add(taskList);
                _tasks.Add(taskList.Id, new List<Task>());
            }
            return taskList;
        }

        /// <summary>Adds a task (an id is made if it has none) to a task list added before.</summary>
        public Task AddTask(string taskListId, Task task)
        {
            task.Id = task.Id ?? Guid.NewGuid().ToString("N");
            lock (_accounts)
                _tasks[taskListId].Add(task);
            return task;
        }

        internal List<TaskList> TaskLists()
        {
            lock (_accounts)
                return new List<TaskList>(_taskLists);
        }

        internal List<Task> TasksOf(string taskListId)
        {
            lock (_accounts)
                return _tasks.TryGetValue(taskListId, out List<Task> tasks) ? new List<Task>(tasks) : null;
        }
    }
}
