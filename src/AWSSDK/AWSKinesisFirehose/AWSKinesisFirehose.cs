/*
 * Buffers game data and Unity log output and ships both to an Amazon Kinesis Firehose delivery
 * stream. Create builds the component and must be used instead of adding it by hand: it fills the
 * fields, builds the client, hooks the threaded log callback, uploads spool files left from
 * earlier runs, starts the SaveLogs thread and then loads the saved record queue. Log messages go
 * from LogMessageThreadedHandle through _messagesQueue (guarded by _messageQueueLock and woken by
 * _condition) to SaveLogs, which writes size-capped spool files and an optional local log.
 * PutRecord lines instead go to two in-memory buffers that Send uploads as one record at most once
 * a minute, and they are saved to disk when the app loses focus or pauses.
 */
namespace AWSSDK.AWSKinesisFirehose
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Amazon;
    using Amazon.KinesisFirehose;
    using Amazon.KinesisFirehose.Model;
    using Amazon.Runtime;
    using Amazon.SecurityToken.Model;
    using MiniJSON;
    using RC.SDK;
    using UnityEngine;
    using Debug = UnityEngine.Debug;

    public class AwsKinesisFirehose : MonoBehaviour
    {
        /// <summary>
        /// Prefixed with the config hash in Create, so each configuration keeps its own local log
        /// file.
        /// </summary>
        private static readonly string LOCAL_FILE_NAME = "output.log";
        /// <summary>
        /// Holds both request buffers, saved on hide and read back in LoadRequestQueueFromFile.
        /// </summary>
        private static readonly string RequestQueueFileName = "FirehoseQueue.dat";
        private static readonly string PERSISTENT_DATA_PATH = Application.persistentDataPath;
        /// <summary>
        /// Cap in bytes shared by the request buffers (main plus back) and by each spool file
        /// written in SaveLogs.
        /// </summary>
        private static readonly int    MAX_BUFFER_SIZE      = 1024000;

        /// <summary>
        /// Minimum gap between two sends in Send; ForceSend and a forced resend get past it by
        /// resetting lastSendDate to DateTime.MinValue.
        /// </summary>
        private static readonly TimeSpan SendTimeInterval = TimeSpan.FromMinutes(1f);

        /// <summary>
        /// Auto-reset, so each Set wakes one WaitOne in SaveLogs; it is set for every queued log
        /// message and on quit.
        /// </summary>
        protected readonly AutoResetEvent _condition = new AutoResetEvent(false);

        protected readonly object _messageQueueLock = new object();

        protected readonly object _messagesFilterLock = new object();

        /// <summary>
        /// Volatile because it is written on the main thread and read by the SaveLogs thread to end
        /// its loop.
        /// </summary>
        protected volatile bool _destroyed;
        protected string       _deviceId;

        protected IAmazonKinesisFirehose _kinesisClient;

        protected string _kinesisFileExtension;
        protected string _localFileName;

        protected Queue<string> _messagesQueue = new Queue<string>();

        protected HashSet<LogType> _messagesFilter;

        /// <summary>
        /// Takes PutRecord lines while a send is in flight, because requestQueue is being uploaded
        /// then and must not change.
        /// </summary>
        private MemoryStream requestQueueBack;

        /// <summary>
        /// The stream that Send uploads as the record's data; it is replaced after a successful
        /// send.
        /// </summary>
        private MemoryStream requestQueue;

        private bool isSending;
        private bool forceNextSend;
        private DateTime lastSendDate;

        protected string _sessionId;

        protected string _streamName;

        private void OnEnable()
        {
            // DateTime.MinValue makes the first Send pass the interval check at once.
            this.lastSendDate = DateTime.MinValue;
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            // Focus gained tries a send; focus lost persists the buffers so a killed app keeps
            // unsent records.
            if (focusStatus) {
                this.showApplicationAction();
            }
            else {
                this.hideApplicationAction();
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus) {
                this.hideApplicationAction();
            }
            else {
                this.showApplicationAction();
            }
        }

        /// <summary>
        /// Signals _condition after setting _destroyed so a SaveLogs thread blocked in WaitOne
        /// wakes, sees the flag and disposes its streams.
        /// </summary>
        private void OnApplicationQuit()
        {
            this.hideApplicationAction();
            this._destroyed = true;
            this._condition.Set();
        }

        private void OnDisable()
        {
            this.hideApplicationAction();
        }

        private void OnDestroy()
        {
            this.OnApplicationQuit();
        }

        private void showApplicationAction()
        {
            this.Send();
        }

        private void hideApplicationAction()
        {
            this.SaveRequestQueueToFile();
        }

        /// <summary>
        /// Reads the whole saved file into a fresh requestQueue; after Write the position sits at
        /// the end, so later PutRecord calls append to it. Because the save writes the main buffer
        /// then the back buffer, both come back as one queue in their old order. On a missing or
        /// unreadable file the queue starts empty; the back buffer always starts empty.
        /// </summary>
        private void LoadRequestQueueFromFile()
        {
            try
            {
                var RequestQueueFilePath = Path.Combine(Application.persistentDataPath, RequestQueueFileName);
                if (File.Exists(RequestQueueFilePath))
                {
                    using (var file = File.Open(RequestQueueFilePath, FileMode.Open, FileAccess.Read))
                    {
                        var bytes = new byte[file.Length];
                        file.Read(bytes, 0, (int)file.Length);

                        requestQueue = new MemoryStream(bytes.Length);
                        requestQueue.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("AWSKinesisFirehose.LoadRequestQueueFromFile exception: " + e);
            }

            if (requestQueue == null)
            {
                requestQueue = new MemoryStream();
            }

            requestQueueBack = new MemoryStream();
        }

        /// <summary>
        /// FileMode.Create truncates the file, so it holds only the current buffers.
        /// MemoryStream.WriteTo copies the whole buffer whatever its position, main buffer first to
        /// keep record order. Errors are only logged.
        /// </summary>
        private void SaveRequestQueueToFile()
        {
            var RequestQueueFilePath = Path.Combine(Application.persistentDataPath, RequestQueueFileName);

            try
            {
                using (var file = File.Open(RequestQueueFilePath, FileMode.Create, FileAccess.Write))
                {
                    requestQueue.WriteTo(file);
                    requestQueueBack.WriteTo(file);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("AWSKinesisFirehose.SaveRequestQueueToFile exception: " + e);
            }
        }

        /// <summary>
        /// Adds one newline-terminated UTF-8 line. While idle it appends to requestQueue and tries
        /// to send; while a send is running it appends to requestQueueBack, and the cap counts both
        /// buffers. Example: with 1023990 bytes queued, a 10-character record becomes 11 bytes,
        /// giving 1024001 &gt; 1024000, so it is dropped with a warning.
        /// </summary>
        public void PutRecord(string record)
        {
            var bytes = Encoding.UTF8.GetBytes(record + '\n');

            if (!isSending)
            {
                if (requestQueue.Length + bytes.Length > MAX_BUFFER_SIZE)
                {
                    Debug.LogWarning($"AWSKinesisFirehose.PutRecord, buffer overflow");
                    return;
                }

                requestQueue.Write(bytes, 0, bytes.Length);
                this.Send();
            }
            else
            {
                if (requestQueue.Length + requestQueueBack.Length + bytes.Length > MAX_BUFFER_SIZE)
                {
                    Debug.LogWarning($"AWSKinesisFirehose.PutRecord, buffer overflow");
                    return;
                }

                requestQueueBack.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// While a send is running it only marks a forced resend, and only if data is waiting in
        /// the back buffer. When idle with data it clears the throttle and sends now.
        /// </summary>
        public void ForceSend()
        {
            if (forceNextSend)
                return;

            if (isSending)
            {
                if (requestQueueBack.Length != 0)
                {
                    Debug.Log($"AWSKinesisFirehose, next send will be forced");
                    forceNextSend = true;
                }
                return;
            }
            
            if (requestQueue.Length == 0)
                return;

            Debug.Log($"AWSKinesisFirehose, force sending...");
            lastSendDate = DateTime.MinValue;
            this.Send();
        }

        /// <summary>
        /// Does nothing while sending, with an empty queue, or within SendTimeInterval of the last
        /// finish. Duration() takes the absolute value, so a lastSendDate in the future also blocks
        /// until the clock is a minute away from it.
        /// </summary>
        private void Send()
        {
            if (isSending)
                return;

            if (requestQueue.Length == 0)
                return;

            var interval = DateTime.UtcNow - lastSendDate;
            if (interval.Duration() < SendTimeInterval)
                return;

            isSending = true;

            // The whole main buffer becomes a single Firehose record, so one record can hold many
            // newline-separated lines.
            var recordToSend = new Record { Data = requestQueue };
            this.PutRecord(recordToSend, (recordPut) => OnPutRecordFinished(recordPut));
            }

        /// <summary>
        /// A null record means every attempt failed: requestQueue is kept and the back buffer is
        /// appended to it, so nothing is lost and order holds. On success the sent buffer is
        /// dropped and the back buffer becomes the main queue.
        /// </summary>
        private void OnPutRecordFinished(Record successfulRecord)
        {
            if (successfulRecord == null)
            {
                if (requestQueueBack.Length > 0)
                {
                    requestQueueBack.WriteTo(requestQueue);
                    requestQueueBack = new MemoryStream();
                }
            }
            else
            {
                requestQueue = requestQueueBack;
                requestQueueBack = new MemoryStream();
            }
            isSending = false;
            if (forceNextSend)
            {
                forceNextSend = false;
                // A forced resend skips the one-minute wait; otherwise the interval starts from
                // this finish time.
                lastSendDate = DateTime.MinValue;
                Send();
            }
            else
            {
                lastSendDate = DateTime.UtcNow;
            }
        }

        private void PutRecord(Record record, Action<Record> onComplete)
        {
            Debug.Log(string.Format("AWSKinesisFirehose.PutRecord, putting record to Kinesis Firehose stream '{1}'.", record,
                _streamName));

            TryPutRecord(record, onComplete, 1);
        }

        /// <summary>
        /// retriesLeft counts extra attempts, so the value 1 from PutRecord allows two tries in
        /// total; onComplete receives the record on success or null after the last failure.
        /// </summary>
        private void TryPutRecord(Record record, Action<Record> onComplete, int retriesLeft)
        {
            var request = new PutRecordRequest
            {
                DeliveryStreamName = this._streamName,
                Record             = record
            };

            this._kinesisClient.PutRecordAsync(request, responseObject =>
            {
                if (responseObject.Exception == null)
                {
                    Debug.Log(
                        string.Format("AWSKinesisFirehose.TryPutRecord, successfully put record with RecordId '{0}'.", 
                            responseObject.Response.RecordId));
                    onComplete.Invoke(record);
                }
                else
                {
                    Debug.LogError(responseObject.Exception.ToString());
                    if (retriesLeft > 0)
                    {
                        Debug.Log("AWSKinesisFirehose.TryPutRecord, retrying");
                        this.TryPutRecord(record, onComplete, retriesLeft - 1);
                    }
                    else
                    {
                        onComplete.Invoke(null);
                    }
                }
            });
        }

        /// <summary>
        /// Batch variant with the same one-retry budget; onComplete receives the records that ended
        /// up stored.
        /// </summary>
        private void PutRecordBatch(List<Record> records, Action<List<Record>> onComplete)
        {
            Debug.Log(string.Format("Putting {0} records batch to Kinesis Firehose stream '{1}'.",
                records.Count, this._streamName));

            this.TryPutRecordBatch(records, new List<Record>(), onComplete, 1);
        }

        /// <summary>
        /// successfulRecords carries across recursive calls, so after a retry the callback sees
        /// records stored by every attempt.
        /// </summary>
        private void TryPutRecordBatch(List<Record> records, List<Record> successfulRecords, Action<List<Record>> onComplete, int retriesLeft)
        {
            var request = new PutRecordBatchRequest
            {
                DeliveryStreamName = this._streamName,
                Records            = records
            };

            this._kinesisClient.PutRecordBatchAsync(request, responseObject =>
            {
                if (responseObject.Exception == null)
                {
                    int successNumber = request.Records.Count - responseObject.Response.FailedPutCount;

                    Debug.Log(string.Format("Successfully put {0} records out of {1}", successNumber, request.Records.Count));

                    var response = responseObject.Response;
                    var failedRecords = new List<Record>();

                    for (int i = 0; i < response.RequestResponses.Count; i++)
                    {
                        var record = request.Records[i];
                        var requestResponse = response.RequestResponses[i];

                        // Per-record result: a non-empty RecordId counts as stored, and the
                        // response entries line up by index with request.Records.
                        if (!requestResponse.RecordId.Equals(string.Empty))
                        {
                            successfulRecords.Add(record);
                        }
                        else
                        {
                            failedRecords.Add(record);
                            Debug.LogErrorFormat("PutRecordBatch record failed, error code {0}, {1}", 
                                requestResponse.ErrorCode, requestResponse.ErrorMessage);
                        }
                    }

                    // Only the failed records are resent. When the whole call throws, the full
                    // current list is resent instead.
                    if (failedRecords.Count > 0 && retriesLeft > 0)
                    {
                        Debug.Log("AWSKinesisFirehose.TryPutRecordBatch, retrying");
                        this.TryPutRecordBatch(failedRecords, successfulRecords, onComplete, retriesLeft - 1);
                    }
                    else
                    {
                        onComplete.Invoke(successfulRecords);
                    }
                }
                else
                {
                    Debug.LogError(responseObject.Exception.ToString());

                    if (retriesLeft > 0)
                    {
                        Debug.Log("AWSKinesisFirehose.TryPutRecordBatch, retrying");
                        this.TryPutRecordBatch(records, successfulRecords, onComplete, retriesLeft - 1);
                    }
                    else
                    {
                        onComplete.Invoke(successfulRecords);
                    }
                }
            });
        }

        /// <summary>
        /// Concatenates the log levels and config fields into one string and formats its
        /// GetHashCode as hex. The result names the spool file extension, the local log file and
        /// the game object.
        /// </summary>
        protected static string GenerateConfigHash(AwsKinesisConfig config)
        {
            string hash = config.LogLevels.Aggregate(string.Empty, (current, logLevel) => current + logLevel);
            hash += config.StreamName + config.AccessKeyId + config.SecretAccessKey + config.Region +
                    config.WriteLocalLogs + config.DeviceId + config.GameObjectName;

            return hash.GetHashCode().ToString("X");
        }

        /// <summary>
        /// Registered on Application.logMessageReceivedThreaded, so it can run on any thread and
        /// shares state only through the two locks and _condition.
        /// </summary>
        protected void LogMessageThreadedHandle(string message, string stackTrace, LogType type)
        {
            lock (_messagesFilterLock)
            {
                if (!_messagesFilter.Contains(type))
                    return;
            }
            
            // Drops SDK and Firehose messages, including this class's own logs that start with
            // "AWSKinesisFirehose", so logging here cannot feed back into the queue.
            if (message.Contains("Amazon") || message.Contains("AWSK") || message.Contains("Kinesis"))
                return;

            var data       = new Dictionary<string, object>();
            var globals    = new Dictionary<string, object>();
            var parameters = new Dictionary<string, object>();

            // Newlines are replaced with spaces so each message stays on one line of the
            // newline-delimited spool and local files.
            parameters.Add("Type",    type.ToString().ToUpper().Replace("\n", " ").Replace(Environment.NewLine, " "));
            parameters.Add("Time",    DateTime.UtcNow.ToString("O").Replace("\n", " ").Replace(Environment.NewLine, " "));
            parameters.Add("Message", message.Replace("\n", " ").Replace(Environment.NewLine, " "));
            parameters.Add("Trace",   stackTrace.Replace("\n", " ").Replace(Environment.NewLine, " "));

            data["event"] = "LogMessage";
            if (parameters != null && parameters.Count > 0)
                data["params"] = parameters;

            if (Analytics.Instance != null)
            {
                globals = Analytics.Instance.GetGlobalParameters();
                if (globals != null)
                    data["globals"] = globals;
            }

            message = "{" + Json.Serialize(data) + "}, ";

            lock (_messageQueueLock)
            {
                _messagesQueue.Enqueue(message);
            }

            _condition.Set();
        }

        /// <summary>
        /// The file path travels as the callback state, so PutRecordCallbackHandler can delete
        /// exactly the file that was sent.
        /// </summary>
        protected void SendFile(MemoryStream stream, string fileName)
        {
            _kinesisClient.PutRecordAsync(
                _streamName,
                new Record {Data = stream},
                PutRecordCallbackHandler,
                new AsyncOptions {ExecuteCallbackOnMainThread = true, State = fileName});
        }

        /// <summary>
        /// Uploads every spool file with this config's extension from the top of the persistent
        /// data folder, one record per file. Empty files are deleted and unreadable ones are
        /// skipped, so they stay for the next start.
        /// </summary>
        protected void SendKinesisFiles()
        {
            string[] searchPattern = Directory.GetFiles(
                PERSISTENT_DATA_PATH,
				"*" + _kinesisFileExtension,
                SearchOption.TopDirectoryOnly);

            foreach (string filePath in searchPattern)
            {
                byte[] bytes;
                try
                {
                    bytes = File.ReadAllBytes(filePath);
                    if (bytes.Length == 0)
                    {
                        File.Delete(filePath);
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Reading file exception: " + e);
                    continue;
                }

                SendFile(new MemoryStream(bytes), filePath);
            }
        }

        /// <summary>
        /// A failed upload leaves the file in place for a later SendKinesisFiles; a successful one
        /// deletes it, and delete errors are ignored.
        /// </summary>
        protected void PutRecordCallbackHandler(AmazonServiceResult<PutRecordRequest, PutRecordResponse> responseObject)
        {
            if (responseObject.Exception != null)
            {
                Debug.LogError(string.Format("{0} not sended {1}", responseObject.state, responseObject.Exception));
                return;
            }

            var fileName = (string) responseObject.state;
            Debug.Log(string.Format("{0} successfully sended", fileName));
            try
            {
                File.Delete(fileName);
            }
            catch {}
        }

        /// <summary>
        /// Thread entry point; obj must be a bool array of two flags: write the local log, then
        /// write spool files. Each open retries after a failure, but only once _condition is next
        /// signalled, i.e. after the next log message or quit.
        /// </summary>
        protected void SaveLogs(object obj)
        {
            var log = new List<string>();

            var writeLocalLogs = ((bool[]) obj)[0];
            var writeKinesisLogs = ((bool[]) obj)[1];

            FileStream      localLogStream  = null;
            StreamWriter    logWriter       = null;

            if (writeLocalLogs)
            {
                while (localLogStream == null)
                {
                    try
                    {
                        // FileMode.Create empties the local log from the previous run.
                        localLogStream  = File.Open(Path.Combine(PERSISTENT_DATA_PATH, _localFileName),
                            FileMode.Create, FileAccess.Write, FileShare.Read);
                    }
                    catch
                    {
                        _condition.WaitOne();
                    }
                }

                while (logWriter == null)
                {
                    try
                    {
                        logWriter = new StreamWriter(localLogStream);
                    }
                    catch
                    {
                        _condition.WaitOne();
                    }
                }
            }

            FileStream kinesisStream = null;
            if (writeKinesisLogs)
            {
                while (kinesisStream == null)
                {
                    try
                    {
                        // The name is the current UTC tick count plus the config extension, giving
                        // a new file per run and per rollover.
                        kinesisStream = File.Open(Path.Combine(PERSISTENT_DATA_PATH,
                                DateTime.UtcNow.Ticks + _kinesisFileExtension), FileMode.Create,
                            FileAccess.Write, FileShare.Read);
                    }
                    catch
                    {
                        _condition.WaitOne();
                    }
                }
            }

            try
            {
                while (!_destroyed)
                {
                    _condition.WaitOne();
                    if (_destroyed)
                        break;

                    // The batch is taken under the lock and written outside it, so log callbacks
                    // block only for the copy.
                    lock (_messageQueueLock)
                    {
                        if (_messagesQueue.Count == 0)
                            continue;

                        log.AddRange(_messagesQueue);
                        _messagesQueue.Clear();
                    }

                    if (writeKinesisLogs)
                    {
                        // Each spool line is deviceId, tab, sessionId, tab, message, newline.
                        var kinesisMessages = log.Select(message =>
                            Encoding.UTF8.GetBytes(
                                $"{_deviceId}\t{_sessionId}\t{message + '\n'}"));

                        foreach (var kinesisMessage in kinesisMessages)
                        {
                            // Rolls to a new tick-named file when this line would push the current
                            // one past the cap. Example: a 1023900-byte file and a 200-byte line
                            // give 1024100 > 1024000, so the line starts a new file.
                            if (kinesisStream.Length + kinesisMessage.Length > MAX_BUFFER_SIZE)
                            {
                                kinesisStream.Dispose();
                                kinesisStream = File.Open(Path.Combine(PERSISTENT_DATA_PATH,
                                        DateTime.UtcNow.Ticks + _kinesisFileExtension), FileMode.Create,
                                        FileAccess.Write, FileShare.Read);
                            }
                            kinesisStream.Write(kinesisMessage, 0, kinesisMessage.Length);
                            kinesisStream.Flush();
                        }
                    }

                    // Save local
                    if (logWriter != null)
                    {
                        foreach (var message in log)
                            logWriter.WriteLine(message);
                        logWriter.Flush();
                    }

                    log.Clear();
                }
            }
            catch
            {
            }
            finally
            {
                kinesisStream?.Dispose();
                if (logWriter != null)
                {
                    logWriter.Dispose();
                    localLogStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Order matters: LoadRequestQueueFromFile must run before Send, which reads requestQueue,
        /// and the log handler is hooked before the thread starts, so messages queued earlier are
        /// written on its first wake-up.
        /// </summary>
        public static AwsKinesisFirehose Create(AwsKinesisConfig config)
        {
            var configHash = GenerateConfigHash(config);

            var gameObj = new GameObject(config.GameObjectName);
            var firehose = gameObj.AddComponent<AwsKinesisFirehose>();

            firehose._deviceId           = config.DeviceId;
            firehose._sessionId          = config.SessionId;
            firehose._streamName         = config.StreamName;
            firehose._kinesisFileExtension = "." + configHash;;
            firehose._localFileName      = configHash + "_" + LOCAL_FILE_NAME;

            firehose._messagesFilter      = new HashSet<LogType>(config.LogLevels);

            gameObj.name += '_' + configHash;
            DontDestroyOnLoad(gameObj);

            // Attach Amazon initializer
            if (UnityInitializer.Instance == null)
            {
                // The Amazon Unity initializer is attached only if none exists, so a second
                // instance reuses it.
                UnityInitializer.AttachToGameObject(gameObj);
            }

            var creds = new Credentials
            {
                AccessKeyId     = config.AccessKeyId,
                SecretAccessKey = config.SecretAccessKey
            };

            firehose._kinesisClient = new AmazonKinesisFirehoseClient(creds, config.Region);

            Application.logMessageReceivedThreaded += firehose.LogMessageThreadedHandle;

            firehose.SendKinesisFiles();

            // Background thread, so it does not keep the process alive at exit. It starts after
            // SendKinesisFiles, which deletes empty log files, so this session's new file is kept.
            var saveThread = new Thread(firehose.SaveLogs) {IsBackground = true};
            saveThread.Start(new [] {config.WriteLocalLogs, config.WriteKinesisLogs});

            firehose.LoadRequestQueueFromFile();
            firehose.Send();
            return firehose;
        }
    }
}
