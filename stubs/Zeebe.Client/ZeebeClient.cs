// Stand-in for the Zeebe .NET client (package zb-client, which NuGet does not serve here) and a
// plain in-process engine in place of a Zeebe broker. Process models come from configuration,
// Zeebe:Processes: each process id maps to its task types in order, a task optionally carrying a
// condition on a variable ("OAPI_P_REPAYMENT if PaymentType=Repayment").
using System.Collections.Concurrent;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Zeebe.Client.Api.Responses;
using Zeebe.Client.Api.Worker;

namespace Zeebe.Client
{
    public interface IZeebeClient
    {
        CreateProcessInstanceCommand NewCreateProcessInstanceCommand();
        JobWorkerBuilder NewWorker();
    }

    public class ZeebeClient : IZeebeClient, IJobClient
    {
        private readonly IConfiguration _configuration;
        private readonly ConcurrentDictionary<string, AsyncJobHandler> _workers = new();
        private readonly ConcurrentDictionary<long, Job> _jobs = new();
        private long _lastKey;

        public ZeebeClient(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public CreateProcessInstanceCommand NewCreateProcessInstanceCommand() => new(this);

        public JobWorkerBuilder NewWorker() => new(_workers);

        /// <summary>
        /// An unknown key throws KeyNotFoundException here when the command is made, whereas the
        /// real client sends the command and the broker rejects it; a key is known only while its
        /// handler runs.
        /// </summary>
        public CompleteJobCommand NewCompleteJobCommand(IJob job) => new(_jobs[job.Key]);

        public FailJobCommand NewFailCommand(long jobKey) => new(_jobs[jobKey]);

        /// <summary>
        /// Runs the process's tasks in order and returns all its variables. A job failed with
        /// retries left is handed out again; one failed with no retries left is an incident.
        /// </summary>
        internal async Task<string> RunAsync(string processId, string variables, CancellationToken cancellationToken)
        {
            var model = _configuration.GetSection("Zeebe:Processes:" + processId);
            if (!model.Exists())
                throw new InvalidOperationException($"Process '{processId}' is not deployed");

            var state = Parse(variables);
            foreach (var task in model.GetChildren().Select(x => x.Value!.Split(" if ")))
            {
                var condition = task.Length > 1 ? task[1].Split('=', 2) : null;
                if (condition != null && state[condition[0]]?.ToString() != condition[1]) continue;

                for (var retries = 3; ; )
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (!_workers.TryGetValue(task[0], out var handler))
                        throw new InvalidOperationException($"No worker for job type '{task[0]}'");

                    var job = new Job(Interlocked.Increment(ref _lastKey), task[0], retries, state.ToString(Formatting.None));
                    _jobs[job.Key] = job;
                    try
                    {
                        // The handler is awaited inline on the caller's task, one job at a time,
                        // whereas the real client fetches jobs from the broker and runs handlers
                        // on its own worker.
                        await handler(this, job);
                    }
                    finally
                    {
                        _jobs.TryRemove(job.Key, out _);
                    }

                    if (job.Completed)
                    {
                        foreach (var variable in Parse(job.Result).Properties())
                            state[variable.Name] = variable.Value;
                        break;
                    }
                    // A job left neither completed nor failed throws here, where a real broker
                    // hands it out again once its timeout passes.
                    if (job.FailedRetries is not { } left)
                        throw new InvalidOperationException($"Job '{job.Type}' was neither completed nor failed");
                    if (left <= 0)
                        throw new InvalidOperationException($"Incident on job '{job.Type}': {job.ErrorMessage}");
                    retries = left;
                }
            }

            return state.ToString(Formatting.None);
        }

        // Zeebe keeps variables as plain JSON, so date-like strings stay strings.
        private static JObject Parse(string? json)
        {
            if (string.IsNullOrEmpty(json)) return new JObject();
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return JObject.Load(reader);
        }
    }

