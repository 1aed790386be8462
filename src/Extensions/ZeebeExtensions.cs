/*
 * Helpers for Zeebe job workers. ToModel reads a job's JSON variables into a model. The
 * CompleteAsync overloads send the complete-job command, with serialized output variables or
 * without any.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Zeebe.Client.Api.Responses;
using Zeebe.Client.Api.Worker;

namespace DorleTor.Payment.Extensions
{
    public static class ZeebeExtensions
    {
        public static T ToModel<T>(this IJob activatedJob)
            where T: new()
        {
            T entity;
            try
            {
                entity = JsonConvert.DeserializeObject<T>(activatedJob.Variables);
                // If the variables deserialize to null, a default-constructed T is used, so the
                // result is never null.
                entity ??= new T();
            }
            catch
            {
                // Any deserialization failure is swallowed and also yields a fresh T, so bad
                // variables look like an empty model.
                entity = new T();
            }
            return entity;
        }

        public static async Task CompleteAsync(this IJobClient jobClient, IJob activatedJob)
        {
            await jobClient.NewCompleteJobCommand(activatedJob).Send();
        }

        public static async Task CompleteAsync<T>(this IJobClient jobClient, IJob activatedJob, T value)
        {
            // A null value completes the job with no variables instead of sending the JSON text
            // "null".
            if (value == null)
            {
                await jobClient.NewCompleteJobCommand(activatedJob).Send();
                return;
            }

            await jobClient.NewCompleteJobCommand(activatedJob)
                .Variables(JsonConvert.SerializeObject(value))
                .Send();
        }
    }
}
