// Stand-in for a queue of the Windows print spooler, a host.
namespace Torlafen.Print
{
    /// <summary>
    /// An installed printer: its name, driver, and the port and host it prints to.
    /// </summary>
    public class PrintQueue
    {
        public PrintQueue(string name, string driverName, string portName, string hostAddress)
        {
            Name = name;
            DriverName = driverName;
            PortName = portName;
            HostAddress = hostAddress;
        }

        public string DriverName { get; }

        public string HostAddress { get; }

        public string Name { get; }

        public string PortName { get; }
    }
}
