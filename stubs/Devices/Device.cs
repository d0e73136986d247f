// Stand-in for the terminal maker's device SDK class datalogic.device.Device, which no registry
// serves. KBDStatusLabel only constructs it and, as a component, disposes it with its timer.
namespace datalogic.device
{
	public class Device : System.ComponentModel.Component
	{
		public Device()
		{
		}
	}
}
