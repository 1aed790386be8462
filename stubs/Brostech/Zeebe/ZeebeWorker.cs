// Stand-in for the maker's framework (Brostech): the Zeebe worker base and what runs a worker in a
// host. Each worker added with AddZeebeWorker is handed the jobs of the type in its [ZeebeTask].
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Zeebe.Client;
using Zeebe.Client.Api.Responses;
using Zeebe.Client.Api.Worker;

namespace Brostech.Zeebe.Workers;

[AttributeUsage(AttributeTargets.Class)]
public class ZeebeTaskAttribute(string type) : Attribute
{
    public string Type { get; } = type;
}

public abstract class ZeebeWorker
{
    protected abstract Task ExecuteAsync(IJobClient client, IJob job, CancellationToken cancellation);

    /// <summary>
    /// An exception out of ExecuteAsync fails the job with one retry fewer, as the Zeebe client does.
    /// </summary>
    internal async Task HandleAsync(IJobClient client, IJob job, CancellationToken cancellation)
    {
        try
        {
            await ExecuteAsync(client, job, cancellation);
        }
        catch (Exception e)
        {
            await client.NewFailCommand(job.Key).Retries(job.Retries - 1).ErrorMessage(e.Message).Send(cancellation);
        }
    }
}

public static class ZeebeWorkerExtensions
{
    /// <summary>
    /// Registers the worker and, when the host starts, opens it on the host's IZeebeClient.
    /// </summary>
    public static IServiceCollection AddZeebeWorker<T>(this IServiceCollection services) where T : ZeebeWorker
    {
        services.AddSingleton<T>();
        return services.AddHostedService<ZeebeWorkerService<T>>();
    }
}

internal class ZeebeWorkerService<T>(IZeebeClient client, T worker, IHostApplicationLifetime lifetime) : IHostedService
    where T : ZeebeWorker
{
    public Task StartAsync(CancellationToken cancellationToken)
    {
        client.NewWorker()
            .JobType(typeof(T).GetCustomAttribute<ZeebeTaskAttribute>()!.Type)
            .Handler((jobClient, job) => worker.HandleAsync(jobClient, job, lifetime.ApplicationStopping))
            .Open();
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}
