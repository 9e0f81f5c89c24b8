// Stand-in for System.Management.ManagementObject, whose Get() mono leaves unimplemented.
// QueryMaker.csproj compiles it in off Windows. It reads no disk: VolumeSerialNumber is
// the first 8 hex digits of this machine's /etc/machine-id, upper case.
using System;
using System.IO;

namespace System.Management
{
	public class ManagementObject
	{
		private string m_sSerial = null;

		public ManagementObject(string sPath)
		{
		}

		public void Get()
		{
			m_sSerial = File.ReadAllText("/etc/machine-id").Trim().Substring(0, 8).ToUpper();
		}

		public object this[string sName]
		{
			get
			{
				if (sName == "VolumeSerialNumber")
				{
					return m_sSerial;
				}
				return null;
			}
		}
	}
}
