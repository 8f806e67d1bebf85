// Stand-in for the AWS SDK for Unity pieces the Firehose sender uses (Amazon, Amazon.Runtime, Amazon.SecurityToken.Model,
// Amazon.KinesisFirehose(.Model)): the client appends each record's data as lines to
// Path.Combine(Application.persistentDataPath, "firehose.log") and answers success at once through the callback.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Amazon
{
    public sealed class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");
        public string SystemName { get; private set; }
        RegionEndpoint(string name) { SystemName = name; }
        public override string ToString() { return SystemName; }
    }

    public class UnityInitializer
    {
        public static UnityInitializer Instance { get; private set; }

        public static void AttachToGameObject(GameObject gameObject)
        {
            if (Instance == null) Instance = new UnityInitializer();
        }
    }
}

namespace Amazon.SecurityToken.Model
{
    public class Credentials
    {
        public string AccessKeyId { get; set; }
        public string SecretAccessKey { get; set; }
    }
}

namespace Amazon.Runtime
{
    public class AsyncOptions
    {
        public bool ExecuteCallbackOnMainThread { get; set; }
        public object State { get; set; }
    }

    public class AmazonServiceResult<TRequest, TResponse>
    {
        public TRequest Request { get; private set; }
        public TResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        public object state { get; private set; }

        public AmazonServiceResult(TRequest request, TResponse response, Exception exception, object state)
        {
            Request = request;
            Response = response;
            Exception = exception;
            this.state = state;
        }
    }

    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> responseObject);
}

namespace Amazon.KinesisFirehose.Model
{
    public class Record
    {
        public MemoryStream Data { get; set; }
    }

    public class PutRecordRequest
    {
        public string DeliveryStreamName { get; set; }
        public Record Record { get; set; }
    }

    public class PutRecordResponse
    {
        public string RecordId { get; set; }
    }

    public class PutRecordBatchRequest
    {
        public string DeliveryStreamName { get; set; }
        public List<Record> Records { get; set; }
    }

    public class PutRecordBatchResponseEntry
    {
        public string RecordId { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class PutRecordBatchResponse
    {
        public int FailedPutCount { get; set; }
        public List<PutRecordBatchResponseEntry> RequestResponses { get; set; }
    }
}

namespace Amazon.KinesisFirehose
{
    using Amazon.KinesisFirehose.Model;
    using Amazon.Runtime;
    using Amazon.SecurityToken.Model;

    public interface IAmazonKinesisFirehose
    {
        void PutRecordAsync(PutRecordRequest request, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> callback, AsyncOptions options = null);
        void PutRecordAsync(string deliveryStreamName, Record record, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> callback, AsyncOptions options = null);
        void PutRecordBatchAsync(PutRecordBatchRequest request, AmazonServiceCallback<PutRecordBatchRequest, PutRecordBatchResponse> callback, AsyncOptions options = null);
    }

    public class AmazonKinesisFirehoseClient : IAmazonKinesisFirehose
    {
        static readonly object FileLock = new object();

        /// <summary>
        /// Credentials and region are ignored and nothing goes over the network, unlike the SDK
        /// client, which signs and sends each request.
        /// </summary>
        public AmazonKinesisFirehoseClient(Credentials credentials, RegionEndpoint region)
        {
        }

        public void PutRecordAsync(PutRecordRequest request, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> callback, AsyncOptions options = null)
        {
            // The stream name is ignored: records for all streams go to one file.
            var response = new PutRecordResponse { RecordId = Append(request.Record) };
            // The callback runs at once on the calling thread, ignoring
            // ExecuteCallbackOnMainThread; the SDK calls back only after the service answers.
            if (callback != null) callback(new AmazonServiceResult<PutRecordRequest, PutRecordResponse>(request, response, null, options == null ? null : options.State));
        }

        public void PutRecordAsync(string deliveryStreamName, Record record, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> callback, AsyncOptions options = null)
        {
            PutRecordAsync(new PutRecordRequest { DeliveryStreamName = deliveryStreamName, Record = record }, callback, options);
        }

        public void PutRecordBatchAsync(PutRecordBatchRequest request, AmazonServiceCallback<PutRecordBatchRequest, PutRecordBatchResponse> callback, AsyncOptions options = null)
        {
            var response = new PutRecordBatchResponse { RequestResponses = new List<PutRecordBatchResponseEntry>() };
            foreach (Record record in request.Records)
                response.RequestResponses.Add(new PutRecordBatchResponseEntry { RecordId = Append(record), ErrorCode = "", ErrorMessage = "" });
            // FailedPutCount stays 0 and every entry succeeds, whereas the service can reject
            // single records.
            if (callback != null) callback(new AmazonServiceResult<PutRecordBatchRequest, PutRecordBatchResponse>(request, response, null, options == null ? null : options.State));
        }

        static string Append(Record record)
        {
            byte[] data = record.Data == null ? new byte[0] : record.Data.ToArray();
            lock (FileLock)
            {
                using (var file = new FileStream(Path.Combine(Application.persistentDataPath, "firehose.log"), FileMode.Append, FileAccess.Write))
                {
                    file.Write(data, 0, data.Length);
                    // Firehose keeps record data as sent; this newline is the stub's own.
                    if (data.Length > 0 && data[data.Length - 1] != (byte)'\n') file.WriteByte((byte)'\n');
                }
            }
            return Guid.NewGuid().ToString("N");
        }
    }
}
