/*
 * Holds a device's guid, name and type, set once in the constructor and returned unchanged by the
 * overridden ICaptureDeviceInfo properties.
 */
namespace ElriZo.Capture
{
    public class CaptureDeviceInfo : ICaptureDeviceInfo
    {
        private string guid;
        private string name;
        private int type;

        public CaptureDeviceInfo(string guid, string name, int type)
        {
            this.guid = guid;
            this.name = name;
            this.type = type;
        }

        public override string Guid => guid;

        public override string Name => name;

        public override int Type => type;
    }
}