    public class CreateProcessInstanceCommand
    {
        private readonly ZeebeClient _engine;
        private string _processId = string.Empty;
        private string _variables = "{}";

        internal CreateProcessInstanceCommand(ZeebeClient engine)
        {
            _engine = engine;
        }

        public CreateProcessInstanceCommand BpmnProcessId(string processId)
        {
            _processId = processId;
            return this;
        }

        /// <summary>
        /// LatestVersion, WithResult and FetchVariables change nothing: Send here always waits for
        /// the whole process and returns all its variables, which the real client does only after
        /// WithResult.
        /// </summary>
        public CreateProcessInstanceCommand LatestVersion() => this;

        public CreateProcessInstanceCommand Variables(string variables)
        {
            _variables = variables;
            return this;
        }

        public CreateProcessInstanceCommand WithResult() => this;

        public CreateProcessInstanceCommand FetchVariables() => this;

        public async Task<ProcessInstanceResult> Send(CancellationToken cancellationToken = default)
            => new(await _engine.RunAsync(_processId, _variables, cancellationToken));

        // The engine runs in process, so there is no transient failure to retry.
        public Task<ProcessInstanceResult> SendWithRetry(CancellationToken cancellationToken = default)
            => Send(cancellationToken);
    }

    public record ProcessInstanceResult(string Variables);
}

namespace Zeebe.Client.Api.Responses
{
    public interface IJob
    {
        long Key { get; }
        string Type { get; }
        int Retries { get; }
        string Variables { get; }
    }

    internal class Job(long key, string type, int retries, string variables) : IJob
    {
        public long Key { get; } = key;
        public string Type { get; } = type;
        public int Retries { get; } = retries;
        public string Variables { get; } = variables;
        public bool Completed { get; set; }
        public string? Result { get; set; }
        public int? FailedRetries { get; set; }
        public string? ErrorMessage { get; set; }
    }
}

namespace Zeebe.Client.Api.Worker
{
    using Zeebe.Client.Api.Responses;

    public delegate Task AsyncJobHandler(IJobClient client, IJob job);

    public interface IJobClient
    {
        CompleteJobCommand NewCompleteJobCommand(IJob job);
        FailJobCommand NewFailCommand(long jobKey);
    }

    public class JobWorkerBuilder
    {
        private readonly ConcurrentDictionary<string, AsyncJobHandler> _workers;
        private string _jobType = string.Empty;
        private AsyncJobHandler? _handler;

        internal JobWorkerBuilder(ConcurrentDictionary<string, AsyncJobHandler> workers)
        {
            _workers = workers;
        }

        public JobWorkerBuilder JobType(string jobType)
        {
            _jobType = jobType;
            return this;
        }

        public JobWorkerBuilder Handler(AsyncJobHandler handler)
        {
            _handler = handler;
            return this;
        }

        /// <summary>From now on the engine hands every job of this type to the handler.</summary>
        public void Open() => _workers[_jobType] = _handler!;
    }

    public class CompleteJobCommand
    {
        private readonly Job _job;

        internal CompleteJobCommand(Job job)
        {
            _job = job;
        }

        public CompleteJobCommand Variables(string variables)
        {
            _job.Result = variables;
            return this;
        }

        public Task Send(CancellationToken cancellationToken = default)
        {
            _job.Completed = true;
            return Task.CompletedTask;
        }
    }

    public class FailJobCommand
    {
        private readonly Job _job;
        private int _retries;
        private string? _errorMessage;

        internal FailJobCommand(Job job)
        {
            _job = job;
        }

        public FailJobCommand Retries(int retries)
        {
            _retries = retries;
            return this;
        }

        public FailJobCommand ErrorMessage(string errorMessage)
        {
            _errorMessage = errorMessage;
            return this;
        }

        public Task Send(CancellationToken cancellationToken = default)
        {
            _job.FailedRetries = _retries;
            _job.ErrorMessage = _errorMessage;
            return Task.CompletedTask;
        }
    }
}
