/// <summary>
/// Messages of the backup server, sent and read as MsgPack maps of their field names. A save is
/// keyed by the Facebook id or the device id, as deviceType says; status 0 is success.
/// </summary>
public static class SyncData
{
    public enum DeviceType
    {
        ANDROID,
        FACEBOOK
    }

    public class SaveData
    {
        public string id;
        public string data;

        public SaveData()
        {
        }

        public SaveData(string id, string data)
        {
            this.id = id;
            this.data = data;
        }
    }

    public class LoadRequest
    {
        public string id;
        public DeviceType deviceType;
    }

    public class LoadResponse
    {
        public int status;
        public SaveData data;
    }

    public class SaveRequest
    {
        public SaveData data;
        public DeviceType deviceType;
    }

    public class SaveResponse
    {
        public int status;
    }
}
