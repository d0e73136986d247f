// Stand-in for the terminal maker's device SDK class datalogic.device.Device, which no registry
// serves. KBDStatusLabel only constructs it.
namespace datalogic.device
{
	public class Device
	{
		public Device()
		{
		}
	}
}
