namespace AWSSDK.AWSKinesisFirehose
{
    using System;
    using UnityEngine;

    // Settings for one AwsKinesisFirehose instance; every field also feeds its config hash.
    public class AwsKinesisConfig
    {
        public string AccessKeyId;
        public string SecretAccessKey;
        public string StreamName;
        public Amazon.RegionEndpoint Region;
        public LogType[] LogLevels = new LogType[0];
        public string DeviceId = SystemInfo.deviceUniqueIdentifier;
        public string SessionId = Guid.NewGuid().ToString("N");
        public string GameObjectName = "AwsKinesisFirehose";
        public bool WriteLocalLogs;
        public bool WriteKinesisLogs = true;
    }
}
