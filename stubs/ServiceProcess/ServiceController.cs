// Stand-in for System.ServiceProcess.ServiceController (its GetServices throws NotImplementedException
// under Mono): lists the services registered under HKLM\SYSTEM\CurrentControlSet\Services in Mono's registry.
// Mono's registry keeps key names in lower case, so a service's name is read from its value ServiceName.
using System.Linq;
using Microsoft.Win32;

[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.ServiceProcess
{
	public class ServiceController
	{
		private const string SERVICES_KEY = @"SYSTEM\CurrentControlSet\Services";

		public ServiceController(string name)
		{
			ServiceName = name;
		}

		public string ServiceName { get; private set; }

		public static ServiceController[] GetServices()
		{
			using (RegistryKey services = Registry.LocalMachine.OpenSubKey(SERVICES_KEY))
			{
				return services == null
					? new ServiceController[0]
					: services.GetSubKeyNames().Select(x => new ServiceController(ReadName(services, x))).ToArray();
			}
		}

		private static string ReadName(RegistryKey services, string key)
		{
			using (RegistryKey service = services.OpenSubKey(key))
				return service.GetValue("ServiceName", key) as string;
		}
	}
}
