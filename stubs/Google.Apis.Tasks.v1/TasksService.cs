// Stand-in for TasksService of the Google Tasks API v1 client (Google.Apis.Tasks.v1): that client package
// isn't served and Google can't be reached here. It is a real BaseClientService (made from the real
// Initializer and credential), whose requests are answered from the signed-in account's TasksStore
// instead of over HTTP: the task lists, and a list's tasks paged by MaxResults and PageToken.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Tasks.v1.Data;

namespace Google.Apis.Tasks.v1
{
    public class TasksService : BaseClientService
    {
        public TasksService(Initializer initializer) : base(initializer)
        {
            Tasklists = new TasklistsResource(this);
            Tasks = new TasksResource(this);
        }

        public override string Name => "tasks";

        public override string BaseUri => "https://tasks.googleapis.com/";

        public override string BasePath => "";

        public override IList<string> Features => new string[0];

        public virtual TasklistsResource Tasklists { get; }

        public virtual TasksResource Tasks { get; }

        public static class Scope
        {
            public const string TasksReadonly = "https://www.googleapis.com/auth/tasks.readonly";
        }

        /// <summary>The signed-in user's task lists; without a user's credential Google refuses the request.</summary>
        internal TasksStore Store
        {
            get
            {
                string account = (HttpClientInitializer as UserCredential)?.UserId;
                if (account == null)
                    throw new GoogleApiException(Name, "Login Required.") { HttpStatusCode = HttpStatusCode.Unauthorized };
                return TasksStore.For(account);
            }
        }
    }

    public class TasklistsResource
    {
        private readonly TasksService _service;

        internal TasklistsResource(TasksService service)
        {
            _service = service;
        }

        public virtual ListRequest List() => new ListRequest(_service);

        public class ListRequest
        {
            private readonly TasksService _service;

            internal ListRequest(TasksService service)
            {
                _service = service;
            }

            public virtual TaskLists Execute() => new TaskLists { Items = _service.Store.TaskLists() };
        }
    }

    public class TasksResource
    {
        private readonly TasksService _service;

        internal TasksResource(TasksService service)
        {
            _service = service;
        }

        public virtual ListRequest List(string tasklist) => new ListRequest(_service, tasklist);

        public class ListRequest
        {
            private readonly TasksService _service;

            internal ListRequest(TasksService service, string tasklist)
            {
                _service = service;
                Tasklist = tasklist;
            }

            public virtual string Tasklist { get; }

            /// <summary>Tasks per page: 20 unless set, at most 100.</summary>
            public virtual int? MaxResults { get; set; }

            public virtual string PageToken { get; set; }

            public virtual Data.Tasks Execute()
            {
                List<Task> tasks = _service.Store.TasksOf(Tasklist);
                if (tasks == null)
                    throw new GoogleApiException(_service.Name, "Not Found") { HttpStatusCode = HttpStatusCode.NotFound };
                if (!int.TryParse(PageToken ?? "0", out int offset) || offset < 0)
                    throw new GoogleApiException(_service.Name, "Invalid page token value.") { HttpStatusCode = HttpStatusCode.BadRequest };

                List<Task> page = tasks.Skip(offset).Take(Math.Min(MaxResults ?? 20, 100)).ToList();
                bool more = offset + page.Count < tasks.Count;
                return new Data.Tasks
                {
                    Items = page.Count > 0 ? page : null,
                    NextPageToken = more ? (offset + page.Count).ToString(CultureInfo.InvariantCulture) : null
                };
            }
        }
    }
}
