using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Amazon.KinesisFirehose;
using Amazon.KinesisFirehose.Model;
using Amazon.Runtime;
using Record = Amazon.KinesisFirehose.Model.Record;
using AWSSDK.AWSKinesisFirehose;
using RC.SDK;
using UnityEngine;
using Xunit;

namespace Tests {
    public class AnalyticsTests : ServiceTest {
        string Sink { get { return Path.Combine(Application.persistentDataPath, "firehose.log"); } }
        string[] Sent() { return File.Exists(Sink) ? File.ReadAllLines(Sink) : new string[0]; }

        [Fact]
        public void EventsAreBatchedKeptOverAPauseAndSentAtTheNextStart() {
            StartGame(1);
            // a first start sends one install event at once, with the globals of every record
            var install = (Dictionary<string, object>)MiniJSON.Json.Deserialize(Sent().Single(l => l.Contains(AppEventName.EventInstall)));
            var globals = (Dictionary<string, object>)install["globals"];
            Assert.Equal("android", globals["platform"]);
            Assert.InRange((long)globals["play_time"], 0, 60);
            // later events wait for the batch (one send a minute); going to the background keeps them on disk
            Analytics.Instance.LogEventOpenSomeWindow("SplashCoinShop");
            Assert.DoesNotContain(Sent(), l => l.Contains("SplashCoinShop"));
            EngineHost.Pause(true);
            Assert.Contains("SplashCoinShop", File.ReadAllText(Path.Combine(Application.persistentDataPath, "FirehoseQueue.dat")));
            // the next start sends the kept batch
            EngineHost.Reset();
            StartGame(1);
            Assert.Single(Sent(), l => l.Contains("SplashCoinShop"));
        }

        // each start's error records land in that session's log file (old files are sent before it is opened)
        [Fact]
        public void EachSessionKeepsItsErrorRecords() {
            for (int i = 0; i < 40; i++) {
                var config = new AwsKinesisConfig { StreamName = "RC_log" + i, LogLevels = new[] { LogType.Error } };
                string ext = (string)Get(AwsKinesisFirehose.Create(config), "_kinesisFileExtension");
                Debug.LogError("session " + i + " failed");
                Assert.True(FreshProcess.RunUntil(() => Directory.GetFiles(Application.persistentDataPath, "*" + ext).Any(f => {
                    using (var r = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                        return r.ReadToEnd().Contains("session " + i + " failed");
                }), 1), "session " + i);
            }
        }

        // a Firehose that fails its first calls and records what got through
        class Flaky : IAmazonKinesisFirehose {
            public int Failures;
            public readonly List<string> Got = new List<string>();
            public void PutRecordAsync(PutRecordRequest r, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> cb, AsyncOptions o = null) {
                if (Failures-- > 0) { cb(new AmazonServiceResult<PutRecordRequest, PutRecordResponse>(r, null, new IOException("offline"), null)); return; }
                Got.Add(System.Text.Encoding.UTF8.GetString(r.Record.Data.ToArray()));
                cb(new AmazonServiceResult<PutRecordRequest, PutRecordResponse>(r, new PutRecordResponse { RecordId = "1" }, null, null));
            }
            public void PutRecordAsync(string s, Record r, AmazonServiceCallback<PutRecordRequest, PutRecordResponse> cb, AsyncOptions o = null) { }
            public void PutRecordBatchAsync(PutRecordBatchRequest r, AmazonServiceCallback<PutRecordBatchRequest, PutRecordBatchResponse> cb, AsyncOptions o = null) { }
        }

        [Fact]
        public void SendRetriesOnceKeepsFailedBatchesAndDropsRecordsOverTheCap() {
            var firehose = AwsKinesisFirehose.Create(new AwsKinesisConfig { StreamName = "RC_log", LogLevels = new LogType[0], WriteKinesisLogs = false });
            var client = new Flaky { Failures = 1 };
            Set(firehose, "_kinesisClient", client);
            // one failure: the retry sends the batch
            firehose.PutRecord("a");
            Assert.Equal(new[] { "a\n" }, client.Got);
            // two failures: the batch stays and goes out with the next one
            client.Failures = 2;
            firehose.PutRecord("b");
            firehose.ForceSend();
            Assert.Single(client.Got);
            firehose.PutRecord("c");
            firehose.ForceSend();
            Assert.Equal("b\nc\n", client.Got[1]);
            // the buffer holds at most 1 024 000 bytes: a record that would pass it is dropped
            firehose.PutRecord(new string('x', 700000));
            firehose.PutRecord(new string('y', 400000));
            firehose.ForceSend();
            Assert.Equal(700001, client.Got[2].Length);
            Assert.True(Logged("buffer overflow"));
        }
    }
}
