// Stand-in for the data classes of the Google Tasks API v1 client (Google.Apis.Tasks.v1.Data): that
// client package isn't served here; these carry what the service's answers hold, shaped as the callers
// read them.
using System;
using System.Collections.Generic;

namespace Google.Apis.Tasks.v1.Data
{
    public class TaskLists
    {
        public IList<TaskList> Items { get; set; }
    }

    public class TaskList
    {
        public string Id { get; set; }

        public string Title { get; set; }
    }

    public class Tasks
    {
        /// <summary>Null when the page holds no task, as the API leaves the field out.</summary>
        public IList<Task> Items { get; set; }

        public string NextPageToken { get; set; }
    }

    public class Task
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Notes { get; set; }

        /// <summary>The due date, at midnight UTC.</summary>
        public DateTime? Due { get; set; }

        /// <summary>When the task was completed; null while it is open.</summary>
        public DateTime? Completed { get; set; }
    }
}
