/*
 * Lists USB-attached printers so the user can pick one for static IP setup, and hosts the setup
 * view model for the chosen printer. A printer collection refreshed by a polling timer raises add
 * and remove events. USB printers are kept in MaintainedList and, once online, shown as display
 * entries in InstalledPrinters. Online status changes add or remove display entries, and
 * InstallStatus change notices are raised as these happen. Picking a printer stops polling and
 * creates a SetupStaticIpOverUsbViewModel; when that raises ReturnToDevices it is cleared and
 * polling resumes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Torlafen.Common.Logging;
using Torlafen.Common.UI.WPF;
using Torlafen.Common.UI.WPF.Command;
using Torlafen.Common.UI.WPF.Command.Generic;
using Torlafen.Common.UI.WPF.MVVM;
using Torlafen.Print;
using Torlafen.Print.Connection;

namespace Torlafen.Installer.Application.ViewModel
{
	public class StaticViaUsbDevicesViewModel : ViewModelBase
	{
		private SetupStaticIpOverUsbViewModel _installingPrinter;
		/// <summary>
		/// Used to run changes to InstalledPrinters through its Dispatch method.
		/// </summary>
		private IInteractionService Interaction { get; } = new Win32InteractionService();

		public ObservableCollection<DisplayPrinterStaticViaUsbViewModel> InstalledPrinters { get; } = new ObservableCollection<DisplayPrinterStaticViaUsbViewModel>();

		/// <summary>
		/// Holds every USB printer seen, online or not, while InstalledPrinters holds only those
		/// shown; InstallStatus uses the difference to tell AllOffline from NoneFound.
		/// </summary>
		private List<ITorlafenPrinter> MaintainedList { get; } = new List<ITorlafenPrinter>();

		public StaticViaUsbDevicesViewModel(ConstructorRegistry constructors, ISystemInformation systemInfo, INavigatePages navigator, ITrace trace)
		{
			this.Constructors = constructors;
			this.SystemInfo = systemInfo;
			this.Navigator = navigator;
			this.Trace = trace;
			this.NextPage = navigator.PeekNextPage;
			this.Printers = PrinterCollection.Builder.FromRegistry(constructors).WithTracing(trace.TraceSource).WithRefreshType(RefreshTypes.Manual | RefreshTypes.Periodic).Build();
			this.Printers.PrinterAdded += Printers_PrinterAdded;
			this.Printers.PrinterRemoved += Printers_PrinterRemoved;
			// Polling calls RefreshPrinters, which drives the PrinterAdded and PrinterRemoved
			// events wired above; nothing runs until Start is called.
			this.RefreshPolling = new PollingTimer("Static Over USB Enum", RefreshPrinters, 1000);
			// Only raises the event; polling is left as it is, so the host is expected to call
			// Stop.
			this.NetworkDiscoveryEnumCommand = new RelayCommand(_ => this.ReturnToDevices?.Invoke(this, new EventArgs()));
			this.InstallDeviceCommand = new RelayCommand<DisplayPrinterStaticViaUsbViewModel>(StartInstallDevice);
			this.ContinueCommand = new RelayCommand(_ => navigator.NextPage(false));
		}

		public event EventHandler ReturnToDevices;

		public ConstructorRegistry Constructors { get; }

		public ISystemInformation SystemInfo { get; }

		private INavigatePages Navigator { get; }

		private IPrinterCollection Printers { get; }

		private PollingTimer RefreshPolling { get; }

		private ITrace Trace { get; }

		public ICommand ContinueCommand { get; }

		public ICommand InstallDeviceCommand { get; }

		public ICommand NetworkDiscoveryEnumCommand { get; }

		public InstallerPage? NextPage { get; }

		public SetupStaticIpOverUsbViewModel InstallingPrinter
		{
			get
			{
				return _installingPrinter;
			}
			// Moves the ReturnToDevices subscription to the new setup view model, so only the
			// current one can end the install, and setting null leaves none subscribed.
			set
			{
				if (_installingPrinter != null)
				{
					_installingPrinter.ReturnToDevices -= this.ReturnToUsbDevices;
				}
				_installingPrinter = value;
				if (_installingPrinter != null)
				{
					_installingPrinter.ReturnToDevices += this.ReturnToUsbDevices;
				}
				base.OnPropertyChanged(nameof(InstallingPrinter));
			}
		}

		public UsbPrinterInstallsStatus InstallStatus
		{
			get
			{
				// AnyOnline wins over AllOffline. AllOffline means USB printers were enumerated but
				// none are shown as online.
				if (this.InstalledPrinters.Any(p => p.IsOnline()))
				{
					return UsbPrinterInstallsStatus.AnyOnline;
				}
				if (this.MaintainedList.Any())
				{
					return UsbPrinterInstallsStatus.AllOffline;
				}
				return UsbPrinterInstallsStatus.NoneFound;
			}
		}

		private async Task AddOnlinePrinter(ITorlafenPrinter printer)
		{
			//There is some amount of instability if we add a printer immediately if the printer flips online.
			//We'll wait for it to get to 'Operator Present' before we notify the view-model.
			await printer.WaitForStatusAsync(SystemStatus.OperatorPresent, 25000d, 1000);
			DisplayPrinterStaticViaUsbViewModel addition = await DisplayPrinterStaticViaUsbViewModel.FromPrinterAsync(printer, this.Trace);
			// Changes to the bound collection are dispatched to the UI thread, because this code
			// can resume on any thread. The printer is looked for again there, since another
			// online change can add it during the waits above.
			this.Interaction.Dispatch(() =>
			{
				if (!this.InstalledPrinters.Any(p => p.Printer == printer))
				{
					this.InstalledPrinters.Add(addition);
				}
			});
			this.OnPropertyChanged(nameof(InstallStatus));
		}

		/// <summary>
		/// As an async void handler, any exception must be caught here or it would escape to the
		/// caller's context.
		/// </summary>
		private async void Printer_OnlineStatusChanged(ITorlafenPrinter printer, bool isOnline)
		{
			try
			{
				//First, test to see if we have the printer tracked.
				bool tracked = this.InstalledPrinters.Any(p => p.Printer == printer);
				// Only two transitions act: untracked and online adds, tracked and offline
				// removes; other cases change nothing.
				if (!tracked && printer.IsOnline)
				{
					await this.AddOnlinePrinter(printer);
				}
				else if (tracked && !printer.IsOnline)
				{
					RemoveOfflinePrinter(printer);
				}
			}
			catch (Exception ex)
			{
				this.Trace.Error(ExceptionMessage.Handled(ex, "Unexpected exception when handling status change"));
			}
		}

		private async void Printers_PrinterAdded(object sender, ITorlafenPrinter printer)
		{
			try
			{
				// Non-USB printers are ignored entirely and get no status handler.
				if (!(printer.Connection is UsbPrinterApi))
				{
					return;
				}
				// The handler passes the printer captured here, not the event sender, to
				// Printer_OnlineStatusChanged.
				printer.OnlineStatusChanged += (s, a) => this.Printer_OnlineStatusChanged(printer, a);
				this.MaintainedList.Add(printer);
				if (printer.IsOnline)
				{
					await this.AddOnlinePrinter(printer);
				}
			}
			catch (Exception ex)
			{
				this.Trace.Error(ExceptionMessage.Handled(ex, "Unexpected exception when adding printer."));
			}
		}

		private void Printers_PrinterRemoved(object sender, ITorlafenPrinter printer)
		{
			try
			{
				// Removes from both lists; RemoveOfflinePrinter does nothing when no display entry
				// exists.
				this.MaintainedList.Remove(printer);
				RemoveOfflinePrinter(printer);
			}
			catch (Exception ex)
			{
				this.Trace.Error(ExceptionMessage.Handled(ex, "Unexpected exception when removing printer."));
			}
		}

		private async Task RefreshPrinters()
		{
			await this.Printers.RefreshUsbPrintersAsync();
			this.OnPropertyChanged(nameof(InstallStatus));
		}

		private void RemoveOfflinePrinter(ITorlafenPrinter printer)
		{
			// The lookup runs on the calling thread and only the removal is dispatched.
			DisplayPrinterStaticViaUsbViewModel removal = this.InstalledPrinters.FirstOrDefault(u => u.Printer == printer);
			if (removal != null)
			{
				this.Interaction.Dispatch(() => this.InstalledPrinters.Remove(removal));
				this.OnPropertyChanged(nameof(InstallStatus));
			}
		}

		public void Start()
		{
			this.RefreshPolling.Start();
		}

		public void Stop()
		{
			this.RefreshPolling.Stop();
		}

		private async void StartInstallDevice(DisplayPrinterStaticViaUsbViewModel display)
		{
			// Stopped so the device list does not change while a printer is being set up.
			RefreshPolling.Stop();
			try
			{
				this.InstallingPrinter = await SetupStaticIpOverUsbViewModel.FromPrinterAsync(display.Printer, this.Constructors, this.SystemInfo, this.Navigator, this.Trace);
			}
			catch (Exception ex)
			{
				this.Trace.Error(ExceptionMessage.Handled(ex, "Unexpected exception when starting install."));
				// On failure InstallingPrinter stays as it was and the device list resumes
				// polling.
				this.RefreshPolling.Start();
			}
		}

		private void ReturnToUsbDevices(object sender, EventArgs e)
		{
			// Restarts polling before clearing InstallingPrinter, whose setter also unsubscribes
			// this handler.
			this.RefreshPolling.Start();
			this.InstallingPrinter = null;
		}
	}
}
