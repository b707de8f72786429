/*
 * Holds identity strings read from a device, set once in the constructor, and builds two
 * identifiers from them.
 */
namespace VMSManagedDevices.Onvif
{
    public class DeviceInformation
    {
		public DeviceInformation(string manufacturer, string model, string firmwareVersion, string serialNumber, string hardwareId)
		{
			Manufacturer = manufacturer;
			Model = model;
			FirmwareVersion = firmwareVersion;
			SerialNumber = serialNumber;
			HardwareId = hardwareId;
		}

		public string FirmwareVersion
		{
			get;
		}

		public string HardwareId
		{
			get;
		}

		public string Manufacturer
		{
			get;
		}

		public string Model
		{
			get;
		}

		public string SerialNumber
		{
			get;
		}

		public string GetId()
		{
			// Joins four fields with single spaces and leaves out the serial number; a null field
			// becomes an empty slot. For example, Manufacturer M, Model X, FirmwareVersion 1.0 and
			// a null HardwareId give "M X 1.0 ".
			return $"{Manufacturer} {Model} {FirmwareVersion} {HardwareId}";
		}

		public string GetModelName()
		{
			// Trims both parts and joins them with one backslash, so " M " and "X " give M\X; a
			// null part becomes empty.
			return $"{Manufacturer?.Trim()}\\{Model?.Trim()}";
		}
	}
}
