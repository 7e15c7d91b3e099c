using UnityEngine;

namespace RRPlugin
{
	// Per-device facts the UI needs, looked up by the device model. Devices not listed get the plain definition.
	public class RRDeviceDatabase
	{
		public class DeviceDefinition
		{
			public readonly string ModelPrefix;
			readonly bool m_overscan;

			public DeviceDefinition(string modelPrefix, bool overscan)
			{
				ModelPrefix = modelPrefix;
				m_overscan = overscan;
			}

			// TVs may crop the picture's edges: the screens then pull their borders in.
			public bool HasOverscan()
			{
				return m_overscan;
			}
		}

		static RRDeviceDatabase s_instance;

		readonly DeviceDefinition[] m_definitions =
		{
			new DeviceDefinition("Amazon AFT", true),
			new DeviceDefinition("Nexus Player", true),
			new DeviceDefinition("ADT-1", true),
			new DeviceDefinition("SHIELD Android TV", true),
		};

		readonly DeviceDefinition m_defaultDefinition = new DeviceDefinition(string.Empty, false);

		public static RRDeviceDatabase Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new RRDeviceDatabase();
				}
				return s_instance;
			}
		}

		public DeviceDefinition CurrentDefinition
		{
			get
			{
				string model = SystemInfo.deviceModel;
				foreach (DeviceDefinition definition in m_definitions)
				{
					if (model.StartsWith(definition.ModelPrefix))
					{
						return definition;
					}
				}
				return m_defaultDefinition;
			}
		}
	}
}
