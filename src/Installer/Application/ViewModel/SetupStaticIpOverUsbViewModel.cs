/*
 * Switches a USB-connected printer that supports networking to a static IP, then installs it as a
 * network printer on this machine. FromPrinterAsync checks the printer, reads its network
 * configuration, serial and description over USB, and fills the StaticIpInput with starting
 * values. SetUsbStaticIp runs ConfigureForStaticIpAction, copying its progress into
 * SetStaticState. On success it keeps the resulting network printer in NetworkPrinter and proposes
 * a printer name. InstallPrinter relies on that NetworkPrinter, so it only gets past its catch
 * after a successful SetUsbStaticIp, and Page moves through StaticIpViaUSBPages to show each stage
 * and outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Torlafen.Common.Logging;
using Torlafen.Common.UI.WPF;
using Torlafen.Common.UI.WPF.Command;
using Torlafen.Common.UI.WPF.Command.Generic;
using Torlafen.Networking;
using Torlafen.Print;
using Torlafen.Print.Connection;
using Torlafen.Print.Modules;
using Torlafen.Print.PrinterDefinitions;

namespace Torlafen.Installer.Application.ViewModel
{
	public class SetupStaticIpOverUsbViewModel : ViewModelBase, IStaticIpInstaller, INotifyDataErrorInfo
	{
		private string _description;
		private IPAddress _gatewayIp;
		private IPAddress _ipAddress;
		private MacAddress _macAddress;
		private StaticIpViaUSBPages _page;
		private string _printerName;
		private SetStaticIpStates _setStaticState;
		private IPAddress _subnetMask;
		/// <summary>
		/// Holds validation errors for Description and PrinterName only; the IP, mask and gateway
		/// inputs keep their own errors in StaticIpSettings.
		/// </summary>
		public DictionaryDataErrorProvider<InputErrors> ErrorProvider { get; } = new DictionaryDataErrorProvider<InputErrors>();

		/// <summary>
		/// Private because a usable instance also needs the USB refresh and input seeding done in
		/// FromPrinterAsync.
		/// </summary>
		private SetupStaticIpOverUsbViewModel(IHaveNetworkConnection printer, ConstructorRegistry constructors, ISystemInformation systemInfo, StaticIpInput staticIpSettings, INavigatePages navigator, ITrace trace)
		{
			this.UsbPrinter = printer;
			this.Constructors = constructors;
			this.SystemInfo = systemInfo;
			this.StaticIpSettings = staticIpSettings;
			this.Trace = trace;
			this.DeviceInstaller = new NetworkDeviceInstaller(this.Trace);
			// Read once here, so a later change in the navigator's next page is not reflected.
			this.NextPage = navigator.PeekNextPage;
			// Can run only while StaticIpSettings has no errors; errors on Description or
			// PrinterName do not block it.
			this.SetPrinterStaticIpCommand = new AsyncCommand<object, bool>(async (object _) => await SetUsbStaticIp(), (object _) => !this.StaticIpSettings.HasErrors);
			this.InstallPrinterCommand = new AsyncCommand<object, bool>(async (object _) => {
				await InstallPrinter();
				return true;
			});
			this.ReturnToDevicesCommand = new RelayCommand(_ =>
			{
				// Cancel stays null until SetUsbStaticIp first runs, hence the null-conditional;
				// when set, this stops a static IP configuration still in progress.
				this.Cancel?.Cancel();
				this.ReturnToDevices?.Invoke(this, new EventArgs());
			});
			this.ContinueCommand = new RelayCommand(_ => navigator.NextPage(false));
		}

		/// <summary>
		/// Forwards subscriptions to ErrorProvider so bindings see its changes as this object's
		/// INotifyDataErrorInfo events.
		/// </summary>
		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged
		{
			add
			{
				this.ErrorProvider.ErrorsChanged += value;
			}
			remove
			{
				this.ErrorProvider.ErrorsChanged -= value;
			}
		}

		public event EventHandler ReturnToDevices;

		public ConstructorRegistry Constructors { get; }

		public ISystemInformation SystemInfo { get; }

		public StaticIpInput StaticIpSettings { get; }

		public IHaveNetworkConnection UsbPrinter { get; }

		private NetworkDeviceInstaller DeviceInstaller { get; }

		private IHaveNetworkConnection NetworkPrinter { get; set; }

		private ITrace Trace { get; }

		public ICommand ContinueCommand { get; }

		public ICommand InstallPrinterCommand { get; }

		public ICommand ReturnToDevicesCommand { get; }

		public ICommand SetPrinterStaticIpCommand { get; }

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
				// Old errors are cleared first so each assignment is checked from scratch; both
				// the length error and the character error can be present together.
				this.ErrorProvider.ClearErrors(nameof(Description));
				// More than 64 characters is too long; exactly 64 passes.
				if (_description.Length > 64)
				{
					this.ErrorProvider.AddError(nameof(Description), InputErrors.TooLong);
				}
				if (HasNonASCIIChars(_description))
				{
					this.ErrorProvider.AddError(nameof(Description), InputErrors.InvalidCharacter);
				}
				base.OnPropertyChanged(nameof(Description));
			}
		}

		public IPAddress GatewayIP
		{
			get
			{
				return _gatewayIp;
			}
			set
			{
				_gatewayIp = value;
				base.OnPropertyChanged(nameof(GatewayIP));
			}
		}

		public IPAddress IpAddress
		{
			get
			{
				return _ipAddress;
			}
			// Only RefreshUsbValues writes this, so it shows the IP the printer reported over USB,
			// not the one entered.
			private set
			{
				_ipAddress = value;
				base.OnPropertyChanged(nameof(IpAddress));
			}
		}

		public MacAddress MacAddress
		{
			get
			{
				return _macAddress;
			}
			set
			{
				_macAddress = value;
				base.OnPropertyChanged(nameof(MacAddress));
			}
		}

		public InstallerPage? NextPage { get; }

		public StaticIpViaUSBPages Page
		{
			get
			{
				return _page;
			}
			set
			{
				_page = value;
				base.OnPropertyChanged(nameof(Page));
			}
		}

		public string PrinterName
		{
			get
			{
				return _printerName;
			}
			set
			{
				_printerName = value;
				this.ErrorProvider.ClearErrors(nameof(PrinterName));
				// Longer than 255 characters is too long, and any backslash or comma is invalid;
				// for example "Lab,2" gets InvalidCharacter.
				if (_printerName.Length > 255)
				{
					this.ErrorProvider.AddError(nameof(PrinterName), InputErrors.TooLong);
				}
				if (_printerName.Any(c => c == '\\' || c == ','))
				{
					this.ErrorProvider.AddError(nameof(PrinterName), InputErrors.InvalidCharacter);
				}
				base.OnPropertyChanged(nameof(PrinterName));
			}
		}

		public PrinterDescription RecentDescription { get; set; }

		public string RecentSerial { get; set; }

		public SetStaticIpStates SetStaticState
		{
			get
			{
				return _setStaticState;
			}
			set
			{
				_setStaticState = value;
				base.OnPropertyChanged(nameof(SetStaticState));
			}
		}

		public IPAddress SubnetMask
		{
			get
			{
				return _subnetMask;
			}
			set
			{
				_subnetMask = value;
				base.OnPropertyChanged(nameof(SubnetMask));
			}
		}

		/// <summary>
		/// Reflects only ErrorProvider, which is what InstallPrinter checks before installing.
		/// </summary>
		public bool HasErrors
		{
			get
			{
				return this.ErrorProvider.HasErrors;
			}
		}

		private CancellationTokenSource Cancel { get; set; }

		private NetworkConfiguration RecentNetworkConfig { get; set; }

		public IEnumerable GetErrors(string propertyName)
		{
			return this.ErrorProvider.GetErrors(propertyName);
		}

		internal static async Task<SetupStaticIpOverUsbViewModel> FromPrinterAsync(ITorlafenPrinter printer, ConstructorRegistry constructors, ISystemInformation systemInfo, INavigatePages navigator, ITrace trace)
		{
			// A printer without a network connection cannot be given a static IP, so it is refused
			// before any USB traffic.
			if (!(printer is IHaveNetworkConnection networkPrinter))
			{
				throw new InvalidOperationException("Cannot create a Static IP printer over USB if the printer does not support networking...");
			}
			if (!printer.IsOnline)
			{
				throw new PrinterException("Printer was offline");
			}
			StaticIpInput input = new StaticIpInput();
			SetupStaticIpOverUsbViewModel installer = new SetupStaticIpOverUsbViewModel(networkPrinter, constructors, systemInfo, input, navigator, trace);
			// This must run before the lines below, which read RecentNetworkConfig and
			// RecentDescription, so a failed refresh stops here.
			if (!await installer.RefreshUsbValues())
			{
				throw new PrinterException("Could not read the printer's settings over USB.");
			}
			// Unlike the values below, the MAC comes from the printer's NetworkSettings directly
			// rather than from RecentNetworkConfig.
			installer.MacAddress = networkPrinter.NetworkSettings.MacAddressValue;
			// A missing or broadcast IP leaves the field empty, while a missing mask or gateway
			// falls back to the values NetworkUtils supplies for this machine.
			input.IpAddressSetting = CoerceBadIp(installer.RecentNetworkConfig.IpAddress)?.ToString() ?? "";
			input.SubnetMaskSetting = (CoerceBadIp(installer.RecentNetworkConfig.StaticSubnetMask) ?? NetworkUtils.GetSubnetMask()).ToString();
			input.GatewayIpSetting = (CoerceBadIp(installer.RecentNetworkConfig.StaticGatewayIP) ?? NetworkUtils.GetDefaultGateway()).ToString();
			installer.Description = installer.RecentDescription.Text;
			installer.Page = StaticIpViaUSBPages.CurrentDynamic;
			return installer;
		}

		private static IPAddress CoerceBadIp(IPAddress ip)
		{
			if (ip == null)
			{
				return null;
			}
			if (ip.Equals(IPAddress.Broadcast))
			{
				return null;
			}
			return ip;
		}

		private static bool HasNonASCIIChars(string str)
		{
			// UTF-8 uses one byte per ASCII character and more for others, so counts differ only
			// for non-ASCII text; "café" has 4 characters but 5 bytes.
			return (UTF8Encoding.UTF8.GetByteCount(str) != str.Length);
		}

		private async Task InstallPrinter()
		{
			// Checks only name and description errors; the static IP inputs were checked when
			// SetUsbStaticIp ran.
			if (this.HasErrors)
			{
				this.Trace.Warning("Installer had errors. Cancelling install finish.");
				return;
			}
			try
			{
				this.Page = StaticIpViaUSBPages.Installing;
				// The IP comes from the TCP connection of the reconfigured printer; a connection
				// of another type gives null and ends on InstallFailed.
				IPAddress address = (this.NetworkPrinter.Connection as TcpPrinterAPI)?.ConnectionInfo.IpAddress;
				if (address == null)
				{
					this.Trace.Error("IP address should not be null.");
					this.Page = StaticIpViaUSBPages.InstallFailed;
					return;
				}
				this.DeviceInstaller.InstallPrinter(this.NetworkPrinter.Driver, this.PrinterName, address.ToString(), address.ToString());
				// RecentDescription is replaced only when SetDescriptionAsync returns true, so the
				// next call compares against the text the printer now holds.
				if (await NetworkPrinterSettings.SetDescriptionAsync(this.NetworkPrinter, this.Description, this.RecentDescription.Text, this.Trace))
				{
					this.RecentDescription = new PrinterDescription(this.Description);
				}
				await NetworkUtils.RefreshPrintQueueForPrinter(this.NetworkPrinter, this.SystemInfo);
				// After the queue refresh, a found PrintQueue means InstallComplete; otherwise the
				// page becomes InstallStillOnline.
				this.Page = this.NetworkPrinter.PrintQueue != null
							? StaticIpViaUSBPages.InstallComplete
							: StaticIpViaUSBPages.InstallStillOnline;
			}
			catch (Exception ex)
			{
				this.Trace.Error(ExceptionMessage.Handled(ex, "Exception encountered while installing printer."));
				this.Page = StaticIpViaUSBPages.InstallFailed;
			}
		}

		/// <summary>
		/// Returns false when there is no network printer, it is offline, or any read throws;
		/// earlier reads stay stored even if a later one fails.
		/// </summary>
		private async Task<bool> RefreshNetworkValues()
		{
			if (this.NetworkPrinter == null || !this.NetworkPrinter.IsOnline)
			{
				return false;
			}
			try
			{
				this.Trace.Info("Refreshing printer values from TCP connection.");
				this.RecentNetworkConfig = await this.NetworkPrinter.NetworkSettings.GetNetworkConfiguration(true);
				this.RecentSerial = await this.NetworkPrinter.DeviceInfo.GetDeviceSerialNumber(true);
				this.RecentDescription = await this.NetworkPrinter.DeviceInfo.GetDescriptionAsync(true);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Same reads as RefreshNetworkValues but over USB, and it also copies the reported IP,
		/// mask and gateway into the bound properties.
		/// </summary>
		private async Task<bool> RefreshUsbValues()
		{
			if (!this.UsbPrinter.IsOnline)
			{
				return false;
			}
			try
			{
				this.Trace.Info("Refreshing printer values from USB connection.");
				this.RecentNetworkConfig = await this.UsbPrinter.NetworkSettings.GetNetworkConfiguration(true);
				this.IpAddress = RecentNetworkConfig.IpAddress;
				this.SubnetMask = RecentNetworkConfig.StaticSubnetMask;
				this.GatewayIP = RecentNetworkConfig.StaticGatewayIP;
				this.RecentSerial = await this.UsbPrinter.DeviceInfo.GetDeviceSerialNumber(true);
				this.RecentDescription = await this.UsbPrinter.DeviceInfo.GetDescriptionAsync(true);
				return true;
			}
			catch
			{
				return false;
			}
		}

		private async Task<bool> SetUsbStaticIp()
		{
			if (this.StaticIpSettings.HasErrors)
			{
				this.Trace.Warning("Cannot set printer to Static IP using current settings.");
				return false;
			}
			this.Page = StaticIpViaUSBPages.SettingStaticIp;
			// Progress<T> raises ProgressChanged through the context captured when it is created,
			// so SetStaticState changes come back there.
			Progress<SetStaticIpStates> setIpProgress = new Progress<SetStaticIpStates>();
			setIpProgress.ProgressChanged += (s, a) => { this.SetStaticState = a; };
			// A new source for each attempt, so ReturnToDevicesCommand cancels only the latest
			// configuration.
			this.Cancel = new CancellationTokenSource();
			ConfigureForStaticIpAction configureIp = await ConfigureForStaticIpAction.Configure(this.UsbPrinter, this.Constructors, this.SystemInfo, this.StaticIpSettings.IpAddress, this.StaticIpSettings.SubnetMask, this.StaticIpSettings.GatewayIp, this.Trace, setIpProgress, this.Cancel.Token);
			if (configureIp.Success)
			{
				this.NetworkPrinter = configureIp.ResultPrinter;
				// Its result is not checked; the name below is built either way.
				await this.RefreshNetworkValues();
				// The name takes the form "DriverName (hostname)"; when the connection is not a
				// TcpPrinterAPI, foundHostname is null and the name ends in " ()".
				string foundHostname = (NetworkPrinter.Connection as TcpPrinterAPI)?.CachedInfoPage.Value.HostName;
				// Set through the property, so the proposed name is validated like typed input.
				this.PrinterName = NetworkPrinter.Driver.DriverName + " (" + foundHostname + ")";
				this.Page = StaticIpViaUSBPages.ReadyToInstall;
				return true;
			}
			else
			{
				this.Page = StaticIpViaUSBPages.StaticSetFailed;
				return false;
			}
		}
	}
}
